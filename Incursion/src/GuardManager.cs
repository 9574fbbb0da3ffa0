/*
 * Spawns, updates and draws the guards, and keeps copies of the world's starting tile, collision
 * and object maps. The constructor registers the component under IGuardManager. Initialize fetches
 * the shared services and allocates the three copy arrays at world size. LoadGuards, which needs a
 * current level, fills them and picks the guard count and texture row. Each unpaused Update
 * advances a spawn counter, adds a guard at tile (5, 4) when a timed spawn or a new HUD crossing
 * calls for one, then updates every guard. Draw shows only guards standing on tiles the fog has
 * cleared, unless fog display is off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary;

namespace Incursion
{
    /// <summary>
    /// GuardManager manages all the guards in incursion
    /// </summary>
    public class GuardManager : DrawableGameComponent, IGuardManager
    {
        private const int GUARD_STARTING_LOCATION_X = 5;
        private const int GUARD_STARTING_LOCATION_Y = 4;
        /// <summary>
        /// Frames that must pass since the last guard was added before a timed spawn. The test is
        /// strictly greater, so the 181st unpaused update after an addition can spawn.
        /// </summary>
        private const int GUARD_CREATION_TIMER = 180;

        private GraphicsDevice device;
        private ContentManager content;
        private SpriteBatch myBatch;
        private IFogOfWar fog;
        private IWorld world;
        private IRefugeeManager refugeeMan;
        private ILevelManager levelManager;
        private IHUD headsUpDisplay;
        private ISound music;

        private SpriteFont debugFont;
        private List<Guard> activeGuards;
        /// <summary>
        /// Counts the HUD crossings that have already produced a guard; it is compared with the HUD
        /// count on each Update.
        /// </summary>
        private int numCrossed;

        /// <summary>
        /// Static, so its value is not tied to one instance; any AddGuard call zeroes it, whether
        /// the spawn was timed or triggered by a crossing.
        /// </summary>
        private static int frameCount = 0;

        /// <summary>
        /// Copies of the world maps taken in LoadGuards, indexed [x, y] like the world's arrays.
        /// </summary>
        private int[,] originalCollision;
        private int[,] originalMap;
        private int[,] originalObjectMap;
        private int initGuard;
        private bool paused;

        public SpriteFont DebugFont
        {
            get { return debugFont; }
        }

        public List<Guard> ActiveGuards
        {
            // Replacing the list changes what Update and Draw iterate over.
            get { return activeGuards; }
            set { activeGuards = value; }
        }

        public int[,] Map
        {
            get { return originalMap; }
            set { originalMap = value; }
        }

        public int[,] CollisionMap
        {
            get { return originalCollision; }
            set { originalCollision = value; }
        }

        public int[,] ObjectMap
        {
            get { return originalObjectMap; }
            set { originalObjectMap = value; }
        }

        public int initialGuardCount
        {
            get { return initGuard; }
            set { initGuard = value; }
        }

        public GuardManager( bool status )
            : base( Game1.game )
        {
            Game.Components.Add( this );
            Game.Services.AddService( typeof( IGuardManager ) , this );
            // Starts disabled: the framework skips Update and Draw returns early until Activate is
            // called.
            Enabled = false;
        }

        /// <summary>
        /// Setup the Guards
        /// </summary>
        public void LoadGuards()
        {
            // Needs Initialize to have run and levelManager.CurrentLevel to be set, since both the
            // guard count and the texture row read the current level.
            SetInitialGuardCount();

            if ( world.Debug )
            {
                // Debug worlds get no timed spawns, but crossings can still add guards.
                initialGuardCount = 0;
            }

            // Save off initial map state for reuse after replayes
            for ( int i = 0 ; i < world.MapHeight ; i++ )
            {
                for ( int j = 0 ; j < world.MapWidth ; j++ )
                {
                    // The outer loop walks rows and the inner loop columns, so each copy is filled
                    // at [x, y]. The arrays must be at least world-sized, which Initialize ensures
                    // unless the properties are reassigned.
                    CollisionMap[ j , i ] = world.CollisionMap[ j , i ];
                    Map[ j , i ] = world.Map[ j , i ];
                    ObjectMap[ j , i ] = world.MapObjects[ j , i ];
                }
            }

            SetGuardTextureOffset();
        }

        /// <summary>
        /// set up the Y offset of the texture to gain access to the guards in the world texture
        /// </summary>
        private int guardTextureY;
        /// <summary>
        /// Set by SetGuardTextureOffset, so it is 0 until LoadGuards runs.
        /// </summary>
        public int GuardTextureY
        {
            get { return guardTextureY; }
        }

        private void SetGuardTextureOffset()
        {
            // Korea and Israel get their own texture rows; any other map ID uses the Mexico row.
            if ( levelManager.CurrentLevel.mapID == ( int ) Enums.MapID.KOREA )
            {
                guardTextureY = ( int ) Enums.WorldFogTextures.KOREA_HEIGHT;
            }
            else if ( levelManager.CurrentLevel.mapID == ( int ) Enums.MapID.ISRAEL )
            {
                guardTextureY = ( int ) Enums.WorldFogTextures.ISRAEL_HEIGHT;
            }
            else
            {
                guardTextureY = ( int ) Enums.WorldFogTextures.MEXICO_HEIGHT;
            }
        }

        public override void Initialize()
        {
            device = Game1.device;
            content = Game1.content;
            myBatch = Game1.spriteBatch;
            activeGuards = new List<Guard>();

            world = ( IWorld ) Game1.game.Services.GetService( typeof( IWorld ) );
            fog = Game1.game.Services.GetService( typeof( IFogOfWar ) ) as IFogOfWar;
            music = Game1.game.Services.GetService( typeof( ISound ) ) as Sound;
            refugeeMan = ( IRefugeeManager ) Game.Services.GetService( typeof( IRefugeeManager ) );
            levelManager = ( ILevelManager ) Game.Services.GetService( typeof( ILevelManager ) );
            headsUpDisplay = ( IHUD ) Game.Services.GetService( typeof( IHUD ) );

            // Sized from the world at initialization, so LoadGuards relies on the world keeping
            // these dimensions.
            originalCollision = new int[ world.MapWidth , world.MapHeight ];
            originalObjectMap = new int[ world.MapWidth , world.MapHeight ];
            originalMap = new int[ world.MapWidth , world.MapHeight ];

            base.Initialize();
        }

        protected override void LoadContent()
        {
            debugFont = Game1.content.Load<SpriteFont>( @"Fonts/debugFont" );

            base.LoadContent();
        }

        /// <summary>
        /// Update all the guards
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update( GameTime gameTime )
        {
            if ( !paused )
            {
                // The counter only advances while unpaused, so pausing also holds the spawn timer.
                frameCount++;
                // Both spawn checks run before the guard loop. A new guard therefore gets its
                // first Update in the same frame, and the list is not modified while it is being
                // enumerated.
                AddGuardsIfNeeded();
                AddGuardsIfRefugeesCrossed();

                foreach ( Guard guard in activeGuards )
                {
                    guard.Update( gameTime );
                }
            }
        }

        public override void Draw( GameTime gameTime )
        {
            if ( Enabled )
            {
                // A guard is drawn when fog display is off or its tile is Clear. Its CurrentGridX
                // and CurrentGridY must be inside the map, because isClear does no bounds check.
                foreach ( Guard guard in activeGuards )
                {
                    // Whether to use fog or not
                    if ( ( fog.isClear( guard.CurrentGridX , guard.CurrentGridY ) && fog.ShowFog ) || ( !fog.ShowFog ) )
                    {
                        guard.Draw( gameTime , myBatch );

                    }
                }
            }
        }

        /// <summary>
        /// Add a guard at x,y
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AddGuard( int x , int y )
        {
            // Converts tile to pixel coordinates; with 32-pixel tiles the spawn tile (5, 4)
            // becomes (160, 128).
            Guard newGuard = new Guard( new Vector2( x * world.TileWidth , y * world.TileHeight ) );
            // Any addition restarts the wait before the next timed spawn.
            frameCount = 0;
            activeGuards.Add( newGuard );
        }

        /// <summary>
        /// Add a guard at (5,4) if needed
        /// </summary>
        private void AddGuardsIfNeeded()
        {
            // if you need a guard add one
            if ( activeGuards.Count < initialGuardCount && frameCount > GUARD_CREATION_TIMER )
            {
                // The count includes guards added for crossings, so they also fill the initial
                // quota. With a quota of 3 and one crossing guard added first, only two timed
                // spawns follow.
                AddGuard( GUARD_STARTING_LOCATION_X , GUARD_STARTING_LOCATION_Y );
            }
        }

        /// <summary>
        /// Add a guard at (5,4) if refugee crossed
        /// </summary>
        private void AddGuardsIfRefugeesCrossed()
        {
            // At most one guard is added per Update, so a jump of two in the HUD count produces
            // guards on two consecutive frames.
            if ( numCrossed < headsUpDisplay.NumCrossed.number )
            {
                numCrossed++;
                AddGuard( GUARD_STARTING_LOCATION_X , GUARD_STARTING_LOCATION_Y );
            }
        }

        /// <summary>
        /// Determines how many guards to start a game with.
        /// </summary>
        private void SetInitialGuardCount()
        {
            // Any difficulty other than Easy or Medium uses the Hard settings.
            if ( levelManager.CurrentLevel.difficultySetting == Enums.DifficultySetting.Easy )
            {
                initialGuardCount = StaticGlobals.EasySettings.numberOfGuards;
            }
            else if ( levelManager.CurrentLevel.difficultySetting == Enums.DifficultySetting.Medium )
            {
                initialGuardCount = StaticGlobals.MediumSettings.numberOfGuards;
            }
            else
            {
                initialGuardCount = StaticGlobals.HardSettings.numberOfGuards;
            }
        }

        public void Activate()
        {
            Enabled = true;
        }

        public void Deactivate()
        {
            Enabled = false;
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
        /// This is where all fields are set for a fresh replay
        /// </summary>
        public void Reset()
        {
            // The HUD's crossed count starts again at 0, so the count of guards sent for it does too.
            numCrossed = 0;
            // Guards are removed but the saved map copies are kept for reuse; the world itself is
            // not restored here.
            activeGuards.Clear();
            SetInitialGuardCount();

            if ( world.Debug )
            {
                initialGuardCount = 0;
            }
        }
    }
}
