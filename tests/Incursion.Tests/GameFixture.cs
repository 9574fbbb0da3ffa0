using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

using Tests;

namespace Incursion.Tests
{
    /// <summary>
    /// The one Game1 of the test run, with the ways to its screens and managers. Saves go to a
    /// folder of the run's own.
    /// </summary>
    public sealed class GameFixture : GameThread<Game1>
    {
        public static string SaveFolder = Path.Combine(Path.GetTempPath(), "incursion-tests-" + Guid.NewGuid());

        public GameFixture() : base(Start) { }

        static Game1 Start()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var game = new Game1();
            // The tests take an exit back (StayRunning), so the game's Exiting handlers, which
            // dispose its sound, are dropped.
            typeof(Game).GetField("Exiting", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, null);
            return game;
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

        public List<Screen> Screens
        {
            get { return (List<Screen>)typeof(MenuSystem).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu); }
        }

        public T Top<T>() where T : Screen { return Screens.OfType<T>().Single(); }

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
            Run(() => Guide.IsTrialMode = true);
        }

        /// <summary>Saves the level of that index into a slot, as the save screen does.</summary>
        public void SaveLevel(int levelIndex, int slot)
        {
            var files = Service<IFileManager>();
            Run(() =>
            {
                files.GetStorageDevice();
                files.MakeSavesIfNotPresent();
                Level.CurrentLevelIndex = levelIndex;
                files.SaveGameState(slot);
            });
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
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
