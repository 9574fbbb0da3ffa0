/*
 * This file lets you set static global constants that can 
 * be accessed using the keyword from any script in your application. 
 */
using System;

using Microsoft.Xna.Framework.Audio;

using GameLibrary.Input;

namespace Incursion {
    /// <summary>
    /// Static structures that will be accessible globally
    /// </summary>
    public static class StaticGlobals {
        public static class CompletedLevels {
            public static string expertiseLevel;
            public static int moneyLeft;
            public static int totalWins;
            public static int totalLosses;
            /// <summary>
            /// Starting score before any level is played.
            /// </summary>
            public static int totalScore = 1000;
        }

        public static class SoundSettings {
            public static bool musicOn = true;
            public static bool fxOn = true;
        }

        public static class CampaignSettings {

            public static Enums.LevelName campaignOrder;
        }
        //each level saves current song so play can be interrupted to and resumed
        public static class CurrentSong
        {
            /// <summary>
            /// Holds the playing song's cue so another screen can stop or resume it.
            /// </summary>
            public static Cue currentSong;
        }

        public static class EasySettings {
            public static int numberOfGuards;
            public static int money;
            public static int wins;
            public static int losses;
        }

        public static class ExpertiseLevel {
            public static Enums.DifficultySetting expertiseLevel;
        }

        public static class GameType {
            public static Enums.GameType type;
        }

        public static class HardSettings {
            public static int numberOfGuards;
            public static int money;
            public static int wins;
            public static int losses;
        }

        public static class MediumSettings {
            public static int numberOfGuards;
            public static int money;
            public static int wins;
            public static int losses;
        }

        public static class MenuSettings {
            public static Enums.MenuState menuState;
        }

        /// <summary>
        /// Flags shared by all screens; nothing here keeps them in step with each other.
        /// </summary>
        public static bool GameIsActive;

        /// <summary>
        /// Indicates if the app is in trial mode, so we don't need to call Guide.IsTrialMode everywhere
        /// </summary>
        public static bool GameIsTrialMode;

        /// <summary>
        /// Indicates if the start button has been pressed
        /// </summary>
        public static bool startButtonPressed;

        /// <summary>
        /// The current index for the input controller being used.
        /// </summary>
        public static Int32 controllerIndex;
    }
}
