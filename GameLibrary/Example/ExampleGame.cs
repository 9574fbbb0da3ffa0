using GameLibrary.Diagnostic;
using GameLibrary.Input;
using Microsoft.Xna.Framework;

namespace GameLibrary.Example
{
    /// <summary>
    /// The library's example: a game with an InputHandler and a FrameRate that clears the screen.
    /// F2 starts and stops measuring FPS and UPS; F3 shows them in the window title and puts the
    /// old title back.
    /// </summary>
    public class ExampleGame : Game
    {
        public ExampleGame()
        {
            new GraphicsDeviceManager(this);
            new InputHandler(this);
            new FrameRate(this);
            Window.Title = "GameLibrary example";
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }

        static void Main()
        {
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
