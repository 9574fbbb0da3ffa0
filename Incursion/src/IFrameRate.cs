namespace Incursion
{
   /// <summary>
   /// The Frame Rate Service has no dependency upon the game loop and simply
   /// provides access to the frames per second and the updates per second
   /// for the game.
   /// </summary>
   public interface IFrameRate
   {
      /// <summary>
      /// Checks to see if the frame rate service is active
      /// </summary>
      bool IsActive { get; }

      /// <summary>
      /// The number of frames per second that the service is updating.
      /// </summary>
      float FPS { get; }

      /// <summary>
      /// The number of updates during a given updates cycle per second.
      /// </summary>
      float UPS { get; }

      /// <summary>
      /// Activates the service so that it is started and not reset for the
      /// next measurements.
      /// </summary>
      void Activate();

      /// <summary>
      /// Deactivates the service so that the timing is no longer accepting any
      /// more raw input and is frozen at the components current state.
      /// </summary>
      void Deactivate();

      /// <summary>
      /// Provides the ability to toggle the components status from inactive
      /// to active.
      /// </summary>
      void ToggleStatus();

      /// <summary>
      /// Allows the service to be displayed in the title bar of the applicaiton
      /// </summary>
      void EnableDisplayInTitle();

      /// <summary>
      /// Prevents the service from being displayed in the title bar of the application.
      /// </summary>
      void DisableDisplayInTitle();
   }
}
