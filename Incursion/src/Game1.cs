using System.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using GameLibrary;
using GameLibrary.Input;

namespace Incursion
{
    /// <summary>
    /// This is the main game type for Incursion. Controls the global managers and 
    /// initilization to those manages.
    /// </summary>
    public class Game1 : Game
    {
        #region Fields

        public const float TITLE_SAFE_AREA = 0.95f;

        private GraphicsDeviceManager graphicsDeviceManager;
        public static GraphicsDevice device;
        public static SpriteBatch spriteBatch;
        public static ContentManager content;

        public static Game1 game;
        public static StorageDevice StorageDevice = null;

        private LevelManager levelManager;
        private FileManager fileManager;
        private World world;
        private HUD hud;
        private RefugeeManager peopleManager;
        private GuardManager patrolManager;
        private MoneyManager money;
        private FogOfWar fog;
        private InputHandler input;
        private Sound music;
        private MenuSystem menu;
        private LogicController logicController;
        private Cursor cursor;
        private GamerServicesComponent gamerServices;

        private bool controllerSelected = false;// determines if a controller is selected             
        private bool keyboardInUse = false;     // whether the player wants to use keyboard over controller

        private bool gameLaunched = false;      // determines if the main menu has be launched 

        private bool controllerDisconnected = false;   // if the controller that started the game gets disconnected you must plug it back in

        private SpriteFont messageFont;         // the generic message font

        #endregion

        #region Properties

        public bool ControllerSelected
        {
            get
            {
                return controllerSelected;
            }
            set
            {
                controllerSelected = value;
            }
        }

        public bool KeyboardInUse
        {
            get
            {
                return keyboardInUse;
            }
            set
            {
                keyboardInUse = value;
            }
        }

        #endregion

        public Game1()
        {
            StaticGlobals.GameIsActive = true;

            gamerServices = new GamerServicesComponent( this );
            Components.Add( gamerServices );

            IsMouseVisible = false;

            graphicsDeviceManager = new GraphicsDeviceManager( this );
            content = new ContentManager( Services );

            content.RootDirectory = "Content";
            game = this;

            // Each manager registers itself as a game component and service in its constructor, so
            // the order here sets their update order and the services available to later
            // constructors.
            fileManager = new FileManager();            // Setup load and save functionality
            levelManager = new LevelManager( this , false ); // Controls which level are you currently playing
            music = new Sound( true );                  // Sound irrespective of level, all sound effects go here
            peopleManager = new RefugeeManager( false );          // People Manager is responisble for the entire creation and management of asylum seekers
            world = new World( false );                 // Setup the world data structures and methods and logic
            fog = new FogOfWar( false );                // Fog of Wars game logic and management
            hud = new HUD( false );                     // Generic HUD class used by level specific classes that implement the HUD interface
            patrolManager = new GuardManager( false );            // Manages all the patrol units in the game
            money = new MoneyManager( false );          // Handles all the money functionality
            menu = new MenuSystem( Game1.game , false );  // Controls all the menu
            cursor = new Cursor( this , false );         // Sets cursor behaviors
            logicController = new LogicController( false );   // Levels can all have different game logic so that is handled here

            input = new InputHandler( this );

            // turn off cursor right away
            cursor.Deactivate();

            SetUpDrawOrder();
        }

        protected override void Initialize() // Initilize the graphics device and application states
        {
            device = graphicsDeviceManager.GraphicsDevice;
            spriteBatch = new SpriteBatch( base.GraphicsDevice );
            // 1024 by 768 back buffer; these preferences take effect only when ApplyChanges is
            // called.
            graphicsDeviceManager.PreferredBackBufferWidth = CoreGame.WindowWidth;
            graphicsDeviceManager.PreferredBackBufferHeight = CoreGame.WindowHeight;
            graphicsDeviceManager.ApplyChanges();
            StorageDevice = null;
            controllerDisconnected = false;
            controllerSelected = false;
            gameLaunched = false;
            keyboardInUse = false;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Load any ResourceManagementMode.Automatic content
            base.ResetElapsedTime();
            messageFont = content.Load<SpriteFont>( "Fonts/MenuFont" );
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }

