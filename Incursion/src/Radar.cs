/*
 * Draws a scaled-down map of the whole world at a fixed screen origin, with refugees, visible
 * guards, fog and a box showing the current view. The constructor gets the world, refugee manager,
 * fog and other services, registers itself as a service, and sizes each dot as one eighth of a
 * tile, rounded up. Draw walks every map cell through the tile layers, then adds character
 * markers, the fog overlay and the view box. TranslateWorldToRadar maps world pixels to radar
 * pixels for that box.
 */
#region Using Directives
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Incursion
{
    /// <summary>
    /// Manages the radar, which displays an overview of the map and enemy positions.
    /// </summary>
    public class Radar
    {
        #region Constants
        /// <summary>
        /// One eighth: a 32-pixel tile becomes a 4-pixel dot, and a 30-pixel tile rounds up from
        /// 3.75 to 4.
        /// </summary>
        private const float dotScale = .125f;
        /// <summary>
        /// Index in the world tile set of the tile drawn as the refugee marker; guardVal below does
        /// the same for guards.
        /// </summary>
        private const int refugeeVal = 61; // used for various elements in the world manager
        private const int guardVal = 60;
        /// <summary>
        /// Screen pixel position of the radar's top-left corner. Every dot and the view box are
        /// placed relative to it.
        /// </summary>
        private const int startPosX = 22;
        private const int startPosY = 569;
        #endregion 

        #region Member Variables

        GraphicsDevice device;
        SpriteBatch myBatch;
        ContentManager content;

        int dotWidth; // the width and height, in pixels, on the radar
        int dotHeight;
        /// <summary>
        /// The constructor sets these to map cells times dot size, so they hold pixels.
        /// </summary>
        int radarWidth; // the number of dots wide and high
        int radarHeight;

        Texture2D tileSet; // the tiles used to populate the map
        Texture2D charTileSet; // the tiles used to populate the characters
        Texture2D fogTileSet;
        Texture2D radarBox;

        IHUD hud; // the hud, for sending inputs and getting inputs
        IWorld world; // the game world
        IRefugeeManager refugeeManager;
        IGuardManager guardManager;
        IFogOfWar fog;

        Game myGame;
        #endregion

        #region Properties
        public int StartPosX
        {
            get { return startPosX; }
        }

        public int StartPosY
        {
            get { return startPosY; }
        }

        public Vector2 Origin
        {
            get { return new Vector2(startPosX, startPosY); }
        }
        public int DotWidth
        {
            get { return dotWidth; }
        }

        public int DotHeight
        {
            get { return dotHeight; }
        }

        public int RadarWidth
        {
            get { return radarWidth; }
        }

        public int RadarHeight
        {
            get { return radarHeight; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// This creates a radar object that will draw to the given viewport.
        /// </summary>
        /// <param name="theDevice">The device the radar will be drawn to.</param>
        /// <param name="aLoader">Content manager used to load the textures for the radar</param>
        public Radar(GraphicsDevice theDevice, ContentManager aLoader, SpriteBatch theBatch, Game game)
        {
            device = theDevice;
            content = aLoader;
            myBatch = theBatch;

            // IWorld must already be registered, since the dot and radar sizes below read its tile
            // and map dimensions.
            hud = (IHUD)game.Services.GetService(typeof(IHUD));
            world = (IWorld)game.Services.GetService(typeof(IWorld));
            refugeeManager = (IRefugeeManager)game.Services.GetService(typeof(IRefugeeManager));
            fog = (IFogOfWar)game.Services.GetService(typeof(IFogOfWar));
            myGame = game;
            // Registered under the concrete Radar type, so it is looked up by that type.
            game.Services.AddService(typeof(Radar), this);

            dotWidth = (int)Math.Ceiling(world.TileWidth * dotScale);
            dotHeight = (int)Math.Ceiling(world.TileHeight * dotScale);

            radarWidth = world.MapWidth * DotWidth;
            radarHeight = world.MapHeight * DotHeight;

            LoadContent();
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// This loads the textures and rectangles used by Radar to be drawn.
        /// </summary>
        private void LoadContent()
        {
            tileSet = content.Load<Texture2D>("Textures/final_tileset_5");
            charTileSet = content.Load<Texture2D>(@"Characters\characters");
            fogTileSet = content.Load<Texture2D>(@"Textures\fogTilesRedo");
            radarBox = content.Load<Texture2D>(@"Textures\radarBox");
        }


        /// <summary>
        /// This draws the radar.
        /// </summary>
        public void Draw(SpriteBatch myBatch)
        {
            // Draw only issues sprite draws. The caller must have begun the batch it passes in,
            // and ends it afterwards.
            int tileNum;

            Rectangle sourceRectangle = new Rectangle(); // used for every tile in the radar
            Rectangle destRectangle = new Rectangle();

            // The guard manager is fetched on the first Draw, not in the constructor, so it must
            // be registered by then.
            if (guardManager == null) {
                guardManager = (IGuardManager)myGame.Services.GetService(typeof(IGuardManager));
            }
            sourceRectangle.Width = world.TileWidth;
            sourceRectangle.Height = world.TileHeight;

            destRectangle.Width = dotWidth; // these are the rectangles with which the radar will be drawn
            destRectangle.Height = dotHeight;

            // For each cell the layers are drawn base, transition, then objects, so later layers
            // cover earlier ones.
            for (int width = 0; width < world.MapWidth; width++) // build the main layers
            {
                for (int height = 0; height < world.MapHeight; height++)
                {
                    destRectangle.X = startPosX + (width * dotWidth);
                    destRectangle.Y = startPosY + (height * dotHeight);

                    tileNum = world.Map[width, height];
                    // Tile indices run row by row across the tile set. With 10 tiles per row,
                    // index 23 is column 3, row 2.
                    sourceRectangle.X = (tileNum % world.TileSetXCount) * world.TileWidth;
                    sourceRectangle.Y = (tileNum / world.TileSetXCount) * world.TileHeight;

                    myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);

                    tileNum = world.MapTransition[width, height];
                    sourceRectangle.X = (tileNum % world.TileSetXCount) * world.TileWidth;
                    sourceRectangle.Y = (tileNum / world.TileSetXCount) * world.TileHeight;

                    myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);


                    tileNum = world.MapObjects[width, height];
                    // Object indices of 11 and below are not drawn.
                    if (tileNum > 11) // if it's not air...
                    {
                        sourceRectangle.X = (tileNum % world.TileSetXCount) * world.TileWidth;
                        sourceRectangle.Y = (tileNum / world.TileSetXCount) * world.TileHeight;
                        if (tileNum != (int)Enums.Items.LAND_MINE) // and not a mine
                        {
                            myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);
                        }
                        // Land mines show only where a mine sweeper can see them. Every other
                        // object above 11 is always drawn.
                        if (tileNum == (int)Enums.Items.LAND_MINE && refugeeManager.CanAMineSweeperSeeThisMine(width, height)) // this is a mine a mine sweeper can see
                        {
                            myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);
                        }
                    }

                }
            }

            // The refugee source rectangle is set once and reused for each active refugee at its
            // grid cell. Refugees are drawn whatever the fog state.
            sourceRectangle.X = (refugeeVal % world.TileSetXCount) * world.TileWidth;
            sourceRectangle.Y = (refugeeVal / world.TileSetXCount) * world.TileHeight;

                foreach (Refugee aRefugee in refugeeManager.ActiveRefugees)
                {
                        destRectangle.X = startPosX + (aRefugee.CurrentGridX * dotWidth);
                        destRectangle.Y = startPosY + (aRefugee.CurrentGridY * dotHeight);

                        myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);
                }

                sourceRectangle.X = (guardVal % world.TileSetXCount) * world.TileWidth;
                sourceRectangle.Y = (guardVal / world.TileSetXCount) * world.TileHeight;
                foreach (Guard currentGuard in guardManager.ActiveGuards)
                {
                    // Guards show only on cells the fog has cleared, or everywhere when fog
                    // display is off.
                    if (fog.isClear(currentGuard.CurrentGridX, currentGuard.CurrentGridY) || !fog.ShowFog)
                    {
                        destRectangle.X = startPosX + (currentGuard.CurrentGridX * dotWidth);
                        destRectangle.Y = startPosY + (currentGuard.CurrentGridY * dotHeight);
                        myBatch.Draw(tileSet, destRectangle, sourceRectangle, Color.White);
                    }
                }

            #region Fog of War

                if (fog.ShowFog) {
                    // Fog tiles sit in one row of the fog texture, and each cell's FogMap value
                    // picks the column.
                    sourceRectangle.Y = 0;

                    for (int width = 0; width < world.MapWidth; width++) {

                        for (int height = 0; height < world.MapHeight; height++) {
                            destRectangle.X = startPosX + (width * dotWidth);
                            destRectangle.Y = startPosY + (height * dotHeight);

                            sourceRectangle.X = (int)fog.FogMap[width, height] * world.TileWidth;
                            myBatch.Draw(fogTileSet, destRectangle, sourceRectangle, Color.White);
                        }
                    }
                }

            #endregion

                // The box's top-left is the world draw position in radar pixels plus the origin.
                // The scale stretches the box texture over one more cell than the viewport each
                // way. For example, a 20-cell-wide view with 4-pixel dots gives a box 84 pixels
                // wide.
                myBatch.Draw(radarBox, (this.TranslateWorldToRadar(world.DrawPosition) + this.Origin), null, Color.White, 0, Vector2.Zero, new Vector2(((float)(world.ViewPortWidth+1) * dotWidth) / radarBox.Width, ((float)(world.ViewPortHeight+1) * dotHeight) / radarBox.Height), SpriteEffects.None, 0); // this is the viewview bounding box
        }

        public Vector2 TranslateWorldToRadar(Vector2 worldPosition)
        {
            float worldWidth = world.MapWidth * world.TileWidth;
            float worldHeight = world.MapHeight * world.TileHeight;

            // Scales by the radar-to-world ratio. On a 100-tile map of 32-pixel tiles with 4-pixel
            // dots, world x 800 of 3200 maps to radar x 100 of 400.
            return new Vector2((worldPosition.X / worldWidth) * radarWidth, (worldPosition.Y / worldHeight) * radarHeight);
        }
        #endregion
    }
}
