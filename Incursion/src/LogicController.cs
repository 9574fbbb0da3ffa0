using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.Input;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Incursion
{
	/// <summary>
	/// Turns keyboard and controller input into refugee selection, spawning, movement orders and
	/// camera scrolling while the game is not paused.
	/// </summary>
	public class LogicController : GameComponent, ILogicController
	{
		public IInputHandler input;
		public IWorld world;
		public IRefugeeManager refugeeManager;
		public IGuardManager guardManager;
		public ISound audio;
		public IFogOfWar fog;
		private IHUD hud;
		private IMenuSystem menu;
		private IMoneyManager money;
		private ICursor cursor;

		private int screenWidth;
		private int screenHeight;

		private bool paused = false;

		public LogicController(bool status)
			: base(Game1.game)
		{
			// adding this component to the game
			Game1.game.Components.Add(this);
			Game.Services.AddService(typeof(ILogicController), this);
			Enabled = status;
		}

		public override void Initialize()
		{
			input = (IInputHandler)Game1.game.Services.GetService(typeof(IInputHandler));
			world = (IWorld)Game1.game.Services.GetService(typeof(IWorld));
			fog = (IFogOfWar)Game.Services.GetService(typeof(IFogOfWar));
			refugeeManager = (IRefugeeManager)Game1.game.Services.GetService(typeof(IRefugeeManager));
			guardManager = (IGuardManager)Game1.game.Services.GetService(typeof(IGuardManager));
			audio = (ISound)Game1.game.Services.GetService(typeof(ISound));
			hud = (IHUD)Game1.game.Services.GetService(typeof(IHUD));
			menu = (IMenuSystem)Game.Services.GetService(typeof(IMenuSystem));
			money = (IMoneyManager)Game.Services.GetService(typeof(IMoneyManager));
			cursor = (ICursor)Game.Services.GetService(typeof(ICursor));
			screenHeight = Game1.device.Viewport.Height;
			screenWidth = Game1.device.Viewport.Width;
			base.Initialize();
		}

		public override void Update(GameTime gameTime)
		{
			if (paused == false)
			{
				// Clicks are handled before movement, so a refugee selected this frame already
				// takes direction input in the same frame.
				ProcessClicks();
				UpdateControllerInput(gameTime);
				UpdateInput(gameTime);
			}
		}

		private void CheckForXboxCheats()
		{
			if(input.ControllerTriggerJustPulled(0,InputHandler.ControllerTrigger.LeftTrigger)||input.KeyJustPressed(Keys.Q))
				hud.NumCrossed.number++;
		}

		protected void UpdateInput(GameTime gameTime)
		{
			// this allows some freedom.  Selected refugees can either restrict what they are doing
			// to one direction (each refugee should have one direction), can restrict the current
			// direction to something else or reverse course at will.
			foreach (Refugee person in refugeeManager.SelectedRefugees)
			{
				// if the refugee is transitioning, the world should try to stay centered on him
				if (person.Transitioning)
					world.CenterCamera(person.Position);

				// Direction keys are ignored while a refugee follows a path or is between layers,
				// so they cannot override it.
				if (IsInDStar(person) == false && IsTransitioning(person) == false)
				{
					// Only one direction is applied per frame; the else-if chain gives up over
					// down over left over right.
					if (input.KeyboardState.IsKeyDown(Keys.Up))
					{

						person.SetNextMove(Enums.Direction.NORTH);
					}

					else if (input.KeyboardState.IsKeyDown(Keys.Down))
					{

						person.SetNextMove(Enums.Direction.SOUTH);
					}

					else if (input.KeyboardState.IsKeyDown(Keys.Left))
					{

						person.SetNextMove(Enums.Direction.WEST);
					}

					else if (input.KeyboardState.IsKeyDown(Keys.Right))
					{

						person.SetNextMove(Enums.Direction.EAST);
					}
					else if (input.KeyJustPressed(Keys.O))
						person.SetNextMove(Enums.Direction.UP);
					else if (input.KeyJustPressed(Keys.L))
						person.SetNextMove(Enums.Direction.DOWN);

					else if (input.KeyJustPressed(Keys.Space))
					{

						person.SpecialActionTriggered = true;
					}
				}
			}
			// Camera scrolling runs every frame, even when no refugee is selected.
			GetCameraInput();
		}

		protected void UpdateControllerInput(GameTime gameTime)
		{
			// this allows some freedom.  Selected refugees can either restrict what they are doing
			// to one direction (each refugee should have one direction), can restrict the current
			// direction to something else or reverse course at will.
			foreach (Refugee person in refugeeManager.SelectedRefugees)
			{

				// disabling moving while we are in the dstar and the current refugee is transitioning
				if (IsInDStar(person) == false && IsTransitioning(person) == false)
				{
					// if the person is pressing up, then set north as a possible direction
					if (input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Right.Y > 0 || 
						input.GamePadStates[StaticGlobals.controllerIndex].IsButtonDown(Buttons.DPadUp))
					{

						person.SetNextMove(Enums.Direction.NORTH);
					}

					// if the person is pressing down then set south as a possible direction
					else if (input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Right.Y < 0 ||
						input.GamePadStates[StaticGlobals.controllerIndex].IsButtonDown(Buttons.DPadDown))
					{

						person.SetNextMove(Enums.Direction.SOUTH);
					}

					// if the person is pressing right then east is a possible 
					else if (input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Right.X > 0 ||
						input.GamePadStates[StaticGlobals.controllerIndex].IsButtonDown(Buttons.DPadRight))
					{

						person.SetNextMove(Enums.Direction.EAST);
					}

					// if the person is pressing left, then west is a possible directino
					else if (input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Right.X < 0 ||
						 input.GamePadStates[StaticGlobals.controllerIndex].IsButtonDown(Buttons.DPadLeft))
					{

						person.SetNextMove(Enums.Direction.WEST);
					}
					else if (input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.Y))
						person.SetNextMove(Enums.Direction.UP);

					else if (input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.B))
						person.SetNextMove(Enums.Direction.DOWN);

					// This is a separate if, so the trigger can fire together with a direction in
					// one frame.
					if (input.ControllerTriggerJustPulled(StaticGlobals.controllerIndex, InputHandler.ControllerTrigger.RightTrigger))
					{
						person.SpecialActionTriggered = true;
					}
				}
					
			}
		}

		private void ProcessClicks()
		{
			// check to see if we are trying to target the underground layer
			bool undergroundClick = false;
			// Any pressure on the left trigger switches the click to the underground layer.
			if (input.GamePadStates[StaticGlobals.controllerIndex].Triggers.Left > 0)
				undergroundClick = true;

			// for now, on the xbox, a always means to assign a guy, where B will always mean to order a guy to move
			if (input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.A))
			{
				ProcessLeftClick(undergroundClick);
			}
			else if (input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.B))
			{
				ProcessRightClick(undergroundClick);
			}
		}

		private void PrintClickDebugInfo(string buttonName)
		{
		}

		private void ProcessLeftClick(bool undergroundClick)
		{
			// Off-screen cursors are rejected first, so the grid lookups below stay in range when
			// the draw position is not negative.
			if (cursor.X < 0 || cursor.X > screenWidth || cursor.Y < 0 || cursor.Y > screenHeight)
				return;

			Point selectedTilePos = ConvertViewportToGrid(cursor.X , cursor.Y);

			// if we didnt click on the hud, process the spawn
			if (cursor.X > 0 && cursor.X < screenWidth && cursor.Y > 0 && cursor.Y < screenHeight)
			{
				// Spawning runs before the selection check, so a new refugee stands on the tile
				// above, not on the clicked one.
				SpawnRefugeeIfPossible(undergroundClick, selectedTilePos);
			}

			int AgentMapValue = 0;
			if (undergroundClick)
				AgentMapValue = world.GetUndergroundAgentMapSquare(selectedTilePos);
			else
				AgentMapValue = world.GetAgentMapSquare(selectedTilePos);

			// if this map space contains a refugee
			if (AgentMapValue == 1)
			{
				Refugee selectedRefugee = refugeeManager.GetRefugeeAtPosition(selectedTilePos, undergroundClick);

				// if a refugee was found at this position
				if (selectedRefugee != null)
				{
					// if the refugee is already selected, deselect him
					if (selectedRefugee.Selected == true)
					{
						DeselectRefugee(selectedRefugee);

					}

					// if there are no refugees selected, select this one
					else if (refugeeManager.SelectedRefugees.Count == 0)
					{
						SelectRefugee(selectedRefugee);
					}
					// otherwise select only this one
					else
					{
						// Clicking another refugee replaces the selection, so at most one refugee
						// is selected through this path.
						DeselectAllRefugees();
						SelectRefugee(selectedRefugee);

					}
				}
			}
			// clicking somewhere without a refugee, deselect all
			else
			{
				DeselectAllRefugees();
			}
		}

		private void SpawnRefugeeIfPossible(bool undergroundClick, Point selectedTile)
		{
			// Spawning needs a tile with collision value 96, a free tile directly above it and
			// enough score to pay. A house on the top row would index row -1 and throw.
			if (undergroundClick == false &&
						world.CollisionMap[selectedTile.X, selectedTile.Y] == (int)Enums.Items.HOUSE &&
							world.AgentMap[selectedTile.X, selectedTile.Y-1] == 0 && hud.Score.number >= GetCost(selectedTile.X, selectedTile.Y))
			{
				// this is where the agent would go
				Enums.RefugeeType newRefugeeType = WhatKindOfRefugee(selectedTile.X, selectedTile.Y);
				Refugee newRefugee = new Refugee(ConvertGridToWorld(selectedTile.X, selectedTile.Y-1), newRefugeeType);
				refugeeManager.AddRefugee(newRefugee);
				RemoveMoney(newRefugee);

			}
		}

		private void SelectRefugee(Refugee person)
		{
			person.Selected = true;
			refugeeManager.SelectedRefugees.Add(person);
			world.CenterCamera(person.Position);
		}

		private void DeselectRefugee(Refugee person)
		{
			person.Selected = false;
			refugeeManager.SelectedRefugees.Remove(person);
		}


		private void DeselectAllRefugees()
		{
			// Flags are cleared before the list is emptied, because the list is iterated and must
			// not change during the loop.
			foreach (Refugee selected in refugeeManager.SelectedRefugees)
			{
				selected.Selected = false;
			}
			refugeeManager.SelectedRefugees.Clear();
		}


		/// <summary>
		/// This function finds the tile under the cursor and sends every selected refugee on his way to it
		/// </summary>
		public void ProcessRightClick(bool underground)
		{
			Point clickedTile = ConvertViewportToGrid(cursor.X, cursor.Y);

			// this will find the tile that contains the mouse click
			if (world.Map[clickedTile.X, clickedTile.Y] < 6)
			{
				// right click means to set the refugee on his way to that tile
				foreach (Refugee person in refugeeManager.ActiveRefugees)
				{
					// if the refugee is selected, move it
					if (person.Selected)
					{
						person.MoveTo(clickedTile, underground);
					}
				}
			}
		}

		protected bool IsInDStar(Refugee person)
		{
			return person.InDStar;
		}

		protected bool IsTransitioning(Refugee person)
		{
			if (person.Transitioning)
			{
				return true;
			}
			return false;
		}

		protected bool IsTileWalkable(int x, int y)
		{
			//decide whether we can walk on this tile!

			if (world.CollisionMap[x, y] < 6)
				return true;
			else
				return false;
		}

		protected bool IsTileFree(int x, int y)
		{
			if (world.AgentMap[x, y] == 0)
				return true;
			else
				return false;
		}

		protected bool IsPersonInBounds(int tileValue)
		{
			// Valid tile values are 1 to 28.
			if (tileValue > 0 && tileValue < 29)
			{
				return true;
			}
			return false;
		}

		protected void CheckForDebugInput()
		{
			if (input.KeyJustPressed(Keys.G))
				guardManager.AddGuard(5, 4);
			else if (input.KeyJustPressed(Keys.T))
			{
				if (guardManager.ActiveGuards.Count > 0)
					guardManager.ActiveGuards.RemoveAt(0);

			}
			else if (input.KeyJustPressed(Keys.Q))
			{
				world.Debug = !world.Debug;

			}
			else if (input.KeyJustPressed(Keys.Z))
			{
				world.SuperDebug = !world.SuperDebug;
			}

			else if (input.KeyJustPressed(Keys.X))
			{
				world.Stepping = !world.Stepping;
			}
			else if (input.KeyJustPressed(Keys.F))
			{
				fog.ShowFog = !fog.ShowFog;
			}

			else if (input.KeyJustPressed(Keys.C))
			{
				hud.Score.number += 10000;
			}
		}

		protected void GetCameraInput()
		{

			// The check comes before the step, so one step of ScrollDistance can overshoot past 0
			// or the limit.
			if (input.KeyboardState.IsKeyDown(Keys.W) && world.DrawPosition.Y > 0)
			{
				world.DrawPosition = new Vector2(world.DrawPosition.X, world.DrawPosition.Y - world.ScrollDistance);
			}

			else if (input.KeyboardState.IsKeyDown(Keys.S) && world.DrawPosition.Y < (world.MapHeight - (world.ViewPortHeight + 1)) * world.TileHeight)
			{
				world.DrawPosition = new Vector2(world.DrawPosition.X, world.DrawPosition.Y + world.ScrollDistance);
			}

			if (input.KeyboardState.IsKeyDown(Keys.A) && world.DrawPosition.X > 0)
			{
				world.DrawPosition = new Vector2(world.DrawPosition.X - world.ScrollDistance, world.DrawPosition.Y);
			}

			else if (input.KeyboardState.IsKeyDown(Keys.D) && world.DrawPosition.X < (world.MapWidth - (world.ViewPortWidth + 1)) * world.TileWidth)
			{
				world.DrawPosition = new Vector2(world.DrawPosition.X + world.ScrollDistance, world.DrawPosition.Y);
			}
		}

		protected bool MoveIsAllowed()
		{

			return true;
		}

		/// <summary>
		/// House values 1 to 2 give a Digger, 3 to 4 a Sprinter and 5 a Snipper; 0 and values above
		/// 5 give a MineSweeper.
		/// </summary>
		private Enums.RefugeeType WhatKindOfRefugee(int x, int y)
		{
			if (world.HouseMap[x, y] == 0)
				return Enums.RefugeeType.MineSweeper;
			if (world.HouseMap[x, y] <= 2)
				return Enums.RefugeeType.Digger;
			else if (world.HouseMap[x, y] <= 4)
				return Enums.RefugeeType.Sprinter;
			else if (world.HouseMap[x, y] <= 5)
				return Enums.RefugeeType.Snipper;

			return Enums.RefugeeType.MineSweeper;
		}

		/// <summary>
		/// The prices must match RemoveMoney. House 0 gives a MineSweeper, priced 200.
		/// </summary>
		private int GetCost(int x, int y)
		{
			if (world.HouseMap[x, y] == 0)
				return 200;
			if (world.HouseMap[x, y] <= 2)
				return 450;

			else if (world.HouseMap[x, y] <= 4)
				return 500;
			else if (world.HouseMap[x, y] == 5)
				return 250;

			return 200;
		}

		private void RemoveMoney(Refugee guy)
		{
			// The charge depends on the refugee type, not the house, and should equal GetCost for
			// the same spawn.
			if (guy.type == Enums.RefugeeType.Sprinter)
				hud.Score.number -= 500;
			else if (guy.type == Enums.RefugeeType.Snipper)
				hud.Score.number -= 250;
			else if (guy.type == Enums.RefugeeType.Digger)
				hud.Score.number -= 450;
			else
				hud.Score.number -= 200;
		}

		private void ReturnToMenu()
		{
			menu.Activate();
			menu.ReturnToMenu();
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
			this.paused = true;
		}

		public void UnPause()
		{
			this.paused = false;
		}

		#region Utility functions

		//this takes in the world coordinates and converts them to a grid coordinate
		public Point ConvertWorldToGrid(float x, float y)
		{
			// Integer truncation; with 48-pixel tiles, world x 100 gives column 2.
			return new Point((int)(x / world.TileWidth), (int)(y / world.TileHeight));
		}

		public Point ConvertWorldToGrid(Vector2 worldCoords)
		{
			return ConvertWorldToGrid(worldCoords.X, worldCoords.Y);
		}

		//this takes in viewport coordinates (mouse clicks for example) and converts them into world coordinates based on the draw position
		public Vector2 ConvertViewportToWorld(Vector2 viewportCoords)
		{
			// Viewport coordinates plus the scroll offset; screen x 10 with DrawPosition.X 96
			// gives world x 106.
			return new Vector2(world.DrawPosition.X + viewportCoords.X, world.DrawPosition.Y + viewportCoords.Y);
		}

		public Point ConvertViewportToGrid(Vector2 viewportCoords)
		{
			return ConvertWorldToGrid(ConvertViewportToWorld(viewportCoords));
		}

		public Point ConvertViewportToGrid(float worldX, float worldY)
		{
			return ConvertWorldToGrid(ConvertViewportToWorld(new Vector2(worldX, worldY)));
		}

		//this takes grid coordinates and converts them to world coordinates
		public Vector2 ConvertGridToWorld(Point location)
		{
			return ConvertGridToWorld(location.X, location.Y);
		}

		public Vector2 ConvertGridToWorld(int gridX, int gridY)
		{
			return new Vector2(gridX * world.TileWidth, gridY * world.TileHeight);
		}

		//this takes in world coordinates and converts them to viewport coordinates
		public Rectangle ConvertWorldToViewportRectangle(Vector2 worldPosition, int width, int height)
		{
			Vector2 viewLocation = ConvertWorldToViewport(worldPosition);
			return new Rectangle((int)viewLocation.X, (int)viewLocation.Y, width, height);
		}

		public Vector2 ConvertWorldToViewport(Vector2 worldPosition)
		{
			return worldPosition - world.DrawPosition;
		}

		public int ConvertWorldXToGridX(float worldX)
		{
			return (int)(worldX / world.TileWidth);
		}

		public float ConvertGridXToWorldX(int gridX)
		{
			return (gridX * world.TileWidth);
		}

		public float ConvertGridYToWorldY(int gridY)
		{
			return gridY * world.TileHeight;
		}

		public int ConvertWorldYToGridY(float worldY)
		{
			return (int)(worldY / world.TileHeight);
		}

		public Vector2 ConvertGridToViewport(int gridX, int gridY)
		{
			return ConvertWorldToViewport(ConvertGridToWorld(gridX, gridY));
		}

		#endregion

	}
}
