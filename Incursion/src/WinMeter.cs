/*
 * Draws a two-sided progress bar. Green grows from the left edge, one chunk per refugee counted in
 * hud.NumCrossed. Red grows from the right edge, one chunk per capture counted in hud.Captured.
 * Update reads both counts and recomputes the chunk sizes from the current level's difficulty.
 * Draw issues sprite calls without Begin or End, so the caller must wrap it in an open batch.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Incursion
{
    public class WinMeter
    {
        //resource variables
        GraphicsDevice device;
        SpriteBatch myBatch;
        ContentManager content;

        Texture2D theBar;//white background
        Texture2D refugeeSide;//green
        Texture2D guardSide;//red

        //game variables
        int myWin;
        int myLose;
        /// <summary>
        /// Both chunk sizes stay 0 until the first Update, so Draw before then shows only the
        /// background.
        /// </summary>
        int winPartitionSize; //number of pixels per win/loss chunk
        int losePartitionSize;

        //managers
        ILevelManager levelManager;

        Vector2 position;
        IHUD hud;

        /// <summary>
        /// Easy is the starting target: 6 crossings to win, 12 captures to lose.
        /// </summary>
        int levelWin = 6;
        int levelLose = 12;

        #region constructors

        //default constructor
        public WinMeter(GraphicsDevice theDevice, ContentManager aLoader, SpriteBatch theBatch, Game game)
        {
            device = theDevice;
            content = aLoader;
            myBatch = theBatch;

            //grab from services
            hud = (IHUD)game.Services.GetService(typeof(IHUD));
            levelManager = (ILevelManager)game.Services.GetService(typeof(ILevelManager));

            position = new Vector2(275, 690);

            Load();
        }
        #endregion

        #region Private functions
        //private function to get winlose info
        private void GetWinLoseInfo()
        {
            // A difficulty other than these three keeps whatever targets were set last.
            if (levelManager.CurrentLevel.difficultySetting == Enums.DifficultySetting.Easy)
            {
                levelWin = 6;
                levelLose = 12;
            }
            else if (levelManager.CurrentLevel.difficultySetting == Enums.DifficultySetting.Medium)
            {
                levelWin = 9;
                levelLose = 9;
            }
            else if (levelManager.CurrentLevel.difficultySetting == Enums.DifficultySetting.Hard)
            {
                levelWin = 12;
                levelLose = 6;
            }

            // Integer division. With a 240-pixel bar, Easy gives 240/2/6 = 20 pixels per win and
            // 240/2/12 = 10 per loss. Each side reaches half the bar at its target, less any
            // truncated remainder.
            winPartitionSize = theBar.Width / 2 / levelWin;
            losePartitionSize = theBar.Width / 2 / levelLose;
        }

        //private loading function
        private void Load()
        {
            // The textures are loaded in the constructor, so theBar.Width is available to
            // GetWinLoseInfo on the first Update.
            theBar = content.Load<Texture2D>(@"Textures\HealthBar");
            refugeeSide = content.Load<Texture2D>(@"Textures\greenMeter");
            guardSide = content.Load<Texture2D>(@"Textures\redMeter");
        }
        #endregion

        #region Public functions
        //Public update function - 
        //call this when you have new numbers to display.
        public void Update(GameTime gameTime)
        {
            myWin = hud.NumCrossed.number;
            myLose = hud.Captured.number;

            // Partition sizes are recomputed on every call, so a level or difficulty change is
            // picked up the next frame.
            GetWinLoseInfo();
        }

        //Draw health bar on the screen.
        public void Draw(SpriteBatch myBatch)
        {
            //draw background
            myBatch.Draw(theBar, position, new Rectangle(0, 0, theBar.Width, theBar.Height / 2), Color.White);

            //draw both sides
            myBatch.Draw(refugeeSide, position, new Rectangle(0, 0, myWin * winPartitionSize, theBar.Height / 2), Color.White);
            // The red strip is anchored to the bar's right end. With width 240 and 3 losses at 10
            // pixels, it starts at position.X + 210 and is 30 pixels wide. Every strip uses only
            // the top half of the bar texture's height.
            myBatch.Draw(guardSide, new Vector2(position.X + theBar.Width - myLose * losePartitionSize, position.Y), new Rectangle(0, 0, myLose * losePartitionSize, theBar.Height / 2), Color.White);
        }
        #endregion

    }
}
