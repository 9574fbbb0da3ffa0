/*
 * Declares the refugee-manager contract: the active and selected refugee lists, adding refugees
 * and flagging them for removal, queries by map position, lifecycle calls (Activate, Deactivate,
 * Pause, UnPause, Reset) and refugee texture setup.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary;

namespace Incursion
{
    public interface IRefugeeManager
    {

        List<Refugee> ActiveRefugees { get; set; }
        void AddRefugee(Refugee newest);
        List<Refugee> SelectedRefugees { get; set; }
        bool CanAMineSweeperSeeThisMine(int x, int y);
        Refugee GetRefugeeAtPosition(Point location, bool checkUnderground);
        /// <summary>
        /// The result is nullable, so callers must handle a null Point3D.
        /// </summary>
        Point3D? GetSelectedRefugeeParentSqaure(Point3D targetSqaure);
        void Activate();
        void Deactivate();
        void Pause();
        void UnPause();
        void Reset();
        void SetRefugeeTexture();
        int RefugeeTextureY { get; }
        void FlagRefugeeForRemoval(Refugee refugee);
    }
}
