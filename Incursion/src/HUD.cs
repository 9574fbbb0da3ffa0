#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Incursion
{
    /// <summary>
    /// This is a game component that implements the Heads-up display
    /// </summary>
    class HUD : Microsoft.Xna.Framework.DrawableGameComponent, IHUD
    {
        GraphicsDevice device;
        ContentManager content;

        ILevelManager levelManager;
        IWorld world;

        int resolutionX;
        int resolutionY;
        Texture2D overLay;

        int charTileOffset;
        int guardTileOffset;

        Text numCrossed;
        Text score;
        Text captured;

        Texture2D charTileSet;
        WinMeter meter;
        Radar radar;
        SpriteBatch myBatch;
        public Text Score
        {
            get { return score; }
        }
        public Text NumCrossed
        {
            get { return numCrossed; }
            set
            {
                numCrossed = value;
                // Replacing the Text object copies its count into the global win total. Changing
                // .number directly, as Reset and the refugee manager do, skips this.
                StaticGlobals.CompletedLevels.totalWins = numCrossed.number;
            }
        }
        public Text Captured
        {
            get { return captured; }
            set
            {
                captured = value;
                StaticGlobals.CompletedLevels.totalLosses = captured.number;
            }
        }

        private string flagToLoad;
        private Texture2D flagImage;

        public bool flagSwitch = true;
        bool paused;

        /// <summary>
        /// This constructor initializes the new creation and add's it to the games list of drawable game components.
        /// </summary>
        public HUD(bool status)
            : base(Game1.game)
        {
            Game1.game.Components.Add(this);
            Game1.game.Services.AddService(typeof(IHUD), this);
            this.Enabled = status;
            //Set the SpriteBatch
            myBatch = Game1.spriteBatch;
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            //Initialize the Text Components
            numCrossed = new Text(Game1.device, Game1.content, "Crossed:", new Vector2(825, 590), 0);
            captured = new Text(Game1.device, Game1.content, "Captured:", new Vector2(825, 637), 0);
            // Money starts at 1500, but Load replaces it with the value for the level's
            // difficulty.
            score = new Text(Game1.device, Game1.content, "Money:", new Vector2(825, 680), 1500);

            //Initialize the win meter
            meter = new WinMeter(Game1.device, Game1.content, Game1.spriteBatch, Game1.game);
            //Initialize the Radar
            radar = new Radar(Game1.device, Game1.content, Game1.spriteBatch, Game1.game);

            //Reference services
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));
            world = (IWorld)Game.Services.GetService(typeof(IWorld));

            resolutionX = Game1.device.Viewport.Width;
            resolutionY = Game1.device.Viewport.Height;
            
            base.Initialize();
        }

        /// <summary>
        /// This method sets the sprite batch used to draw the HUD
        /// </summary>
        protected override void LoadContent()
        {
            myBatch = Game1.spriteBatch;
            base.LoadContent();
        }

        /// <summary>
        /// This method will finalize the loading of the HUD. It is to be used when the level is set, it will load the overlay
        /// depending on which level is selected and the money on the hud will depend on the difficulty 
        /// setting.
        /// </summary>
        public void Load()
        {
            // Must be called after a level is chosen, because it reads textures, offsets and
            // difficulty from the current level. If the difficulty matches no case, the money is
            // left unchanged.
            charTileOffset = levelManager.CurrentLevel.characterTextureOffset;
            guardTileOffset = levelManager.CurrentLevel.guardTextureOffset;

            flagImage = Game1.content.Load<Texture2D>(levelManager.CurrentLevel.flagTexture);
            overLay = Game1.content.Load<Texture2D>(@"HUD\hud");
            charTileSet = Game1.content.Load<Texture2D>(@"Characters\finalSheet_updated_guards");
            switch (levelManager.CurrentLevel.difficultySetting)
            {
                case Enums.DifficultySetting.Easy:
                    score.number = StaticGlobals.EasySettings.money;
                    break;
                case Enums.DifficultySetting.Medium:
                    score.number = StaticGlobals.MediumSettings.money;
                    break;
                case Enums.DifficultySetting.Hard:
                    score.number = StaticGlobals.HardSettings.money;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This method will update the HUD
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The radar has no Update call here; only the meter advances, and only while not
            // paused.
            if (!paused)
            {
                //Update the metter
                meter.Update(gameTime);
            }
        }
        

        /// <summary>
        /// Allows the game component to draw itself
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values</param>
        public override void Draw(GameTime gameTime)
        {
            if (base.Enabled)
            {
                // The whole HUD is hidden in debug view.
                if (!world.Debug)
                {
                    myBatch.Begin();
                    //Draw the overlay
                    myBatch.Draw(overLay, new Rectangle(0, 0, resolutionX, resolutionY), Color.White);
                    // Draw the flag
                    myBatch.Draw(flagImage, new Rectangle(809, 592, 187, 125), new Color((byte)255, (byte)255, (byte)255, (byte)100));
                    //Draw the text
                    numCrossed.Draw(myBatch);
                    captured.Draw(myBatch);
                    score.Draw(myBatch);

                    //Draw the meter
                    meter.Draw(myBatch);
                    //Draw the radar
                    radar.Draw(myBatch);
                       
                    //Draw the tile offsets
                    myBatch.Draw(charTileSet, new Rectangle(228, 684, 48, 48), new Rectangle(24, charTileOffset, 24, 24), Color.White);

                    myBatch.Draw(charTileSet, new Rectangle(738, 684, 48, 48), new Rectangle(24, guardTileOffset, 24, 24), Color.White);
                    myBatch.End();
                }
            }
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

        public void Reset()
        {
            // Resets the counters only. Money is reset by Load, and the global win and loss totals
            // are not touched.
            numCrossed.number = 0;
            captured.number = 0;
        }
    }
}
