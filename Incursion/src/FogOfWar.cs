/*
 * Keeps a fog grid with one Enums.Weather value per world tile, starting all Misty, and reveals
 * tiles by setting them Clear. The constructor registers the component under IFogOfWar. Initialize
 * fetches the world and refugee manager, and LoadContent sizes the grid from the world map and
 * loads the fog textures. Each unpaused Update clears a diamond around every active refugee and a
 * square around every house. Nothing in Update turns Clear tiles back to Misty, so revealed ground
 * stays revealed until Reset. Draw overlays fog on the visible tiles, and other components call
 * isClear, GetFogSquare or IsSqaureInFogRange to ask whether a tile is revealed.
 */
using System;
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
    /// Class stores the global FogOfWar
    /// </summary>
    public class FogOfWar : DrawableGameComponent, IFogOfWar
    {
        #region Fields

        /// <summary>
        /// Half-width of the square revealed around each house tile: offsets -2..2 give a 5 by 5
        /// block, clipped at the map edges.
        /// </summary>
        private const int houseRange = 2;
        private GraphicsDevice device;
        private ContentManager content;
        private SpriteBatch myBatch;
        private IWorld world;
        private IRefugeeManager refugeeMan;

        /// <summary>
        /// Indexed [x, y] and sized MapWidth by MapHeight when content loads; every access other
        /// than isClear stays within the world dimensions.
        /// </summary>
        private Enums.Weather[,] fogMap;

        private Texture2D foggyTileSet;
        private bool paused;

        public int sign = 1;
        /// <summary>
        /// When false, Draw skips the overlay and GuardManager draws every guard whatever the fog;
        /// Reset sets it back to true.
        /// </summary>
        private bool showFog = true;

        /// <summary>
        /// Returns the live grid rather than a copy, so a caller's writes change what this
        /// component draws and reports. An assigned array must be at least MapWidth by MapHeight,
        /// because every loop here runs to those bounds.
        /// </summary>
        public Enums.Weather[,] FogMap
        {
            get
            {
                return fogMap;
            }
            set
            {
                fogMap = value;
            }
        }

        public bool ShowFog
        {
            get
            {
                return showFog;
            }
            set
            {
                showFog = value;
            }
        }

        public int Sign
        {
            get
            {
                return sign;
            }
            set
            {
                sign = value;
            }
        }

        /// <summary>
        /// Overwritten with 4 at the start of ClearBaseFormation and IsSqaureInFogRange, so the
        /// diamond radius is 4 whatever this field starts as.
        /// </summary>
        private int refugeeRange = 2;

        private Texture2D foggyTileSet2;

        #endregion

        public FogOfWar( bool status )
            : base( Game1.game )
        {
            // Registering in the constructor puts the component into the game's update and draw
            // loops. It also lets other components find it by IFogOfWar before any of them
            // initialize.
            Game.Components.Add( this );
            Game.Services.AddService( typeof( IFogOfWar ) , this );
            // Enabled gates the framework's calls to Update and is also checked in Draw, so a
            // disabled fog neither reveals tiles nor draws.
            Enabled = status;
        }

        /// <summary>
        /// Set what you need here
        /// </summary>
        public override void Initialize()
        {
            // Both services must be fetched before base.Initialize, because that call runs
            // LoadContent, which reads the world's map size.
            world = ( IWorld ) Game1.game.Services.GetService( typeof( IWorld ) );
            refugeeMan = ( IRefugeeManager ) Game.Services.GetService( typeof( IRefugeeManager ) );
            base.Initialize();
        }

        /// <summary>
        /// Load other devices , read from file , anything that takes time goes here
        /// </summary>
        protected override void LoadContent()
        {
            // Game1 fills these statics in its own Initialize before initializing components, so
            // they are already set when this runs.
            device = Game1.device;
            content = Game1.content;
            myBatch = Game1.spriteBatch;
            Load();

            base.LoadContent();
        }

        /// <summary>
        /// Load the foggy tile set
        /// </summary>
        private void Load()
        {
            // The grid is allocated only here; Reset refills it in place instead of resizing it.
            fogMap = new Enums.Weather[ world.MapWidth , world.MapHeight ];
            MakeEveryThingFoggy();

            // Draw reads this sheet, taking the tile-wide column at fog value times TileWidth.
            foggyTileSet2 = content.Load<Texture2D>( @"Textures//fogTilesRedo" );
            foggyTileSet = content.Load<Texture2D>( @"Textures//fog2" );
        }

        /// <summary>
        /// Cover the whole map in fog
        /// </summary>
        private void MakeEveryThingFoggy()
        {
            // set all fog to misty
            for ( int i = 0 ; i < world.MapWidth ; i++ )
            {
                for ( int j = 0 ; j < world.MapHeight ; j++ )
                {
                    fogMap[ i , j ] = Enums.Weather.Misty;
                }
            }
        }

        /// <summary>
        /// Update the fog map
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update( GameTime gameTime )
        {
            // Pausing freezes reveals, but Draw keeps showing the current fog.
            if ( !paused )
            {
                // Refugees are handled before houses; both steps only set tiles Clear, so the
                // order does not change the result.
                MakeGuysClear();
                MakeHousesClear(); 
            }
        }

        /// <summary>
        /// Cover the whole world with fog
        /// </summary>
        private void MakeEverythingMisty()
        {
            for ( int i = 0 ; i < world.MapWidth ; i++ )
            {
                for ( int j = 0 ; j < world.MapHeight ; j++ )
                {
                    if ( fogMap[ i , j ] == Enums.Weather.Clear )
                    {
                        fogMap[ i , j ] = Enums.Weather.Misty;
                    }
                }
            }
        }

        /// <summary>
        /// Clear out a portion of the house
        /// </summary>
        private void MakeHousesClear()
        {
            for ( int i = 0 ; i < world.MapWidth ; i++ )
            {
                for ( int j = 0 ; j < world.MapHeight ; j++ )
                {
                    // The whole map is rescanned on every Update, which costs MapWidth times
                    // MapHeight checks per frame even when there are no houses.
                    if ( world.MapObjects[ i , j ] == ( int ) Enums.Items.HOUSE )
                    {
                       
                        for ( int k = -houseRange; k <= houseRange; k++ )
                        {
                            for ( int l = -houseRange; l <= houseRange; l++ )
                            {
                                // Each of the 25 target tiles is bounds-checked on its own. For
                                // example, a house at (0, 0) reveals only the 3 by 3 corner block
                                // covering tiles 0..2 on both axes.
                                if ( ( i + k >= 0 ) && ( i + k < world.MapWidth ) && ( j - l >= 0 ) && ( j - l < world.MapHeight ) )
                                {
                                    fogMap[ i + k , j - l ] = Enums.Weather.Clear;
                                }
                            }
                        }
                    
                    }

                }
            }
        }

        /// <summary>
        /// clear out a portion of the foggy world where a guy is standing in formation
        /// </summary>
        private void MakeGuysClear()
        {
            foreach ( Refugee myRef in refugeeMan.ActiveRefugees )
            {
                // Every case, including default, calls ClearBaseFormation, so all refugee types
                // reveal the same radius-4 diamond.
                switch ( myRef.Type )
                {
                    case Enums.RefugeeType.Normal:
                        ClearBaseFormation( myRef );
                        break;
                    case Enums.RefugeeType.Digger:
                        ClearBaseFormation( myRef );
                        break;
                    case Enums.RefugeeType.Snipper:
                        ClearBaseFormation( myRef );
                        break;
                    case Enums.RefugeeType.Sprinter:
                        ClearBaseFormation( myRef );
                        break;
                    default:
                        ClearBaseFormation( myRef );
                        break;
                }
            }
        }

        /// <summary>
        ///  Draw the foggy world
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw( GameTime gameTime )
        {
            if ( Enabled )
            {
                if ( showFog )
                {
                    myBatch.Begin();

                    #region Implement your batch drawing here

                    // Converts the camera's pixel position to the top-left visible tile; for
                    // DrawPosition.X = 70 and 32-pixel tiles, x = 2.
                    int x = ( int ) ( world.DrawPosition.X / world.TileWidth );
                    int y = ( int ) ( world.DrawPosition.Y / world.TileHeight );
                    // The negated remainder shifts the grid left by the part of the first tile
                    // scrolled off screen; 70 % 32 = 6 gives xOffset = -6.
                    int xOffset = -( ( int ) world.DrawPosition.X % world.TileWidth );
                    int yOffset = -( ( int ) world.DrawPosition.Y % world.TileHeight );

                    // One extra column and row cover the partial tile exposed on the far edge when
                    // the view is not tile-aligned.
                    for ( int i = 0 ; i < ( world.ViewPortWidth + 1 ) ; i++ )
                    {
                        for ( int j = 0 ; j < ( world.ViewPortHeight + 1 ) ; j++ )
                        {
                            int foggy = GetFogSquare( x + i , y + j );

                            // -1 marks a tile outside the map, which gets no overlay.
                            if ( foggy != -1 )
                            {
                                Rectangle sourceRectangle = new Rectangle( foggy * world.TileWidth , 0 , world.TileWidth , world.TileHeight );
                                Vector2 destinationRectangle = new Vector2( i * world.TileWidth + xOffset , j * world.TileHeight + yOffset );

                                // Only tiles whose value casts to 1 are drawn; tiles with any
                                // other value leave the ground visible.
                                if ( foggy == 1 )
                                {
                                    myBatch.Draw( foggyTileSet2 , destinationRectangle , sourceRectangle , Color.White );
                                }

                            }
                        }
                    } 
                    #endregion

                    myBatch.End();
                }
            }
        }

        #region Methods
        /// <summary>
        /// Checks to see if the fogWorld is clear at x,y
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool isClear( int x , int y )
        {
            // There is no bounds check here, so an x or y outside the map throws
            // IndexOutOfRangeException; callers must pass in-map grid coordinates.
            return ( fogMap[ x , y ] == Enums.Weather.Clear ) ;
        }

        /// <summary>
        /// Clear out the world around the person
        /// </summary>
        /// <param name="person"></param>
        private void ClearBaseFormation( Refugee person )
        {
            refugeeRange = 4;
            // k runs 0, -1, ..., -4 and j spans -(4 + k)..(4 + k), so row offset k has 9 + 2k
            // tiles. Mirroring each tile with (-j, -k) fills the rows above and below, giving a
            // 41-tile diamond. The k = 0 row is simply written twice.
            for ( int k = 0 ; k > ( -refugeeRange - 1 ) ; k-- )
            {
                for ( int j = -( refugeeRange + k ) ; j < refugeeRange + k + 1 ; j++ )
                {
                    // Each tile is bounds-checked separately, so near an edge only the in-map part
                    // of the diamond is cleared.
                    if ( ( person.CurrentGridX + j >= 0 ) && ( person.CurrentGridX + j < world.MapWidth ) && ( person.CurrentGridY + k >= 0 ) && ( person.CurrentGridY + k < world.MapHeight ) )
                    {
                        fogMap[ person.CurrentGridX + j , person.CurrentGridY + k ] = Enums.Weather.Clear;
                    }

                    if ( ( person.CurrentGridX - j >= 0 ) && ( person.CurrentGridX - j < world.MapWidth ) && ( person.CurrentGridY - k >= 0 ) && ( person.CurrentGridY - k < world.MapHeight ) )
                    {
                        fogMap[ person.CurrentGridX - j , person.CurrentGridY - k ] = Enums.Weather.Clear;
                    }
                }
            }
        }

        /// <summary>
        /// Get theCurrent Fog map
        /// </summary>
        public int GetFogSquare( int x , int y )
        {
            // Returns the raw Weather value as an int, or -1 for off-map coordinates, which Draw
            // treats as nothing to draw.
            if ( ( x >= 0 ) && ( x < world.MapWidth ) && ( y >= 0 ) && ( y < world.MapHeight ) )
            {
                return ( int ) fogMap[ x , y ];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Checks to see if the square is in the persons fog range.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="targetSquare"></param>
        /// <returns></returns>
        public bool IsSqaureInFogRange( Person person , Point targetSquare )
        {
            // Walks the same radius-4 diamond as ClearBaseFormation but only compares positions,
            // without reading the fog grid. It returns true exactly when the target is inside the
            // map and within Manhattan distance 4. For a person at (10, 10), (12, 8) is in range
            // (2 + 2) and (13, 8) is not (3 + 2).
            refugeeRange = 4;
            for ( int k = 0 ; k > ( -refugeeRange - 1 ) ; k-- )
            {
                for ( int j = -( refugeeRange + k ) ; j < refugeeRange + k + 1 ; j++ )
                {
                    if ( ( person.CurrentGridX + j >= 0 ) && ( person.CurrentGridX + j < world.MapWidth ) && ( person.CurrentGridY + k >= 0 ) && ( person.CurrentGridY + k < world.MapHeight ) )
                    {
                        if ( person.CurrentGridX + j == targetSquare.X && person.CurrentGridY + k == targetSquare.Y )
                        {
                            return true;
                        }
                    }

                    if ( ( person.CurrentGridX - j >= 0 ) && ( person.CurrentGridX - j < world.MapWidth ) && ( person.CurrentGridY - k >= 0 ) && ( person.CurrentGridY - k < world.MapHeight ) )
                    {
                        if ( person.CurrentGridX - j == targetSquare.X && person.CurrentGridY - k == targetSquare.Y )
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        #region IManager
        /// <summary>
        /// the activate state
        /// </summary>
        public void Activate()
        {
            Enabled = true;
        }

        /// <summary>
        /// the deactivate state
        /// </summary>
        public void Deactivate()
        {
            Enabled = false;
        }

        public void Pause()
        {
            // Update then skips all reveals, while Draw still runs.
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Reset all all new game state variables
        /// </summary>
        public void Reset()
        {
            this.showFog = true;
            // Refogs the whole map and re-reveals the houses at once; the refugee diamonds come
            // back on the next unpaused Update.
            MakeEveryThingFoggy();
            MakeHousesClear();
        }

        #endregion
    }
}
