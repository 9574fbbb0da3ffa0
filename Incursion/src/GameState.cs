/*
 * Plain public fields for one saved game: a first-save flag, map name, expertise level and the
 * level's money, score, wins and losses.
 */
namespace Incursion
{
    //using directives
    #region USEDirectives
    using Microsoft.Xna.Framework; 
    #endregion

    //defininition of the GameState class
    public class GameState
    {
        public bool firstSave;
        public string mapName;
        public string expertiseLevel;
        public int levelMoney;
        public int levelScore;
        public int levelWins, levelLosses;
    }
}
