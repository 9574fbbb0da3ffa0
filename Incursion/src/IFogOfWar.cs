namespace Incursion
{
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   
    /// <summary>
    /// This governs the seen flag which is used to control the fog of war to the player.
    /// It acts as the arbiter of knowledge for player characters. It is also the place in which the fog
    /// level is set.
    /// 
    /// The clear sight distances for each refugee are set in the individual refugee classes. This can be changed to 
    /// a smaller scale if the weather conditions are worse than normal. The fog of war influences the 
    /// percieved danges by the AI and will govern how guards can create paths to the intruding refugess.
    /// Fog of war is a core part of stealth gameplay and Incursion will be no different. A few clear squares to see
    /// the enemies and catch them off gaurd will go a long way in building a sense of depth.
    /// </summary>
    public interface IFogOfWar
   {
      /// <summary>
      /// The query uses grid coordinates and not world pixels.
      /// </summary>
      bool isClear(int x, int y);

      void Activate();
      
      void Deactivate();

      void Pause();

      void UnPause();

      void Reset();

      bool ShowFog { get; set; }

      /// <summary>
      /// The weather is kept per grid cell, so fog can differ across one map.
      /// </summary>
      Enums.Weather[,] FogMap { get; set; }

      int Sign { get; set; }

      /// <summary>
      /// Calculates if the bounding rectangle is within the bounding rectangle.
      /// </summary>
      /// <param name="person"></param>
      /// <param name="targetSquare"></param>
      bool IsSqaureInFogRange(Person person, Point targetSquare);
      
   }
}
