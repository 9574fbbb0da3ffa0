namespace Incursion
{
   using System;
   using System.Collections.Generic;
   using Microsoft.Xna.Framework;

   /// <summary>
   /// The pause menu over the map background. It pauses and deactivates the level on creation, so
   /// the level is frozen and its music stopped until Resume.
   /// </summary>
   public class PauseScreen : Screen
   {
      /// <summary>
      /// Constructor for the pause screen
      /// </summary>
      public PauseScreen()
         : base()
      {
         levelManager.Pause();
         levelManager.Deactivate();
      }

      #region Initialization Methods

      public override void Initialize()
      {
         this.menuItems = new List<String>();
         selectedMenuItem = 0;
         menuPosition = new Vector2(50f, 500f);
         menuLineGap = 30f;

         menuItems.Add("Resume");
         menuItems.Add("Instructions");
         // Only campaign games offer saving, as on the loss screen.
         if (StaticGlobals.GameType.type == Enums.GameType.Campaign)
            menuItems.Add("Save Game");
         menuItems.Add("Quit");
         base.Initialize();
      }
      #endregion
      #region Updates

      /// <summary>
      /// Main update function
      /// </summary>
      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);
         ProcessMenuNavigation();

         if (WasBackSelected())
            Resume();
         else if (WasMenuItemSelected())
            SelectEntry(menuItems[selectedMenuItem]);
      }

      private void SelectEntry(string entry)
      {
         if (entry == "Resume")
         {
            Resume();
            return;
         }

         menuSystem.RemoveAllScreens();
         // The level stays paused behind the instructions, which come back to this screen.
         if (entry == "Instructions")
         {
            menuSystem.AddScreen(new TutorialScreen(TutorialScreen.Destination.PAUSE_MENU));
         }
         else if (entry == "Save Game")
         {
            levelManager.UnPause();
            menuSystem.AddScreen(new SaveScreen());
         }
         else if (entry == "Quit")
         {
            levelManager.UnPause();
            levelManager.Reset();
            levelManager.Deactivate();
            menuSystem.AddScreen(new GameSelectionScreen());
         }
      }

      private void Resume()
      {
         levelManager.UnPause();
         levelManager.Activate();
         menuSystem.RemoveAllScreens();
         menuSystem.Deactivate();
      }
      #endregion
      #region Draws

      public override void Draw(GameTime gameTime)
      {
         DrawMapBackground();
         DrawMenu();
         base.Draw(gameTime);
      }
      #endregion
   }
}
