/*
 * Holds the per-square layers of a 30 by 30 level and draws the visible part of them. When
 * constructed, the component registers itself as the IWorld service. Initialize resolves the
 * refugee, guard, level, logic and cursor services, and LoadContent loads fonts. LoadInMaps must
 * run for the current level before anything is drawn, because it loads the tile sheet and
 * allocates the grid arrays. Update counts down the sighting layer and steps the tile animation.
 * Draw stacks terrain, transitions, tunnels, objects, optional debug text and house icons,
 * scrolled by drawPosition, and other components read and write the same arrays through the get
 * and set methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.IO;

namespace Incursion
{
    /// <summary>
    /// Game component and IWorld service. It owns the grid arrays, so any component that reaches
    /// them through this class sees and changes the same data.
    /// </summary>
    class World : DrawableGameComponent, IWorld
    {
        #region Constants
        /// <summary>
        /// Seconds of accumulated game time before one decay step. Each step lowers a sighting
        /// value by 1, so a value of 3 lasts about three seconds.
        /// </summary>
        const float SIGHTING_DECAY_TIME = 1.0f;
        #endregion

        #region Fields
        GraphicsDevice device;
        ContentManager content;
        ILevelManager levelManager;
        ILogicController logic;
        IRefugeeManager refugeeMan;
        IGuardManager guardMan;
        ICursor cursor;

        //we hardcode this in for now until C# has C++ style macros..
        const int tileSetXCount = 12;
        /// <summary>
        /// A tile index n is read from column n % 12 and row n / 12 of the 12-column sheet. For
        /// example, 108 is column 0, row 9, which is source pixel (0, 432).
        /// </summary>
        const int tileSetYCount = 12;
        /// <summary>
        /// The tunnel sheet has 10 columns, so tunnel value n is read from column n % 10 and row n
        /// / 10.
        /// </summary>
        const int tunnelTileSetXCount = 10;
        const int tunnelTileSetYCount = 6;
        /// <summary>
        /// Every layer is allocated at this size. LoadInMaps reads mapWidth lines of mapWidth
        /// values, which works only because width and height are equal.
        /// </summary>
        const int mapWidth = 30;
        const int mapHeight = 30;
        const int iconWidth = 24;
        const int iconHeight = 24;
        /// <summary>
        /// tileAnimationFrame runs from 0 through this value inclusive. Because it resets only when
        /// it exceeds 7, the start tile is drawn as 108 through 115, which is eight frames.
        /// </summary>
        int tileAnimationFrameCount = 7;
        /// <summary>
        /// Only a terrain value equal to this index is animated. Draw adds the current frame to it.
        /// </summary>
        int tileAnimationStartFrame = 108; //This is the frame in the spritesheet where the first animating frame is located.

        const int mapDisplayOffsetX = 5;
        const int mapDisplayOffsetY = 5;
        /// <summary>
        /// Draw loops over viewPortWidth + 1 by viewPortHeight + 1 squares (22 by 15). This covers
        /// the partly visible column and row when drawPosition is not a multiple of 48.
        /// </summary>
        const int viewPortWidth = 21;
        const int viewPortHeight = 14;
        /// <summary>
        /// Used both as the on-screen size of a square and as the size of a source cell in both
        /// sprite sheets.
        /// </summary>
        const int tileWidth = 48;
        const int tileHeight = 48;

        /// <summary>
        /// Seconds between animation frames. A full eight-frame cycle takes about 0.8 s.
        /// </summary>
        float animationDelay = 0.1f;

        Texture2D tileSet;            //our srite sheet
        Texture2D tunnelTileSet;       //Sprite sheet for all tunnels.
        Texture2D squareFrame;

        int[,] map;                 //our map data
        int[,] mapTransition;       //The transition layer.
        int[,] mapObjects;          //our object layer
        /// <summary>
        /// Built in LoadInMaps from every terrain or object value above 6, leaving land mines out.
        /// It is also changed later through SetCollisionMapSquare.
        /// </summary>
        int[,] collisionMap;        //where we put all immobile walls, mines, agent holders
        int[,] agentMap;            //for agents only, discourages other agents
        int[,] undergroundAgentMap; //for agents only, discourages other agents in the underground.
        /// <summary>
        /// DecaySightingMap lowers each positive value by one per step. When a value reaches 0, the
        /// pickup value on that square is cleared.
        /// </summary>
        int[,] sightingMap;         //each value has a 1 second half life. At the end of the second, if the value is 0, we also set the pickup value to 0.
        /// <summary>
        /// Filled with the house number, 1 upward, in the order LoadInMaps scans the houses.
        /// </summary>
        int[,] houseMap;            //tells the ui which icon to display, 1-2 shovel, 3-4 shoes,
                                    // 5 shears, 6 detector, 0 no house (size: MapWidth * MapHeight)
        int[,] pickUpMap;           //shows if the player has run into a mine or gold or tunnel
                                    //value has item number  1,2=gold, 3=mine, 4=tunnel entrance (size: MapWidth * MapHeight)
        int[,] tunnelMap;           //tells world where tunells exsist. Takes enum TunnelParts

        /// <summary>
        /// LoadInMaps appends one icon per numbered house. DrawIcons prices each icon by its index
        /// in this list.
        /// </summary>
        List<Icon> icons = new List<Icon>();

        /// <summary>
        /// populateMines keeps drawing random squares until exactly this many mines are placed.
        /// </summary>
        int mineCount = 10;
        int viewPortX;
        int viewPortY;
        int scrollDistance = 8;

        /// <summary>
        /// World pixel coordinate shown at the top-left of the screen. The start value (0, 700)
        /// gives first row 14 (700 / 48), shifted up by the remaining 28 pixels.
        /// </summary>
        Vector2 drawPosition = new Vector2(0, 700);
        /// <summary>
        /// Seconds gathered since the last decay step. It is reset to 0 rather than reduced, so
        /// time over the threshold is dropped.
        /// </summary>
        float sightingDecayTimer;
        int moveCount;
        /// <summary>
        /// Current animation frame, 0 to 7, added to the animated tile index at draw time.
        /// </summary>
        int tileAnimationFrame = 0;
        float animationTime;

        SpriteFont font;
        SpriteFont debugFont;
        public bool debug;
        /// <summary>
        /// When debug is also on, adds search-parent coordinates for the first selected refugee and
        /// the first active guard.
        /// </summary>
        bool superDebug;
        bool stepping;
        /// <summary>
        /// The shared batch from Game1. Draw fetches it again each frame.
        /// </summary>
        SpriteBatch myBatch;

        /// <summary>
        /// Tells whether the arrow keys should move the faster X or Y directions first.
        /// </summary>
        int numMovesX;
        int numMovesY;
        /// <summary>
        /// Stops only the work in Update. Draw still renders while paused.
        /// </summary>
        bool paused;
        #endregion

        #region Properties
        public List<Icon> Icons
        {
            get { return icons; }
            set { icons = value; }
        }
        public int ScrollDistance
        {
            get { return scrollDistance; }
            set { scrollDistance = value; }
        }
        public Vector2 DrawPosition
        {
            get { return drawPosition; }
            set { drawPosition = value; }
        }
        public int NumMovesX
        {
            get { return numMovesX; }
            set { numMovesX = value; }
        }
        public int NumMovesY
        {
            get { return numMovesY; }
            set { numMovesY = value; }
        }
        public int MoveCount
        {
            get { return moveCount; }
            set { moveCount = value; }
        }

        /// <summary>
        /// Arrays are reference types, so this returns the live layer, and writes through it change
        /// the world directly.
        /// </summary>
        public int[,] AgentMap
        {
            get { return agentMap; }
            set { agentMap = value; }
        }
        public int[,] HouseMap
        {
            get { return houseMap; }
            set { houseMap = value; }
        }
        public int[,] SightingMap
        {
            get { return sightingMap; }
            set { sightingMap = value; }
        }
        /// <summary>
        /// There is no setter, but the returned array is the live layer and its contents can still
        /// be written.
        /// </summary>
        public int[,] CollisionMap
        {
            get { return collisionMap; }
        }
        /// <summary>
        /// Replacing the array does not rebuild mapTransition or collisionMap. Those are derived
        /// from map only inside LoadInMaps.
        /// </summary>
        public int[,] Map
        {
            get { return map; }
            set { map = value; }
        }
        /// <summary>
        /// Tells whether a refugee has picked up anything.
        /// </summary>
        public int[,] PickUpMap
        {
            get { return pickUpMap; }
            set { pickUpMap = value; }
        }

        public int[,] MapObjects
        {
            get { return mapObjects; }
            set { mapObjects = value; }
        }

        public int TileSetXCount
        {
            get { return tileSetXCount; }
        }
        public int TileSetYCount
        {
            get { return tileSetYCount; }
        }
        public int ViewPortX
        {
            get { return viewPortX; }
            set { viewPortX = value; }
        }
        public int ViewPortY
        {
            get { return viewPortY; }
            set { viewPortY = value; }
        }
        public int ViewPortWidth
        {
            get { return viewPortWidth; }
        }
        public int ViewPortHeight
        {
            get { return viewPortHeight; }
        }
        public int TileWidth
        {
            get { return tileWidth; }
        }
        public int TileHeight
        {
            get { return tileHeight; }
        }
        public int MapWidth
        {
            get { return mapWidth; }
        }
        public int MapHeight
        {
            get { return mapHeight; }
        }
        public Texture2D TileSet
        {
            get { return tileSet; }
        }
        public int[,] MapTransition
        {
            get { return mapTransition; }
        }
        public bool Debug
        {
            get { return debug; }
            set { debug = value; }
        }
        public bool SuperDebug
        {
            get { return superDebug; }
            set { superDebug = value; }
        }
        /// <summary>
        /// An auto-property with its own hidden storage. It does not read or write the stepping
        /// field.
        /// </summary>
        public bool Stepping
        {
            get;set;
        }
        #endregion

        #region Initialization and Activation Methods

        /// <summary>
        /// Registration happens at construction so that other components can find IWorld in their
        /// Initialize. status decides whether the world starts enabled.
        /// </summary>
        public World(bool status)
            : base(Game1.game)
        {
            // A second World built on the same game would try to register the same service type
            // again.
            Game1.game.Services.AddService(typeof(IWorld), this);
            Game1.game.Components.Add(this);
            Enabled = status;
        }

        /// <summary>
        /// Each lookup is a plain cast of GetService. A service that was never registered leaves
        /// its field null, and the first member access on it throws.
        /// </summary>
        public override void Initialize()
        {
            refugeeMan = (IRefugeeManager)Game.Services.GetService(typeof(IRefugeeManager));
            guardMan = (IGuardManager)Game.Services.GetService(typeof(IGuardManager));
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));
            logic = (ILogicController)Game.Services.GetService(typeof(ILogicController));
            cursor = (ICursor)Game.Services.GetService(typeof(ICursor));
            base.Initialize();
        }

        /// <summary>
        /// The level tile sheet is not loaded here, because its asset name comes from the current
        /// level. LoadInMaps loads it.
        /// </summary>
        protected override void LoadContent()
        {
            device = Game1.device;
            content = Game1.content;
            myBatch = Game1.spriteBatch;

            font = Game1.content.Load<SpriteFont>("Fonts/HudFont");
            debugFont = Game1.content.Load<SpriteFont>("Fonts/debugFont");
            squareFrame = Game1.content.Load<Texture2D>("Textures/Debug/squareFrame");
            tunnelTileSet = Game1.content.Load<Texture2D>("Textures/tunnelSheet3");

            base.LoadContent();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// While paused, neither timer accumulates, so sighting values and animation frames freeze
        /// where they are.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!paused)
            {
                UpdateSightingMap(gameTime);
                ProcessAnimations(gameTime);
            }
        }

        private void UpdateSightingMap(GameTime gameTime)
        {
            //Update the sighting map to remove (decay) any agent sighting information
            sightingDecayTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A strict greater-than is used. At 60 updates a second, decay fires on the first
            // frame after a full second has been counted.
            if (sightingDecayTimer > SIGHTING_DECAY_TIME)
            {
                DecaySightingMap();
                sightingDecayTimer = 0.0f;
            }
        }

        /// <summary>
        /// Advances at most one frame per Update, however much time has passed. The frame wraps to
        /// 0 after 7.
        /// </summary>
        private void ProcessAnimations(GameTime gameTime)
        {
            //WORLD FOR LIQUID ANIMATING TILE AND OTHER ANIMATIONS< WE CAN ADD MORE HERE IF NECESSARY:

            animationTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (animationTime >= animationDelay)
            {
                tileAnimationFrame++;
                if (tileAnimationFrame > tileAnimationFrameCount)
                { tileAnimationFrame = 0; }
                animationTime = 0.0f;
            }
        }

        /// <summary>
        /// Enabled is checked here as well, so Deactivate also stops drawing, not just updating.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (Enabled)
            {
                myBatch = Game1.spriteBatch;
                myBatch.Begin();
                int tileNdx;
                //get the tileStart index and viewport width 
                //based on the drawPostion.

                int xTileStart = (int)drawPosition.X / tileWidth;
                // Example: drawPosition (100, 700) gives start tile (2, 14). The offsets are -4
                // and -28, so square (2, 14) is drawn at screen (-4, -28).
                int yTileStart = (int)drawPosition.Y / tileHeight;

                int xOffSet = -((int)drawPosition.X % tileWidth);
                int yOffSet = -((int)drawPosition.Y % tileHeight);

                //draws viewportWidth columns, each with viewport height number
                //of tiles going in each loop.
                for (int x = 0; x < viewPortWidth+1; x++)
                {
                    // With drawPosition clamped to at most (432, 768), the start tile is at most
                    // (9, 16). The loop therefore reaches one index past the map, at 30.
                    for (int y = 0; y < viewPortHeight+1; y++)
                    {
                        // GetMapSquare is the only accessor that returns -1 off the map. The check
                        // below also protects the direct indexing of mapTransition, tunnelMap and
                        // mapObjects in this block.
                        tileNdx = GetMapSquare(xTileStart + x, yTileStart + y);

                        if (tileNdx != -1) // aka if not on the edge of the map
                        {
                            // Only the first animated index is swapped. A square already stored as
                            // 109 to 115 is drawn as that fixed frame.
                            if (tileNdx == tileAnimationStartFrame)
                            {
                                tileNdx += tileAnimationFrame;
                            }

                            //find the id of the tile in the 12 x 12 tilesheet
                            //X and Y are the coordinates of the tile in the spritesheet.
                            Rectangle tileRec = new Rectangle((tileNdx % tileSetXCount) * tileWidth, (tileNdx / tileSetXCount) * tileHeight, tileWidth, tileHeight);
                            // Screen position is the loop column and row times 48 plus the
                            // negative sub-tile offset. For example, y = 1 with yOffSet -28 lands
                            // at 20.
                            Vector2 drawLoc = new Vector2(x * tileWidth + xOffSet, y * tileHeight + yOffSet);
                            myBatch.Draw(tileSet, drawLoc, tileRec, Color.White);

                            //** Draw the Overlay or *Transition layer. (grass to ice transition, lava to land transition, etc..) **

                            tileNdx = mapTransition[xTileStart + x, yTileStart + y];
                            // Transition value t is read from the same level sheet. The default
                            // 120 is column 0, row 10, and 126 (Israel) is column 6, row 10.
                            tileRec = new Rectangle((tileNdx % tileSetXCount) * tileWidth, (tileNdx / tileSetXCount) * tileHeight, tileWidth, tileHeight);
                            drawLoc = new Vector2(x * tileWidth + xOffSet, y * tileHeight + yOffSet);
                            myBatch.Draw(tileSet, drawLoc, tileRec, Color.White);

                            //Add the Tunnels to the level:**
                            DrawTunnel(xTileStart, yTileStart, x, y, drawLoc);

                            //** Put the map objects like mines and gold on the map too: **
                            tileNdx = mapObjects[xTileStart + x, yTileStart + y];
                            // The default SpriteBatch mode draws in call order, so objects land
                            // above tunnels, transitions and terrain.
                            tileRec = new Rectangle((tileNdx % tileSetXCount) * tileWidth, (tileNdx / tileSetXCount) * tileHeight, tileWidth, tileHeight);
                            drawLoc = new Vector2(x * tileWidth + xOffSet, y * tileHeight + yOffSet);

                            // Values 0 to 11 are the first sheet row and are never drawn as
                            // objects. This means 0 is an empty object square.
                            if (tileNdx > 11)
                            {
                                if (tileNdx != (int)Enums.Items.LAND_MINE)
                                {
                                    myBatch.Draw(tileSet, drawLoc, tileRec, Color.White);
                                }
                                // A mine stays in mapObjects while hidden. It is drawn only when
                                // the refugee manager reports that a mine sweeper can see that
                                // square.
                                if (tileNdx == (int)Enums.Items.LAND_MINE)
                                {
                                    //see if the mine should be visible or not..
                                    if (refugeeMan.CanAMineSweeperSeeThisMine(xTileStart + x, yTileStart + y))
                                    {
                                        myBatch.Draw(tileSet, drawLoc, tileRec, Color.White);
                                    }
                                }
                            }
                            if (debug)
                            {
                                DrawDebugInfo(xTileStart, yTileStart, x, y, drawLoc);
                            }
                        }
                    }
                }
                // Icons are drawn in the same Begin/End pass, after every square, so they sit on
                // top of the map.
                DrawIcons();
                myBatch.End();
            }
        }

        /// <summary>
        /// Takes the loop column and row plus the start tile and rebuilds the map square itself.
        /// drawLoc is the screen spot already computed by Draw.
        /// </summary>
        private void DrawTunnel(int startTileX, int startTileY, int x, int y, Vector2 drawLoc)
        {
            //** Add the Tunnels to the level:**
            int tileNdx = GetTunnelMapSquare(x + startTileX, y + startTileY);
            Rectangle tileRec = new Rectangle((tileNdx % tunnelTileSetXCount) * tileWidth, (tileNdx / tunnelTileSetXCount) * tileHeight, tileWidth, tileHeight);

            // A tunnel value of 0 draws nothing. Any other value selects a cell of the 10-column
            // tunnel sheet.
            if (tileNdx != 0)
            {
                myBatch.Draw(tunnelTileSet, drawLoc, tileRec, Color.White);
            }
        }

        /// <summary>
        /// Each value is printed at a fixed pixel offset inside the square. In order these are the
        /// agent, underground agent, collision, pickup and sighting values, then the grid
        /// coordinate.
        /// </summary>
        private void DrawDebugInfo(int startTileX, int startTileY, int x, int y, Vector2 drawLoc)
        {
            // squareFrame outlines the square so the per-square numbers can be told apart.
            myBatch.Draw(squareFrame, drawLoc, Color.White);
            
            Point currentGridSquare = new Point(x + startTileX, y + startTileY);
            logic.ConvertGridToViewport(currentGridSquare.X, currentGridSquare.Y);

            myBatch.DrawString(debugFont, GetAgentMapSquare(currentGridSquare).ToString(), new Vector2(drawLoc.X + 2, drawLoc.Y), Color.Black);
            myBatch.DrawString(debugFont, GetUndergroundAgentMapSquare(currentGridSquare).ToString(), new Vector2(drawLoc.X + 12, drawLoc.Y), Color.Green);
            myBatch.DrawString(debugFont, GetCollisionMapSquare(currentGridSquare).ToString(), new Vector2(drawLoc.X + 30, drawLoc.Y), Color.Black);
            myBatch.DrawString(debugFont, PickUpMap[currentGridSquare.X, currentGridSquare.Y].ToString(), new Vector2(drawLoc.X + 30, drawLoc.Y + 20), Color.White);
            myBatch.DrawString(debugFont, GetSightingMapSqaure(currentGridSquare).ToString(), new Vector2(drawLoc.X + 10, drawLoc.Y + 20), Color.Yellow);
            myBatch.DrawString(debugFont, "(" + currentGridSquare.X.ToString() + "," + currentGridSquare.Y.ToString() +
                ")", new Vector2(drawLoc.X + 2, drawLoc.Y + 33), Color.White);
            // The search-parent text is drawn at offsets 11 and 22 below the top of the square.
            if (superDebug)
            {
                DrawDstarDebugInfo(ref drawLoc, ref currentGridSquare);
            }

        }

        /// <summary>
        /// Prints, for this square, the parent recorded at third index 0 (y + 11) and third index 1
        /// (y + 22). It does this for the first selected refugee's search grid and then the first
        /// active guard's grid. Guard text goes to the same spots, drawn after the refugee text.
        /// </summary>
        private void DrawDstarDebugInfo(ref Vector2 drawLoc, ref Point gridLoc)
        {
            if (refugeeMan.SelectedRefugees.Count > 0)
            {
                // Index 0 of the selected list is read only after the count check above.
                Square parentH = refugeeMan.SelectedRefugees[0].Search.grid[gridLoc.X, gridLoc.Y, 0].parent;
                if (parentH != null)
                {
                    myBatch.DrawString(debugFont, "(" + parentH.x + "," +
                     parentH.y + "," + parentH.z + ")",
                     new Vector2(drawLoc.X + 2, drawLoc.Y + 11), Color.Yellow);
                }
                parentH = refugeeMan.SelectedRefugees[0].Search.grid[gridLoc.X, gridLoc.Y, 1].parent;
                if (parentH != null)
                {
                    myBatch.DrawString(debugFont, "(" + parentH.x + "," +
                            parentH.y + "," + parentH.z + ")",
                             new Vector2(drawLoc.X + 2, drawLoc.Y + 22), Color.Black);
                }
            }

            // Same pattern as above, using the guard manager's first active guard.
            if (guardMan.ActiveGuards.Count > 0)
            {
                Square parentL = guardMan.ActiveGuards[0].Search.grid[gridLoc.X, gridLoc.Y, 0].parent;
                if (parentL != null)
                {
                    myBatch.DrawString(debugFont, "(" + parentL.x + "," +
                            parentL.y + "," + parentL.z + ")",
                             new Vector2(drawLoc.X + 2, drawLoc.Y + 11), Color.Red);
                }
                parentL = guardMan.ActiveGuards[0].Search.grid[gridLoc.X, gridLoc.Y, 1].parent;
                if (parentL != null)
                {
                    myBatch.DrawString(debugFont, "(" + parentL.x + "," +
                            parentL.y + "," + parentL.z + ")",
                             new Vector2(drawLoc.X + 2, drawLoc.Y + 22), Color.Black);
                }
            }
        }

        /// <summary>
        /// Icon positions are world pixels, so subtracting drawPosition gives screen pixels. For
        /// example, a house at (96, 720) with drawPosition (0, 700) puts the picture at (106, 0).
        /// </summary>
        private void DrawIcons()
        {
            int location = 0;

            foreach (Icon icon in icons)
            {   //not a very nice way to render a list ... but we gotta get on target here
                // The picture is drawn 24 by 24 pixels, shifted 10 pixels right and 20 pixels up
                // from the house square's corner.
                myBatch.Draw(icon.picture, new Rectangle((int)icon.position.X - (int)DrawPosition.X + 10, (int)icon.position.Y - (int)DrawPosition.Y - 20, iconWidth, iconHeight), Color.White);
                
                // The price text sits 5 pixels right of and 40 pixels below the house square's
                // corner.
                Vector2 textLocation = new Vector2((int)icon.position.X - (int)DrawPosition.X + 5, (int)icon.position.Y - (int)DrawPosition.Y + 40);
                // The price depends only on the icon's index in the list, not on which picture it
                // shows.
                int price = GetPrice(location);

                myBatch.DrawString(font, "$" + price.ToString(), textLocation, Color.Red);

                location++;
            }
        }

        /// <summary>
        /// Index 0 or 1 gives 450, 2 or 3 gives 500, 4 gives 250, and 5 or higher gives 200. With a
        /// list filled from empty, this pairs the shovels, shoes, shears and detector with those
        /// prices in scan order.
        /// </summary>
        private int GetPrice(int houseCount)
        {
            if (houseCount < 2)
            {
                return 450;
            }

            if (houseCount < 4)
            {
                return 500;
            }

            if (houseCount == 4)
            {
                return 250;
            }

            return 200;

            
        }
        #endregion

        #region Load In And Generate Maps

        /// <summary>
        /// Loads the current level's tile sheet and two text grids, then derives the collision,
        /// transition and house layers from them. Every layer array is newly allocated, so the
        /// previous level's data is dropped.
        /// </summary>
        public void LoadInMaps()
        {
            // The cursor is activated before any file is read, so it is active even if loading
            // later throws.
            cursor.Activate();
            // The tile sheet is chosen per level. Draw reads it directly, so Draw must not run
            // before this line.
            tileSet = Game1.content.Load<Texture2D>(levelManager.CurrentLevel.mapTexture);
            TextReader mapReader;
            String line = " ";
            string[] mapStrings = new string[mapWidth];

            //let's load in the map.txt:
            string mapNameLevel = levelManager.CurrentLevel.mapFileNameLevel;

            // In debug mode, the level named Mexico reads its terrain from a test file instead of
            // the level's own file.
            if (debug && levelManager.CurrentLevel.mapName == "Mexico")
            {
                mapNameLevel = "Content/Maps/MexicanLevel-test.txt";
            }
            mapReader = new StreamReader(mapNameLevel);

            // New int arrays start at zero, so every layer begins empty.
            map = new int[mapWidth, mapHeight];
            mapObjects = new int[mapWidth, mapHeight];
            collisionMap = new int[mapWidth, mapHeight];
            mapTransition = new int[mapWidth, mapHeight];
            tunnelMap = new int[mapWidth, mapHeight];
            agentMap = new int[mapWidth, mapHeight];
            undergroundAgentMap = new int[mapWidth, mapHeight];
            sightingMap = new int[mapWidth, mapHeight];
            houseMap = new int[mapWidth, mapHeight];
            pickUpMap = new int[mapWidth, mapHeight];

            // File line i fills map[i, j], while Draw treats the first index as x. Each text line
            // therefore holds one screen column, read top to bottom.
            for (int i = 0; i < mapWidth; i++)
            {
                // The file must have at least 30 lines. ReadLine returns null at end of file, and
                // the Split below would then throw.
                line = mapReader.ReadLine();
                // Consecutive separators produce empty tokens. Convert.ToInt32 throws a
                // FormatException on them, so each line needs 30 values separated by single spaces
                // or commas.
                mapStrings = line.Split(' ', '\n', ',');
                for (int j = 0; j < mapWidth; j++)
                {
                    // Tokens past the 30th are ignored. Fewer than 30 tokens throws an
                    // IndexOutOfRangeException.
                    map[i, j] = Convert.ToInt32(mapStrings[j]);
                }
            }

            mapReader.Close();

            //now let's load in the object layer:

            line = " ";

            // The object file follows the same layout rules as the terrain file, line i being
            // column i.
            string mapNameObject = levelManager.CurrentLevel.mapFileNameObject;

            if (debug && levelManager.CurrentLevel.mapName == "Mexico")
            {
                mapNameObject = "Content/Maps/MexicanObjects-test.txt"; 
            }
            // The debug test file replaces this name only for the Mexico level.
            mapReader = new StreamReader(mapNameObject);

            for (int i = 0; i < mapWidth; i++)
            {
                line = mapReader.ReadLine();
                mapStrings = line.Split(' ', '\n', ',');
                for (int j = 0; j < mapWidth; j++)
                {
                    mapObjects[i, j] = Convert.ToInt32(mapStrings[j]);
                }
            }
            mapReader.Close();

            //one little hitch in the plan- we still need to lay down the mines.
            if (!levelManager.CurrentLevel.mapFileNameLevel.Contains("Mex"))
            {
                // Mines are added to mapObjects before the collision pass, so they go through the
                // same land-mine exclusion below.
                populateMines();
            }
            //now let's put the objects into a collision layer:
            for (int i = 0; i < MapWidth; i++)
            {
                // Terrain is written first and an object overrides it. For example, terrain 10
                // with object 0 gives 10, terrain 10 with object 20 gives 20, and terrain 3 with a
                // land mine gives 0.
                for (int j = 0; j < MapHeight; j++)
                {
                    collisionMap[i, j] = 0;
                    // Terrain values 0 to 6 never block.
                    if (map[i, j] > 6)
                    {
                        collisionMap[i, j] = map[i, j];
                    }
                    // Land mines are left out, so agents can walk onto them.
                    if (mapObjects[i, j] > 6 && mapObjects[i, j] != (int)Enums.Items.LAND_MINE)
                    {
                        collisionMap[i, j] = mapObjects[i, j];
                    }
                }
            }

            //set up the transition layer.
            GenerateTransitionLayer();

            //Clear the pickup, tunnel and agent maps.
            for(int i = 0; i < mapWidth; i++)
            {
                for(int j = 0; j < mapHeight; j++)
                {
                    pickUpMap[i, j] = 0;
                    tunnelMap[i, j] = 0;
                    agentMap[i, j] = 0;
                    undergroundAgentMap[i, j] = 0;
                }
            }
            // Houses are numbered in scan order, x outer and y inner. Numbers 1 and 2 get the
            // shovel icon, 3 and 4 the shoe, 5 the shears and 6 the detector.
            int itemCounter = 1;
            string iconExtension = "  ";
            //setup the Icon map
            for(int i = 0; i < mapWidth; i++)
            {
                for(int j = 0; j < mapHeight; j++)
                {
                    houseMap[i, j] = 0;
                    // Only squares whose object value equals HOUSE are considered. All other
                    // squares keep houseMap at 0.
                    if(mapObjects[i, j] == (int)Enums.Items.HOUSE)
                    {
                        if(itemCounter <= 2)
                        {
                            iconExtension = "Icons/shovel";
                        }
                        else if (itemCounter <= 4)
                        {
                            iconExtension = "Icons/shoe";
                        }
                        else if (itemCounter == 5)
                        {
                            iconExtension = "Icons/shears";
                        }
                        else if (itemCounter == 6)
                        {
                            iconExtension = "Icons/detector";
                        }

                        if (iconExtension != "")
                        {
                            // This number is the value the house layer reports for the square,
                            // starting at 1.
                            houseMap[i,j] = itemCounter;
                            // The icon stores the house square's world pixel position (i * 48, j *
                            // 48), which DrawIcons later converts to screen space.
                            Icon uiIcon = new Icon(device, content, new Vector2(i * tileWidth, j * tileHeight),
                                iconExtension, Game1.game);
                            icons.Add(uiIcon);
                            itemCounter++;
                        }
                        
                        
                    }
                }
            }
        }

        /// <summary>
        /// Generates the transition matrix based on the viewport tile map.
        /// </summary>
        private void GenerateTransitionLayer()
        {
            // Israel shifts every transition index 6 columns to the right in the sheet. For
            // example, 36 (column 0, row 3) becomes 42 (column 6, row 3).
            int start = 0;
            if(levelManager.CurrentLevel.mapName == "Israel")
            {
                start = 6;
            }
            // Only terrain neighbours are read. The square's own value is ignored.
            for(int i = 0; i < MapWidth; i++)
            {
                for(int j = 0; j < MapHeight; j++)
                {
                    // Off-map neighbours are -1, and -1 satisfies both neighbour groups tested
                    // below.
                    int northTile = j > 0 ? map[i, j - 1] : -1;
                    int southTile = j < mapHeight - 1 ? map[i, j + 1] : -1;
                    int eastTile = i < mapWidth - 1 ? map[i + 1, j] : -1;
                    int westTile = i > 0 ? map[i - 1, j] : -1;

                    // Each branch checks every neighbour against one of two groups: values below 3
                    // or equal to 4, or the value 108 or 4. Since 4 fits both groups, the first
                    // branch that matches wins.
                    if ((northTile < 3 || northTile == 4 || northTile == -1) && (eastTile == 108 || eastTile == 4 || eastTile == -1) && (southTile < 3 || southTile == 4 || southTile == -1) && (westTile == 108 || westTile == 4 || westTile == -1))
                    {
                        // North and south are in the below-3 group, and east and west are in the
                        // 108 group. For example, neighbours 0, 108, 2, 108 give 36.
                        mapTransition[i, j] = start + 36;
                    }
                    else if ((northTile < 3 || northTile == 4 || northTile == -1) && (eastTile < 3 || eastTile == 4 || eastTile == -1) && (southTile == 108 || southTile == 4 || southTile == -1) && (westTile == 108 || westTile == 4 || westTile == -1))
                    {
                        // North and east are below 3, and south and west are 108.
                        mapTransition[i, j] = start + 37;
                    }
                    else if ((northTile < 3 || northTile == 4 || northTile == -1) && (eastTile == 108 || eastTile == 4 || eastTile == -1) && (southTile == 108 || southTile == 4 || southTile == -1) && (westTile < 3 || westTile == 4 || westTile == -1))
                    {
                        // North and west are below 3, and east and south are 108.
                        mapTransition[i, j] = start + 38;
                    }
                    else if ((northTile == 108 || northTile == 4 || northTile == -1) && (eastTile == 108 || eastTile == 4 || eastTile == -1) && (southTile < 3 || southTile == 4 || southTile == -1) && (westTile < 3 || westTile == 4 || westTile == -1))
                    {
                        // North and east are 108, and south and west are below 3.
                        mapTransition[i, j] = start + 39;
                    }
                    else if ((northTile == 108 || northTile == 4 || northTile == -1) && (eastTile < 3 || eastTile == 4 || eastTile == -1) && (southTile < 3 || southTile == 4 || southTile == -1) && (westTile == 108 || westTile == 4 || westTile == -1))
                    {
                        // North and west are 108, and east and south are below 3.
                        mapTransition[i, j] = start + 40;
                    }
                    else if ((northTile == 108 || northTile == 4 || northTile == -1) && (eastTile < 3 || eastTile == 4 || eastTile == -1) && (southTile == 108 || southTile == 4 || southTile == -1) && (westTile < 3 || westTile == 4 || westTile == -1))
                    {
                        // North and south are 108, and east and west are below 3.
                        mapTransition[i, j] = start + 41;
                    }
                    else
                    {
                        // No pattern matched, so the square gets index 120 offset by start.
                        mapTransition[i, j] = start + 120;
                    }
                }
            }
        }

        /// <summary>
        /// Generates the objects of the map, like mines.
        /// </summary>
        private void populateMines()
        {
            // A new unseeded Random is created on each call, so mine positions change from one
            // load to the next.
            Random random = new Random();
            int placementCounter = 0;
            // The loop ends only after mineCount mines are placed. The allowed region must
            // therefore hold at least that many empty squares, or it never ends.
            while (placementCounter < mineCount)
            {
                // The upper bound of Next is exclusive, giving x from 2 to 28.
                int xPos = random.Next(2, mapWidth - 1);
                // Gives y from 4 to 12.
                int yPos = random.Next(4, 13);

                // The square must be empty. Every square in column 5 and every square in row 4 is
                // also skipped.
                if (mapObjects[xPos, yPos] == 0 && xPos != 5 && yPos != 4)
                {
                    //have to fudge for the base
                    mapObjects[xPos, yPos] = (int)Enums.Items.LAND_MINE;
                    placementCounter++;
                }
            }
        }
        #endregion

        #region Custom Methods

        /// <summary>
        /// A sighting value of 2 takes two decay steps, about two seconds, before its pickup value
        /// is cleared. Pickup values on squares whose sighting is already 0 are left untouched.
        /// </summary>
        private void DecaySightingMap()
        {
            //will cycle through the map, check every square value
            //and reduce by 1 if > 0

            for (int row = 0; row < MapWidth; row++)
            {
                for (int col = 0; col < MapHeight; col++)
                {
                    // Zero and negative values are skipped, so a value never drops below zero
                    // here.
                    if (sightingMap[row, col] > 0)
                    {
                        sightingMap[row, col]--;
                        // The pickup is cleared only on the step where the value reaches zero.
                        if (sightingMap[row, col] == 0)
                        {
                            pickUpMap[row, col] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enabled controls whether the game calls Update. Draw also checks it.
        /// </summary>
        public void Activate()
        {
            Enabled = true;
        }

        /// <summary>
        /// Hides the map as well, because Draw returns immediately when the world is disabled.
        /// </summary>
        public void Deactivate()
        {
            Enabled = false;
        }

        /// <summary>
        /// Only Update stops. Drawing continues, and the getters and setters still work.
        /// </summary>
        public void Pause()
        {
            paused = true;
        }

        /// <summary>
        /// Both timers resume from the values they had when paused.
        /// </summary>
        public void UnPause()
        {
            paused = false;
        }
        #region Camera Methods
        /// <summary>
        /// Centers the camera to the given position.
        /// </summary>
        /// <param name="centerPos">The position to center the camera on.</param>
        public void CenterCamera(Vector2 centerPos)
        {
            //just subtract half the viewport dimensions.
            //the viewports are both 14 x 21

            drawPosition = new Vector2(centerPos.X - 504, centerPos.Y - ViewPortHeight *
                TileHeight / 2);

            // 504 is half of 21 * 48 = 1008, and 336 is half of 14 * 48. For example, center (700,
            // 200) gives (196, -136), and the clamp below turns it into (196, 0).
            if (drawPosition.X < 0)
            {
                drawPosition.X = 0;
            }
            if (drawPosition.Y < 0)
            {
                drawPosition.Y = 0;
            }
            // 432 = 30 * 48 - 1008, the largest left edge at which the view still fits the map.
            if (drawPosition.X > 432)
            {
                drawPosition.X = 432;
            }
            // 768 = 30 * 48 - 672, the largest top edge at which the view still fits the map.
            if (drawPosition.Y > 768)
            {
                drawPosition.Y = 768;
            }
        }

        /// <summary>
        /// Transitions the camera based on the input given from the players.
        /// </summary>
        /// <param name="movement">Vector2 describing the level of movement awaited.</param>
        public void TransitionCamera(Vector2 movement)
        {
            //empty... this was nuked.
        }
        #endregion

        #region Building Construction Methods

        /// <summary>
        /// Overwrites the square with ENTRANCE and drops any parts already stored there.
        /// </summary>
        public void AddTunnelEntrance(Point targetSqaure)
        {
            SetTunnelMapSquare(targetSqaure, Enums.TunnelParts.ENTRANCE);
        }

        /// <summary>
        /// Sets the square to NONE whatever it held, including tunnel parts.
        /// </summary>
        public void RemoveTunnelEntrance(Point targetSqaure)
        {
            SetTunnelMapSquare(targetSqaure, Enums.TunnelParts.NONE);
        }

        
        /// <summary>
        /// Checks all four neighbours. The final sums do not depend on the order, because each
        /// check reads only the neighbour and parts are added. Calling it twice on the same square
        /// adds the parts again.
        /// </summary>
        public void ConstructTunnel(Point targetSquare)
        {
            AddTunnelToNeighborIfNecessary(targetSquare, Enums.Direction.SOUTH);
            AddTunnelToNeighborIfNecessary(targetSquare, Enums.Direction.WEST);
            AddTunnelToNeighborIfNecessary(targetSquare, Enums.Direction.EAST);
            AddTunnelToNeighborIfNecessary(targetSquare, Enums.Direction.NORTH);
        }

        /// <summary>
        /// Neighbours off the map are skipped. The target itself is not bounds-checked, so it must
        /// be on the map.
        /// </summary>
        private void AddTunnelToNeighborIfNecessary(Point targetSquare, Enums.Direction direction)
        {
            // May return a point one square outside the map, which SquareIsLegal then rejects.
            Point gridLocation = NeighborGridSquareFromDirection(targetSquare, direction);
            // Any tunnel value above NONE, an entrance included, makes the target gain a part
            // pointing toward the neighbour.
            if (SquareIsLegal(gridLocation) && GetTunnelMapSquare(gridLocation) > (int)Enums.TunnelParts.NONE)
            {
                AddTunnelPart(targetSquare, ConvertDirectionToTunnelPart(direction));
            }
            // Only a neighbour whose value is above ENTRANCE gains the part pointing back, so an
            // entrance's own value is never changed here. This relies on the numeric order of the
            // enum.
            if (SquareIsLegal(gridLocation) && GetTunnelMapSquare(gridLocation) > (int)Enums.TunnelParts.ENTRANCE)
            {
                AddTunnelPart(gridLocation, ConvertDirectionToTunnelPart(ReverseDirection(direction)));
            }
        }

        public void DestructTunnel(Point taretSquare, Enums.Direction sourceDirection)
        {
        }

        /// <summary>
        /// Adds the part's integer value to the stored one, so the tunnel enum values must sum to
        /// the intended combined piece.
        /// </summary>
        private void AddTunnelPart(Point targetSqaure, Enums.TunnelParts tunnelPart)
        {
            // The cast comes before the addition, so the sum is computed on the enum and then
            // stored as its integer.
            Enums.TunnelParts newTunnelPart = (Enums.TunnelParts)GetTunnelMapSquare(targetSqaure) + (int)tunnelPart;
            //The following code is for TESTING/DEBUGGING purposes
            Console.WriteLine("----");
            Console.WriteLine("Location: " + targetSqaure.ToString());
            Console.WriteLine("Base Tunnel Part: " + ((Enums.TunnelParts)GetTunnelMapSquare(targetSqaure)).ToString());
            Console.WriteLine("Tunnel Part Added: " + tunnelPart.ToString());
            Console.WriteLine("Combined Result: " + newTunnelPart.ToString());

            // The sum is stored even if it does not name a defined enum member.
            SetTunnelMapSquare(targetSqaure, newTunnelPart);
        }

        /// <summary>
        /// Subtracts the part's value. Removing a part the square does not hold yields a different
        /// value rather than an error.
        /// </summary>
        private void RemoveTunnelPart(Point targetSquare, Enums.TunnelParts tunnelPart)
        {
            SetTunnelMapSquare(targetSquare, (Enums.TunnelParts)GetTunnelMapSquare(targetSquare) - (int)tunnelPart);
        }

        /// <summary>
        /// Directions other than the four listed map to NONE.
        /// </summary>
        private Enums.TunnelParts ConvertDirectionToTunnelPart(Enums.Direction sourceDirection)
        {
            Enums.TunnelParts convertedPart = Enums.TunnelParts.NONE;

            switch (sourceDirection)
            {
                case Enums.Direction.NORTH:
                    convertedPart = Enums.TunnelParts.NORTH;
                    break;
                case Enums.Direction.EAST:
                    convertedPart = Enums.TunnelParts.EAST;
                    break;
                case Enums.Direction.SOUTH:
                    convertedPart = Enums.TunnelParts.SOUTH;
                    break;
                case Enums.Direction.WEST:
                    convertedPart = Enums.TunnelParts.WEST;
                    break;
            }

            return convertedPart;
        }

        /// <summary>
        /// Any direction outside the four cases comes back unchanged.
        /// </summary>
        private Enums.Direction ReverseDirection(Enums.Direction direction)
        {
            Enums.Direction reversedDirection = direction;

            switch (direction)
            {
                case Enums.Direction.NORTH:
                    reversedDirection = Enums.Direction.SOUTH;
                    break;
                case Enums.Direction.EAST:
                    reversedDirection = Enums.Direction.WEST;
                    break;
                case Enums.Direction.SOUTH:
                    reversedDirection = Enums.Direction.NORTH;
                    break;
                case Enums.Direction.WEST:
                    reversedDirection = Enums.Direction.EAST;
                    break;
            }

            return reversedDirection;
        }

        /// <summary>
        /// Point is a struct, so changing the copy leaves the caller's point intact.
        /// </summary>
        private Point NeighborGridSquareFromDirection(Point sourceSquare, Enums.Direction direction)
        {
            Point neighboringGridSquare = sourceSquare;

            switch (direction)
            {
                case Enums.Direction.NORTH:
                    // North lowers Y, which matches Draw placing row y at y * 48 down the screen.
                    neighboringGridSquare.Y--;
                    break;
                case Enums.Direction.EAST:
                    neighboringGridSquare.X++;
                    break;
                case Enums.Direction.SOUTH:
                    neighboringGridSquare.Y++;
                    break;
                case Enums.Direction.WEST:
                    neighboringGridSquare.X--;
                    break;


            }


            // No bounds check here. For example, west of (0, 3) returns (-1, 3).
            return neighboringGridSquare;
        }
        #endregion

        #region Sighting and Collision Map Methods
        /// <summary>
        /// Only GetMapSquare checks bounds itself. The other getters and setters index the arrays
        /// directly and throw off the map.
        /// </summary>
        public bool SquareIsLegal(Point targetSquare)
        {
            return (targetSquare.X >= 0 && targetSquare.X < MapWidth &&
                    targetSquare.Y >= 0 && targetSquare.Y < MapHeight);
        }

        /// <summary>
        /// Overwrites whatever was stored. The enum value is stored as its integer.
        /// </summary>
        public void SetAgentMapSquare(Point targetSquare, Enums.Items item)
        {
            agentMap[targetSquare.X, targetSquare.Y] = (int)item;
        }

        public void SetAgentMapSquare(int x, int y, Enums.Items item)
        {
            SetAgentMapSquare(new Point(x, y), item);
        }

        /// <summary>
        /// Reads the array directly, so the point must be on the map.
        /// </summary>
        public int GetAgentMapSquare(Point targetSquare)
        {
            return agentMap[targetSquare.X, targetSquare.Y];
        }

        public int GetAgentMapSquare(int x, int y)
        {
            return GetAgentMapSquare(new Point(x, y));
        }

        /// <summary>
        /// Reads the array directly, so the point must be on the map.
        /// </summary>
        public int GetCollisionMapSquare(Point targetSquare)
        {
            return collisionMap[targetSquare.X, targetSquare.Y];
        }

        public int GetCollisionMapSquare(int x, int y)
        {
            return GetCollisionMapSquare(new Point(x, y));
        }

        /// <summary>
        /// Lets other components block or free a square after loading, without touching map or
        /// mapObjects.
        /// </summary>
        public void SetCollisionMapSquare(Point targetSquare, Enums.Items item)
        {
            collisionMap[targetSquare.X, targetSquare.Y] = (int)item;
        }

        public void SetCollisionMapSquare(int x, int y, Enums.Items item)
        {
            SetCollisionMapSquare(new Point(x, y), item);
        }
        #endregion

        #region Map Methods
        /// <summary>
        /// Off-map squares return -1. Draw relies on this to skip squares past the right and bottom
        /// edges.
        /// </summary>
        public int GetMapSquare(int x, int y)
        {
            // Both bounds are checked before indexing, unlike the other getters in this class.
            if (x >= 0 && x < MapWidth && y >= 0 && y < MapHeight)
            {
                return map[x, y];
            }
            else
                return -1; //Out of Bounds signal
        }

        public int GetMapSquare(Point currentGridSquare)
        {
            return GetMapSquare(currentGridSquare.X, currentGridSquare.Y);
        }

        /// <summary>
        /// Does not update collisionMap or mapTransition.
        /// </summary>
        public void SetMapSquare(int x, int y, Enums.Items item)
        {
            map[x, y] = (int)item;
        }

        public void SetMapSquare(Point targetSquare, Enums.Items item)
        {
            SetMapSquare(targetSquare.X, targetSquare.Y, item);
        }

        /// <summary>
        /// Reads the array directly, so the point must be on the map.
        /// </summary>
        public int GetObjectMapSquare(int x, int y)
        {
            return mapObjects[x, y];
        }

        public int GetObjectMapSquare(Point targetSquare)
        {
            return GetObjectMapSquare(targetSquare.X, targetSquare.Y);
        }

        /// <summary>
        /// Does not update collisionMap. A LAND_MINE written here is drawn only when a sweeper can
        /// see it.
        /// </summary>
        public void SetObjectMapSquare(Point targetSqaure, Enums.Items item)
        {
            mapObjects[targetSqaure.X, targetSqaure.Y] = (int)item;
        }

        public void SetObjectMapSquare(int x, int y, Enums.Items item)
        {
            SetObjectMapSquare(new Point(x, y), item);
        }

        /// <summary>
        /// Draw reads this value through DrawTunnel, and the tunnel building code reads and sums
        /// it.
        /// </summary>
        public int GetTunnelMapSquare(Point targetSquare)
        {
            return tunnelMap[targetSquare.X, targetSquare.Y];
        }

        public int GetTunnelMapSquare(int x, int y)
        {
            return GetTunnelMapSquare(new Point(x, y));
        }

        /// <summary>
        /// Replaces the stored value outright. AddTunnelPart is the method that combines parts.
        /// </summary>
        public void SetTunnelMapSquare(Point targetSquare, Enums.TunnelParts tunnelPart)
        {
            tunnelMap[targetSquare.X, targetSquare.Y] = (int)tunnelPart;
        }

        public void SetTunnelMapSquare(int x, int y, Enums.TunnelParts tunnelPart)
        {
            SetTunnelMapSquare(new Point(x, y), tunnelPart);
        }

        /// <summary>
        /// Shown in green by the debug overlay next to the surface agent value.
        /// </summary>
        public int GetUndergroundAgentMapSquare(Point targetSquare)
        {
            return undergroundAgentMap[targetSquare.X, targetSquare.Y];
        }

        public int GetUndergroundAgentMapSquare(int x, int y)
        {
            return GetUndergroundAgentMapSquare(new Point(x, y));
        }

        /// <summary>
        /// Overwrites whatever was stored. The enum value is stored as its integer.
        /// </summary>
        public void SetUndergroundAgentMapSquare(Point targetSquare, Enums.Items item)
        {
            undergroundAgentMap[targetSquare.X, targetSquare.Y] = (int)item;
        }

        public void SetUndergroundAgentMapSquare(int x, int y, Enums.Items item)
        {
            SetUndergroundAgentMapSquare(new Point(x, y), item);
        }

        /// <summary>
        /// Read-only access. Writes go through the SightingMap property's array.
        /// </summary>
        public int GetSightingMapSqaure(Point targetSquare)
        {
            return sightingMap[targetSquare.X, targetSquare.Y];
        }
        #endregion

        #region Mine And Gold Methods

        /// <summary>
        /// Gets the argument off the pickupMap.
        /// </summary>
        /// <returns>Returns the value of the pickupMap at targetSquare.</returns>
        public int GetPickUpMapSquare(Point targetSquare)
        {
            // A nonzero value stays until DecaySightingMap brings the same square's sighting value
            // down to 0.
            return pickUpMap[targetSquare.X, targetSquare.Y];
        }
        #endregion
        #endregion
    }
}
