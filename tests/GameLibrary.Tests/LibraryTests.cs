/*
 * Drives one shared ExampleGame to check InputHandler's key, button and trigger edges and
 * FrameRate's F2 and F3 toggles. Each test sets keys or pads, steps frames on the game thread,
 * then checks the handler through Query, which runs the check on that thread and hands back its
 * result. The fixture lasts for the whole class, so state carries over between tests; they leave
 * pads idle or triggers at zero and run a frame, so the next test starts with no input.
 */
using GameLibrary.Diagnostic;
using GameLibrary.Example;
using GameLibrary.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tests;
using Xunit;

namespace GameLibrary.Tests
{
    public sealed class ExampleFixture : GameThread<ExampleGame>
    {
        /// <summary>
        /// The factory runs on the game thread, where GameThread creates the game and runs its
        /// first frame.
        /// </summary>
        public ExampleFixture() : base(() => new ExampleGame()) { }
    }

    /// <summary>
    /// The library's jobs, through its example game.
    /// </summary>
    public class LibraryTests : IClassFixture<ExampleFixture>
    {
        readonly ExampleFixture g;
        /// <summary>
        /// Held as the concrete class because the tests call checks such as KeyHeldDown and the
        /// Released ones, which IInputHandler lacks.
        /// </summary>
        readonly InputHandler input;

        public LibraryTests(ExampleFixture fixture)
        {
            g = fixture;
            input = (InputHandler)g.Service<IInputHandler>();
        }

        /// <summary>
        /// A connected pad with only the left trigger at the given value, both sticks centred and
        /// no buttons.
        /// </summary>
        static GamePadState Triggers(float left)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, left, 0f, new Buttons[0]);
        }

        bool Query(System.Func<bool> query)
        {
            bool answer = false;
            g.Run(() => answer = query());
            return answer;
        }

        [Fact]
        public void Job15_InputHandler_reads_keys_and_four_pads_each_frame()
        {
            g.KeyDown(Keys.Space);
            // One frame after the key goes down it counts as just pressed and not yet held; the
            // next frame flips that.
            g.Frames(1);
            Assert.True(Query(() => input.KeyJustPressed(Keys.Space) && !input.KeyHeldDown(Keys.Space)));
            g.Frames(1);
            Assert.True(Query(() => input.KeyHeldDown(Keys.Space) && !input.KeyJustPressed(Keys.Space)));
            Assert.True(input.KeyboardState.IsKeyDown(Keys.Space));
            g.KeyUp(Keys.Space);
            g.Frames(1);
            Assert.True(Query(() => input.KeyJustReleased(Keys.Space) && !input.IsKeyDown(Keys.Space)));

            // Only pad 3 changes, so pad 0 must show no press of Y.
            g.Pads[3] = ExampleFixture.State(Vector2.Zero, Buttons.Y);
            g.Frames(1);
            Assert.True(Query(() => input.ControllerButtonJustPressed(3, InputHandler.ControllerButtons.Y)));
            Assert.False(Query(() => input.ControllerButtonJustPressed(0, InputHandler.ControllerButtons.Y)));
            g.Frames(1);
            Assert.True(Query(() => input.ControllerButtonHeldDown(3, InputHandler.ControllerButtons.Y)));
            g.Pads[3] = ExampleFixture.Idle;
            g.Frames(1);
            Assert.True(Query(() => input.ControllerButtonJustReleased(3, InputHandler.ControllerButtons.Y)));

            g.Pads[1] = Triggers(0.5f);
            g.Frames(1);
            Assert.True(Query(() => input.ControllerTriggerJustPulled(1, InputHandler.ControllerTrigger.LeftTrigger)));
            // The trigger goes from 0 to 0.5 in one frame, so the delta is the whole 0.5.
            Assert.Equal(0.5f, input.ControllerTriggerDelta(1, InputHandler.ControllerTrigger.LeftTrigger));
            g.Frames(1);
            Assert.True(Query(() => input.ControllerTriggerHeldDown(1, InputHandler.ControllerTrigger.LeftTrigger)));
            g.Pads[1] = Triggers(0f);
            g.Frames(1);
            Assert.True(Query(() => input.ControllerTriggerJustReleased(1, InputHandler.ControllerTrigger.LeftTrigger)));
        }

        [Fact]
        public void Job16_FrameRate_measures_on_F2_and_shows_in_the_title_on_F3()
        {
            var rate = g.Service<IFrameRate>();
            string title = g.Game.Window.Title;
            g.Press(Keys.F2);
            Assert.True(rate.IsActive);
            // Runs frames for 1.3 seconds of real time before the rates are read.
            g.Seconds(1.3);
            Assert.True(rate.FPS > 0 && rate.UPS > 0);

            g.Press(Keys.F3);
            Assert.Matches(@"^FPS: \d+\.\d UPS: \d+\.\d$", g.Game.Window.Title);
            g.Press(Keys.F3);
            Assert.Equal(title, g.Game.Window.Title);

            // Turning measurement off while the figures are still in the title must put the
            // earlier title back.
            g.Press(Keys.F3);
            g.Press(Keys.F2);
            Assert.False(rate.IsActive);
            Assert.Equal(title, g.Game.Window.Title);
        }

        [Fact]
        public void Triggers_pull_at_any_value_but_hold_only_above_a_fifth()
        {
            g.Pads[2] = Triggers(0.1f);
            g.Frames(1);
            Assert.True(Query(() => input.ControllerTriggerJustPulled(2, InputHandler.ControllerTrigger.LeftTrigger)));
            g.Frames(1);
            // A pull of 0.1 registers as pulled but not as held, while 0.5 in Job15 does count as
            // held.
            Assert.False(Query(() => input.ControllerTriggerHeldDown(2, InputHandler.ControllerTrigger.LeftTrigger)));
            g.Pads[2] = Triggers(0f);
            g.Frames(1);
        }

        [Fact]
        public void Pad_directions_come_from_the_dpad_and_stick_clicks_from_the_buttons()
        {
            g.Pads[0] = ExampleFixture.State(new Vector2(0, 1), Buttons.DPadLeft);
            g.Frames(1);
            Assert.True(Query(() => input.ControllerButtonJustPressed(0, InputHandler.ControllerButtons.Left)));
            // The stick points up, but only the d-pad's left counts as a direction, and the stick
            // is not clicked.
            Assert.False(Query(() => input.ControllerButtonJustPressed(0, InputHandler.ControllerButtons.Up)));
            Assert.False(Query(() => input.ControllerButtonJustPressed(0, InputHandler.ControllerButtons.LeftStick)));
            g.Pads[0] = ExampleFixture.Idle;
            g.Frames(1);
        }
    }
}
