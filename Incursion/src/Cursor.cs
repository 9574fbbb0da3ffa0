/*
 * Moves and draws a screen cursor steered by both the mouse and the chosen pad's left stick. On
 * each unpaused Update, a mouse that moved since the last unpaused frame sets the position, the
 * stick's push is then added, and the result is clamped to the viewport. Draw puts the texture's
 * top-left corner on that point. Enabled, set by the constructor, Activate and Deactivate, turns
 * drawing on and off. Pause only freezes movement, so a paused cursor still shows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;

namespace Incursion
{
    /// <summary>
    /// The play field cursor: it follows the mouse when the mouse moves, and the chosen
    /// controller's left thumbstick, and stays on the screen.
    /// </summary>
    public class Cursor : DrawableGameComponent, ICursor
    {
        // pixels a frame at full stick
        private const float STICK_SPEED = 8.0f;

        IInputHandler input;
        Texture2D texture;
        Vector2 position;
        /// <summary>
        /// Updated only on unpaused frames, so a mouse moved during a pause snaps the cursor on the
        /// first frame after UnPause.
        /// </summary>
        MouseState previousMouseState;
        bool paused;

        public Vector2 Position
        {
            get { return position; }
        }

        public int Width
        {
            // Needs LoadContent to have set texture first.
            get { return texture.Width; }
        }

        public int Height
        {
            get { return texture.Height; }
        }

        public float X
        {
            get { return position.X; }
            set { position.X = value; }
        }

        public float Y
        {
            get { return position.Y; }
            set { position.Y = value; }
        }

        public Cursor(Game game, bool status)
            : base(game)
        {
            // Registers itself, so the Game drives it and other code reaches it as the ICursor
            // service.
            Game.Components.Add(this);
            Game.Services.AddService(typeof(ICursor), this);
            Enabled = status;
        }

        public override void Initialize()
        {
            input = (IInputHandler)Game.Services.GetService(typeof(IInputHandler));
            // Seeding it here keeps the first Update from snapping the cursor to wherever the
            // mouse already rests.
            previousMouseState = Mouse.GetState();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            texture = Game1.content.Load<Texture2D>("Textures/cursor");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (!paused)
            {
                MouseState mouseState = Mouse.GetState();
                if (mouseState.X != previousMouseState.X || mouseState.Y != previousMouseState.Y)
                {
                    position = new Vector2(mouseState.X, mouseState.Y);
                }
                previousMouseState = mouseState;

                // the stick's Y points up, the screen's down
                Vector2 stick = input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Left;
                // At full stick (1, 1) this adds (8, -8) pixels; at half tilt it moves 4 a frame.
                position += new Vector2(stick.X, -stick.Y) * STICK_SPEED;

                // Keeps X in 0..Width-1 and Y in 0..Height-1, so on an 800-wide viewport X stops
                // at 799.
                position = Vector2.Clamp(position, Vector2.Zero,
                    new Vector2(GraphicsDevice.Viewport.Width - 1, GraphicsDevice.Viewport.Height - 1));
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (Enabled)
            {
                Game1.spriteBatch.Begin();
                Game1.spriteBatch.Draw(texture, position, Color.White);
                Game1.spriteBatch.End();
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
    }
}
