/*
 * Shows the loss overlay: a translucent full-screen texture, a YOU LOSE heading and a vertical
 * menu whose highlighted entry is drawn in red. Building the screen pauses the level manager;
 * choosing an entry unpauses it, clears every menu screen and then, for Quit or Save Game,
 * deactivates the level and pushes the next screen.
 */
namespace Incursion
{
   using System;
   using System.Collections.Generic;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   using Microsoft.Xna.Framework.Audio;
   using Microsoft.Xna.Framework.Content;
   using Microsoft.Xna.Framework.GamerServices;
   using Microsoft.Xna.Framework.Input;
   using Microsoft.Xna.Framework.Media;

   public class LossScreen : Screen
   {
      Texture2D backgroundTransparent;
      SpriteFont loseFont;
      /// <summary>
      /// Computed once from Game1.device's viewport when the screen is built, so the device must
      /// exist by then; entries are drawn offset apart downward from here, the third at
      /// initialPosition plus (0, 120).
      /// </summary>
      Vector2 initialPosition = new Vector2(Game1.device.Viewport.Width/2 - 25, Game1.device.Viewport.Height/2 - 75);
      Vector2 loseMessage = new Vector2(Game1.device.Viewport.Width / 2 - 200, Game1.device.Viewport.Height / 2 - 200);
      Vector2 offset = new Vector2(0, 60);
      /// <summary>
      /// Holds the text of the highlighted entry; the first Update replaces this value before any
      /// entry can be chosen.
      /// </summary>
      String currentlySelected = "Continue";
      /// <summary>
      /// Constructor for the Menu screen
      /// </summary>
      public LossScreen()
         : base()
      {
         // The level is paused from the moment LoseLevel builds this screen; SelectEntry undoes it
         // for every choice.
         levelManager.Pause();
         this.Initialize();
         this.LoadContent();
      }

      #region Initialization Methods

      public override void Initialize()
      {
         // Starts the game on this option
         this.menuItems = new List<String>();
         selectedMenuItem = 0;
         LoadMainMenu();
         base.Initialize();
      }

      public override void LoadContent()
      {
         loseFont = content.Load<SpriteFont>("Fonts/loseFont");
         spriteFont = content.Load<SpriteFont>("Fonts/quoteFont");
         backgroundTransparent = content.Load<Texture2D>("Textures/Menu/transparent");
         base.LoadContent();
      }
      #endregion

      private void LoadMainMenu()
      {
         // On the Main Menu Items
         selectedMenuItem = 0;

         // Sets the position that the menu will reset to on the main screen
         menuPosition = new Vector2(50f, 100f);
         menuLineGap = 30f;

         // Main menu status
         menuItems.Clear();
         menuItems.Add("Try Again");
         // Offered only in campaign play, so in quick play the list has two entries and Quit sits
         // at index 1.
         if (StaticGlobals.GameType.type == Enums.GameType.Campaign)
            menuItems.Add("Save Game");
         menuItems.Add("Quit");
      }
      #region Updates



      /// <summary>
      /// Main update function
      /// </summary>
      public override void Update(GameTime gameTime)
      {
         ProcessMenuNavigation();
         // Entries are matched by text, not index, so renaming an entry in LoadMainMenu needs the
         // same change in SelectEntry.
         currentlySelected = menuItems[selectedMenuItem];

         if (WasMenuItemSelected())
            SelectEntry();

         base.Update(gameTime);
      }

      private void SelectEntry()
      {
         levelManager.UnPause();
         menuSystem.RemoveAllScreens();
         // Try Again has no branch: unpausing and removing the screens is enough, since LoseLevel
         // already reset and reactivated the level.
         if (currentlySelected == "Quit")
         {
            levelManager.Reset();
            levelManager.Deactivate();
            menuSystem.AddScreen(new GameSelectionScreen());
         }
         else if (currentlySelected == "Save Game")
         {
            levelManager.Deactivate();
            menuSystem.AddScreen(new SaveScreen());
         }
      }
      #endregion
      #region Draws

      /// <summary>
      /// Draws the menu system to the screen
      /// </summary>
      /// <param name="gameTime">gameTime object to determine when</param>
      public override void Draw(GameTime gameTime)
      {
         Game1.spriteBatch.Begin();
         Game1.spriteBatch.Draw(backgroundTransparent, new Rectangle(0,0,Game1.device.Viewport.Width, Game1.device.Viewport.Height), Color.White);
         Game1.spriteBatch.DrawString(loseFont, "YOU LOSE!", loseMessage, Color.Black);
         for (int i = 0; i < menuItems.Count; i++)
         {
            Color color = Color.White;
            if (currentlySelected == menuItems[i])
               color = Color.Red;
            Game1.spriteBatch.DrawString(spriteFont, menuItems[i], initialPosition + offset * i, color);
         }
         Game1.spriteBatch.End();
         base.Draw(gameTime);
      }
      #endregion
   }
}
