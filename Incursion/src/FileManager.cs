using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace Incursion
{
    /// <summary>
    /// Loads level definitions and difficulty settings from the game folder and keeps four save
    /// slots on the selected storage device.
    /// </summary>
    public class FileManager : GameComponent, IFileManager
    {

        XmlTextWriter xmlTextWriter;
        GameState gameState;
        string filePath;

        ILevelManager levelManager;

        private bool waitingOnStorageDeviceSelection;

        // gets set to true if it is currently choosing a storage device
        public bool WaitingOnStorageDeviceSelection
        {
            get { return waitingOnStorageDeviceSelection; }
            set { waitingOnStorageDeviceSelection = value; }
        }

        private List<string> savedFileNames = new List<string>();

        int fileAccessIndex;
        public string[] fileNames = new string[4];
        public string[] fileNamesForXbox = new string[4];



        /// <summary>
        /// Registers itself as a component and as the IFileManager service on construction, so only
        /// one instance may be created.
        /// </summary>
        public FileManager()
            : base(Game1.game)
        {
            // adding this component to the game
            Game.Components.Add(this);
            Game.Services.AddService(typeof(IFileManager), this);

        }

        // writes a basic version of the savefile to the xbox if it doesnt already exist
        // DO NOT LOAD GAME WITHOUT THIS, IT WILL CRASH
        public void MakeSavesIfNotPresent()
        {
            // The container is opened once for all four slots and disposed in the outer finally,
            // so a failure on one slot still releases it.
            StorageContainer container = Game1.StorageDevice.OpenContainer("Incursion");
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    // fileNames is filled in Initialize, so this must run after Initialize or
                    // every slot path becomes ".xml".
                    string saveFile = fileNames[i] + ".xml";
                    // combining the path with the given filename
                    saveFile = Path.Combine(container.Path, saveFile);

                    // Existing saves are left untouched; only missing slots get a placeholder, so
                    // calling this again is harmless.
                    if (!File.Exists(saveFile))
                    {

                        gameState = new GameState();
                        gameState.firstSave = false;
                        // "Empty" is what the slot list shows for an unused slot, since
                        // GetSaveFileNames joins mapName and expertiseLevel.
                        gameState.mapName = "Empty";
                        gameState.expertiseLevel = " ";

                        // open up the file
                        FileStream outFile = null;

                        try
                        {
                            outFile = File.Open(saveFile, FileMode.Create);
                            XmlSerializer s = new XmlSerializer(typeof(GameState));
                            s.Serialize(outFile, gameState);
                        }
                        finally
                        {
                            if (outFile != null)
                                outFile.Close();
                        }
                    }
                }
            }
            finally
            {
                container.Dispose();
            }
        }


        /// <summary>
        /// Takes level totals from StaticGlobals.CompletedLevels at start-up; later changes to
        /// those totals are not picked up here.
        /// </summary>
        public override void Initialize()
        {

            // lets use the level manager while we are in here
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));

            gameState = new GameState();
            gameState.firstSave = false;
            // intentionally leaving mapName empty so that the program knows we arent done loading


            gameState.levelMoney = StaticGlobals.CompletedLevels.moneyLeft;
            gameState.levelScore = StaticGlobals.CompletedLevels.totalScore;
            gameState.levelLosses = StaticGlobals.CompletedLevels.totalLosses;
            gameState.levelWins = StaticGlobals.CompletedLevels.totalWins;

            // Relative folder name; LevelsInfo.xml is resolved from it, not from the storage
            // container.
            filePath = "_xml";

            for (int i = 0; i < fileNames.Length; i++)
            {
                // Slot names run saveFile0 to saveFile3, matching the four entries in fileNames
                // and fileNamesForXbox.
                fileNames[i] = "saveFile" + i.ToString();
            }

            waitingOnStorageDeviceSelection = false;

            base.Initialize();
        }

        // gets the storage device from the xbox
        public void GetStorageDevice()
        {
            //begin getting the device
            waitingOnStorageDeviceSelection = true;
            // The selector finishes asynchronously; callers must poll
            // WaitingOnStorageDeviceSelection or IsStorageDeviceReady before using
            // Game1.StorageDevice.
            Guide.BeginShowStorageDeviceSelector((PlayerIndex)StaticGlobals.controllerIndex, new AsyncCallback(GetDevice), null);
        }


        // returns the result when we are done showing a storage device
        public void GetDevice(IAsyncResult result)
        {
            waitingOnStorageDeviceSelection = false;
            // The device stays null if the player cancels the selector, so IsStorageDeviceReady
            // keeps returning false.
            Game1.StorageDevice = Guide.EndShowStorageDeviceSelector(result);
        }


        // returns whether or not the drive is currently connected
        public bool IsStorageDeviceReady()
        {

            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
            {

                return true;
            }

            return false;

        }

        /// <summary>
        /// Only direct children of the document are walked, so Level elements are found only when
        /// Level is the root element itself. A LevelInfo adds a level, and ExpertiseLevels
        /// overwrites the matching StaticGlobals difficulty settings.
        /// </summary>
        public List<Level> LoadAllLevels()
        {
            List<Level> levels = new List<Level>();

            XmlDocument doc = null;
            try
            {
                // combining the path with the given filename
                string mapInfoFile = Path.Combine(filePath, "LevelsInfo.xml");

                // creating a new xml document
                doc = new XmlDocument();

                // load the document
                doc.Load(mapInfoFile);
                // get all the child nodes
                XmlNodeList nodeList = doc.ChildNodes;
                // for each node...
                foreach (XmlNode node in nodeList)
                {
                    // if this is the correct node...
                    if (node.Name == "Level")
                    {

                        // get all the information children
                        XmlNodeList infoList = node.ChildNodes;
                        // aggregate the info of each level into one initializer
                        foreach (XmlNode childNode in infoList)
                        {

                            // if this is the correct node...
                            if (childNode.Name == "LevelInfo")
                            {
                                Level level = new Level();

                                // aggregate these nodes and put them into a level object
                                level.mapInfo = childNode.Attributes["mapInfo"].Value;
                                // The difficulty attribute holds the enum's integer value, not its
                                // name.
                                level.difficultySetting = (Enums.DifficultySetting)int.Parse(childNode.Attributes["difficulty"].Value);

                                level.mapID = int.Parse(childNode.Attributes["mapID"].Value);
                                level.mapName = childNode.Attributes["mapName"].Value;

                                level.mapTexture = childNode.Attributes["mapTexture"].Value;
                                level.mapTextureName = childNode.Attributes["mapTextureName"].Value;
                                level.characterTextureOffset = int.Parse(childNode.Attributes["characterTextureOffset"].Value);
                                level.guardTextureOffset = int.Parse(childNode.Attributes["guardTextureOffset"].Value);
                                level.victoryTextureName = childNode.Attributes["victoryTextureName"].Value;

                                level.victoryInfo = childNode.Attributes["victoryInfo"].Value;
                                level.mapFileNameLevel = childNode.Attributes["mapFileNameLevel"].Value;
                                level.mapFileNameTransition = childNode.Attributes["mapFileNameTransition"].Value;
                                level.mapFileNameObject = childNode.Attributes["mapFileNameObject"].Value;

                                level.losingInfo = childNode.Attributes["losingInfo"].Value;
                                level.losingTextureName = childNode.Attributes["losingTextureName"].Value;
                                level.flagTexture = childNode.Attributes["flagTexture"].Value;

                                levels.Add(level);

                            }

                            if (childNode.Name == "ExpertiseLevels")
                            {

                                XmlAttributeCollection xmlCollection = childNode.Attributes;

                                // An enum value other than Easy, Medium or Hard is ignored, and
                                // the existing settings stay as they are.
                                if (xmlCollection["enum"].Value == "Easy")
                                {

                                    StaticGlobals.EasySettings.numberOfGuards = int.Parse(xmlCollection["numberOfGuards"].Value);
                                    StaticGlobals.EasySettings.money = int.Parse(xmlCollection["money"].Value);
                                    StaticGlobals.EasySettings.wins = int.Parse(xmlCollection["wins"].Value);
                                    StaticGlobals.EasySettings.losses = int.Parse(xmlCollection["losses"].Value);

                                }

                                if (xmlCollection["enum"].Value == "Medium")
                                {

                                    StaticGlobals.MediumSettings.numberOfGuards = int.Parse(xmlCollection["numberOfGuards"].Value);
                                    StaticGlobals.MediumSettings.money = int.Parse(xmlCollection["money"].Value);
                                    StaticGlobals.MediumSettings.wins = int.Parse(xmlCollection["wins"].Value);
                                    StaticGlobals.MediumSettings.losses = int.Parse(xmlCollection["losses"].Value);

                                }

                                if (xmlCollection["enum"].Value == "Hard")
                                {


                                    StaticGlobals.HardSettings.numberOfGuards = int.Parse(xmlCollection["numberOfGuards"].Value);
                                    StaticGlobals.HardSettings.money = int.Parse(xmlCollection["money"].Value);
                                    StaticGlobals.HardSettings.wins = int.Parse(xmlCollection["wins"].Value);
                                    StaticGlobals.HardSettings.losses = int.Parse(xmlCollection["losses"].Value);

                                }

                            }

                        }
                    }

                }


            }
            catch (Exception exception)
            {
                // if something failed, log it and pass it on
                Console.WriteLine("Error reading xml");
                // Rethrowing this way resets the stack trace to this line.
                throw exception;

            }

            return levels;

        }

        /// <summary>
        /// The list is a reused field, so a list returned earlier is cleared and refilled by the
        /// next call.
        /// </summary>
        public List<string> GetSaveFileNames()
        {
            savedFileNames.Clear();

            for (int i = 0; i < 4; i++)
            {

                // Reads every slot, so MakeSavesIfNotPresent must have run first; an empty file
                // fails to deserialize and throws.
                GameState loadedState = LoadGameState(i);
                savedFileNames.Add(loadedState.mapName + " - " + loadedState.expertiseLevel);
            }


            return savedFileNames;
        }

        // saves the game state
        public void SaveGameState(int saveSlot)
        {

            // check to see if it can see the storage device
            if (IsStorageDeviceReady())
            {

                gameState = new GameState();
                gameState.mapName = levelManager.CurrentLevel.mapName;
                gameState.expertiseLevel = levelManager.CurrentLevel.difficultySetting.ToString();
                gameState.firstSave = false;

                // the name of the file in the save slot we were given
                string saveFile = fileNames[saveSlot] + ".xml";

                // open the storage device and create a container.
                StorageContainer container = Game1.StorageDevice.OpenContainer("Incursion");
                // combining the path with the given filename
                saveFile = Path.Combine(container.Path, saveFile);

                // open up the file
                FileStream writeFile = null;

                try
                {
                    // create the file in the specified space
                    writeFile = File.Open(saveFile, FileMode.Create);

                    // create a writer
                    XmlSerializer s = new XmlSerializer(typeof(GameState));

                    // serialize the game state into the file
                    s.Serialize(writeFile, gameState);
                }
                finally
                {

                    if (writeFile != null)
                        writeFile.Close();
                    container.Dispose();
                }
            }
            else
            {
                // if not, get the storage device and see if it exists.  If not, show the storage device dialogue

                GetStorageDevice();
            }
        }


        public GameState LoadGameState(int loadSlot)
        {
            // create an empty game state
            GameState loadedState = new GameState();

            // check to see that it can see the storage device
            if (IsStorageDeviceReady())
            {

                // the name of the file we are looking to open
                string loadFile = fileNames[loadSlot] + ".xml";

                // open the storage device and create a container
                StorageContainer container = Game1.StorageDevice.OpenContainer("Incursion");
                // combining the path with the given filename
                loadFile = Path.Combine(container.Path, loadFile);

                // open up the load file streams
                FileStream fileStream = null;

                try
                {
                    // open the file with the given path; a missing one is left for
                    // MakeSavesIfNotPresent to create
                    fileStream = File.Open(loadFile, FileMode.Open);

                    // create a serializer for the game state
                    XmlSerializer s = new XmlSerializer(typeof(GameState));

                    // deserialize the saved game state
                    loadedState = (GameState)s.Deserialize(fileStream);

                }
                catch (Exception e)
                {
                    // if it fails, log it and pass the exception on
                    Console.WriteLine("Error reading text File");
                    throw e;

                }
                finally
                {
                    // close all the files
                    if (fileStream != null)
                        fileStream.Close();
                    container.Dispose();
                }

            }
            else
            {
                // if not, get the storage device and see if it exists.  If not, show the storage device dialogue
                GetStorageDevice();
            }

            // When the device is not connected this is a fresh GameState, which the caller cannot
            // tell apart from a real load.
            return loadedState;
        }


    }
}
