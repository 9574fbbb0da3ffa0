/*
 * Measures updates and draws per second as a game component, averaging each over windows of just
 * over a second, and can show both rates in the window title. The constructor adds the component
 * to the game and registers it as the IFrameRate service. Initialize then fetches the graphics
 * device manager and an optional input handler from the game's services. Update reads the toggle
 * keys only when that handler was found, then counts updates, while Draw counts frames and writes
 * the title. Enabling the title display saves the current title, and disabling it writes that
 * saved title back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameLibrary.Diagnostic
{    
    public interface IFrameRate
    {
        bool IsActive { get; }
        float FPS { get; }
        float UPS { get; }
        Keys ToggleCalculationKey { set; }
        Keys ToggleDisplayFPSKey { set; }
        void Activate();
        void Deactivate();
        void ToggleStatus();
        void EnableDisplayInTitleOrConsole();
        void DisableDisplayInTitleOrConsole();
    }

    public class FrameRate : DrawableGameComponent, IFrameRate
    {
        /// <summary>
        /// These four constants name the bool arguments of the three-argument constructor.
        /// </summary>
        public const bool VERTICAL_RETRACE_SYNCED = true;
        public const bool VERTICAL_RETRACE_NOT_SYNCED = false;
        public const bool TIME_STEP_FIXED = true;
        public const bool TIME_STEP_NOT_FIXED = false;
        /// <summary>
        /// Window length in seconds; a rate is published only once the accumulated time exceeds it.
        /// </summary>
        private const float TESTING_INTERVAL = 1.0f;

        float fps;
        float ups;
        float timeSinceLastUpdate = 0.0f;
        float timeSinceLastDraw = 0.0f;
        /// <summary>
        /// The counts are floats, so dividing them by elapsed seconds gives a fractional rate
        /// directly.
        /// </summary>
        float frameCount = 0.0f;
        float updateCount = 0.0f;
        bool active = false;
        bool displayInTitleOrConsole = false;
        bool synchronizeWithVerticalRetrace;
        GameLibrary.Input.IInputHandler input;
        bool inputEnabled = false;
        Keys activationToggleKey = Keys.F2;
        Keys displayToggleKey = Keys.F3;

        /// <summary>
        /// Title saved by EnableDisplayInTitleOrConsole and written back by
        /// DisableDisplayInTitleOrConsole.
        /// </summary>
        string oldTitle;

        #region Getters/Setters

        public bool IsActive { get { return this.active; } }
        public float FPS { get { return this.fps; } }
        public float UPS { get { return this.ups; } }

        public Keys ToggleCalculationKey { set { this.activationToggleKey = value; } }

        public Keys ToggleDisplayFPSKey { set { this.displayToggleKey = value; } }

        #endregion

        public FrameRate(Game game) : this(game, VERTICAL_RETRACE_NOT_SYNCED, TIME_STEP_NOT_FIXED) { }

        public FrameRate(Game game, bool retrace, bool timeStep)
            : base(game)
        {
            this.synchronizeWithVerticalRetrace = retrace;
            // This sets the fixed time step on the game itself, so it governs how every
            // component's Update is scheduled, not just this one.
            game.IsFixedTimeStep = timeStep;
            game.Components.Add(this);
            game.Services.AddService(typeof(IFrameRate), this);
        }

        public override void Initialize()
        {
            // The retrace flag from the constructor is applied below, once the device manager can
            // be fetched from the services.
            GraphicsDeviceManager gdm = (GraphicsDeviceManager)this.Game.Services.GetService(typeof(IGraphicsDeviceManager));
            this.input = (GameLibrary.Input.IInputHandler)this.Game.Services.GetService(typeof(GameLibrary.Input.IInputHandler));

            // Without an input handler, the toggle keys are ignored and state changes only through
            // the public methods.
            if (this.input != null)
            {
                this.inputEnabled = true;
            }

            gdm.SynchronizeWithVerticalRetrace = synchronizeWithVerticalRetrace;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (this.inputEnabled)
            {
                if (this.input.KeyJustPressed(this.activationToggleKey))
                {
                    if (active)
                    {
                        Deactivate();
                    }
                    else
                    {
                        Activate();
                    }
                }

                if (this.input.KeyJustPressed(this.displayToggleKey))
                {
                    if (displayInTitleOrConsole)
                    {
                        DisableDisplayInTitleOrConsole();
                    }
                    else
                    {
                        EnableDisplayInTitleOrConsole();
                    }
                }
            }

            if (active)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                updateCount++;
                timeSinceLastUpdate += elapsed;
                if (timeSinceLastUpdate > TESTING_INTERVAL)
                {
                    // For example, 61 updates that accumulate 1.016 seconds give 61 / 1.016, about
                    // 60.0 updates per second.
                    this.ups = updateCount / timeSinceLastUpdate;
                    updateCount = 0.0f;
                    // The next window starts at zero, since the time past the boundary is already
                    // in this window's divisor.
                    timeSinceLastUpdate = 0.0f;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (active)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                frameCount++;
                timeSinceLastDraw += elapsed;
                if (timeSinceLastDraw > TESTING_INTERVAL)
                {
                    // Same windowing as UPS, but counted per Draw call, so with a fixed time step
                    // the two rates can differ.
                    this.fps = frameCount / timeSinceLastDraw;
                    frameCount = 0.0f;
                    timeSinceLastDraw = 0.0f;
                }
            }

            if (displayInTitleOrConsole)
            {
                // This runs on every draw while the display is on, even when measurement is
                // inactive, in which case the last published rates are shown unchanged.
                this.Game.Window.Title = string.Format("FPS: {0:0.0} UPS: {1:0.0}", fps, ups);
            }

            base.Draw(gameTime);
        }

        public void Activate()
        {
            this.active = true;
        }

        public void Deactivate()
        {
            this.active = false;
            // Turning measurement off also turns the display off, so the saved title is restored.
            if (displayInTitleOrConsole)
            {
                DisableDisplayInTitleOrConsole();
            }
        }

        public void ToggleStatus()
        {
            // Unlike Deactivate, this flips the flag without touching the title display.
            this.active = !this.active;
        }

        public void EnableDisplayInTitleOrConsole()
        {
            displayInTitleOrConsole = true;
            // The title is captured here so that disabling the display can write it back.
            oldTitle = this.Game.Window.Title;
        }

        public void DisableDisplayInTitleOrConsole()
        {
            displayInTitleOrConsole = false;
            this.Game.Window.Title = oldTitle;
        }
    }
}
