/*
 * Counts Update and Draw calls per second as a drawable game component. The constructor sets
 * vertical-retrace sync and the fixed time step on the game, adds the component to the game's
 * components and registers it as the IFrameRate service, so building it is all the setup needed.
 * Update and Draw each count their own calls over windows just over one second long and publish
 * the rates through UPS and FPS. The active flag gates both counters.
 */
#region Using Directives


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;
#endregion

namespace Incursion
{ 
    public class FrameRate : Microsoft.Xna.Framework.DrawableGameComponent, 
        IFrameRate
    {
        public const bool VERTICAL_RETRACE_SYNCED = true;
        public const bool VERTICAL_RETRACE_NOT_SYNCED = false;
        
        public const bool TIME_STEP_FIXED = true;
        public const bool TIME_STEP_NOT_FIXED = false;

        /// <summary>
        /// Window length in seconds. A rate is published once the time accumulated in a window
        /// exceeds this.
        /// </summary>
        private const float TESTING_INTERVAL = 1.0f;

        private bool active = true;
        private float fps;
        private float ups;
        private float timeSinceLastUpdate;
        private float timeSinceLastDraw;
        private float frameCount;
        private float updateCount;
        private bool displayInTitle = true;

        public bool IsActive
        {
            get { return (active); }
        }

        public float FPS
        {
            get { return fps; }
        }

        public float UPS
        {
            get { return ups; }
        }

        /// <summary>
        /// Defaults to no vertical sync and a variable time step, so the rates measured are not
        /// held to the display refresh or a fixed step.
        /// </summary>
        public FrameRate(CoreGame game) : this(game, VERTICAL_RETRACE_NOT_SYNCED, TIME_STEP_NOT_FIXED)
        {
        }

        public FrameRate(CoreGame game, bool retrace, bool timeStep)
            : base(game)
        {
            // Casts the registered IGraphicsDeviceManager service to the concrete
            // GraphicsDeviceManager, so that service must exist before this component is built.
            GraphicsDeviceManager graphics =
                (GraphicsDeviceManager)base.Game.Services.GetService
                    (typeof(IGraphicsDeviceManager));

            graphics.SynchronizeWithVerticalRetrace = retrace;
            game.IsFixedTimeStep = timeStep;

            game.Components.Add(this);
            game.Services.AddService(typeof(IFrameRate), this);
        }

        public override void Update(GameTime gameTime)
        {
            if (active)
            {
                float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

                updateCount++;
                timeSinceLastUpdate += deltaTime;

                // updates counted / time
                if (timeSinceLastUpdate > TESTING_INTERVAL)
                {
                    // Example: 62 updates counted in a window that reaches 1.02 s gives about 60.8
                    // updates per second.
                    ups = updateCount / timeSinceLastUpdate;
                    updateCount = 0;
                    // The next window starts at zero, since the overshoot is already in this
                    // window's divisor.
                    timeSinceLastUpdate = 0;
                }

            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (active)
            {
                float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

                frameCount++;
                timeSinceLastDraw += deltaTime;

                // frames counted / time
                if (timeSinceLastDraw > TESTING_INTERVAL)
                {
                    // Counted apart from updates because the game can call Update more often than
                    // Draw, so FPS and UPS may differ.
                    fps = frameCount / timeSinceLastDraw;
                    frameCount = 0;
                    timeSinceLastDraw = 0;
                }
            }

            base.Draw(gameTime);
        }

        public void Activate()
        {
            active = true;
        }

        /// <summary>
        /// While inactive, counts and accumulated times keep their partial values and carry on from
        /// there after Activate.
        /// </summary>
        public void Deactivate()
        {
            active = false;
        }

        public void ToggleStatus()
        {
            active = !active;
        }

        public void EnableDisplayInTitle()
        {
            displayInTitle = true;
        }

        public void DisableDisplayInTitle()
        {
            displayInTitle = false;
        }
    }
}
