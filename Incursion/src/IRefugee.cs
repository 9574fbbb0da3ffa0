namespace Incursion
{
   using Microsoft.Xna.Framework;

   /// <summary>
   /// Interface file for the overall refugee and provides guidlines for its functions.
   /// </summary>
    public interface IRefugee
   {
      int CurrentGridX { get; set; }
      int CurrentGridY { get; set; }
      int CollisionOffsetX { get; set; }
      int CollisionOffsetY { get; set; }
      int MoveDistance { get; set; }
      bool Selected { get; set; }
      bool InTunnel { get; set; }
      bool IsGuard { get; }
      /// <summary>
      /// While this is true, pathfinding neither starts nor steps, because the grid position is
      /// between squares.
      /// </summary>
      bool Transitioning { get; set; }
      /// <summary>
      /// This is true while a pathfinding route is being followed. It is cleared when no route
      /// exists or the goal is reached.
      /// </summary>
      bool InDStar { get; set; }
   }
}
