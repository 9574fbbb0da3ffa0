namespace Incursion
{
   using System.Collections.Generic;
   
    /// <summary>
    /// File Manager interface to conduct IO related services. This is normally handled
    /// by the storage manager or by specified games. This manager specifies games
    /// that can be played in campaign and quick play modes. Game files that are 
    /// xml are used to load in select
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Loads in the predefined campaign games that will be played in the campaign
        /// campaign mode. These are solely played in Campaign mode and are loaded in
        /// from the xml files.
        /// </summary>
        List<Level> LoadAllLevels();
      
        /// <summary>
        /// Saves the current game state to the designated slot number which should be
        /// set by the caller.
        /// </summary>
      void SaveGameState(int saveSlot);
      
        /// <summary>
        /// Loads in the current game state fromt he designated save slot that should be set
        /// by the caller of the save method.
        /// </summary>
      GameState LoadGameState(int loadSlot);

      /// <summary>
      /// Must be called before the game savingsupport can start working so that a blank
      /// save file is created.
      /// </summary>
      void MakeSavesIfNotPresent();

      /// <summary>
      /// This returns the names of the saves as a list of strings so that they can be used
      /// in a menu.
      /// </summary>
      /// <returns>A list of all of the save game names in a string list</returns>
      List<string> GetSaveFileNames();

      /// <summary>
      /// Xbox specific support for waiting on the storage device so that games can be saved
      /// and loaded from the console. 
      /// </summary>
      bool IsStorageDeviceReady();

      /// <summary>
      /// This is set while the console storage-device picker is open, so callers wait before they
      /// save or load.
      /// </summary>
      bool WaitingOnStorageDeviceSelection { get; set; }

      void GetStorageDevice();
    }
}
