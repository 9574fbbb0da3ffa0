using Microsoft.Xna.Framework.Input;

namespace GameLibrary.Input
{
    /// <summary>
    /// The input service that InputHandler registers with the Game.
    /// </summary>
    public interface IInputHandler
    {
        KeyboardState KeyboardState { get; }
        GamePadState[] GamePadStates { get; }
        bool KeyJustPressed(Keys key);
        bool ControllerButtonJustPressed(int playerIndex, InputHandler.ControllerButtons button);
        bool ControllerTriggerJustPulled(int playerIndex, InputHandler.ControllerTrigger trigger);
    }
}
