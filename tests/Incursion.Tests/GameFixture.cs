using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using GameLibrary.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Incursion.Tests
{
    /// <summary>
    /// One real Game1 for the whole run, stepped frame by frame on a thread of its own (SDL and
    /// OpenGL stay on the thread that made them). Pad 0 is what the tests put in Pad; keys are
    /// pressed through MonoGame's own key list.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public Game1 Game;
        public GamePadState Pad;
        public string SaveFolder = Path.Combine(Path.GetTempPath(), "incursion-tests-" + Guid.NewGuid());

        public static readonly GamePadState Idle = State(Vector2.Zero);

        /// <summary>A connected pad with the left stick at leftStick and these buttons down.</summary>
        public static GamePadState State(Vector2 leftStick, params Buttons[] buttons)
        {
            return new GamePadState(leftStick, Vector2.Zero, 0f, 0f, buttons);
        }

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = new Game1();
                Game.IsFixedTimeStep = false;
                Game.Components.Add(new PadWriter(this));
                Game.RunOneFrame();
            });
        }

        public LevelManager Level { get { return (LevelManager)Service<ILevelManager>(); } }
        public MenuSystem Menu { get { return (MenuSystem)Service<IMenuSystem>(); } }
        public IHUD Hud { get { return Service<IHUD>(); } }
        public IWorld World { get { return Service<IWorld>(); } }
        public IRefugeeManager Refugees { get { return Service<IRefugeeManager>(); } }
        public IGuardManager Guards { get { return Service<IGuardManager>(); } }
        public ICursor Cursor { get { return Service<ICursor>(); } }
        /// <summary>Puts the cursor on the middle of a map square, as the camera stands now.</summary>
        public void PointAt(int x, int y)
        {
            Cursor.X = x * 48 + 24 - World.DrawPosition.X;
            Cursor.Y = y * 48 + 24 - World.DrawPosition.Y;
        }

        public T Service<T>() { return (T)Game.Services.GetService(typeof(T)); }

        public List<Screen> Screens
        {
            get { return (List<Screen>)typeof(MenuSystem).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu); }
        }

        public T Top<T>() where T : Screen { return Screens.OfType<T>().Single(); }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static List<Keys> HeldKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null) error.Throw();
        }

        public void Frames(int count)
        {
            Run(() => { for (int i = 0; i < count; i++) Game.RunOneFrame(); });
        }

        /// <summary>Runs frames for longer than a screen's half-second fade.</summary>
        public void Fade()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 0.7) Frames(1);
        }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Run(() => HeldKeys.Add(key));
                Frames(1);
                Run(() => HeldKeys.Remove(key));
                Frames(2);
            }
        }

        public void Hold(Keys key, int frames)
        {
            Run(() => HeldKeys.Add(key));
            Frames(frames);
            Run(() => HeldKeys.Remove(key));
        }

        public void Press(params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                Pad = State(Vector2.Zero, button);
                Frames(1);
                Pad = Idle;
                Frames(2);
            }
        }

        /// <summary>
        /// The main menu of a player who pressed Enter, with no level running.
        /// </summary>
        public void MainMenu(bool trial = true)
        {
            Run(() =>
            {
                Pad = Idle;
                HeldKeys.Clear();
                Game.ControllerSelected = true;
                Game.KeyboardInUse = true;
                StaticGlobals.controllerIndex = 0;
                Game.ResumeGame();
                Level.UnPause();
                Level.Deactivate();
                StaticGlobals.CurrentSong.currentSong = null;
                Menu.Activate();
                Menu.RemoveAllScreens();
            });
            Frames(1);
            Run(() => Guide.IsTrialMode = trial);
            Frames(1);
            Run(() => Menu.AddScreen(new GameSelectionScreen()));
            Frames(2);
        }

        /// <summary>
        /// Quick play of a level from the main menu, through the difficulty, map and briefing
        /// screens.
        /// </summary>
        public void QuickPlay(int difficulty, int map)
        {
            MainMenu(false);
            Press(Buttons.A);
            for (int i = 0; i < difficulty; i++) Press(Buttons.DPadDown);
            Press(Buttons.A);
            for (int i = 0; i < map; i++) Press(Buttons.DPadDown);
            Press(Buttons.A);
            Press(Buttons.A);
            Fade();
            Fade();
            Run(() => Guide.IsTrialMode = true);
        }

        object Platform
        {
            get { return typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        FieldInfo PlatformExiting
        {
            get { return Platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance); }
        }

        /// <summary>Whether the game has told its platform to exit.</summary>
        public bool Exiting() { return (int)PlatformExiting.GetValue(Platform) > 0; }

        /// <summary>Takes the exit back, so the one game goes on for the other tests.</summary>
        public void StayRunning() { PlatformExiting.SetValue(Platform, 0); }

        /// <summary>
        /// Makes MonoGame see a connected pad at PlayerIndex.One until disposed.
        /// </summary>
        public IDisposable ConnectPad()
        {
            var pads = (System.Collections.IDictionary)typeof(GamePad).GetField("Gamepads", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            pads[0] = Activator.CreateInstance(typeof(GamePad).GetNestedType("GamePadInfo", BindingFlags.NonPublic));
            return new Disconnect(() => pads.Remove(0));
        }

        class Disconnect : IDisposable
        {
            readonly Action action;
            public Disconnect(Action action) { this.action = action; }
            public void Dispose() { action(); }
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }

        class PadWriter : GameComponent
        {
            readonly GameFixture fixture;

            public PadWriter(GameFixture fixture) : base(fixture.Game) { this.fixture = fixture; }

            public override void Update(GameTime gameTime)
            {
                ((InputHandler)fixture.Service<IInputHandler>()).GamePadStates[0] = fixture.Pad;
            }
        }
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
