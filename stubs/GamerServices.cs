// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices, which MonoGame 3.8.3 lacks.
// There is no Guide overlay, Marketplace or storage picker here: the game is an unpaid trial,
// nothing can be bought, and the one storage device is chosen at once.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        /// <summary>
        /// True: the game runs as an unpaid trial. Only a test's own call sets it false.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// No Guide overlay is ever shown here.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            IAsyncResult result = new SelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        /// <summary>
        /// Nothing can be bought: this returns and the trial stays on.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        private class SelectorResult : IAsyncResult
        {
            public SelectorResult(object state) { AsyncState = state; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
