/*
 * Shows a "YOU WIN!" overlay over the paused level with a single menu entry chosen by game type.
 * The constructor pauses the level, builds the menu, and loads fonts and a translucent backdrop.
 * Each Update runs the base menu navigation and records the highlighted entry's text. On selection
 * it unpauses the level and removes all screens. Quick play then deactivates the level and opens
 * game selection, while other game types reactivate the level manager.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;

namespace Incursion
{
    /// <summary>
    /// Overlay shown on level win; pauses the level until the player picks the single menu entry.
    /// </summary>
    public class WinScreen : Screen
    {
        //resources        
        Texture2D backgroundTransparent;
        SpriteFont loseFont;

        //Assets
        Vector2 initialPosition = new Vector2(Game1.device.Viewport.Width / 2 - 75, Game1.device.Viewport.Height / 2 - 75);
        /// <summary>
        /// Field initializers read the viewport once at construction; e.g. a 1280x720 viewport puts
        /// the banner at (440, 160).
        /// </summary>
        Vector2 loseMessage = new Vector2(Game1.device.Viewport.Width / 2 - 200, Game1.device.Viewport.Height / 2 - 200);
        /// <summary>
        /// Draw places entry i at initialPosition plus i times this, so a second entry would sit 60
        /// pixels below the first.
        /// </summary>
        Vector2 offset = new Vector2(0, 60);
        string currentlySelected = "Continue";

        public WinScreen() 
        {
            // Paused first so the level stops updating behind this screen.
            levelManager.Pause();
            // Initialize must run before the first Update, because Update indexes the menuItems
            // list built there.
            Initialize();
            LoadContent();
        }

        public override void Initialize()
        {
            //first load the main menu
            menuItems = new List<string>();
            selectedMenuItem = 0;
            LoadMainMenu();

            base.Initialize();
        }

        public override void LoadContent()
        {
            //Load Resources            
            loseFont = content.Load<SpriteFont>("Fonts/loseFont");
            spriteFont = content.Load<SpriteFont>("Fonts/quoteFont");
            backgroundTransparent = content.Load<Texture2D>("Textures/Menu/transparent");
            base.LoadContent();
        }

        private void LoadMainMenu()
        {            
            selectedMenuItem = 0;
            menuPosition = new Vector2(50, 100);
            menuLineGap = 30;

            menuItems.Clear();
            // SelectEntry repeats this game-type test, so the label shown and the action taken
            // stay matched only if both are changed together.
            if (StaticGlobals.GameType.type == Enums.GameType.QuickPlay)
            {
                menuItems.Add("Return to Menu");
            }
            else
            {
                menuItems.Add("Play Next Level");
            }            
        }

        #region Update

        public override void Update(GameTime gameTime)
        {
            ProcessMenuNavigation();
            // Stores the text, not the index, for highlighting in Draw.
            currentlySelected = menuItems[selectedMenuItem];

            if (WasMenuItemSelected())
            {
                SelectEntry();
            }
            
            base.Update(gameTime);
        }

        private void SelectEntry()
        {
            // Unpaused before deciding, so custom games also leave the level unpaused though
            // deactivated.
            levelManager.UnPause();
            // This also removes this screen, so quick play adds the game selection screen
            // afterwards.
            menuSystem.RemoveAllScreens();
            if (StaticGlobals.GameType.type == Enums.GameType.QuickPlay)
            {
                levelManager.Deactivate();
                menuSystem.AddScreen(new GameSelectionScreen());
            }
            else
            {
                // Story games resume through the level manager, which is expected to advance to
                // the next level.
                levelManager.Activate();
            }
        }
        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {            
            Game1.spriteBatch.Begin();
            Game1.spriteBatch.Draw(backgroundTransparent, new Rectangle(0, 0, Game1.device.Viewport.Width, Game1.device.Viewport.Height), Color.White);
            Game1.spriteBatch.DrawString(loseFont, "YOU WIN!", loseMessage, Color.Black);

            for (int i = 0; i < menuItems.Count; i++)
            {
                Color tempColor = Color.White;
                // The highlight compares text, so the entry turns red once Update has copied its
                // label into currentlySelected.
                if (currentlySelected == menuItems[i])
                {
                    tempColor = Color.Red;
                }
                Game1.spriteBatch.DrawString(spriteFont, menuItems[i], initialPosition + (offset * i), tempColor);
            }            

            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion
    }
}
