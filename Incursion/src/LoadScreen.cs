/*
 * Shows four save slots and loads the one the player picks. LoadContent builds the slot list from
 * the file manager if the storage device is ready; otherwise it asks for a device, and Update
 * polls until the selector closes. When the selector closes, Update either fills the list or, if
 * there is still no device, closes all menus and resumes the level manager. Once the list is
 * showing, Update runs menu navigation, loads the chosen slot into the level manager and starts
 * play, or goes back to the game selection screen on Back.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Incursion {
    /// <summary>
    /// Screen for loading game
    /// </summary>
    public class LoadScreen : Screen {
        #region Member Variables

        private bool waitingOnStorageDevivceSelector;

        #endregion

        #region Initialization and Loading
        /// <summary>
        /// Constructor
        /// </summary>
        public LoadScreen() {
        }

        /// <summary>
        /// The lists are made fresh on each Initialize, so nothing is kept from an earlier visit.
        /// </summary>
        public override void Initialize() {
            menuItems = new List<string>();
            graphicItems = new List<Texture2D>();

            selectedMenuItem = 0;

            waitingOnStorageDevivceSelector = false;

            base.Initialize();
        }

        public override void LoadContent() {
            base.LoadContent();
            LoadSaveMenu();
        }

        private void LoadSaveMenu() {
            selectedMenuItem = 0;
            // Centers the slot block horizontally and puts its top two block heights above the
            // screen's vertical center.
            menuPosition = new Vector2(Game1.device.Viewport.Width / 2 - saveBlockTexture.Width / 2,
                Game1.device.Viewport.Height / 2 - saveBlockTexture.Height * 2);
            menuLineGap = 30;

            menuItems.Clear();

            if (fileManager.IsStorageDeviceReady()) {
                fileManager.MakeSavesIfNotPresent();
                menuItems = fileManager.GetSaveFileNames();
            } else {
                // Wait on the user to select the storage device
                waitingOnStorageDevivceSelector = true;
                // This only starts device selection. The menu stays empty until Update sees the
                // selector finish.
                fileManager.GetStorageDevice();
            }

            VerifyMenuItems();

            graphicItems.Clear();

            // One slot texture per save, four in all, which is the most names VerifyMenuItems
            // leaves.
            for (int i = 0; i < 4; i++) {
                graphicItems.Add(saveBlockTexture);
            }
        }

        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime) {
            // While this flag is set, no navigation, selection or Back is processed.
            if (waitingOnStorageDevivceSelector) {
                // If we're not waiting on the selector anymore
                if (!fileManager.WaitingOnStorageDeviceSelection) {
                    // If the user didn't select anything, get back out of this menu
                    if (!fileManager.IsStorageDeviceReady()) {
                        // No device was chosen, so the screen closes and hands control back to the
                        // paused level.
                        menuSystem.RemoveAllScreens();
                        levelManager.UnPause();
                        levelManager.Activate();
                    } else {
                        waitingOnStorageDevivceSelector = false;
                        fileManager.MakeSavesIfNotPresent();
                        menuItems = fileManager.GetSaveFileNames();
                    }
                }
            } else {
                base.Update(gameTime);

                ProcessMenuNavigation();

                ProcessSelection();

                if (WasBackSelected()) {
                    menuSystem.RemoveAllScreens();
                    menuSystem.AddScreen(new GameSelectionScreen());
                }
            }
        }

        public override void Draw(GameTime gameTime) {
            // Base class writes menu items
            DrawFileBoxes();

            // Draw our buttons
            Game1.spriteBatch.Begin();
            Game1.spriteBatch.DrawString(controllerImageFont, "'", new Vector2(425, 600), Color.White);
            Game1.spriteBatch.DrawString(spriteFont, "Select", new Vector2(425, 635), Color.White);
            Game1.spriteBatch.DrawString(controllerImageFont, ")", new Vector2(525, 600), Color.White);
            Game1.spriteBatch.DrawString(spriteFont, "Back", new Vector2(535, 635), Color.White);
            Game1.spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Removes any invalid items from our menu, such as anything other than a save
        /// </summary>
        private void VerifyMenuItems() {
            // Drops names from the front until four remain. For example, six names lose the first
            // two.
            while (menuItems.Count > 4) {
                menuItems.RemoveAt(0);
            }
        }
        #endregion

        #region Process Selection
        private void ProcessSelection() {
            if (WasMenuItemSelected()) {
                // A slot name containing "Empty" holds no save, so picking it only beeps.
                if (menuItems[selectedMenuItem].Contains("Empty")) {
                    sound.Play("beep-04");
                } else {
                    // The slot index is the highlighted menu position, matching the order of the
                    // names from GetSaveFileNames.
                    GameState state = fileManager.LoadGameState(selectedMenuItem);

                    levelManager.SetGameState(state);

                    menuSystem.RemoveAllScreens();
                    menuSystem.Deactivate();
                    levelManager.Activate();

                    // The level index shift has to come after SetGameState, which sets the index
                    // from the save, and before PlayCurrentLevel, so the level that plays is the
                    // shifted one.
                    if (state.mapName == "Israel") {
                        FixLoadProblem(state);
                    }

                    levelManager.PlayCurrentLevel();
                }
            }
        }

        private void FixLoadProblem(GameState state) {
            // Moves two levels past the index taken from the loaded state.
            levelManager.CurrentLevelIndex += 2;
        }
        #endregion
    }
}
