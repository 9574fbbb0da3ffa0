/*
 * Models a grid-bound character that walks tile to tile on the surface or through an underground
 * layer, marking the cells it occupies in the world's agent maps. Update picks one source of
 * motion per frame: an in-progress transition first, then a step from the DStar path search, then
 * a single queued manual move from SetNextMove. BeginMove checks legality, commits the new layer
 * and target square, and starts a transition. ContinueTransitioning then advances the position
 * each frame until it lands on a tile boundary and a settled depth, and only then clears the
 * previous square. Walking frames change on a timer, and the depth held in position.Z also sets
 * the draw brightness.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;

using Enums = Incursion.Enums;

namespace Incursion
{
	public class Person
	{
		/// <summary>
		/// Milliseconds between walking-frame changes; UpdateMovingAnimation compares it against
		/// accumulated frame time.
		/// </summary>
		protected const int HEAD_BOB_TIME = 100;
		
		protected GraphicsDevice device;
		protected ContentManager content;
		protected IWorld world;
		protected DStar search;
		protected ISound music;
		protected ILogicController logic;
		protected IInputHandler input;
		protected IHUD headsUpDisplay;
		
		public Enums.Direction direction, lastDir;
		public Enums.State personState;
		public Enums.RefugeeType type;	// type of refugee
		/// <summary>
		/// Decides which agent map PlacePersonInSquare writes and which rule set MoveIsLegal
		/// applies; BeginMove updates it before placing the person in the target square.
		/// </summary>
		protected bool underground;			// whether or not the refugee is underground
		
		protected Texture2D personTexture;
		protected int personTextureOffset;
				
		/// <summary>
		/// Milliseconds since the last frame change while moving; it is reset to zero rather than
		/// reduced, so any time past HEAD_BOB_TIME is dropped.
		/// </summary>
		protected double headBobElapsed;
				
		/// <summary>
		/// Cell held before the latest PlacePersonInSquare; ContinueTransitioning clears it from
		/// the agent map once the move lands, and a previousGridZ of 0 marks it as underground.
		/// </summary>
		protected int previousGridX, previousGridY, previousGridZ;
		/// <summary>
		/// Cell the person is moving into or standing on; Z is 0 underground and 1 on the surface.
		/// </summary>
		protected int currentGridX, currentGridY, currentGridZ;
		
		// Position in sprite sheet
		protected int texturePositionX;
		protected int texturePositionY;
		
		protected int collisionOffsetX;
		protected int collisionOffsetY;
		
		protected bool running;					// Is this person sprinting? 
        protected float speed;					// This person's speed
		    
    	protected String         path;     		// used by shortest-path bit
    	protected double         elapsed;
    	
    	protected bool transitioning;
    	protected bool inDStar;
    	/// <summary>
    	/// Unit step for each Enums.Direction, indexed by the enum's integer value and filled in
    	/// Initialize.
    	/// </summary>
    	protected Vector3[] directions;
    	/// <summary>
    	/// Per-update displacement for the current transition: the direction vector scaled by
    	/// speed.
    	/// </summary>
    	protected Vector3 movement;
    	/// <summary>
    	/// Set by SetNextMove. Update consumes it with one BeginMove call only when no transition
    	/// or path following is under way, and BeginMove clears it whether or not the move
    	/// succeeds.
    	/// </summary>
    	protected bool manualMoveInitiated;
    	protected float fade;
    	/// <summary>
    	/// X and Y are world pixels; Z runs from 0 underground to 1 on the surface and doubles as
    	/// draw brightness through FadedColor.
    	/// </summary>
    	protected Vector3 position;
    	protected int width;
    	protected int height;
    	protected bool specialActionTriggered;
    	protected bool movementMade;
    	
    	protected float WALKING_SPEED = 2f;
    	protected float RUNNING_SPEED = 4f;
    	
    	public Rectangle DestinationRectangle
        {
            get
            {
            	// Drawn at a fixed 36 by 36 screen size, scaled up from the 24 by 24 source frame.
            	return logic.ConvertWorldToViewportRectangle(Position, 36, 36);
            }
        }
    	
    	public Rectangle SourceRectangle
    	{
    		get { return new Rectangle(texturePositionX, texturePositionY, width, height); }
    	}
    	
    	public int Height { get { return height; } }
    	public int Width { get { return width; } }
    	
        /// <summary>
        /// The setter touches only X and Y, so the depth in Z survives.
        /// </summary>
        public Vector2 Position // temporary conversion
        {
            get { return new Vector2(position.X, position.Y); }
            set
            {
                position.X = value.X;
                position.Y = value.Y;
            }
        }
        
        public Vector3 Position3D {
            get { return position; }
            set { position = value; }
        }

        public Point GridSquare { get { return new Point(currentGridX, currentGridY); } }
        /// <summary>
        /// One cell ahead in the current direction; UP, DOWN and NONE have zero X and Y, so they
        /// target the current cell.
        /// </summary>
        public Point TargetGridSquare {
          get { return new Point(currentGridX + (int) directions[(int) direction].X, currentGridY + (int) directions[(int) direction].Y); }
        }
        public Point PreviousSquare { get { return new Point(previousGridX, previousGridY); } }
        
        public bool InDStar {
         get { return inDStar; }
         set { inDStar = value; }
        }
        
        public bool Transitioning {
        	get { return transitioning; }
        	set { transitioning = value; }
        }
        
        public bool Underground {
        	get { return underground; }
        	set { underground = value; }
        }
        
        /// <summary>
        /// Reports the layer of the cell left by the last move, which ContinueTransitioning needs
        /// in order to clear the right agent map.
        /// </summary>
        public bool PreviouslyUnderground {
        	get { return previousGridZ == 0; }
        }

        public Enums.Direction Direction {
        	get { return direction; }
        	set { direction = value; }
        }
        
        public int CurrentGridX {
        	get { return currentGridX; }
        	set { currentGridX = value; }
        }
        
        public int CurrentGridY {
        	get { return currentGridY; }
        	set { currentGridY = value; }
        }
        
        public int CurrentGridZ {
        	get { return currentGridZ; }
        	set { currentGridZ = value; }
        }
        
        public int CollisionOffsetX {
        	get { return collisionOffsetX; }
        	set { collisionOffsetX = value; }
        }
        
        public int CollisionOffsetY {
        	get { return collisionOffsetY; }
        	set { collisionOffsetY = value; }
        }

        public double Elapsed { get { return elapsed; } set { elapsed = value; } }
        
        public bool Running { get { return running; } set { running = value; } }

		public DStar Search { get { return search; } }
		
		/// <summary>
		/// Uses depth as a grey level: 1 on the surface draws at full colour, 0 underground draws
		/// black, and the values in between during a vertical move dim the sprite.
		/// </summary>
		public Color FadedColor { get { return new Color(new Vector3(position.Z)); } }

        public int DirectionAsInt { get { return (int) direction; } }
        public Vector3 DirectionAsVector3 { get { return directions[(int) direction]; } }
        
        /// <summary>
        /// Initialize must run before the grid conversion because it fetches logic and world, which
        /// the next steps use. underground is still false here, so the start cell is placed on the
        /// surface map at depth 1. Because the current grid is set before PlacePersonInSquare, the
        /// previous cell equals the starting cell. The DStar search is built last, once position
        /// and grid are in place.
        /// </summary>
        public Person(Vector2 initialPosition)
        {
            input = Game1.game.Services.GetService(typeof(IInputHandler)) as IInputHandler;
            headsUpDisplay = Game1.game.Services.GetService(typeof(IHUD)) as IHUD;
            
            position.X = initialPosition.X;
            position.Y = initialPosition.Y;
            position.Z = 1;

            Initialize();
            device = Game1.device;
            content = Game1.content;

            personTexture = content.Load<Texture2D>("./Characters/finalSheet_updated_guards_3");

            currentGridX = logic.ConvertWorldXToGridX(position.X);
            currentGridY = logic.ConvertWorldYToGridY(position.Y);
            currentGridZ = (int) position.Z;

            PlacePersonInSquare(GridSquare);

            search = new DStar(this);
        }
        
        public void Initialize()
        {
        	world = Game1.game.Services.GetService(typeof(IWorld)) as IWorld;
            music = Game1.game.Services.GetService(typeof(ISound)) as ISound;
            logic = Game1.game.Services.GetService(typeof(ILogicController)) as ILogicController;
            // Seven slots cover NONE through DOWN. Vertical steps are 0.01 per unit of speed, so
            // at walking speed 2 a change of layer takes about 50 updates to move Z between 1 and
            // 0.
            directions = new Vector3[7];
            directions[(int) Enums.Direction.NONE]  = Vector3.Zero;
            directions[(int) Enums.Direction.NORTH] = -Vector3.UnitY;
            directions[(int) Enums.Direction.EAST]  =  Vector3.UnitX;
            directions[(int) Enums.Direction.SOUTH] =  Vector3.UnitY;
            directions[(int) Enums.Direction.WEST]  = -Vector3.UnitX;
            directions[(int) Enums.Direction.UP]    = new Vector3(0, 0, 0.01f);
            directions[(int) Enums.Direction.DOWN]  = new Vector3(0, 0, -0.01f);

            movement = Vector3.Zero;

            width = 24;
            height = 24;
            speed = WALKING_SPEED;
            transitioning = false;
            manualMoveInitiated = false;
            fade = 1.0f;
        }

        /// <summary>
        /// Records the current cell as previous, takes the new one, and writes PERSON into the
        /// agent map for the layer given by underground, so callers must set underground first. The
        /// old cell is not cleared here; it stays occupied until the move finishes.
        /// </summary>
        private void PlacePersonInSquare(Point square)
        {
            previousGridX = currentGridX;
            previousGridY = currentGridY;
            previousGridZ = currentGridZ;
            
            currentGridX = square.X;
            currentGridY = square.Y;
            currentGridZ = underground ? 0 : 1;

            if (underground) world.SetUndergroundAgentMapSquare(square, Enums.Items.PERSON);
            else world.SetAgentMapSquare(square, Enums.Items.PERSON);
        }
        
        /// <summary>
        /// Clears the cell in the surface or underground agent map according to the given flag,
        /// regardless of the person's current layer.
        /// </summary>
        public void RemovePersonFromSquare(Point square, bool underground)
        {
            if (underground) world.SetUndergroundAgentMapSquare(square, Enums.Items.NONE);
            else world.SetAgentMapSquare(square, Enums.Items.NONE);
        }

        /// <summary>
        /// Only one branch runs per frame, in priority order: an active transition, then the path
        /// search, then a queued manual move. With world debug stepping on, a path step advances
        /// only on a K key press.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            if (transitioning) ContinueTransitioning(gameTime);
            
            else if (inDStar)
            {
              if(world.Debug && world.Stepping)
              {
                if(input.KeyJustPressed(Keys.K)) UpdateDstar();
              }
              
              else UpdateDstar();
            }
            
            else if (manualMoveInitiated) BeginMove();
        }
        
        /// <summary>
        /// Adds movement each frame. Once X and Y sit exactly on tile multiples and Z has reached 0
        /// or 1, it clamps Z, stops the transition and frees the previous cell. The exact modulo
        /// test needs speed to divide the tile size evenly: at walking speed 2 with an even tile
        /// size, positions go 0, 2, 4 and land on the boundary. Vertical moves keep X and Y
        /// aligned, so they end on the depth test alone; horizontal moves keep Z at 0 or 1, so they
        /// end on the tile test alone.
        /// </summary>
        private void ContinueTransitioning(GameTime gameTime)
        {
            position += movement;
            
            UpdateMovingAnimation(gameTime);

            if (position.X % world.TileWidth == 0 && position.Y % world.TileHeight == 0)
            {
                if (position.Z <= 0 || position.Z >= 1.0f)
                {
                    position.Z = MathHelper.Clamp(position.Z, 0, 1);
                    transitioning = false;
                    movementMade = false;
                    UpdateStandingAnimation();
                    RemovePersonFromSquare(PreviousSquare, PreviouslyUnderground);
                }
            }
        }
        
        /// <summary>
        /// Accumulates frame time and moves to the next walking frame each time it passes
        /// HEAD_BOB_TIME, so at 100 ms the frame changes roughly ten times per second.
        /// </summary>
        public void UpdateMovingAnimation(GameTime gameTime)
        {
            headBobElapsed += gameTime.ElapsedGameTime.TotalMilliseconds;

            if (headBobElapsed > HEAD_BOB_TIME)
            {
                headBobElapsed = 0;

                SetImageBasedOnDirection(direction);
            }
        }
        
        /// <summary>
        /// Asks the search for the next step and tries it with BeginMove. If that move is illegal,
        /// no transition starts and the next update asks the search again.
        /// </summary>
        private void UpdateDstar()
        {
            Enums.Direction dir = search.Move();
            
            if(dir == Enums.Direction.NONE) 
            {
                // A NONE from the search means there is no further step, so path following stops.
                inDStar = false;
                movementMade = false;
                return;
            }

            direction = dir;

            BeginMove();
        }

        /// <summary>
        /// Resets to the standing frame, then works out the layer after the move: DOWN, or an
        /// existing underground state, leads underground unless the move is UP. That layer picks
        /// the legality rules. For example, a surface person moving DOWN is checked by the
        /// underground rules for the same cell, and an underground person moving UP by the surface
        /// rules. On success the layer is committed before PlacePersonInSquare, so the right agent
        /// map is marked.
        /// </summary>
        private void BeginMove()
        {
            if(world.Debug) Console.WriteLine("Beginning Move " + direction);
            
            if(direction != Enums.Direction.NONE)
            {
                UpdateStandingAnimation();

                bool checkUnderground = ((direction == Enums.Direction.DOWN || underground) && (direction != Enums.Direction.UP));

                if(MoveIsLegal(TargetGridSquare, checkUnderground))
                {
                    if(world.Debug) 
                    {
                      Console.WriteLine("---");
                      Console.WriteLine("Move Initiated " + direction);
                    }

                    underground = ((direction == Enums.Direction.DOWN || underground) && (direction != Enums.Direction.UP));

                    movement = DirectionAsVector3 * speed;
                    manualMoveInitiated = false;
                    transitioning = true;
                    PlacePersonInSquare(TargetGridSquare);
                }
                
                else 
                {
                  if(world.Debug) Console.WriteLine("Person.BeginMove() found move to be illegal");
                  
            	  // Clearing the flag drops the queued manual move instead of retrying it every
            	  // frame.
            	  manualMoveInitiated = false;
                  transitioning = false;
                }
            }
        }

        /// <summary>
        /// Queues a move that Update performs on a later frame; the direction changes immediately,
        /// so TargetGridSquare reflects it at once.
        /// </summary>
        public void SetNextMove(Enums.Direction newDirection)
        {
            direction = newDirection;
            manualMoveInitiated = true;
        }

        /// <summary>
        /// Cycles three frames per direction by their sheet X positions; DOWN reuses the north
        /// frames and UP the south ones. For NORTH, 73 becomes 97, 97 becomes 121, and any other
        /// value, including 121, wraps to 73.
        /// </summary>
        protected void SetImageBasedOnDirection(Enums.Direction direction)
        {
            if (direction == Enums.Direction.NORTH || direction == Enums.Direction.DOWN)
            {
                if(texturePositionX == 73) texturePositionX = 97;
                else if(texturePositionX == 97) texturePositionX = 121;
                else texturePositionX = 73;
            }

            else if (direction == Enums.Direction.SOUTH || direction == Enums.Direction.UP)
            {
            	if(texturePositionX == 0) texturePositionX = 25;
                else if(texturePositionX == 25) texturePositionX = 49;
                else texturePositionX = 0;
            }

            else if (direction == Enums.Direction.WEST)
            {
            	if(texturePositionX == 170) texturePositionX = 195;
                else if(texturePositionX == 195) texturePositionX = 145;
                else texturePositionX = 170;
            }

            else if (direction == Enums.Direction.EAST)
            {
            	if(texturePositionX == 240) texturePositionX = 265;
                else if(texturePositionX == 265) texturePositionX = 216;
                else texturePositionX = 240;
            }
        }
        
        /// <summary>
        /// Sets the middle frame of each walking cycle for the four compass directions; UP, DOWN
        /// and NONE keep the current frame.
        /// </summary>
        public void UpdateStandingAnimation()
        {
        	if(direction == Enums.Direction.NORTH)
            {
            	texturePositionX = 97;
            }

            else if (direction == Enums.Direction.SOUTH)
            {
            	texturePositionX = 25;
            }

            else if (direction == Enums.Direction.WEST)
            {
            	texturePositionX = 170;
            }

            else if (direction == Enums.Direction.EAST)
            {
            	texturePositionX = 240;
            }
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(personTexture, DestinationRectangle, SourceRectangle, FadedColor);
        }
        
        /// <summary>
        /// Applies one of two rule sets to the target cell. Underground rules need a legal square
        /// with no person on the underground map that is not a RESTRICTED or COPHOUSE building,
        /// plus one of four cases: entering a tunnel entrance from above, a Digger with its special
        /// action triggered and score at least Refugee.TUNNELING_COST, a Digger already underground
        /// with that score, or following an existing tunnel. Surface rules need a legal square, a
        /// collision value below ENEMY_COP and no surface person. When currently underground, they
        /// also need that Digger condition or a tunnel entrance.
        /// </summary>
        protected bool MoveIsLegal(Point targetSquare, bool checkUnderground)
        {
        	if(checkUnderground) 
        	{
        		return world.SquareIsLegal(targetSquare) &&
                   world.GetUndergroundAgentMapSquare(targetSquare) != (int) Enums.Items.PERSON &&
                   world.GetMapSquare(targetSquare) != (int) Enums.BuildingType.RESTRICTED &&
                   world.GetMapSquare(targetSquare) != (int) Enums.BuildingType.COPHOUSE &&
                   ((!underground && world.GetTunnelMapSquare(targetSquare) == (int) Enums.TunnelParts.ENTRANCE) || // entering a tunnel from above
                    (!underground && type == Enums.RefugeeType.Digger && specialActionTriggered && headsUpDisplay.Score.number >= Refugee.TUNNELING_COST) || // starting to dig
                    (underground && type == Enums.RefugeeType.Digger && headsUpDisplay.Score.number >= Refugee.TUNNELING_COST) || // digging on
                    (underground && world.GetTunnelMapSquare(targetSquare) != (int) Enums.TunnelParts.NONE)); // following a tunnel
        	}
        	
        	// else check outside legality
            return world.SquareIsLegal(targetSquare) &&
                   world.GetCollisionMapSquare(targetSquare) < (int) Enums.Items.ENEMY_COP &&
                   world.GetAgentMapSquare(targetSquare) != (int) Enums.Items.PERSON &&
                   (!underground ||
                    (type == Enums.RefugeeType.Digger && specialActionTriggered && headsUpDisplay.Score.number >= Refugee.TUNNELING_COST) ||
                    world.GetTunnelMapSquare(targetSquare) == (int) Enums.TunnelParts.ENTRANCE);
        }

        /// <summary>
        /// Hands the goal to the DStar search and returns its result. It does not set inDStar,
        /// which Update checks before following the path.
        /// </summary>
        public bool MoveTo(Point targetGridSquare, bool underground)
        {
            return search.InitializeDStar(targetGridSquare, underground);
        }
        
        /// <summary>
        /// Stops path following without touching a transition already in progress, which still runs
        /// to the next tile.
        /// </summary>
        public void TerminateSearch()
        {
            inDStar = false;
            movementMade = false;
        }
	}
}
