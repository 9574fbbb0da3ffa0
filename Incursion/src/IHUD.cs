namespace Incursion
{
   /// <summary>
   /// A heads up display (HUD) containing the game score that allows for game state to be written
   /// to the screen in a nonintrusive manner. The score is independent and does not have any messages
   /// attached.
   /// </summary>
   public interface IHUD
   {
      Text Score {get;}
      /// <summary>
      /// LevelManager checks these counts every update against the difficulty's win and loss
      /// limits.
      /// </summary>
      Text NumCrossed { get; set; }
      Text Captured { get; set; }

      void Load();

      void Activate();

      void Deactivate();

      void Pause();
      
      void UnPause();

      void Reset();
   }
}
