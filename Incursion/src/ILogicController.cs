using Microsoft.Xna.Framework;

/// <summary>
/// This aggregation of functions will control the logic of the game and make the call for
/// the enemies and players as to what they want and what they can do, likewise it will also provide
/// protection so that the players and guards are unable to do a variety of actions. The most
/// important action could be safety related and could prevent the players from moving.
/// </summary>
namespace Incursion
{
    public interface ILogicController
    {
      /// <summary>
      /// Status service for games to be played.
      /// </summary>
      void Activate();
      void Deactivate();
      void Pause();
      void UnPause();
      /// <summary>
      /// World coordinates are map pixels and grid coordinates are tile indices. The viewport
      /// variants also take the camera offset into account.
      /// </summary>
      Point ConvertWorldToGrid(float x, float y);
      Point ConvertWorldToGrid(Vector2 worldCoords);
      Vector2 ConvertViewportToWorld(Vector2 viewportCoords);
      Point ConvertViewportToGrid(Vector2 viewportCoords);
      Point ConvertViewportToGrid(float worldX, float worldY);
      Vector2 ConvertGridToWorld(Point location);
      Vector2 ConvertGridToWorld(int gridX, int gridY);
      Rectangle ConvertWorldToViewportRectangle(Vector2 worldPosition, int width, int height);
      Vector2 ConvertWorldToViewport(Vector2 worldPosition);

      //Scale Calculations
      int ConvertWorldXToGridX(float worldX);
      int ConvertWorldYToGridY(float worldY);
      float ConvertGridXToWorldX(int gridX);
      float ConvertGridYToWorldY(int gridY);

       Vector2 ConvertGridToViewport(int gridX, int gridY);
    }
}
