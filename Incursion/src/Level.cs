/*
 * Carries one level's settings as public fields with no logic: its map id and difficulty, map
 * name, the file names of its level, transition and object maps, and the info text and texture
 * names shown on victory and on losing.
 */
namespace Incursion
{
    /// <summary>
    /// Plain data of one level, filled by FileManager from LevelsInfo.xml.
    /// </summary>
    public class Level
    {
        public string mapInfo;
        public Enums.DifficultySetting difficultySetting;
        public int mapID;
        public string mapName;
        public string mapTexture;
        public string mapTextureName;
        public int characterTextureOffset;
        public int guardTextureOffset;
        public string victoryTextureName;
        public string victoryInfo;
        public string mapFileNameLevel;
        public string mapFileNameTransition;
        public string mapFileNameObject;
        public string losingInfo;
        public string losingTextureName;
        public string flagTexture;
    }
}
