/*
 * Checks single game rules inside a running level through the shared GameFixture. Helpers start a
 * quick play, place refugees by grid square, and queue moves or special actions. Each test then
 * runs a set number of frames and reads grid squares, map layers, HUD numbers and screens. A
 * square is 48 pixels, so grid (x, y) is pixel (x × 48, y × 48). Tests in the "Game" collection
 * share one game and run one at a time, so each starts with its own QuickPlay or MainMenu.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Incursion.Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on, on the Easy Mexico map unless a test says
    /// otherwise: fence across row 6 (gaps at 9 and 25, barb wire at 14-16), a pond at 18-23 x
    /// 12-15 with a bridge at column 20, shops on row 24, mines at (10,9), (15,10), (24,11), (7,12)
    /// and (28,8).
    /// </summary>
    [Collection("Game")]
    public class RuleTests
    {
        readonly GameFixture g;

        public RuleTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// Reads a menu screen's menuItems field through GameFixture.Field.
        /// </summary>
        static List<string> Items(Screen screen) { return (List<string>)GameFixture.Field(screen, "menuItems"); }

        /// <summary>Quick play of Easy Mexico with no guard coming out unless a test sends one.</summary>
        void Level()
        {
            g.QuickPlay(0, 0);
            g.Run(() => g.Guards.initialGuardCount = 0);
        }

        Refugee Spawn(int x, int y, Enums.RefugeeType type)
        {
            Refugee refugee = null;
            g.Run(() =>
            {
                // The refugee is built and added inside g.Run and then handed back. For example,
                // grid (12, 20) becomes pixel (576, 960).
                refugee = new Refugee(new Vector2(x * 48, y * 48), type);
                g.Refugees.AddRefugee(refugee);
            });
            return refugee;
        }

        void Move(Refugee refugee, Enums.Direction direction, int frames = 60)
        {
            // Queues one step and runs 60 frames by default, enough for the moves the tests check
            // to finish.
            g.Run(() => refugee.SetNextMove(direction));
            g.Frames(frames);
        }

        void Special(Refugee refugee, int frames = 5)
        {
            // Sets SpecialActionTriggered and runs 5 frames by default. Digging is given 80.
            g.Run(() => refugee.SpecialActionTriggered = true);
            g.Frames(frames);
        }

        [Fact]
        public void Surface_moves_are_blocked_by_fences_water_shops_and_people_but_not_bridges()
        {
            Level();
            // Each mover faces a different blocker. (3, 7) north meets the row 6 fence, (19, 16)
            // north meets the pond at (19, 15), and (8, 23) south meets the shop row. (12, 21)
            // north meets the digger on (12, 20). Only (20, 16), on the bridge column, lands, on
            // (20, 15).
            Refugee atFence = Spawn(3, 7, Enums.RefugeeType.Digger);
            Refugee atWater = Spawn(19, 16, Enums.RefugeeType.Digger);
            Refugee atBridge = Spawn(20, 16, Enums.RefugeeType.Digger);
            Refugee atShop = Spawn(8, 23, Enums.RefugeeType.Digger);
            Refugee behind = Spawn(12, 21, Enums.RefugeeType.Digger);
            Spawn(12, 20, Enums.RefugeeType.Digger);
            g.Run(() =>
            {
                atFence.SetNextMove(Enums.Direction.NORTH);
                atWater.SetNextMove(Enums.Direction.NORTH);
                atBridge.SetNextMove(Enums.Direction.NORTH);
                atShop.SetNextMove(Enums.Direction.SOUTH);
                behind.SetNextMove(Enums.Direction.NORTH);
            });
            g.Frames(60);
            Assert.Equal(new Point(3, 7), atFence.GridSquare);
            Assert.Equal(new Point(19, 16), atWater.GridSquare);
            Assert.Equal(new Point(20, 15), atBridge.GridSquare);
            Assert.Equal(new Point(8, 23), atShop.GridSquare);
            Assert.Equal(new Point(12, 21), behind.GridSquare);
        }

        [Fact]
        public void Specials_cut_fence_and_barb_wire_sweep_a_seen_mine_and_dig_tunnels_for_50()
        {
            Level();
            Refugee snipper = Spawn(3, 7, Enums.RefugeeType.Snipper);
            Refugee wireSnipper = Spawn(15, 7, Enums.RefugeeType.Snipper);
            // Both snippers face north, so their specials act on row 6: plain fence at column 3
            // and barb wire at column 15.
            g.Run(() => { snipper.Direction = Enums.Direction.NORTH; wireSnipper.Direction = Enums.Direction.NORTH; });
            Special(snipper);
            Special(wireSnipper);
            // Cutting clears the fence from both the object and collision layers, which lets the
            // snipper then walk onto (3, 6).
            Assert.Equal(0, g.World.GetObjectMapSquare(3, 6));
            Assert.Equal(0, g.World.GetCollisionMapSquare(3, 6));
            Assert.Equal(0, g.World.GetObjectMapSquare(15, 6));
            Move(snipper, Enums.Direction.NORTH);
            Assert.Equal(new Point(3, 6), snipper.GridSquare);

            // The mine at (10, 9) counts as seen only once a sweeper stands below it at (10, 10).
            Assert.False(g.Refugees.CanAMineSweeperSeeThisMine(10, 9));
            Refugee sweeper = Spawn(10, 10, Enums.RefugeeType.MineSweeper);
            Assert.True(g.Refugees.CanAMineSweeperSeeThisMine(10, 9));
            g.Run(() => sweeper.Direction = Enums.Direction.NORTH);
            Special(sweeper);
            Assert.Equal(0, g.World.GetObjectMapSquare(10, 9));
            Move(sweeper, Enums.Direction.NORTH);
            Assert.Equal(new Point(10, 9), sweeper.GridSquare);

            // After 80 frames of special, the digger is underground over a tunnel entrance and 50
            // is spent. Walking east digs (13, 20) for another 50, 100 in all.
            Refugee digger = Spawn(12, 20, Enums.RefugeeType.Digger);
            int money = g.Hud.Score.number;
            Special(digger, 80);
            Assert.True(digger.Underground);
            Assert.Equal((int)Enums.TunnelParts.ENTRANCE, g.World.GetTunnelMapSquare(12, 20));
            Assert.Equal(money - 50, g.Hud.Score.number);
            Move(digger, Enums.Direction.EAST);
            Assert.Equal(new Point(13, 20), digger.GridSquare);
            Assert.NotEqual(0, g.World.GetTunnelMapSquare(13, 20));
            Assert.Equal(money - 100, g.Hud.Score.number);
        }

        [Fact]
        public void A_sprinter_runs_a_square_in_half_the_frames()
        {
            Level();
            Refugee walker = Spawn(12, 20, Enums.RefugeeType.Digger);
            Refugee sprinter = Spawn(14, 20, Enums.RefugeeType.Sprinter);
            // Both move south from row 20. After 13 frames the sprinter has landed at y 21 × 48 =
            // 1008 while the walker is still between squares.
            g.Run(() => { walker.SetNextMove(Enums.Direction.SOUTH); sprinter.SetNextMove(Enums.Direction.SOUTH); });
            g.Frames(13);
            Assert.False(sprinter.Transitioning);
            Assert.True(walker.Transitioning);
            Assert.Equal(21 * 48, sprinter.Position.Y);
        }

        [Fact]
        public void Up_and_down_keys_take_a_selected_refugee_through_a_tunnel_entrance()
        {
            Level();
            Refugee refugee = Spawn(14, 20, Enums.RefugeeType.Sprinter);
            g.Run(() =>
            {
                // The entrance under the sprinter and its selection, set both in the flag and in
                // SelectedRefugees, let the keys act on it. L takes it down, with CurrentGridZ 0,
                // and O brings it back up.
                g.World.AddTunnelEntrance(new Point(14, 20));
                refugee.Selected = true;
                g.Refugees.SelectedRefugees.Add(refugee);
            });
            g.Press(Keys.L);
            g.Frames(40);
            Assert.True(refugee.Underground);
            Assert.Equal(0, refugee.CurrentGridZ);
            g.Press(Keys.O);
            g.Frames(40);
            Assert.False(refugee.Underground);
        }

        [Fact]
        public void A_refugee_on_a_mine_is_blown_up_and_leaves_a_crater()
        {
            Level();
            Refugee refugee = Spawn(10, 8, Enums.RefugeeType.Digger);
            // Walking south from (10, 8) reaches the mine at (10, 9) within 5 frames.
            Move(refugee, Enums.Direction.SOUTH, 5);
            Assert.DoesNotContain(refugee, g.Refugees.ActiveRefugees);
            Assert.Equal(117, g.World.GetObjectMapSquare(10, 9));
            Assert.Equal(0, g.World.GetAgentMapSquare(10, 9));
        }

        [Fact]
        public void A_refugee_past_the_border_line_crosses_pays_and_sends_out_a_guard_in_every_level()
        {
            Level();
            // The level is restarted after NumCrossed is set to 2, which resets the count, so the
            // one crossing later reads 1 rather than 3.
            g.Run(() => g.Hud.NumCrossed.number = 2);
            g.Frames(3);
            Level();
            int guards = g.Guards.ActiveGuards.Count;
            // From (12, 3), north of the fence row, three frames of walking north cross the
            // border. The count rises, the refugee leaves and one more guard comes out.
            Refugee refugee = Spawn(12, 3, Enums.RefugeeType.Digger);
            Move(refugee, Enums.Direction.NORTH, 3);
            Assert.Equal(1, g.Hud.NumCrossed.number);
            Assert.DoesNotContain(refugee, g.Refugees.ActiveRefugees);
            Assert.Equal(guards + 1, g.Guards.ActiveGuards.Count);

            // The crossing leaves exactly one payment message of 75, in Messages or
            // ActiveMessages. Its text is moved to (940, 495), and within 60 frames the score
            // rises by 75.
            var money = g.Game.Components.OfType<MoneyManager>().Single();
            int score = g.Hud.Score.number;
            Text payment = money.Messages.Concat(money.ActiveMessages).Single();
            Assert.Equal(75, payment.number);
            g.Run(() => payment.textPosition = new Vector2(940, 495));
            g.Frames(60);
            Assert.Equal(score + 75, g.Hud.Score.number);
        }

        [Fact]
        public void Guards_come_out_of_the_cop_house_up_to_the_difficulty_count_chase_capture_and_repair()
        {
            g.QuickPlay(0, 0);
            g.Run(() => g.Guards.ActiveGuards.Clear());
            // The test waits at most 400 frames for the first guard, which appears within 2 pixels
            // of (240, 192), grid (5, 4). 400 more frames bring the count to 2.
            for (int i = 0; i < 400 && g.Guards.ActiveGuards.Count == 0; i++) g.Frames(1);
            Guard first = Assert.Single(g.Guards.ActiveGuards);
            Assert.True(Vector2.Distance(new Vector2(5 * 48, 4 * 48), first.Position) <= 2);
            g.Frames(400);
            Assert.Equal(2, g.Guards.ActiveGuards.Count);

            g.Run(() => { g.Guards.ActiveGuards.Clear(); g.Guards.initialGuardCount = 0; });
            g.Run(() =>
            {
                g.World.SetObjectMapSquare(3, 6, Enums.Items.NONE);
                g.World.SetCollisionMapSquare(3, 6, Enums.Items.NONE);
                g.Guards.AddGuard(3, 5);
            });
            g.Frames(2);
            Assert.Equal(97, g.World.GetObjectMapSquare(3, 6));
            Assert.Equal(97, g.World.GetCollisionMapSquare(3, 6));

            // A guard at (12, 16) and a digger at (12, 19), three squares apart, end with one
            // capture and no refugees within 200 frames.
            g.Run(() => g.Guards.AddGuard(12, 16));
            Spawn(12, 19, Enums.RefugeeType.Digger);
            g.Frames(200);
            Assert.Equal(1, g.Hud.Captured.number);
            Assert.Empty(g.Refugees.ActiveRefugees);
        }

        [Fact]
        public void The_cursor_follows_the_left_stick_and_stays_on_the_screen()
        {
            Level();
            g.Run(() => { g.Cursor.X = 100; g.Cursor.Y = 100; });
            // Stick (1, 1) raises X and lowers Y, since stick Y points up while screen Y grows
            // downward. Holding (-1, 1) for 30 frames drives the cursor to (0, 0) and no further.
            g.Pad = GameFixture.State(new Vector2(1, 1));
            g.Frames(2);
            g.Pad = GameFixture.Idle;
            g.Frames(1);
            Assert.True(g.Cursor.X > 100 && g.Cursor.Y < 100);
            g.Pad = GameFixture.State(new Vector2(-1, 1));
            g.Frames(30);
            g.Pad = GameFixture.Idle;
            g.Frames(1);
            Assert.Equal(Vector2.Zero, g.Cursor.Position);
        }

        [Fact]
        public void W_A_S_D_scroll_the_camera_inside_the_map()
        {
            Level();
            // The camera starts at (0, 700) and moves 8 pixels per held frame. A is held at X 0,
            // so A then D gives 24. Ten frames of S stop at 724, three frames' worth. W for two
            // frames gives 708.
            Assert.Equal(new Vector2(0, 700), g.World.DrawPosition);
            g.Hold(Keys.A, 3);
            g.Hold(Keys.D, 3);
            Assert.Equal(new Vector2(3 * 8, 700), g.World.DrawPosition);
            g.Hold(Keys.S, 10);
            Assert.Equal(new Vector2(3 * 8, 700 + 3 * 8), g.World.DrawPosition);
            g.Hold(Keys.W, 2);
            Assert.Equal(new Vector2(3 * 8, 700 + 8), g.World.DrawPosition);
        }

        [Fact]
        public void Medium_and_hard_levels_end_at_their_own_counts()
        {
            // Medium quick play wins at 9 crossings but not at 8. Hard loses at 6 captures but not
            // at 5.
            g.QuickPlay(1, 0);
            g.Run(() => g.Hud.NumCrossed.number = 8);
            g.Frames(3);
            Assert.Empty(g.Screens);
            g.Run(() => g.Hud.NumCrossed.number = 9);
            g.Frames(3);
            g.Top<WinScreen>();

            g.QuickPlay(2, 0);
            g.Run(() => g.Hud.Captured.number = 5);
            g.Frames(3);
            Assert.Empty(g.Screens);
            g.Run(() => g.Hud.Captured.number = 6);
            g.Frames(3);
            g.Top<LossScreen>();
        }

        [Fact]
        public void A_campaign_loss_offers_saving_and_quitting_from_pause_leaves_the_level()
        {
            g.MainMenu(false);
            // A campaign loss adds Save Game as the second of three items. B from the save screen
            // returns to the running level.
            g.Press(Buttons.DPadDown, Buttons.A);
            g.Run(() => g.Hud.Captured.number = 12);
            g.Frames(3);
            var loss = g.Top<LossScreen>();
            Assert.Equal(new[] { "Try Again", "Save Game", "Quit" }, Items(loss));
            g.Press(Buttons.DPadDown, Buttons.A);
            g.Top<SaveScreen>();
            g.Press(Buttons.B);
            Assert.True(g.Level.Enabled);

            // With a refugee on the map, Escape and then Up, Enter wrap from Resume to Quit, the
            // last pause item. Quitting opens the menu, disables the level and clears the
            // refugees.
            Spawn(12, 20, Enums.RefugeeType.Digger);
            g.Press(Keys.Escape);
            g.Press(Keys.Up, Keys.Enter);
            g.Top<GameSelectionScreen>();
            Assert.False(g.Level.Enabled);
            Assert.Empty(g.Refugees.ActiveRefugees);
        }

        [Fact]
        public void Credits_follow_the_ninth_campaign_level_started_from_a_load()
        {
            g.MainMenu(false);
            // After SaveLevel(8, 3), DPadUp from the first LoadScreen entry wraps to the fourth.
            // Loading it gives level index 8, Israel, with the menu disabled.
            g.SaveLevel(8, 3);
            g.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            g.Press(Buttons.DPadUp, Buttons.A);
            Assert.Equal(8, g.Level.CurrentLevelIndex);
            Assert.Equal("Israel", g.Level.CurrentLevel.mapName);
            Assert.False(g.Menu.Enabled);

            // Twelve crossings end that ninth level with the credits, and the menu is enabled
            // again.
            g.Run(() => g.Hud.NumCrossed.number = 12);
            g.Frames(3);
            g.Top<CreditsScreen>();
            Assert.True(g.Menu.Enabled);
        }
    }
}
