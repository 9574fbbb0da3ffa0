namespace Incursion
{
   using Microsoft.Xna.Framework;

   /// <summary>
   /// Provides public access to the cursor. The normal XNA mouse cursor is avaliable
   /// and there is support for an xbox controller which is provided through
   /// the input handler package that is supported.
   /// </summary>
   public interface ICursor
   {
      Vector2 Position { get; }
      int Width {get;}
      int Height {get;}
      /// <summary>
      /// These can be set, so the controller can move the cursor directly.
      /// </summary>
      float X { get; set; }
      float Y { get; set; }
      /// <summary>
      /// Make the service visible and collidable
      /// </summary>
      void Activate();

      /// <summary>
      /// Makes the service invisible and removed from the collision logic
      /// </summary>
      void Deactivate();

      /// <summary>
      /// Pause keeps the cursor visible and frozen, while Deactivate hides it.
      /// </summary>
      void Pause();
      void UnPause();
   }
}
