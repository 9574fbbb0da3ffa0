using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using GameLibrary.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tests
{
    /// <summary>
    /// One real game for a whole test run, stepped frame by frame on a thread of its own (SDL and
    /// OpenGL stay on the thread that made them). The four pads hold what the tests put in Pads,
    /// written into the game's InputHandler after it polls; keys are pressed through MonoGame's
    /// own list of held keys.
    /// </summary>
    public class GameThread<TGame> : IDisposable where TGame : Game
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public TGame Game;
        public GamePadState[] Pads = new GamePadState[4];

        public static readonly GamePadState Idle = State(Vector2.Zero);

        /// <summary>A connected pad with the left stick at leftStick and these buttons down.</summary>
        public static GamePadState State(Vector2 leftStick, params Buttons[] buttons)
        {
            return new GamePadState(leftStick, Vector2.Zero, 0f, 0f, buttons);
        }

        public GameThread(Func<TGame> create)
        {
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = create();
                Game.IsFixedTimeStep = false;
                Game.Components.Add(new PadWriter(this));
                Game.RunOneFrame();
            });
        }

        public GamePadState Pad
        {
            get { return Pads[0]; }
            set { Pads[0] = value; }
        }

        public T Service<T>() { return (T)Game.Services.GetService(typeof(T)); }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static List<Keys> HeldKeys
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

        /// <summary>Runs frames for the given time.</summary>
        public void Seconds(double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds) Frames(1);
        }

        /// <summary>Runs frames for longer than a screen's half-second fade.</summary>
        public void Fade() { Seconds(0.7); }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hold(key, 1);
                Frames(1);
            }
        }

        public void Hold(Keys key, int frames)
        {
            KeyDown(key);
            Frames(frames);
            KeyUp(key);
            Frames(1);
        }

        public void KeyDown(Keys key) { Run(() => HeldKeys.Add(key)); }

        public void KeyUp(Keys key) { Run(() => HeldKeys.Remove(key)); }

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

        public void Dispose()
        {
            work.CompleteAdding();
        }

        class PadWriter : GameComponent
        {
            readonly GameThread<TGame> owner;

            public PadWriter(GameThread<TGame> owner) : base(owner.Game) { this.owner = owner; }

            public override void Update(GameTime gameTime)
            {
                owner.Pads.CopyTo(owner.Service<IInputHandler>().GamePadStates, 0);
            }
        }
    }
}
