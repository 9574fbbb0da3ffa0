/*
 * Drives each job end to end through a shared GameFixture. Each test sets a start state with a
 * helper such as MainMenu or QuickPlay. It then feeds keys, pad buttons and stick states through
 * Press, Hold and Pad, and advances the game with Frames and Fade. Last, it checks the screen
 * stack, the level state, HUD numbers and the current song. Work on game objects is wrapped in
 * g.Run. The class is in the "Game" xUnit collection, so its tests share one fixture and run one
 * after another. A static setting a test turns off, such as musicOn, is turned back on in a
 * finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Incursion.Tests
{
    /// <summary>
    /// One test a job of JOBS.md, through Game1 as the program runs it.
    /// </summary>
    [Collection("Game")]
    public class JobTests
    {
        /// <summary>
        /// The collection's shared fixture. Every helper and every Game, Menu, Level or Hud lookup
        /// goes through it, so state left by one test is what the next one starts from unless it is
        /// reset.
        /// </summary>
        readonly GameFixture g;

        public JobTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// Selected and Items read a menu screen's selectedMenuItem and menuItems fields through
        /// GameFixture.Field. Together they give the highlighted entry, as in
        /// Items(menu)[Selected(menu)].
        /// </summary>
        static int Selected(Screen screen) { return (int)GameFixture.Field(screen, "selectedMenuItem"); }
        static List<string> Items(Screen screen) { return (List<string>)GameFixture.Field(screen, "menuItems"); }

        [Fact]
        public void Job01_Start_quote_title_press_start_main_menu()
        {
            g.Run(() =>
            {
                // Both input flags and the screen stack are cleared before Launch. The quote
                // screen is then alone on the stack, and the later KeyboardInUse check shows that
                // the Enter press itself set the flag.
                g.Game.ControllerSelected = false;
                g.Game.KeyboardInUse = false;
                g.Menu.RemoveAllScreens();
                g.Menu.Launch();
            });
            g.Frames(2);
            Assert.IsType<QuoteScreen>(Assert.Single(g.Screens));
            Assert.Equal("intro-theme", StaticGlobals.CurrentSong.currentSong.Name);
            // The first Enter replaces the quote screen with a selection screen in its press-start
            // state and switches from the intro theme to the menu theme.
            g.Press(Keys.Enter);
            var selection = g.Top<GameSelectionScreen>();
            Assert.Equal(GameSelectionScreen.GameSelection.PRESSING_START, selection.gameSelection);
            Assert.Equal("menu-theme", StaticGlobals.CurrentSong.currentSong.Name);
            Assert.True(StaticGlobals.CurrentSong.currentSong.IsPlaying);

            // A second Enter moves from press start to the game-type list.
            g.Press(Keys.Enter);
            Assert.Equal(GameSelectionScreen.GameSelection.TYPE, selection.gameSelection);
            Assert.True(g.Game.KeyboardInUse);

            // A title screen alone on the stack is left with the Start button and becomes a single
            // selection screen.
            g.Run(() => { g.Menu.RemoveAllScreens(); g.Menu.AddScreen(new TitleScreen()); });
            g.Frames(2);
            g.Press(Buttons.Start);
            Assert.IsType<GameSelectionScreen>(Assert.Single(g.Screens));
        }

        [Fact]
        public void Job02_Menus_move_wrap_skip_locked_entries_in_trial_select_and_go_back()
        {
            // From Single Play, one DPadDown lands on Instructions, and two Up presses then wrap
            // past the top to Exit.
            g.MainMenu();
            var menu = g.Top<GameSelectionScreen>();
            g.Press(Buttons.DPadDown);
            Assert.Equal("Instructions", Items(menu)[Selected(menu)]);
            g.Press(Keys.Up);
            g.Press(Keys.Up);
            Assert.Equal("Exit", Items(menu)[Selected(menu)]);
            // The stick is held down for three frames and released. The highlight ends on Single
            // Play, so a move down from Exit wraps to the top and the stick steers the menu as the
            // pad does.
            g.Pad = GameFixture.State(new Vector2(0, -1));
            g.Frames(3);
            g.Pad = GameFixture.Idle;
            g.Frames(1);
            Assert.Equal("Single Play", Items(menu)[Selected(menu)]);

            // Enter on Single Play swaps the same screen's items for the difficulty list. Two
            // DPadDown presses still leave Easy highlighted, so in this setup the highlight does
            // not stop on Medium or Hard.
            g.Press(Keys.Enter);
            Assert.Equal(new[] { "Easy", "Medium", "Hard" }, Items(menu));
            g.Press(Buttons.DPadDown, Buttons.DPadDown);
            Assert.Equal("Easy", Items(menu)[Selected(menu)]);

            // Back gives a new GameSelectionScreen at the game-type list, not the old instance.
            g.Press(Buttons.Back);
            Assert.Equal(GameSelectionScreen.GameSelection.TYPE, g.Top<GameSelectionScreen>().gameSelection);
            Assert.NotSame(menu, g.Top<GameSelectionScreen>());
        }

        [Fact]
        public void Job03_Quick_play_reaches_the_level_of_that_difficulty_and_map()
        {
            // A, DPadDown, A picks Single Play and then Medium, which opens the map list.
            g.MainMenu(false);
            g.Press(Buttons.A, Buttons.DPadDown, Buttons.A);
            var maps = g.Top<MapScreen>();
            Assert.Equal(new[] { "Mexico", "North Korea", "Mauritania" }, Items(maps));
            // Choosing the third map, Mauritania, gives level index 5 and a MoreInfoScreen. Mexico
            // gives 3 below, and both fit difficulty × 3 + map position: Medium 1 × 3 + 2 = 5.
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal(5, g.Level.CurrentLevelIndex);
            g.Top<MoreInfoScreen>();
            // B on the info screen returns to the map list once the fade has run.
            g.Press(Buttons.B);
            g.Fade();
            g.Top<MapScreen>();

            // Two A presses pick Mexico and start it. The screen stack empties, and the level runs
            // at index 3 with the Mexico campaign order, its song and a score of 1500.
            g.Press(Buttons.A, Buttons.A);
            g.Fade();
            Assert.Empty(g.Screens);
            Assert.True(g.Level.Enabled);
            Assert.Equal(3, g.Level.CurrentLevelIndex);
            Assert.Equal("Mexico", g.Level.CurrentLevel.mapName);
            Assert.Equal(Enums.LevelName.Mexico, StaticGlobals.CampaignSettings.campaignOrder);
            Assert.Equal("04 Evolution", StaticGlobals.CurrentSong.currentSong.Name);
            Assert.Equal(1500, g.Hud.Score.number);
        }

        [Fact]
        public void Job04_Play_a_level_spawn_select_walk_and_send_a_refugee()
        {
            g.QuickPlay(0, 0);
            // The level starts with six icons. Pointing at (4, 24) and pressing A places a digger
            // one square up, on (4, 23), and takes 450 off the 2000 shown.
            Assert.Equal(6, g.World.Icons.Count);
            g.Run(() => g.PointAt(4, 24));
            g.Press(Buttons.A);
            Refugee digger = Assert.Single(g.Refugees.ActiveRefugees);
            Assert.Equal(Enums.RefugeeType.Digger, digger.type);
            Assert.Equal(new Point(4, 23), digger.GridSquare);
            Assert.Equal(2000 - 450, g.Hud.Score.number);

            // A on the digger's own square selects it and moves the camera to (0, 768).
            g.Run(() => g.PointAt(4, 23));
            g.Press(Buttons.A);
            Assert.True(digger.Selected);
            Assert.Equal(new Vector2(0, 768), g.World.DrawPosition);

            // DPadUp held for one frame moves the selected digger one square, from row 23 to row
            // 22, once the fade has run.
            g.Pad = GameFixture.State(Vector2.Zero, Buttons.DPadUp);
            g.Frames(1);
            g.Pad = GameFixture.Idle;
            g.Fade();
            Assert.Equal(new Point(4, 22), digger.GridSquare);

            // B with the cursor on (7, 20) sends the digger there, and 250 frames cover the walk.
            g.Run(() => g.PointAt(7, 20));
            g.Press(Buttons.B);
            g.Frames(250);
            Assert.Equal(new Point(7, 20), digger.GridSquare);

            // Walled in with one free square beside it, the search runs out of squares to open
            // as it reaches the digger, and the path is still found.
            g.Run(() =>
            {
                foreach (var wall in new[] { new Point(6, 20), new Point(9, 20), new Point(7, 19), new Point(8, 19), new Point(7, 21), new Point(8, 21) })
                    g.World.SetCollisionMapSquare(wall.X, wall.Y, Enums.Items.FENCE);
                Assert.True(digger.MoveTo(new Point(8, 20), false));
            });

            // The win meter's green fill is drawn over the bar, not hidden by it.
            g.Run(() => g.Hud.NumCrossed.number = 3);
            g.Frames(1);
            var pixel = new Color[1];
            var green = new Color[1];
            g.Run(() =>
            {
                var target = new RenderTarget2D(g.Game.GraphicsDevice, 1024, 768);
                g.Game.GraphicsDevice.SetRenderTarget(target);
                ((DrawableGameComponent)g.Hud).Draw(new GameTime());
                g.Game.GraphicsDevice.SetRenderTarget(null);
                target.GetData(0, new Rectangle(280, 690, 1, 1), pixel, 0, 1);
                target.Dispose();
                Game1.content.Load<Texture2D>("Textures/greenMeter").GetData(0, new Rectangle(5, 5, 1, 1), green, 0, 1);
            });
            Assert.Equal(green[0], pixel[0]);
        }

        [Fact]
        public void Job05_Wins_and_losses_show_their_screens()
        {
            // Six crossings in this quick play bring a win screen. Its one item returns to the
            // selection menu and leaves the level disabled.
            g.QuickPlay(0, 0);
            g.Run(() => g.Hud.NumCrossed.number = 6);
            g.Frames(3);
            var win = g.Top<WinScreen>();
            Assert.Equal(new[] { "Return to Menu" }, Items(win));
            g.Press(Buttons.A);
            g.Top<GameSelectionScreen>();
            Assert.False(g.Level.Enabled);

            // Twelve captures bring the loss screen. Try Again clears the screens, runs the level
            // again and resets Captured to 0.
            g.QuickPlay(0, 0);
            g.Run(() => g.Hud.Captured.number = 12);
            g.Frames(3);
            var loss = g.Top<LossScreen>();
            Assert.Equal(new[] { "Try Again", "Quit" }, Items(loss));
            g.Press(Buttons.A);
            Assert.Empty(g.Screens);
            Assert.True(g.Level.Enabled);
            Assert.Equal(0, g.Hud.Captured.number);
        }

        [Fact]
        public void Job06_Pause_freezes_the_level_and_stops_its_music_until_resume()
        {
            g.QuickPlay(0, 0);
            // The track is kept before pausing so that its own IsStopped can be checked after
            // Escape.
            var track = StaticGlobals.CurrentSong.currentSong;
            g.Press(Keys.Escape);
            var pause = g.Top<PauseScreen>();
            Assert.Equal(new[] { "Resume", "Instructions", "Quit" }, Items(pause));
            Assert.False(g.Level.Enabled);
            Assert.True(track.IsStopped);
            // The camera is recorded so that the same five-frame D hold can be compared while
            // paused and after resuming. Resuming with A also restarts the level song.
            Vector2 camera = g.World.DrawPosition;
            g.Hold(Keys.D, 5);
            Assert.Equal(camera, g.World.DrawPosition);

            g.Press(Buttons.A);
            Assert.Empty(g.Screens);
            Assert.True(g.Level.Enabled);
            Assert.Equal("04 Evolution", StaticGlobals.CurrentSong.currentSong.Name);
            Assert.True(StaticGlobals.CurrentSong.currentSong.IsPlaying);
            g.Hold(Keys.D, 5);
            Assert.NotEqual(camera, g.World.DrawPosition);

            // musicOn is static and shared by the whole collection, so finally turns it back on
            // even when an assertion fails. With it off, resuming leaves the song stopped.
            StaticGlobals.SoundSettings.musicOn = false;
            try
            {
                g.Press(Keys.Escape);
                g.Press(Buttons.A);
                Assert.True(StaticGlobals.CurrentSong.currentSong.IsStopped);
            }
            finally { StaticGlobals.SoundSettings.musicOn = true; }
        }

        [Fact]
        public void Job07_Instructions_from_the_menu_and_from_pause()
        {
            g.MainMenu();
            // Instructions is the second item. From page 0, each A plus fade moves one page on, so
            // the loop sees 1, 2 and 3.
            g.Press(Buttons.DPadDown, Buttons.A);
            var tutorial = g.Top<TutorialScreen>();
            for (int page = 1; page <= 3; page++)
            {
                g.Press(Buttons.A);
                g.Fade();
                Assert.Equal(page, (int)GameFixture.Field(tutorial, "currentIndex"));
            }
            // A on page 3 leaves the index at 3, B steps back to 2, and Back leaves the tutorial
            // for the menu.
            g.Press(Buttons.A);
            g.Fade();
            Assert.Equal(3, (int)GameFixture.Field(tutorial, "currentIndex"));
            g.Press(Buttons.B);
            g.Fade();
            Assert.Equal(2, (int)GameFixture.Field(tutorial, "currentIndex"));
            g.Press(Buttons.Back);
            g.Fade();
            g.Top<GameSelectionScreen>();

            // In the pause menu Instructions is also second. B on that tutorial returns to the
            // pause screen with the level still disabled.
            g.QuickPlay(0, 0);
            g.Press(Keys.Escape);
            g.Press(Buttons.DPadDown, Buttons.A);
            g.Top<TutorialScreen>();
            g.Press(Buttons.B);
            g.Fade();
            g.Top<PauseScreen>();
            Assert.False(g.Level.Enabled);
        }

        [Fact]
        public void Job08_Credits_scroll_and_go_back_to_the_menu()
        {
            g.MainMenu();
            // Credits is the third item. After 120 frames activeCredits holds more than one line,
            // so lines have been added as it runs.
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            var credits = g.Top<CreditsScreen>();
            g.Frames(120);
            Assert.True(((List<string>)GameFixture.Field(credits, "activeCredits")).Count > 1);
            g.Press(Buttons.B);
            g.Fade();
            g.Top<GameSelectionScreen>();
        }

        [Fact]
        public void Job09_Campaign_plays_the_levels_in_order_and_ends_with_the_credits()
        {
            // In the full setup the second item starts a campaign at level index 0 on Easy,
            // running at once.
            g.MainMenu(false);
            g.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal(Enums.GameType.Campaign, StaticGlobals.GameType.type);
            Assert.Equal(0, g.Level.CurrentLevelIndex);
            Assert.Equal(Enums.DifficultySetting.Easy, g.Level.CurrentLevel.difficultySetting);
            Assert.True(g.Level.Enabled);

            // A win moves CurrentLevelIndex to 1 before the win screen is closed. Its single item
            // starts that level with its own song.
            g.Run(() => g.Hud.NumCrossed.number = 6);
            g.Frames(3);
            Assert.Equal(1, g.Level.CurrentLevelIndex);
            Assert.Equal(new[] { "Play Next Level" }, Items(g.Top<WinScreen>()));
            g.Press(Buttons.A);
            Assert.True(g.Level.Enabled);
            Assert.Equal("Incursion_OrientalLevel", StaticGlobals.CurrentSong.currentSong.Name);

            // The test jumps to index 8, the ninth level, and wins it. The campaign then ends on
            // the credits, with the menu component enabled and the level disabled.
            g.Run(() => { g.Level.CurrentLevelIndex = 8; g.Level.PlayCurrentLevel(); });
            g.Run(() => g.Hud.NumCrossed.number = 12);
            g.Frames(3);
            g.Top<CreditsScreen>();
            Assert.True(g.Menu.Enabled);
            Assert.False(g.Level.Enabled);
        }

        [Fact]
        public void Job10_Save_from_the_pause_menu_writes_the_chosen_slot()
        {
            // In a campaign the pause menu gains Save Game as its third item, which two DPadDown
            // presses reach.
            g.MainMenu(false);
            g.Press(Buttons.DPadDown, Buttons.A);
            g.Press(Keys.Escape);
            var pause = g.Top<PauseScreen>();
            Assert.Equal(new[] { "Resume", "Instructions", "Save Game", "Quit" }, Items(pause));
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            var save = g.Top<SaveScreen>();
            Assert.Equal(4, Items(save).Count);
            // The save screen lists four entries. The third, index 2, writes saveFile2.xml with
            // the map and difficulty and goes back to the running level.
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.True(g.Level.Enabled);
            string slot = File.ReadAllText(Path.Combine(GameFixture.SaveFolder, "Incursion", "saveFile2.xml"));
            Assert.Contains("<mapName>Mexico</mapName>", slot);
            Assert.Contains("<expertiseLevel>Easy</expertiseLevel>", slot);

            // With StorageDevice cleared, SaveGameState(2) still ends with a device set.
            var files = g.Service<IFileManager>();
            g.Run(() => { Game1.StorageDevice = null; files.SaveGameState(2); });
            Assert.NotNull(Game1.StorageDevice);
        }

        [Fact]
        public void Job11_Load_lists_the_slots_and_starts_the_saved_level()
        {
            g.MainMenu(false);
            // After SaveLevel(4, 1), slot 0's file is deleted, so LoadGameState(0) throws an
            // IOException.
            g.SaveLevel(4, 1);
            File.Delete(Path.Combine(GameFixture.SaveFolder, "Incursion", "saveFile0.xml"));
            var files = g.Service<IFileManager>();
            g.Run(() => Assert.ThrowsAny<IOException>(() => files.LoadGameState(0)));
            // As with saving, loading with no StorageDevice ends with one set.
            g.Run(() => { Game1.StorageDevice = null; files.LoadGameState(1); });
            Assert.NotNull(Game1.StorageDevice);
            // The third item opens the LoadScreen, where entry 1 reads Korea - Medium, which fits
            // index 4 = 1 × 3 + 1. A on the first entry keeps the same LoadScreen on top. DPadDown
            // and A then load entry 1 as a campaign level.
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            var load = g.Top<LoadScreen>();
            Assert.Equal(4, Items(load).Count);
            Assert.Equal("Korea - Medium", Items(load)[1]);
            g.Press(Buttons.A);
            Assert.Same(load, g.Top<LoadScreen>());

            g.Press(Buttons.DPadDown, Buttons.A);
            Assert.Empty(g.Screens);
            Assert.True(g.Level.Enabled);
            Assert.Equal(4, g.Level.CurrentLevelIndex);
            Assert.Equal(Enums.GameType.Campaign, StaticGlobals.GameType.type);

            // SetGameState turns the saved map name Korea into the Korea campaign order whatever
            // the difficulty.
            g.Run(() => g.Level.SetGameState(new GameState { mapName = "Korea", expertiseLevel = "Easy" }));
            Assert.Equal(Enums.LevelName.Korea, StaticGlobals.CampaignSettings.campaignOrder);
        }

        [Fact]
        public void Job12_Trial_purchase_screen_sells_nothing_and_exit_passes_through_it()
        {
            g.MainMenu();
            // In trial, two Up presses from the first item open the PurchaseScreen. P there, with
            // fades run, keeps the same screen and trial mode, and B returns to the menu.
            g.Press(Keys.Up, Keys.Up, Keys.Enter);
            var purchase = g.Top<PurchaseScreen>();
            g.Fade();
            g.Press(Keys.P);
            g.Fade();
            g.Fade();
            Assert.Same(purchase, g.Top<PurchaseScreen>());
            Assert.True(Guide.IsTrialMode);
            g.Press(Buttons.B);
            g.Fade();
            g.Top<GameSelectionScreen>();

            // Up and Enter pick Exit, the last item, which in trial shows the PurchaseScreen
            // first. B from it makes the game start exiting, and StayRunning is called so that the
            // shared game goes on.
            g.Press(Keys.Up, Keys.Enter);
            g.Top<PurchaseScreen>();
            g.Press(Buttons.B);
            g.Fade();
            Assert.True(g.Exiting());
            g.Run(() => g.StayRunning());

            // In the full setup Up and Enter on Exit start exiting with no purchase screen.
            g.MainMenu(false);
            Assert.Equal("Exit", Items(g.Top<GameSelectionScreen>()).Last());
            g.Press(Keys.Up, Keys.Enter);
            Assert.True(g.Exiting());
            g.Run(() => g.StayRunning());
        }

        [Fact]
        public void Job13_Every_cue_plays_and_music_pauses_and_resumes_with_the_game()
        {
            g.MainMenu();
            var sound = g.Service<ISound>();
            foreach (string cue in new[] { "intro-theme", "menu-theme", "04 Evolution", "Incursion_OrientalLevel",
                "Incursion_CalipsoLevel", "beep-02", "beep-03", "beep-04", "beep-06", "kaboom", "cross", "capture1",
                "mine_sweep", "chainsaw" })
            {
                // Each cue is played inside g.Run and must report IsPlaying at once.
                g.Run(() => Assert.True(sound.Play(cue).IsPlaying));
            }
            // The menu song is still playing after the cues. PauseGame pauses it and ResumeGame
            // plays it again.
            var song = StaticGlobals.CurrentSong.currentSong;
            Assert.True(song.IsPlaying);
            g.Run(() => g.Game.PauseGame());
            Assert.True(song.IsPaused);
            g.Run(() => g.Game.ResumeGame());
            Assert.True(song.IsPlaying);
        }

        [Fact]
        public void Job14_A_disconnected_pad_pauses_until_it_is_back()
        {
            g.MainMenu();
            // With KeyboardInUse false, two frames are enough for the game to mark the controller
            // disconnected, go inactive and pause the song.
            g.Run(() => g.Game.KeyboardInUse = false);
            g.Frames(2);
            Assert.False(StaticGlobals.GameIsActive);
            Assert.True((bool)GameFixture.Field(g.Game, "controllerDisconnected"));
            Assert.True(StaticGlobals.CurrentSong.currentSong.IsPaused);

            // ConnectPad is disposed when the block ends, and while it is held the game is active
            // again.
            using (g.ConnectPad())
            {
                g.Frames(2);
                Assert.True(StaticGlobals.GameIsActive);
                Assert.False((bool)GameFixture.Field(g.Game, "controllerDisconnected"));
            }
            // The menu setup is run again once the pad is gone, so the next test starts from it.
            g.MainMenu();
        }
    }
}
