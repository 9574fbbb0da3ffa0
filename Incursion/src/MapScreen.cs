/*
 * Lists three maps for quick play. When one is chosen, it stores the level index in the level
 * manager and replaces every screen with that map's more-info screen. Back instead replaces them
 * with the game selection screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Incursion
{
    /// <summary>
    /// Map choice of a quick play game; the difficulty is already chosen.
    /// </summary>
    public class MapScreen : Screen
    {
        public override void Initialize()
        {
            selectedMenuItem = 0;
            menuPosition = new Vector2(50, 500);
            menuLineGap = 30;

            // The item index is the map: 0 Mexico, 1 Korea, 2 Israel.
            menuItems = new List<string>();
            menuItems.Add("Mexico");
            menuItems.Add("North Korea");
            menuItems.Add("Mauritania");

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Returning here skips navigation and selection once the screens have been swapped.
            if (WasBackSelected())
            {
                menuSystem.RemoveAllScreens();
                menuSystem.AddScreen(new GameSelectionScreen());
                return;
            }

            ProcessMenuNavigation();

            if (WasMenuItemSelected())
            {
                // Three maps per expertise level: expertise 1 with the second map (index 1) gives
                // level 4.
                levelManager.CurrentLevelIndex = (int)StaticGlobals.ExpertiseLevel.expertiseLevel * 3 + selectedMenuItem;

                menuSystem.RemoveAllScreens();
                menuSystem.AddScreen(new MoreInfoScreen(selectedMenuItem));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            DrawMapBackground();
            DrawMenu();

            base.Draw(gameTime);
        }
    }
}
