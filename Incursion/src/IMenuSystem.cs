namespace Incursion
{
   using Microsoft.Xna.Framework;

   /// <summary>
   /// Menu System that controls the level of navigation and what kind of games the
   /// player will be able to see and interact with.
   /// </summary>
   public interface IMenuSystem
   {
      /// <summary>
      /// Updates all of the status screens that are currently displayed
      /// </summary>
      /// <param name="gameTime">The game time.</param>
      void Update(GameTime gameTime);
      
      /// <summary>
      /// Adds a screen to the current instance of the game.
      /// </summary>
      /// <param name="newScreen">The new status screen that will be displayed and interacted with</param>
      void AddScreen(Screen newScreen);

      /// <summary>
      /// This will remove the top level screen from the display. This will leave the
      /// child screen seen, but wont show any of the parent screens.
      /// </summary>
      /// <param name="screenToRemove">The screen being removed</param>
      void RemoveScreen(Screen screenToRemove);

      /// <summary>
      /// This will remove all of the current screens that are being shown from the 
      /// drawing list
      /// </summary>
      void RemoveAllScreens();

      /// <summary>
      /// The menu and the level take turns being active. Callers switch one off before they switch
      /// the other on.
      /// </summary>
      void Activate();

      void Deactivate();

      /// <summary>
      /// Returns to the top menu screen.
      /// </summary>
      void ReturnToMenu();
   }
}
