using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace GameLibrary.Input
{
    /// <summary>
    /// Represents an InputHandler for an application.
    /// </summary>
    public class InputHandler : GameComponent, IInputHandler
    {
        #region Enums

        /// <summary>
        /// Represents the possible buttons on a controller.
        /// </summary>
        public enum ControllerButtons
        {
            /// <summary>
            /// The order of these members has no effect. Each query maps a member to a GamePadState
            /// field by name in its switch.
            /// </summary>
            A,
            B,
            Back,
            Down,
            Left,
            LeftShoulder,
            LeftStick,
            Right,
            RightShoulder,
            RightStick,
            Start,
            Up,
            X,
            Y
        }

        /// <summary>
        /// Represents the possible triggers on a controller.
        /// </summary>
        public enum ControllerTrigger
        {
            /// <summary>
            /// Triggers are analog, so the trigger queries compare float values rather than
            /// ButtonState.
            /// </summary>
            LeftTrigger,
            RightTrigger
        }

        /// <summary>
        /// Represents the possible mouse buttons.
        /// </summary>
        public enum MouseButtons
        {
            /// <summary>
            /// No query in this class reads the mouse.
            /// </summary>
            Left,
            Middle,
            Right
        }

        /// <summary>
        /// Represents the possible mouse directions.
        /// </summary>
        public enum MouseDirections
        {
            Down,
            Left,
            Right,
            Up
        }

        /// <summary>
        /// Represents the possible mouse wheel directions.
        /// </summary>
        public enum MouseWheelDirections
        {
            Forward,
            Back
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// This is overwritten on every Update. Before the first Update it holds the default state
        /// with no keys down.
        /// </summary>
        private KeyboardState keyboardState;
        private KeyboardState previousKeyboardState;
        /// <summary>
        /// Exactly four entries, indexed 0 to 3. Any playerIndex outside that range makes the
        /// queries throw IndexOutOfRangeException from the array access.
        /// </summary>
        private GamePadState[] gamePadStates = new GamePadState[4];
        private GamePadState[] prevGamePadStates = new GamePadState[4];

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current keyboard state.
        /// </summary>
        public KeyboardState KeyboardState
        {
            // This is a copy of the state read in the last Update. Reading it more than once in a
            // frame gives the same answer each time.
            get { return keyboardState; }
        }

        /// <summary>
        /// Gets the GamePadState array.
        /// </summary>
        public GamePadState[] GamePadStates
        {
            // This returns the live array rather than a copy. Writing into it changes what every
            // query sees until the next Update overwrites that slot.
            get { return gamePadStates; }
        }
        

        #endregion

        /// <summary>
        /// Initializes a new instance of the InputHandler class.
        /// </summary>
        /// <param name="game">The Game this InputComponent will attach itself to.</param>
        public InputHandler(Game game)
            : base(game)
        {
            // The component registers itself as the IInputHandler service, so only one instance
            // can exist per Game. A second AddService call for the same type throws.
            game.Services.AddService(typeof(IInputHandler), this);
            // Adding itself to Components makes the Game call Update once per frame. Every query
            // below compares this frame with the frame before, so the results are only meaningful
            // while the component stays enabled in that collection.
            game.Components.Add(this);
        }

        /// <summary>
        /// Initializes the InputComponent.
        /// </summary>
        public override void Initialize()
        {
            // Initialize seeds only the previous arrays. The current arrays keep their default
            // GamePadState (every button released, triggers at 0) until the first Update runs.
            prevGamePadStates[0] = GamePad.GetState(PlayerIndex.One);
            prevGamePadStates[1] = GamePad.GetState(PlayerIndex.Two);
            prevGamePadStates[2] = GamePad.GetState(PlayerIndex.Three);
            prevGamePadStates[3] = GamePad.GetState(PlayerIndex.Four);

            // This seeds the previous keyboard reading. The current keyboard state stays at its
            // default until the first Update.
            previousKeyboardState = Keyboard.GetState();

            // Base is called after the previous states are seeded.
            base.Initialize();
        }

        /// <summary>
        /// Update loop.
        /// </summary>
        /// <param name="gameTime">The current, active GameTime instance.</param>
        public override void Update(GameTime gameTime)
        {
            // The previous readings must be saved before polling. If the polls came first,
            // previous and current would match, and every "just pressed" and "just released" query
            // would always return false.
            prevGamePadStates[0] = gamePadStates[0];
            prevGamePadStates[1] = gamePadStates[1];
            prevGamePadStates[2] = gamePadStates[2];
            prevGamePadStates[3] = gamePadStates[3];

            // Slot 0 is PlayerIndex.One through slot 3 for PlayerIndex.Four. The int playerIndex
            // passed to every query below uses this zero-based mapping, not the PlayerIndex enum
            // values.
            gamePadStates[0] = GamePad.GetState(PlayerIndex.One);
            gamePadStates[1] = GamePad.GetState(PlayerIndex.Two);
            gamePadStates[2] = GamePad.GetState(PlayerIndex.Three);
            gamePadStates[3] = GamePad.GetState(PlayerIndex.Four);

            // The keyboard uses the same shift as the controllers: the old current state becomes
            // previous, then the new state is read.
            previousKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();

            // Base is called last, after both devices have been polled for this frame.
            base.Update(gameTime);
        }

        #region GamePad

        /// <summary>
        /// Determines if a button has been pressed and released since the last update loop.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the button.</param>
        /// <param name="button">The button to check.</param>
        /// <returns>True if the button was pressed; false otherwise.</returns>
        public bool ControllerButtonJustPressed(int playerIndex, ControllerButtons button)
        {
            // Face buttons, shoulders, stick clicks, Back and Start come from Buttons, while Up,
            // Down, Left and Right come from DPad. The enum names do not show which source each
            // one uses.
            switch (button)
            {
                case ControllerButtons.A:
                    // This is true for exactly one Update after the press. Because input is polled
                    // once per frame, a press and release that both happen between two Updates is
                    // never seen.
                    if (gamePadStates[playerIndex].Buttons.A == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.A == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.B:
                    // B follows the same rule as A: it is pressed now and was released in the
                    // previous reading.
                    if (gamePadStates[playerIndex].Buttons.B == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.B == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Back:
                    if (gamePadStates[playerIndex].Buttons.Back == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Back == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Down:
                    // The DPad directions are separate fields, so a diagonal press can report two
                    // directions at once.
                    if (gamePadStates[playerIndex].DPad.Down == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Down == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Left:
                    if (gamePadStates[playerIndex].DPad.Left == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Left == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.LeftShoulder:
                    if (gamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.LeftStick:
                    // LeftStick is the stick click, not stick movement. No query reads thumbstick
                    // position.
                    if (gamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Right:
                    if (gamePadStates[playerIndex].DPad.Right == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Right == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.RightShoulder:
                    if (gamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.RightStick:
                    // RightStick is likewise the click of the right stick.
                    if (gamePadStates[playerIndex].Buttons.RightStick == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.RightStick == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Start:
                    // Start is read from Buttons like the face buttons.
                    if (gamePadStates[playerIndex].Buttons.Start == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Start == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Up:
                    if (gamePadStates[playerIndex].DPad.Up == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Up == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.X:
                    if (gamePadStates[playerIndex].Buttons.X == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.X == ButtonState.Released)
                        return true;
                    return false;
                case ControllerButtons.Y:
                    if (gamePadStates[playerIndex].Buttons.Y == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Y == ButtonState.Released)
                        return true;
                    return false;
                default:
                    // This is reached only by an int cast to ControllerButtons outside the
                    // declared members.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines if a button has been released after being recently pressed.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the button.</param>
        /// <param name="button">The button to check.</param>
        /// <returns>True if the button was recently released; false otherwise.</returns>
        public bool ControllerButtonJustReleased(int playerIndex, ControllerButtons button)
        {
            switch (button)
            {
                case ControllerButtons.A:
                    // This is true for exactly one Update, the first frame the button reads
                    // Released after a frame where it read Pressed.
                    if (gamePadStates[playerIndex].Buttons.A == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.A == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.B:
                    if (gamePadStates[playerIndex].Buttons.B == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.B == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Back:
                    if (gamePadStates[playerIndex].Buttons.Back == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.Back == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Down:
                    // DPad releases follow the same one-frame rule as buttons.
                    if (gamePadStates[playerIndex].DPad.Down == ButtonState.Released &&
                        prevGamePadStates[playerIndex].DPad.Down == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Left:
                    if (gamePadStates[playerIndex].DPad.Left == ButtonState.Released &&
                        prevGamePadStates[playerIndex].DPad.Left == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.LeftShoulder:
                    if (gamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.LeftStick:
                    if (gamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Right:
                    if (gamePadStates[playerIndex].DPad.Right == ButtonState.Released &&
                        prevGamePadStates[playerIndex].DPad.Right == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.RightShoulder:
                    if (gamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.RightStick:
                    if (gamePadStates[playerIndex].Buttons.RightStick == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.RightStick == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Start:
                    if (gamePadStates[playerIndex].Buttons.Start == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.Start == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Up:
                    if (gamePadStates[playerIndex].DPad.Up == ButtonState.Released &&
                        prevGamePadStates[playerIndex].DPad.Up == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.X:
                    if (gamePadStates[playerIndex].Buttons.X == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.X == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Y:
                    if (gamePadStates[playerIndex].Buttons.Y == ButtonState.Released &&
                        prevGamePadStates[playerIndex].Buttons.Y == ButtonState.Pressed)
                        return true;
                    return false;
                default:
                    // This is reached only for an undefined ControllerButtons value.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines if a button has been pressed for more than one update loop in a row.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the button.</param>
        /// <param name="button">The button to check.</param>
        /// <returns>True if the button was held down; false otherwise.</returns>
        public bool ControllerButtonHeldDown(int playerIndex, ControllerButtons button)
        {
            switch (button)
            {
                case ControllerButtons.A:
                    // Holding a button gives JustPressed on the first frame and HeldDown on every
                    // later frame. The two are never true on the same frame.
                    if (gamePadStates[playerIndex].Buttons.A == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.A == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.B:
                    if (gamePadStates[playerIndex].Buttons.B == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.B == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Back:
                    if (gamePadStates[playerIndex].Buttons.Back == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Back == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Down:
                    // This holds on every frame after the first while the direction stays down.
                    if (gamePadStates[playerIndex].DPad.Down == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Down == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Left:
                    if (gamePadStates[playerIndex].DPad.Left == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Left == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.LeftShoulder:
                    if (gamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.LeftStick:
                    if (gamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.LeftStick == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Right:
                    if (gamePadStates[playerIndex].DPad.Right == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Right == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.RightShoulder:
                    if (gamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.RightShoulder == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.RightStick:
                    if (gamePadStates[playerIndex].Buttons.RightStick == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.RightStick == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Start:
                    if (gamePadStates[playerIndex].Buttons.Start == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Start == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Up:
                    if (gamePadStates[playerIndex].DPad.Up == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].DPad.Up == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.X:
                    if (gamePadStates[playerIndex].Buttons.X == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.X == ButtonState.Pressed)
                        return true;
                    return false;
                case ControllerButtons.Y:
                    if (gamePadStates[playerIndex].Buttons.Y == ButtonState.Pressed &&
                        prevGamePadStates[playerIndex].Buttons.Y == ButtonState.Pressed)
                        return true;
                    return false;
                default:
                    // This is reached only for an undefined ControllerButtons value.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines if a trigger was just pulled.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the trigger.</param>
        /// <param name="trigger">The trigger to check.</param>
        /// <returns>True if the trigger has been pulled; false otherwise.</returns>
        public bool ControllerTriggerJustPulled(int playerIndex, ControllerTrigger trigger)
        {
            switch (trigger)
            {
                case ControllerTrigger.LeftTrigger:
                    // This test uses an exact comparison with zero, while HeldDown uses a 0.2
                    // threshold. For example, a trigger going 0 → 0.1 → 0.1 reports JustPulled on
                    // the first frame but never reports HeldDown.
                    if (gamePadStates[playerIndex].Triggers.Left != 0 &&
                        prevGamePadStates[playerIndex].Triggers.Left == 0)
                        return true;
                    return false;
                case ControllerTrigger.RightTrigger:
                    // This is the right trigger version of the exact-zero rule used above.
                    if (gamePadStates[playerIndex].Triggers.Right != 0 &&
                        prevGamePadStates[playerIndex].Triggers.Right == 0)
                        return true;
                    return false;
                default:
                    // This is reached only by an int cast to ControllerTrigger outside the
                    // declared members.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines the difference between the trigger's previous and current state.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the trigger.</param>
        /// <param name="trigger">The trigger to check.</param>
        /// <returns>The difference between the trigger states as a float.</returns>
        public float ControllerTriggerDelta(int playerIndex, ControllerTrigger trigger)
        {
            switch (trigger)
            {
                case ControllerTrigger.LeftTrigger:
                    // The trigger values are 0 to 1, so the result is -1 to 1. It is positive
                    // while pulling further and negative while letting go. For example, 0.25 last
                    // frame and 0.75 now gives 0.5.
                    return gamePadStates[playerIndex].Triggers.Left -
                        prevGamePadStates[playerIndex].Triggers.Left;
                case ControllerTrigger.RightTrigger:
                    // This is the same subtraction for the right trigger: current minus previous.
                    return gamePadStates[playerIndex].Triggers.Right -
                        prevGamePadStates[playerIndex].Triggers.Right;
                default:
                    // An undefined trigger value throws here instead of returning a delta of 0.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines if the trigger has been held down for more than one update loop.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the trigger.</param>
        /// <param name="trigger">The trigger to check.</param>
        /// <returns>True if the trigger has been held down; false otherwise.</returns>
        public bool ControllerTriggerHeldDown(int playerIndex, ControllerTrigger trigger)
        {
            switch (trigger)
            {
                case ControllerTrigger.LeftTrigger:
                    // Both frames must exceed 0.2, so a light touch below that never counts as
                    // held. Because the threshold is exceeded on consecutive frames, the first
                    // frame over 0.2 is not yet held.
                    if (prevGamePadStates[playerIndex].Triggers.Left > 0.2 &&
                        gamePadStates[playerIndex].Triggers.Left > 0.2)
                        return true;
                    return false;
                case ControllerTrigger.RightTrigger:
                    // This is the same 0.2 threshold on both frames for the right trigger.
                    if (prevGamePadStates[playerIndex].Triggers.Right > 0.2 &&
                        gamePadStates[playerIndex].Triggers.Right > 0.2)
                        return true;
                    return false;
                default:
                    // This is reached only for an undefined ControllerTrigger value.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Determines if the trigger was recently released.
        /// </summary>
        /// <param name="playerIndex">The player whose controller to check for the trigger.</param>
        /// <param name="trigger">The trigger to check.</param>
        /// <returns>True if the trigger was recently released; false otherwise.</returns>
        public bool ControllerTriggerJustReleased(int playerIndex, ControllerTrigger trigger)
        {
            switch (trigger)
            {
                case ControllerTrigger.LeftTrigger:
                    // Release means returning to exactly 0 after any nonzero value. A trigger that
                    // settles just above zero never reports a release.
                    if (gamePadStates[playerIndex].Triggers.Left == 0 &&
                        prevGamePadStates[playerIndex].Triggers.Left != 0)
                        return true;
                    return false;
                case ControllerTrigger.RightTrigger:
                    // This is the same exact-zero release rule for the right trigger.
                    if (gamePadStates[playerIndex].Triggers.Right == 0 &&
                        prevGamePadStates[playerIndex].Triggers.Right != 0)
                        return true;
                    return false;
                default:
                    // This is reached only for an undefined ControllerTrigger value.
                    throw new ArgumentException();
            }
        }
        #endregion


        #region Keyboard

        /// <summary>
        /// Determines if the key has been pressed and released since the last update loop.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>True if the key was pressed; false otherwise.</returns>
        public bool KeyJustPressed(Keys key)
        {
            // This is true only on the first Update where the key reads down after reading up in
            // the previous Update.
            return keyboardState.IsKeyDown(key) && previousKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// Determines if the key has been released after being recently pressed.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>True if the key was recently released; false otherwise.</returns>
        public bool KeyJustReleased(Keys key)
        {
            // This is true only on the first Update where the key reads up after reading down in
            // the previous Update.
            return keyboardState.IsKeyUp(key) && previousKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Determines if the key has been pressed for more than one update loop in a row.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>True if the key was held down; false otherwise.</returns>
        public bool KeyHeldDown(Keys key)
        {
            // This needs the key down in both of the last two readings, so it starts one frame
            // after KeyJustPressed.
            return keyboardState.IsKeyDown(key) && previousKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Determines if a key is being pressed.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>True if the key is being pressed; false otherwise.</returns>
        public bool IsKeyDown(Keys key)
        {
            // This reads only the current frame, so it is true on the press frame and on every
            // held frame alike.
            return keyboardState.IsKeyDown(key);
        }

        #endregion
    }
}
