using System;

namespace Incursion
{
    /// <summary>
    /// Global helper class to declare enums that are used throughout the project
    /// This helps keep everything consistent and doesnt lead to confusion
    /// </summary>
    public static class Enums
    {
        public enum DifficultySetting
        {
            /// <summary>
            /// These values count as offsets in the level index (difficulty * 3 + map), so
            /// renumbering them changes which levels load.
            /// </summary>
            Easy = 0, // Faster Walk Speed, Faster Dig Speed
            Medium = 1, // Faster Walk Speed, Slower Dig Speed
            Hard = 2, // Slower Walk Speed, Slower Dig Speed
            Count // Should alwasy be 3, for easy iteration
        };

        public enum RefugeeType
        {
            Normal = 0,
            Sprinter = 1,
            Digger = 2,
            Snipper = 3,
            MineSweeper = 4
        };

        public enum State
        {
            Standing = 0,
            Running = 1,
            Digging = 2,
            Snipping = 3,
            Defusing = 4,
            Crawling = 5,
            Invisible = 6
        };

        /// <summary>
        /// D* square states: NEW has never been on the open list, OPEN is queued and CLOSED is
        /// settled.
        /// </summary>
        public enum Tag
        {
            NEW = 0,
            OPEN = 1,
            CLOSED = 2
        };

        public enum Items
        {
            NONE = 0, // Empty square
            PERSON = 1, // Object is a person
            BRIDGE = 4, // Object is a bridge
            /// <summary>
            /// Every item above 6 except LAND_MINE blocks surface pathfinding.
            /// </summary>
            FENCE = 97, // Object is a fence (obstacle)
            BARBWIRE = 98,//Object is a coil of barb wire
            WATER = 108, // Object is a body of water
            LAND_MINE = 116, // Object is a land mine
            HOUSE = 96, // Object is a house
            ENEMY_COP = 7 // Object is a guard
        };

        public enum Weather
        {
            Fog = 0,
            Misty = 1,
            Clear = 2
        };

        public enum TunnelParts
        {
            /// <summary>
            /// NONE is the only value the pathfinder treats as blocked underground. Every other
            /// part can be walked.
            /// </summary>
            NONE = 0,
            ENTRANCE = 1,
            EAST = 10,
            NORTH = 13,
            WEST = 17,
            SOUTH = 18,
            NORTH_EAST_TURN = 23,
            HORIZONTAL_HALL = 27,
            SOUTH_EAST_TURN = 28,
            VERTICAL_HALL = 31,
            NORTH_WEST_TURN = 30,
            SOUTH_WEST_TURN = 35,
            SOUTH_TEE = 45,
            EAST_TEE = 41,
            NORTH_TEE = 40,
            WEST_TEE = 48,
            INTERSECTION = 58
        }

        public enum GameType
        {
            QuickPlay,
            Campaign
        }

        public enum MenuState
        {
            QUOTE,
            TITLE,
            GAMETYPESELECTION,
            MENU,
            STATUS
        }

        public enum Direction
        {
            NONE,
            NORTH,
            EAST,
            SOUTH,
            WEST,
            UP,
            DOWN
        }

        public enum DrawOrder
        {
            WORLD,
            REFUGEE_MANAGER,
            PATROL_MANAGER,
            FOG,
            HUD,
            MENU = HUD + 2, // HUD + 1 is the money
            CURSOR
        }

        public enum UpdateOrder
        {
            LOGIC
        }

        /// <summary>
        /// A Level's mapID: 0 Mexico, 1 Korea, 2 Israel.
        /// </summary>
        public enum MapID
        {
            KOREA = 1,
            ISRAEL = 2
        }

        /// <summary>
        /// Guard rows of the people sheet.
        /// </summary>
        public enum WorldFogTextures
        {
            MEXICO_HEIGHT = 150,
            KOREA_HEIGHT = 174,
            ISRAEL_HEIGHT = 198
        }

        /// <summary>
        /// Terrain values of the map layer.
        /// </summary>
        public enum BuildingType
        {
            RESTRICTED = 5,
            COPHOUSE = 6
        }

        /// <summary>
        /// The order must match the map order within each difficulty band in the level list.
        /// </summary>
        public enum LevelName
        {
            Mexico,
            Korea,
            Israel
        }
    }
}
