/*
 * Keeps the list of refugees in play and advances them each unpaused frame. For each refugee it
 * checks whether it stepped on a land mine or crossed the top border, and flags it for removal if
 * so. Flagged refugees are taken out of the lists only after the pass over activeRefugees ends. A
 * crossing plays a sound when effects are on, queues a payout message with the money manager and
 * bumps the HUD crossed count. The class also answers grid queries: which refugee stands on a
 * square, whether a minesweeper can see a square, and the search parent of a square for the first
 * selected refugee.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameLibrary.Input;
#endregion

namespace Incursion
{
    /// <summary>
    /// This is a game component that implements people for our game.
    /// </summary>
    public class RefugeeManager : Microsoft.Xna.Framework.DrawableGameComponent, IRefugeeManager
    {
        /// <summary>
        /// A refugee counts as crossed once Position.Y is above this many tile rows from the top.
        /// With a tile height of 32, any y below 96 triggers a crossing.
        /// </summary>
        private int borderDistance = 3;

        GraphicsDevice device;
        ContentManager content;

        IWorld world;
        IHUD headsUpDisplay;
        IMoneyManager moneyMan;
        Game refugeeGame;

        ExplosionManager eMan;
        Sound music;

        IFogOfWar fog;
        ILevelManager levelManager;

        double elapsed = 0;

        List<Refugee> activeRefugees;
        List<Refugee> selectedRefugees;
        List<Refugee> refugeesToRemove;

        int refugeeTextureOffset = 0;
        int refugeeTextureY;
        public int RefugeeTextureY
        {
            get { return refugeeTextureY; }
        }

        SpriteBatch myBatch;

        public List<Refugee> SelectedRefugees
        {
            get { return selectedRefugees; }
            set { selectedRefugees = value; }
        }

        public List<Refugee> ActiveRefugees
        {
            get { return activeRefugees; }
            set { activeRefugees = value; }
        }

        List<Refugee> refugeesToDelete;
        bool paused;
        /// <summary>
        /// Constructor: main game constructor that initializes all the game's basic components.
        /// </summary>
        public RefugeeManager(bool status)
            : base(Game1.game)
        {
            device = Game1.device;
            content = Game1.content;

            // The HUD service fetched here can be null if the HUD is not registered yet.
            // Initialize fetches it again, so a HUD added after this constructor is still picked
            // up.
            Game1.game.Components.Add(this);
            Game1.game.Services.AddService(typeof(IRefugeeManager), this);
            headsUpDisplay = (IHUD)Game1.game.Services.GetService(typeof(IHUD));
            this.Enabled = status;

        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            eMan = new ExplosionManager();
            myBatch = Game1.spriteBatch;

            //Where we store the refugees that currently exist  in the game.
            activeRefugees = new List<Refugee>();
            selectedRefugees = new List<Refugee>();

            world = (IWorld)Game.Services.GetService(typeof(IWorld));
            headsUpDisplay = (IHUD)Game.Services.GetService(typeof(IHUD));
            moneyMan = (IMoneyManager)Game.Services.GetService(typeof(IMoneyManager));
            // The service is cast to the concrete Sound type. Any other ISound registered under
            // that key would make this cast throw InvalidCastException.
            music = (Sound)Game.Services.GetService(typeof(ISound));
            fog = (IFogOfWar)Game.Services.GetService(typeof(IFogOfWar));
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));

            refugeesToDelete = new List<Refugee>();
           
        }

        /// <summary>
        /// Allows the game component to update itself
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values</param>
        public override void Update(GameTime gameTime)
        {


            // While paused, explosions, refugee timers and movement all stop. Draw keeps running,
            // so the scene stays on screen frozen.
            if (!paused)
            {
                //Update the animation of the Explosions
                eMan.Update(gameTime);
                //Update the active refugee's time settings, in milliseconds
                elapsed += gameTime.ElapsedGameTime.TotalMilliseconds;

                // For each refugee the order is: add elapsed milliseconds, update, test for a
                // mine, then test for a border crossing. The two tests only flag the refugee,
                // because removing from activeRefugees inside this foreach would throw
                // InvalidOperationException.
                foreach (Refugee refugee in activeRefugees)
                {
                    refugee.Elapsed += gameTime.ElapsedGameTime.TotalMilliseconds;
                    refugee.Update(gameTime);
                    AccountForLandMines(refugee);
                    CheckForBorderCrossing(refugee);
                }

                // Flagged refugees are removed here, after the loop over activeRefugees has
                // finished. The list is then cleared so they are not processed again next frame.
                if (refugeesToDelete.Count > 0)
                {
                    foreach (Refugee refugee in refugeesToDelete)
                    {
                        RemoveRefugee(refugee);
                    }
                    refugeesToDelete.Clear();
                }
            }
        }

        /// <summary>
        /// Shows the Refugees on the screen.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values</param>
        public override void Draw(GameTime gameTime)
        {
            // Enabled only gates drawing the refugees. The explosions below are drawn even when
            // the component is disabled.
            if (base.Enabled)
            {
                //Draw active refugees
                foreach (Refugee refugee in activeRefugees)
                {
                    refugee.Draw(gameTime, myBatch);
                }
            }
            //Draw the explosions for the explosion manager
            eMan.Draw();
        }

        /// <summary>
        /// Picks the texture row from the current level's map id: 0 gives 0, 1 gives 24, and any
        /// other id (such as 2 or 7) gives 48. A level must be set in the level manager before this
        /// is called.
        /// </summary>
        public void SetRefugeeTexture()
        {
            switch (levelManager.CurrentLevel.mapID)
            {
                case 0: refugeeTextureY = 0;
                    break;
                case 1: refugeeTextureY = 24;
                    break;
                default:
                    refugeeTextureY = 48;
                    break;
            }
        }

        /// <summary>
        /// Returns true at the first minesweeper whose fog range contains (x, y). It returns false
        /// when there are no minesweepers or none of them reaches the square.
        /// </summary>
        public bool CanAMineSweeperSeeThisMine(int x, int y)
        {
            foreach (Refugee refugee in activeRefugees)
            {
                if (refugee.Type == Enums.RefugeeType.MineSweeper)
                {
                    if (fog.IsSqaureInFogRange(refugee, new Point(x, y)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void AccountForLandMines(Refugee refugee)
        {
            // A mine triggers when the object map holds LAND_MINE at the refugee's square. The map
            // object, sighting and agent values at that cell are overwritten, the refugee is
            // flagged, and an explosion is spawned at the same grid coordinates.
            if (world.GetObjectMapSquare(refugee.GridSquare) == (int)Enums.Items.LAND_MINE)
            {
                //Set the sighting map at these coordinates = to 30.
                world.MapObjects[refugee.CurrentGridX, refugee.CurrentGridY] = 117;
                world.SightingMap[refugee.CurrentGridX, refugee.CurrentGridY] = 30;
                world.AgentMap[refugee.CurrentGridX, refugee.CurrentGridY] = 0;
                FlagRefugeeForRemoval(refugee);
                eMan.AddExplosion(new Explosion(Game1.device, Game1.content, refugee.CurrentGridX, refugee.CurrentGridY,
                    eMan.activeExplosions, eMan));
            }
        }

        /// <summary>
        /// Returns the refugee standing on the given grid location, or null if there is none
        /// </summary>
        /// <returns></returns>
        public Refugee GetRefugeeAtPosition(Point location, bool checkUnderground)
        {
            // Matches X and Y first, then requires Z to be 0 when checkUnderground is true and 1
            // otherwise. The first match in list order wins, and null is returned when nothing
            // matches.
            foreach (Refugee refugee in activeRefugees)
            {
                if (refugee.CurrentGridX == location.X && refugee.CurrentGridY == location.Y)
                {
                    if (refugee.CurrentGridZ == (checkUnderground ? 0 : 1))
                    {
                        return refugee;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Add a refugee to our activeRefugees list.
        /// </summary>
        /// <param name="newRefugee"></param>
        public void AddRefugee(Refugee newRefugee)
        {
            activeRefugees.Add(newRefugee);
        }

        /// <summary>
        /// Only queues a Text on the money manager. Its number carries the payout by type: Digger
        /// 75, Sprinter 30, Snipper 50, any other type 25.
        /// </summary>
        private void AddMoney(Refugee guy)
        {
            //Create message
            Text newMessage;
            if (guy.Type == Enums.RefugeeType.Digger)
            {
                newMessage = new Text(Game1.device, Game1.content, "blah", new Vector2(940, 50), 75);
            }
            else if (guy.Type == Enums.RefugeeType.Sprinter)
            {
                newMessage = new Text(Game1.device, Game1.content, "blah", new Vector2(940, 50), 30);
            }
            else if (guy.Type == Enums.RefugeeType.Snipper)
            {
                newMessage = new Text(Game1.device, Game1.content, "blah", new Vector2(940, 50), 50);
            }
            else
            {
                newMessage = new Text(Game1.device, Game1.content, "blah", new Vector2(940, 50), 25);
            }
            moneyMan.Messages.Enqueue(newMessage);
        }

        /// <summary>
        /// Order on crossing: the sound plays if effects are on, the refugee is flagged, the payout
        /// is queued and the count is incremented. The increment changes the number on the existing
        /// Text, so the NumCrossed setter that copies the count into
        /// StaticGlobals.CompletedLevels.totalWins does not run here.
        /// </summary>
        private void CheckForBorderCrossing(Refugee refugee)
        {
            if (refugee.Position.Y < (borderDistance * world.TileHeight))
            {
                if (StaticGlobals.SoundSettings.fxOn)
                {
                    music.Play("cross");
                }
                FlagRefugeeForRemoval(refugee);
                AddMoney(refugee);
                headsUpDisplay.NumCrossed.number++;
            }
        }

        /// <summary>
        /// Both the previous and current squares are cleared at once, so the refugee stops
        /// occupying the grid right away. It stays in activeRefugees until the next unpaused Update
        /// removes it.
        /// </summary>
        public void FlagRefugeeForRemoval(Refugee refugee)
        {
            refugeesToDelete.Add(refugee);
            refugee.RemovePersonFromSquare(refugee.PreviousSquare, refugee.PreviouslyUnderground);
            refugee.RemovePersonFromSquare(refugee.GridSquare, refugee.Underground);
        }

        /// <summary>
        /// Clears the selection flag and drops the refugee from both lists. List.Remove does
        /// nothing for a refugee that is not in a list.
        /// </summary>
        public void RemoveRefugee(Refugee refugee)
        {
            refugee.Selected = false;
            activeRefugees.Remove(refugee);
            selectedRefugees.Remove(refugee);
        }

        /// <summary>
        /// Running gives 5 and walking gives 1.
        /// </summary>
        private int GetPersonSpeed(Refugee person)
        {
            if (person.Running)
            {
                return 5;
            }
            else
            {
                return 1;
            }
        }


        /// <summary>
        /// Reads the parent node of the target cell in the first selected refugee's search grid,
        /// indexed as X, Y, Z. It returns null when the square is not legal, nothing is selected,
        /// or that cell has no parent.
        /// </summary>
        public Point3D? GetSelectedRefugeeParentSqaure(Point3D targetSqaure)
        {
            if (world.SquareIsLegal(new Point(targetSqaure.X, targetSqaure.Y)))
            {
                if (selectedRefugees.Count > 0 && selectedRefugees[0].Search.grid[targetSqaure.X, targetSqaure.Y, targetSqaure.Z].parent != null)
                {
                    return new Point3D(selectedRefugees[0].Search.grid[targetSqaure.X, targetSqaure.Y, targetSqaure.Z].parent.x,
                        selectedRefugees[0].Search.grid[targetSqaure.X, targetSqaure.Y, targetSqaure.Z].parent.y, selectedRefugees[0].Search.grid[targetSqaure.X, targetSqaure.Y, targetSqaure.Z].parent.z);
                }
            }
            return null;
        }

        public void Activate()
        {
            this.Enabled = true;
        }

        public void Deactivate()
        {
            this.Enabled = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Only the selected and active lists are emptied. Pending deletions and running explosions
        /// are left as they are.
        /// </summary>
        public void Reset()
        {
            selectedRefugees.Clear();
            activeRefugees.Clear();
        }
    }
}
