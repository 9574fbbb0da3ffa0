/*
 * Declares the world contract: int grids named Map, AgentMap, CollisionMap, MapObjects,
 * SightingMap, HouseMap, PickUpMap and MapTransition, a tile-based viewport and camera, debug and
 * stepping flags, lifecycle calls, tunnel editing, and per-square get and set accessors. Most
 * grids are reachable both as array properties and through accessors. The tunnel and underground
 * agent layers appear only through accessors.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;

namespace Incursion
{
    public interface IWorld
    {
        /// <summary>
        /// Arrays are reference types, so callers can still change single cells of the get-only
        /// grids, CollisionMap and MapTransition. Only replacing the whole array is blocked.
        /// </summary>
        int[,] AgentMap { get; set; }
        int[,] CollisionMap { get; }
        int[,] Map { get; set; }
        int[,] MapObjects { get; set; }
        int[,] SightingMap { get; set; }
        int[,] HouseMap { get; set; }
        int[,] PickUpMap { get; set; }
        int[,] MapTransition { get; }
        /// <summary>
        /// The viewport origin can be set from outside, while its width and height are read-only.
        /// </summary>
        int ViewPortX { get; set; }
        int ViewPortY { get; set; }
        int ViewPortWidth { get; }
        int ViewPortHeight { get; }
        int TileWidth { get; }
        int TileHeight { get; }
        int MapWidth { get; }
        int MapHeight { get; }
        int TileSetXCount { get; }
        int TileSetYCount { get; }
        Texture2D TileSet { get; }
        List<Icon> Icons { get; set; }
        bool Debug { get; set; }
        bool SuperDebug { get; set; }
        bool Stepping { get; set; }
        int MoveCount { get; set; }
        int NumMovesX { get; set; }
        int NumMovesY { get; set; }
        Vector2 DrawPosition { get; set; }
        int ScrollDistance { get; set; }

        void LoadInMaps();
        void Activate();
        void Deactivate();
        void Pause();
        void UnPause();
        void CenterCamera(Vector2 centerPos);
        void TransitionCamera(Vector2 movement);
        void AddTunnelEntrance(Point targetSqaure);
        void RemoveTunnelEntrance(Point targetSqaure);
        void ConstructTunnel(Point targetSqaure);
        /// <summary>
        /// Unlike ConstructTunnel, removal also takes a source direction.
        /// </summary>
        void DestructTunnel(Point targetSquare, Enums.Direction sourceDirection);
        bool SquareIsLegal(Point targetSquare);
        /// <summary>
        /// Each setter has a Point overload and an x, y overload and takes an enum value. The
        /// matching getters return a plain int, so comparing a result with an enum needs a cast.
        /// </summary>
        void SetAgentMapSquare(Point targetSquare, Enums.Items item);
        void SetAgentMapSquare(int x, int y, Enums.Items item);
        void SetCollisionMapSquare(Point targetSquare, Enums.Items item);
        void SetCollisionMapSquare(int x, int y, Enums.Items item);
        void SetMapSquare(Point targetSqaure, Enums.Items item);
        void SetMapSquare(int x, int y, Enums.Items item);
        void SetObjectMapSquare(Point targetSquare, Enums.Items item);
        void SetObjectMapSquare(int x, int y, Enums.Items item);
        /// <summary>
        /// Tunnel squares take Enums.TunnelParts rather than Enums.Items.
        /// </summary>
        void SetTunnelMapSquare(Point targetSquare, Enums.TunnelParts tunnelPart);
        void SetTunnelMapSquare(int x, int y, Enums.TunnelParts tunnelPart);
        void SetUndergroundAgentMapSquare(Point targetSquare, Enums.Items item);
        void SetUndergroundAgentMapSquare(int x, int y, Enums.Items item);
        int GetCollisionMapSquare(Point targetSquare);
        int GetCollisionMapSquare(int x, int y);
        int GetAgentMapSquare(Point targetSquare);
        int GetAgentMapSquare(int x, int y);
        int GetMapSquare(int x, int y);
        int GetMapSquare(Point currentGridSquare);
        int GetObjectMapSquare(int x, int y);
        int GetObjectMapSquare(Point targetSquare);
        int GetTunnelMapSquare(Point targetSquare);
        int GetTunnelMapSquare(int x, int y);
        int GetUndergroundAgentMapSquare(Point targetSquare);
        int GetUndergroundAgentMapSquare(int x, int y);
        /// <summary>
        /// PickUpMap and SightingMap have only Point getters here, so writing to them goes through
        /// their array properties.
        /// </summary>
        int GetPickUpMapSquare(Point targetSquare);
        int GetSightingMapSqaure(Point targetSquare);
    }
}
