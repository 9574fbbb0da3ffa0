using System.Collections.Generic;
namespace Incursion
{
    /// <summary>
    /// This is one of the servies for the game that acts as a global component for independent package
    /// communication. Specifically, the money management service will allow the display of a variety of
    /// score related items as well as the betting on the game.
    /// </summary>
    interface IMoneyManager
    {
        /// <summary>
        /// Messages wait in the queue until they move into ActiveMessages to be shown.
        /// </summary>
        Queue<Text> Messages {get;set;}
        List<Text> ActiveMessages {get;set;}

        void Activate();
        void Deactivate();
        void Pause();
        void UnPause();
        void Reset();
    }
}