        protected override void Update( GameTime gameTime )
        {
            if ( !gameLaunched )
            {
                // Launch the main menu at the begining
                menu.Activate();
                menu.Launch();
                gameLaunched = true;
            }

            // Read every frame because the trial state can change while the game runs.
            StaticGlobals.GameIsTrialMode = Guide.IsTrialMode ;

            if ( controllerSelected && !keyboardInUse )
            {
                // check to see if the controller gets disconnected
                GamePadState myState = GamePad.GetState( ( PlayerIndex ) StaticGlobals.controllerIndex );
                // Only while running and with the Guide closed; otherwise the Guide check below
                // pauses the game and no reconnect message is shown.
                if ( !myState.IsConnected && StaticGlobals.GameIsActive && !Guide.IsVisible )
                {
                    controllerDisconnected = true;
                    PauseGame();
                }
            }
            #region Pausing
            // Opening the Guide pauses the game so play does not continue behind the system
            // overlay.
            if ( Guide.IsVisible && StaticGlobals.GameIsActive )
            {
                PauseGame();
            } 
            #region Resuming
            if ( controllerSelected && !keyboardInUse )
            {
                GamePadState myState = GamePad.GetState( ( PlayerIndex ) StaticGlobals.controllerIndex );

                // if a controller is selected and its connected and no menu is on and the menus aren't up
                if ( myState.IsConnected && !Guide.IsVisible && !StaticGlobals.GameIsActive )
                {
                    ResumeGame();
                }
            }
            // With no controller chosen yet, such as in the first menus, closing the Guide is
            // enough to resume.
            if ( !controllerSelected && !keyboardInUse && !Guide.IsVisible && !StaticGlobals.GameIsActive )
            {

                ResumeGame();
            } 
            #endregion  
            #endregion
            // Update all the components
            // pausing works by updating only the gamer services
            if ( StaticGlobals.GameIsActive )
            {
                base.Update( gameTime );
            }
            else
            {
                gamerServices.Update( gameTime );
            }
        }

        protected override void Draw( GameTime gameTime )
        {
            device.Clear( Color.Black ); // clear the back buffer to black
            base.Draw( gameTime ); // let each component draw

            // print the message about needing a controller
            if ( controllerDisconnected )
            {
                spriteBatch.Begin();
                spriteBatch.DrawString( messageFont , "Please reconnect controller " + StaticGlobals.controllerIndex , new Vector2( 100 , 600 ) , Color.White );
                spriteBatch.End();
            }
        }

        /// <summary>
        /// The draw order of all the game components
        /// </summary>
        private void SetUpDrawOrder() // sets the draw order of each Drawable game component
        {
            world.DrawOrder = ( int ) Enums.DrawOrder.WORLD;
            peopleManager.DrawOrder = ( int ) Enums.DrawOrder.REFUGEE_MANAGER;
            patrolManager.DrawOrder = ( int ) Enums.DrawOrder.PATROL_MANAGER;
            fog.DrawOrder = ( int ) Enums.DrawOrder.FOG;
            hud.DrawOrder = ( int ) Enums.DrawOrder.HUD;
            // One above the HUD so money is drawn over it.
            money.DrawOrder = ( int ) Enums.DrawOrder.HUD + 1;
            menu.DrawOrder = ( int ) Enums.DrawOrder.MENU;
            cursor.DrawOrder = ( int ) Enums.DrawOrder.CURSOR;
        }

        /// <summary>
        /// The update order of each Update game component
        /// </summary>
        private void SetUpdateOrder() // sets the update order of each game component
        {
            logicController.UpdateOrder = ( int ) Enums.UpdateOrder.LOGIC;
        }

        /// <summary>
        /// Pause the game
        /// </summary>
        public void PauseGame()
        {          
            StaticGlobals.GameIsActive = false;
            // pause the music
            if ( StaticGlobals.CurrentSong.currentSong != null )
            {
                if ( StaticGlobals.CurrentSong.currentSong.IsPlaying )
                {
                    StaticGlobals.CurrentSong.currentSong.Pause();
                }
            }
            
        }

        /// <summary>
        /// Resume the game
        /// </summary>
        public void ResumeGame()
        {
            StaticGlobals.GameIsActive = true;

            // The reconnect flag is cleared only when a controller is in use; in keyboard mode it
            // is never set.
            if ( controllerSelected )
            {
                controllerDisconnected = false;  // set this flag here
            }

            // resume the music
            if ( StaticGlobals.CurrentSong.currentSong != null )
            {
                if ( StaticGlobals.CurrentSong.currentSong.IsPaused )
                {
                    StaticGlobals.CurrentSong.currentSong.Resume();
                }
            }
        }
    }
}
