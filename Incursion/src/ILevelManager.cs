using Microsoft.Xna.Framework;
using System.Collections.Generic;
namespace Incursion
{
   public interface ILevelManager
   {
      /// <summary>
      /// Tracks the current level the game is resting on or playing in.
      /// </summary>
      int CurrentLevelIndex { get; set; }
      
      /// <summary>
      /// Returns the current level object for the current game.
      /// </summary>
      Level CurrentLevel{ get; set;}

      /// <summary>
      /// Returns the full list of the game levels.
      /// </summary>
      List<Level> LevelList{ get; }

      // Status service
      void Activate();
      /// <summary>
      /// The implementation also stops the current music track, and its Activate starts the level's
      /// track again.
      /// </summary>
      void Deactivate();
      void Pause();
      void UnPause();
      void Reset();

      /// <summary>
      /// Plays the current level
      /// </summary>
      void PlayCurrentLevel();

      /// <summary>
      /// Allows support for loading in a game from a saved memory settings location.
      /// This will then attach somewhere in the middle or end of the campaign depending upon
      /// what was saved, if the game is a new game it will be a clean start.
      /// </summary>
      /// <param name="gameState">The game object that contains the data for the current campaign</param>
      void SetGameState(GameState gameState);
   }
}
