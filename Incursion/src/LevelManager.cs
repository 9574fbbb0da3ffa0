/*
 * Runs a level as a game component: it loads the level list through the file manager, and on
 * PlayCurrentLevel it loads maps, resets and starts the world, guard, refugee, HUD, fog, money,
 * logic and cursor services, and picks music from the level index. Each Update polls for the pause
 * key or button and compares the HUD counts against the win and loss limits for the current
 * level's difficulty. A win or loss deactivates and resets the services before a menu screen is
 * pushed, and in a campaign a win moves the index on. Initialize must run before the other
 * members, since it fetches every service they use.
 */
namespace Incursion
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   using Microsoft.Xna.Framework.Audio;
   using Microsoft.Xna.Framework.Content;
   using Microsoft.Xna.Framework.GamerServices;
   using Microsoft.Xna.Framework.Input;
   using Microsoft.Xna.Framework.Media;

   public class LevelManager:DrawableGameComponent, ILevelManager
   {
      #region Data

      public int CurrentLevelIndex
      {
         get { return currentLevelIndex; }
         set { currentLevelIndex = value; }
      }

      /// <summary>
      /// Reads and writes the list slot at currentLevelIndex, so the list indexer throws if the
      /// list is empty or the index is outside it.
      /// </summary>
      public Level CurrentLevel
      {
         get { return levelList[currentLevelIndex]; }
         set { levelList[currentLevelIndex] = value; }
      }

      public List<Level> LevelList
      {
         get { return levelList; }
      }

      /// <summary>
      /// Replaced in Initialize and again in LoadContent by the file manager's list; SetGameState
      /// and SelectLevelSoundTrack treat the index as bands of three maps, one band per difficulty.
      /// </summary>
      public List<Level> levelList = new List<Level>();

      private int currentLevelIndex;
      private Stopwatch stopWatch = new Stopwatch();
      /// <summary>
      /// Times the delay between a win or loss limit being reached and the level ending; a reading
      /// of zero is the test CheckForEndingConditions uses for "not started yet".
      /// </summary>
      private Stopwatch watch = new Stopwatch();
      /// <summary>
      /// In milliseconds, compared against watch; with 1 the ending fires on the first Update after
      /// the watch has measured more than 1 ms.
      /// </summary>
      private int transitionTime = 1;

      IWorld world;
      IRefugeeManager refugeeManager;
      IGuardManager guardManager;
      ISound audio;
      GameLibrary.Input.IInputHandler input;
      IHUD hud;
      IFogOfWar fog;
      IMoneyManager moneyManager;
      ILogicController logicController;
      ICursor cursor;
      IFileManager fileManager;
      IMenuSystem menu;
      /// <summary>
      /// Fetched from the same ISound service as audio, so both fields refer to one object; audio
      /// is updated each frame and music starts and stops tracks.
      /// </summary>
      ISound music;

      #endregion
      #region Init

      /// <summary>
      /// Registers itself as a component, so the game drives it, and as the ILevelManager service;
      /// status sets whether it updates from the start.
      /// </summary>
      public LevelManager(Game game, bool status):base(game)
      {
         Game.Components.Add(this);
         Game.Services.AddService(typeof(ILevelManager), this);
         this.Enabled = status;
      }

      /// <summary>
      /// The services must already be registered, or GetService returns null and the first
      /// Activate, Reset or PlayCurrentLevel call fails.
      /// </summary>
      public override void Initialize()
      {
         levelList = new List<Level>();
         world = (IWorld)Game.Services.GetService(typeof(IWorld));
         refugeeManager = (IRefugeeManager)Game.Services.GetService(typeof(IRefugeeManager));
         guardManager = (IGuardManager)Game.Services.GetService(typeof(IGuardManager));
         audio = (ISound)Game.Services.GetService(typeof(ISound));
         input = (GameLibrary.Input.IInputHandler)Game.Services.GetService(typeof(GameLibrary.Input.IInputHandler));
         hud = (IHUD)Game.Services.GetService(typeof(IHUD));
         fog = (IFogOfWar)Game.Services.GetService(typeof(IFogOfWar));
         moneyManager = (IMoneyManager)Game.Services.GetService(typeof(IMoneyManager));
         logicController = (ILogicController)Game.Services.GetService(typeof(ILogicController));
         fileManager = (IFileManager)Game.Services.GetService(typeof(IFileManager));
         menu = (IMenuSystem)Game.Services.GetService(typeof(IMenuSystem));
         cursor = (ICursor)Game.Services.GetService(typeof(ICursor));
         music = (ISound)Game.Services.GetService(typeof(ISound));

         base.Initialize();
      }

      protected override void LoadContent()
      {
         // currentLevelIndex must point into this list before CurrentLevel is read.
         levelList = fileManager.LoadAllLevels();

         base.LoadContent();
      }

      #endregion
      #region Play Level

      /// <summary>
      /// Swaps the menu for the game, then loads the level: Activate starts the services and music,
      /// Reset reloads the maps and resets the services, and guards are loaded and the refugee
      /// texture set only after that reset.
      /// </summary>
      public void PlayCurrentLevel()
      {
         menu.RemoveAllScreens();
         menu.Deactivate();
         this.Activate();
         // Load in the worls
         world.LoadInMaps();
         this.Reset();
         guardManager.LoadGuards();
         refugeeManager.SetRefugeeTexture();
         // The index modulo three is the map within its difficulty band.
         StaticGlobals.CampaignSettings.campaignOrder = (Enums.LevelName)(currentLevelIndex%3);
         hud.Load();
         // The track begun by Activate is stopped and chosen again here, after hud.Load, so the
         // level's track starts from its beginning.
         StopLastTrack();
         if(StaticGlobals.SoundSettings.musicOn == true)
            SelectLevelSoundTrack();
      }

      private void SelectLevelSoundTrack()
      {
         // Picks the track by map within the band: 0, 3 and 6 share one track, 1, 4 and 7 another,
         // 2, 5 and 8 a third; index 4, for example, is the second map of the medium band. An
         // index above 8 plays nothing and leaves currentSong unchanged.
         if (currentLevelIndex == 0 || currentLevelIndex == 3 || currentLevelIndex == 6)
            StaticGlobals.CurrentSong.currentSong = music.Play("04 Evolution");
         else if (currentLevelIndex == 1 || currentLevelIndex == 4 || currentLevelIndex == 7)
            StaticGlobals.CurrentSong.currentSong = music.Play("Incursion_OrientalLevel");
         else if (currentLevelIndex == 2 || currentLevelIndex == 5 || currentLevelIndex == 8)
            StaticGlobals.CurrentSong.currentSong = music.Play("Incursion_CalipsoLevel");
      }

      private void StopLastTrack()
      {
         // if any music tracks already playing, stop them
         music.Stop(StaticGlobals.CurrentSong.currentSong);
      }

      /// <summary>
      /// Returns true when the campaign has run out of levels, after deactivating this manager;
      /// NextCampaignLevel has then already pushed the credits screen. Otherwise it starts the next
      /// level and returns false.
      /// </summary>
      public bool PlayNextLevel()
      {
         bool campaignFinish = NextCampaignLevel();
         
         // Is the game now over?
         if (!campaignFinish)
         {
            // No, go onto the next level
            PlayCurrentLevel();
            return false;
         }

         this.Deactivate();
         return true;
      }
      #endregion
      #region Updates

      public override void Update(GameTime gameTime)
      {
         // Runs only while Enabled. Escape or the controller's Start button opens the pause screen
         // over the level without calling Pause here.
         if (input.KeyJustPressed(Keys.Escape) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, GameLibrary.Input.InputHandler.ControllerButtons.Start))
         {
            menu.Activate();
            menu.RemoveAllScreens();
            menu.AddScreen(new PauseScreen());
         }
         audio.Update(gameTime);
         CheckForEndingConditions();
         base.Update(gameTime);
      }

      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);
      }

      /// <summary>
      /// Scan through the sanity conditions of the game to see if the player has won or lost the game.
      /// Inform the menu system of the scenario that just happened.
      /// </summary>
      private void CheckForEndingConditions()
      {

         // Easy Mode
         if(CurrentLevel.difficultySetting == Enums.DifficultySetting.Easy)
         {
            // Wins are tested before losses, so if both limits are met in one frame the level is
            // won. The first frame at the limit starts watch; once more than transitionTime has
            // passed, the level ends and watch is zeroed for the next one. With 16 ms frames the
            // ending comes one frame after the limit is reached.
            if (hud.NumCrossed.number >= StaticGlobals.EasySettings.wins)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
                  WinLevel();
                  // Reset stops and zeroes the watch, so the next ending starts its own delay.
                  watch.Reset();
               }
            }

            else if (hud.Captured.number >= StaticGlobals.EasySettings.losses)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
                  LoseLevel();
                  watch.Reset();
               }
            }
         }

         // Medium Mode
         else if(CurrentLevel.difficultySetting == Enums.DifficultySetting.Medium)
         {
            // Same timing as the easy branch, with the medium limits; a difficulty matching no
            // branch never ends the level.
            if (hud.NumCrossed.number >= StaticGlobals.MediumSettings.wins)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
                  WinLevel();
                  watch.Reset();
               }
            }

            else if (hud.Captured.number >= StaticGlobals.MediumSettings.losses)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
                  LoseLevel();
                  watch.Reset();
               }
            }
         }

         // Hard Mode
         else if(CurrentLevel.difficultySetting == Enums.DifficultySetting.Hard)
         {
            // Same timing again, with the hard limits.
            if (hud.NumCrossed.number >= StaticGlobals.HardSettings.wins)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
                  WinLevel();
                  watch.Reset();
               }
            }

            else if (hud.Captured.number >= StaticGlobals.HardSettings.losses)
            {
               if (watch.ElapsedMilliseconds == 0)
                  watch.Start();

               if (watch.ElapsedMilliseconds > transitionTime)
               {
               LoseLevel();
               watch.Reset();
               }
            }
         }
      }

      /// <summary>
      /// Deactivate the game and display a YOU LOSE screen then reset the level
      /// </summary>
      private void LoseLevel()
      {
         // The level is reset before the loss screen appears, so it is already back at its start
         // when Try Again is chosen. The LossScreen constructor pauses this manager, and Activate
         // then re-enables the services and restarts the music behind the screen.
         this.Deactivate();
         this.Reset();
         menu.RemoveAllScreens();
         menu.Activate();
         menu.AddScreen(new LossScreen());
         this.Activate();
      }

      /// <summary>
      /// Deactivate the game and advance the level
      /// </summary>
      private void WinLevel()
      {
         this.Deactivate();
         this.Reset();

         if (StaticGlobals.GameType.type == Enums.GameType.Campaign)
         {
            // PlayNextLevel loads the next level before the win screen appears, so the screen sits
            // over the new level; when it returns true the credits screen is already up and
            // nothing more is done.
            bool campaignFinish = PlayNextLevel();

            if (!campaignFinish)
            {
               menu.Activate();
               menu.RemoveAllScreens();
               menu.AddScreen(new WinScreen());
               this.Activate();
            }
         }
         else
         {
            menu.Activate();
            menu.RemoveAllScreens();
            menu.AddScreen(new WinScreen());
            this.Activate();
         }
      }

      /// <summary>
      /// Progress the map to the next map
      /// </summary>
      /// <returns>True if the next level couldn't be held and the campaign is over</returns>
      private bool NextCampaignLevel()
      {
         bool campaignOver = false;

         // With nine levels, a win at index 8 makes it 9, equal to Count, so it steps back to 8
         // and the campaign ends.
         currentLevelIndex++;

         // This is reached only when the index goes one past the last level. The index goes back
         // to the last level, since the HUD still reads CurrentLevel in this frame.
         if (currentLevelIndex == levelList.Count)
         {
            currentLevelIndex--;
            // Game is over, display the final screen
            DisplayTotalVictory();
            campaignOver = true;
         }
         return campaignOver;
      }

      /// <summary>
      /// All levels completed, display the total victory screen
      /// </summary>
      private void DisplayTotalVictory()
      {
         Deactivate();
         menu.Activate();
         menu.RemoveAllScreens();
         menu.AddScreen(new CreditsScreen());
      }
      #endregion
      #region Campaign

      /// <summary>
      /// Load the Current Game State with the setup detailed in this method
      /// </summary>
      /// <param name="gameState">The current game that is either a new game, or a saved game.</param>
      public void SetGameState(GameState gameState)
      {
         StaticGlobals.GameType.type = Enums.GameType.Campaign;
         int mapOffset = 0;
         // A map name matching none of these keeps offset 0, the first map of the band.
         if (gameState.mapName == "Mexico")
         {
            mapOffset = 0;
         }
         else if (gameState.mapName == "Korea")
         {
            mapOffset = 1;
         }
         else if (gameState.mapName == "Isreal")
         {
            mapOffset = 2;
         }

         // An expertise string matching none of these keeps offset 0 and leaves ExpertiseLevel
         // unchanged.
         int levelOffset = 0;
         if (gameState.expertiseLevel == "Easy")
         {
            levelOffset = (int)Enums.DifficultySetting.Easy;
            StaticGlobals.ExpertiseLevel.expertiseLevel = Enums.DifficultySetting.Easy;
         }
         else if (gameState.expertiseLevel == "Medium")
         {
            levelOffset = (int)Enums.DifficultySetting.Medium;
            StaticGlobals.ExpertiseLevel.expertiseLevel = Enums.DifficultySetting.Medium;
         }
         else if (gameState.expertiseLevel == "Hard")
         {
            levelOffset = (int)Enums.DifficultySetting.Hard;
            StaticGlobals.ExpertiseLevel.expertiseLevel = Enums.DifficultySetting.Hard;

         }

         // For map "Korea" at "Hard" this gives 2 * 3 + 1 = 7, and campaignOrder becomes 7 % 3 =
         // 1. The level is not started here; PlayCurrentLevel must follow.
         currentLevelIndex = levelOffset * 3 + mapOffset;
         StaticGlobals.CampaignSettings.campaignOrder = (Enums.LevelName)(currentLevelIndex % 3);
      }
      #endregion
      #region System

      public void Activate()
      {
         Enabled = true;
         hud.Activate();
         fog.Activate();
         world.Activate();
         guardManager.Activate();
         refugeeManager.Activate();
         moneyManager.Activate();
         logicController.Activate();
         cursor.Activate();
         // Activation restarts the level's music when music is on, so returning from any menu
         // plays the track again from its start.
         music.Stop(StaticGlobals.CurrentSong.currentSong);
         if(StaticGlobals.SoundSettings.musicOn == true)
            SelectLevelSoundTrack();
      }

      public void Deactivate()
      {
         StopLastTrack();
         // The track is stopped before the services are disabled, so no music plays behind a menu.
         Enabled = false;
         hud.Deactivate();
         fog.Deactivate();
         world.Deactivate();
         guardManager.Deactivate();
         refugeeManager.Deactivate();
         moneyManager.Deactivate();
         cursor.Deactivate();
      }

      public void Pause()
      {
         // Unlike Deactivate, this leaves Enabled and the music alone, so Update keeps polling
         // input and the ending conditions.
         hud.Pause();
         fog.Pause();
         world.Pause();
         guardManager.Pause();
         refugeeManager.Pause();
         moneyManager.Pause();
         logicController.Pause();
         cursor.Pause();
      }

      public void UnPause()
      {
         hud.UnPause();
         fog.UnPause();
         world.UnPause();
         guardManager.UnPause();
         refugeeManager.UnPause();
         moneyManager.UnPause();
         logicController.UnPause();
         cursor.UnPause();
      }

      public void Reset()
      {
         // currentLevelIndex is untouched, so the same level is reloaded; the draw position
         // returns to its starting offset and placed icons are cleared before the maps load again.
         hud.Reset();
         guardManager.Reset();
         refugeeManager.Reset();
         moneyManager.Reset();
         fog.Reset();
         world.DrawPosition = new Vector2(0, 700);

         // Clear out any obstacles left over like landmines, spike pits
         world.Icons.Clear();
         world.LoadInMaps();
      }

      #endregion
   }
}
