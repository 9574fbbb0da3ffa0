namespace Incursion
{
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   using Microsoft.Xna.Framework.Audio;
   using Microsoft.Xna.Framework.Content;
   using Microsoft.Xna.Framework.GamerServices;
   using Microsoft.Xna.Framework.Input;
   using Microsoft.Xna.Framework.Media;
   /// <summary>
   /// This is the main type for your game
   /// </summary>
   public class CoreGame : Game
   {
      #region Window Size
      /// <summary>
      /// The back buffer asks for these sizes, and other code reads them through the static
      /// getters, so they stay fixed for the whole run.
      /// </summary>
      static private int windowWidth = 1024;
      static private int windowHeight = 768;

      static public int WindowWidth
      {
         get { return windowWidth; }
      }

      static public int WindowHeight
      {
         get { return windowHeight; }
      }
      #endregion
      GraphicsDeviceManager graphics;

      /// <summary>
      /// Default Constructor for the Game
      /// </summary>
      public CoreGame()
      {
         Content.RootDirectory = "Content";
         
         // General graphics settings
         graphics = new GraphicsDeviceManager(this);
         graphics.PreferredBackBufferWidth = windowWidth;
         graphics.PreferredBackBufferHeight = windowHeight;
      }

      /// <summary>
      /// Required status for displaying the graphics on the screen.
      /// </summary>
      /// <param name="gameTime"></param>
      protected override void Draw(GameTime gameTime)
      {
         graphics.GraphicsDevice.Clear(Color.Black);

         base.Draw(gameTime);
      }
   }
}
