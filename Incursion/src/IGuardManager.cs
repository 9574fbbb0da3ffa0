namespace Incursion
{
   using System.Collections.Generic;
   using Microsoft.Xna.Framework.Graphics;
   
    /// <summary>
    /// This governs the actions of the guards. It provides response controls for guards,
    /// configures their maximum power based upon selectable difficulty settings. Based upon
    /// a multitude of vectors and stimulus as well as path finding and obstacle avoidance this
    /// component is the centralized location for most guard logic.
    /// 
    /// The design of Incursion intends for guards to be at their static location and reply to stimuli
    /// before they would set off on a figurative manhunt for the intruding refugees. Thusly static behavior
    /// and response guards will be the design model with selectable difficulty settings having longer
    /// periods of active guard behavior as well as more activity.
    /// 
    /// Interaction with games is enabled through fully enumerated constants for guards, their behaviors and
    /// response timelines. The only action governed by this service that doenst require enumeration is the guard
    /// specification which allows the player to select a specific goal in which to wait on crossing and tasking 
    /// a specific guard.
    /// 
    /// </summary>
    public interface IGuardManager
    {
      void AddGuard(int x, int y);
      void Activate();
      void Deactivate();
      void Pause();
      void UnPause();
      void Reset();
      void LoadGuards();
      /// <summary>
      /// Guards build their paths from these maps as they stand when the guards are loaded.
      /// </summary>
      List<Guard> ActiveGuards { get; set; }
      SpriteFont DebugFont { get; }
      int[,] CollisionMap { get; }
      int[,] Map { get; set; }
      int[,] ObjectMap { get; set; }
      /// <summary>
      /// LoadGuards sets this count, so Reset can bring the roster back to its starting size.
      /// </summary>
      int initialGuardCount { get; set; }
      int GuardTextureY { get; }
    }
}
