/*
 * Runs the title menu: first a pulsing "Press Start" prompt, then a main menu, then a difficulty
 * menu. All three live in one screen, and the gameSelection value decides what Update and Draw do.
 * Initialize goes straight to the main menu when a controller was already chosen; otherwise it
 * shows the prompt, and pressing Start or Enter records the controller and switches to the main
 * menu. Main-menu choices either swap in the difficulty list in place or replace every screen in
 * the menu system with another one. A difficulty choice is stored globally before the map screen
 * opens.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Incursion
{
    public class GameSelectionScreen : Screen
    {
        /// <summary>
        /// Sound service used to start the menu theme; it is assigned in Initialize, which the base
        /// constructor calls before this class's constructor body runs.
        /// </summary>
        ISound music;

        /// <summary>
        /// Which stage of the title flow is active; Update and Draw branch on it, and every value
        /// other than PRESSING_START takes the menu path.
        /// </summary>
        public enum GameSelection
        {
            PRESSING_START, TYPE, DIFFICULTY, LOADFILE
        }

        /// <summary>
        /// Grey level of the "Press Start" text, used for all three colour channels, so 1 draws
        /// white and 0 draws black.
        /// </summary>
        float pressStartFade;
        /// <summary>
        /// Divisor for elapsed seconds: at -0.5 the fade moves 2 units per second, so one sweep
        /// from 1 to 0 takes about half a second.
        /// </summary>
        float pressStartDeltaFade;

        public GameSelection gameSelection;

        Cue currentSong;

        /// <summary>
        /// The base constructor has already run Initialize and LoadContent by the time this body
        /// executes, so music is non-null here.
        /// </summary>
        public GameSelectionScreen() : base()
        {
            // -- Music
            if (StaticGlobals.SoundSettings.musicOn)
            {
                // The theme is only restarted when nothing is playing or a different song is
                // current, so returning to this screen keeps an already playing menu theme going.
                if (StaticGlobals.CurrentSong.currentSong != null) // If we have a song
                {
                    // A different song is playing, so the menu theme is started in its place and
                    // stored as the current song.
                    if (StaticGlobals.CurrentSong.currentSong.Name != "menu-theme") // If we have the correct song
                    {
                        StaticGlobals.CurrentSong.currentSong = music.Play("menu-theme"); // Stop song and load
                    }
                }
                else // If we don't have a song
                {
                    StaticGlobals.CurrentSong.currentSong = music.Play("menu-theme"); // Load song
                }
            }
        }

        public override void Initialize()
        {
            // Fetched here rather than in the constructor body because the base constructor calls
            // this override before that body runs.
            music = (ISound)Game1.game.Services.GetService(typeof(ISound));
 
            menuItems = new List<string>();

            // A controller already chosen (for example after Back recreated this screen) skips the
            // "Press Start" prompt.
            if (Game1.game.ControllerSelected)
            {
                LoadMainMenu();
            }
            else
            {
                LoadStartRequest();
            }     
            // Base Initialize sets active and visible and the title layout values.
            base.Initialize();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        private void LoadMainMenu()
        {
            // Items are drawn from (50, 500) with 30 pixels between lines, so item 3 sits at y =
            // 590.
            selectedMenuItem = 0;
            gameSelection = GameSelection.TYPE;
            menuPosition = new Vector2(50, 500);
            menuLineGap = 30;

            menuItems.Clear();
            menuItems.Add("Single Play");
            menuItems.Add("New Campaign");
            menuItems.Add("Load Campaign");
            menuItems.Add("Instructions");
            menuItems.Add("Credits");

            

            // In trial mode this inserts an item at index 5 and pushes "Exit" to index 6, which is
            // why UpdateMainMenu treats index 5 differently by mode.
            if (StaticGlobals.GameIsTrialMode)
            {
                menuItems.Add("Unlock Full Game");
            }

            menuItems.Add("Exit");
        }

        private void LoadStartRequest()
        {
            // The prompt starts at full white and fades down first, because the negative delta
            // makes each frame subtract.
            pressStartFade = 1.0f;
            pressStartDeltaFade = -.5f;
            gameSelection = GameSelection.PRESSING_START;
        }

        public void LoadDifficultyMenu()
        {
            selectedMenuItem = 0;
            gameSelection = GameSelection.DIFFICULTY;
            menuPosition = new Vector2(50, 500);
            menuLineGap = 30;

            menuItems.Clear();
            menuItems.Add("Easy");
            menuItems.Add("Medium");
            menuItems.Add("Hard");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            switch(gameSelection)
            {
                case GameSelection.PRESSING_START:

                    // At 60 frames per second, elapsed 1/60 divided by -0.5 lowers the fade by
                    // about 0.033 per frame.
                    pressStartFade += ((float)gameTime.ElapsedGameTime.TotalSeconds) / pressStartDeltaFade;
                
                    // Once the fade leaves 0..1 the sign flips, so the next frame moves it back
                    // inside and the text pulses continuously.
                    if(pressStartFade < 0 || pressStartFade > 1)
                    {
                        pressStartDeltaFade *= -1;
                    }

                    // A successful check also stores which controller is in use, before the menu
                    // is built.
                    if (WasStartSelected())
                    {
                        LoadMainMenu(); 
                    }

                    break;
                default:
                    // Back from either menu rebuilds the whole screen stack with a fresh selection
                    // screen; its Initialize sees ControllerSelected set and opens at the main
                    // menu.
                    if (WasBackSelected())
                    {
                        menuSystem.RemoveAllScreens();
                        menuSystem.AddScreen(new GameSelectionScreen());
                    }

                    // LOADFILE has no case here, so in that state only Back is handled.
                    switch(gameSelection)
                    {
                        case GameSelection.TYPE:
                            UpdateMainMenu(gameTime);
                            break;
                        case GameSelection.DIFFICULTY:
                            UpdateDifficultyMenu(gameTime);
                            break;
                    }  
                    break;
            }
        }

        private bool WasStartSelected()
        {
            // Enter claims controller slot 0 and marks the keyboard as in use.
            if(input.KeyJustPressed(Microsoft.Xna.Framework.Input.Keys.Enter))
            {
                StaticGlobals.controllerIndex = 0;
                Game1.game.ControllerSelected = true;
                Game1.game.KeyboardInUse = true;

                return true;
            }

            // Checks the four gamepad slots in order; the first one pressing Start becomes the
            // active controller for all later menu input.
            for (int index = 0; index < 4; index++)
            {
                if (input.ControllerButtonJustPressed(index, InputHandler.ControllerButtons.Start) || input.KeyJustPressed(Microsoft.Xna.Framework.Input.Keys.Enter))
                {
                    StaticGlobals.controllerIndex = index;
                    Game1.game.ControllerSelected = true;
                    return true;
                }
            }

            return false;
        }
        
        private void UpdateMainMenu(GameTime gameTime)
        {
            ProcessMenuNavigation();

            // Indices follow LoadMainMenu's order, and locked trial items cannot be reached
            // because navigation skips them.
            if (WasMenuItemSelected())
            {
                switch(selectedMenuItem)
                {
                    // Stays on this screen and swaps the list to difficulties; the game type is
                    // recorded before a difficulty is chosen.
                    case 0: // Single Player
                        LoadDifficultyMenu();
                        StaticGlobals.GameType.type = Enums.GameType.QuickPlay;
                        break;
                    case 1: // New Campaign
                        // Moves the level manager to the first level on Easy before starting it,
                        // so a new campaign never resumes an earlier position.
                        ResetCurrentLevelToFirstLevel();

                        levelManager.PlayCurrentLevel();
                        StaticGlobals.GameType.type = Enums.GameType.Campaign;
                        break;
                    case 2: // Load File
                        menuSystem.RemoveAllScreens();
                        menuSystem.AddScreen(new LoadScreen());
                        break;
                    case 3: // Tutorial
                        menuSystem.RemoveAllScreens();
                        menuSystem.AddScreen(new TutorialScreen(TutorialScreen.Destination.EXIT));
                        break;
                    case 4: // Credits
                        menuSystem.RemoveAllScreens();
                        menuSystem.AddScreen(new CreditsScreen());
                        break;
                    // Index 5 is "Exit" in the full game but "Unlock Full Game" in trial mode, so
                    // the same slot either quits or opens the purchase screen.
                    case 5: // Purchase or Exit
                        if (!StaticGlobals.GameIsTrialMode)
                        {
                            Game1.game.Exit();
                        }
                        else
                        {
                            menuSystem.RemoveAllScreens();
                            menuSystem.AddScreen(new PurchaseScreen(PurchaseScreen.Destination.MAIN_MENU));
                        }
                        
                        break;
                    // Only reachable in trial mode, where "Exit" is the seventh item; trial
                    // players are routed through the purchase screen instead of quitting.
                    case 6: // Exit
                        if (StaticGlobals.GameIsTrialMode)
                        {
                            menuSystem.RemoveAllScreens();
                            menuSystem.AddScreen(new PurchaseScreen(PurchaseScreen.Destination.EXITING));
                        }
                        else
                        {
                            Game1.game.Exit();
                        }
                        break;
                }
            }
        }

        private void ResetCurrentLevelToFirstLevel()
        {
            // The index is set first so that CurrentLevel refers to the first level when its
            // difficulty is changed.
            levelManager.CurrentLevelIndex = 0;
            levelManager.CurrentLevel.difficultySetting = Enums.DifficultySetting.Easy;
        }

        private void UpdateDifficultyMenu(GameTime gameTime)
        {
            ProcessMenuNavigation();

            if (WasMenuItemSelected())
            {
                // The cast relies on the list order Easy, Medium, Hard matching the enum's
                // underlying values 0, 1 and 2.
                StaticGlobals.ExpertiseLevel.expertiseLevel = (Enums.DifficultySetting)selectedMenuItem;

                // Clearing the stack first leaves the map screen as the only screen.
                menuSystem.RemoveAllScreens();
                menuSystem.AddScreen(new MapScreen());
            }
        }

        public override void Draw(GameTime gameTime)
        {
            DrawMapBackground();

            // The map background is drawn first in both states, so the prompt or menu appears on
            // top of it.
            if(gameSelection == GameSelection.PRESSING_START)
            {
                DrawStartMessage();
            }
            else
            {
                DrawMenu();
            }

            base.Draw(gameTime);
        }

        private void DrawStartMessage()
        { 
            spriteBatch.Begin();
            // Vector3(pressStartFade) gives equal red, green and blue, so the text cycles between
            // white and black as the fade changes.
            Game1.spriteBatch.DrawString(spriteFont, "Press Start", new Vector2(440, 660), new Color(new Vector3(pressStartFade)));
            spriteBatch.End();
        }
    }
}
