/*
 * Shows a full-screen info picture for one of three levels. The picture fades in over half a
 * second, then waits for Play or Back and fades out again. Update checks for input first and then
 * advances whichever fade is running. When the fade-out timer drops below zero, Transition either
 * starts the current level or returns to a new MapScreen. The fade value runs from 0 to 1 and
 * tints the background and the button glyphs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;

namespace Incursion
{
   public class MoreInfoScreen : Screen
   {
      /// <summary>
      /// Sets the size of textureNames, so levelIndex must lie in 0..2.
      /// </summary>
      protected const int NUMBER_OF_LEVELS = 3;
      protected const double FADE_IN_TIME = 0.5;
      protected const double FADE_OUT_TIME = 0.5;

      protected enum Destination
      {
         MORE_INFO,
         PLAY,
         BACK
      }

      protected enum Mode
      {
         FADING_IN,
         FADING_OUT,
         ACTIVE
      }

      protected string[] textureNames;
      protected string infoTexturesPath;
      protected Texture2D infoTexture;
      protected int levelIndex;
      protected Mode mode;
      protected Destination destination;
      protected float fade;
      protected double timer;

      /// <summary>
      /// LoadContent is called from the constructor and builds its asset path from infoTexturesPath
      /// and textureNames, so Initialize must have set those first.
      /// </summary>
      public MoreInfoScreen(int levelIndicator)
      {
         levelIndex = levelIndicator;

         LoadContent();
      }

      public override void Initialize()
      {
         infoTexturesPath = "Textures\\Info\\";
         textureNames = new string[NUMBER_OF_LEVELS];
         textureNames[0] = "mexicoMoreInfo";
         textureNames[1] = "koreaMoreInfo";
         textureNames[2] = "israelMoreInfo";

         fade = 0.0f;
         timer = 0.0;

         mode = Mode.FADING_IN;
         // Destination is always overwritten by CheckForAction before any fade-out starts, so this
         // starting value only matters if mode is set to FADING_OUT some other way.
         destination = Destination.PLAY;

         base.Initialize();
      }

      public override void LoadContent()
      {
         string textureAssetPath = infoTexturesPath + textureNames[levelIndex];
         infoTexture = Game1.content.Load<Texture2D>(textureAssetPath);

         base.LoadContent();
      }

      public override void Update( GameTime gameTime )
      {
         // Input is checked on every frame, even during the fade-in. Pressing Play at timer 0.2
         // switches to fading out from fade 0.2/0.5 = 0.4, so the screen darkens without a jump.
         CheckForAction();

         switch ( mode )
         {
         case Mode.FADING_IN:
            FadeIn( gameTime );
            break;
         case Mode.FADING_OUT:
            FadeOut( gameTime );
            break;
         default:
            break;
         }

         base.Update( gameTime );
      }

      protected void CheckForAction()
      {
         if ( PlayRequested() )
         {
            mode = Mode.FADING_OUT;
            destination = Destination.PLAY;
         }
         else if ( BackRequested() )
         {
            mode = Mode.FADING_OUT;
            destination = Destination.BACK;
         }
      }

      protected void Transition()
      {
         switch ( destination )
         {
         case Destination.PLAY:
            menuSystem.RemoveAllScreens();
            menuSystem.Deactivate();
            levelManager.PlayCurrentLevel();
            break;
         case Destination.BACK:
            menuSystem.RemoveAllScreens();
            menuSystem.AddScreen( new MapScreen() );
            break;
         default:
            break;
         }
      }

      protected bool PlayRequested()
      {
         return ( input.ControllerButtonJustPressed( StaticGlobals.controllerIndex, InputHandler.ControllerButtons.A ) ) ||
                ( input.KeyJustPressed( Keys.Space ) ) ||
                ( input.KeyJustPressed( Keys.Enter ) );
      }

      protected bool BackRequested()
      {
         return ( input.ControllerButtonJustPressed( StaticGlobals.controllerIndex, InputHandler.ControllerButtons.B ) ) ||
                ( input.KeyJustPressed( Keys.Escape ) );
      }

      protected void FadeIn(GameTime gameTime)
      {
         timer += gameTime.ElapsedGameTime.TotalSeconds;

         if ( timer > FADE_IN_TIME )
         {
            // Clamping the timer means the fade-out starts from exactly FADE_IN_TIME.
            timer = FADE_IN_TIME;
            fade = 1.0f;
            mode = Mode.ACTIVE;
         }
         else
         {
            // For example, timer 0.25 gives fade 0.25/0.5 = 0.5, which is half brightness.
            fade = (float)timer / (float)FADE_IN_TIME;
         }
      }

      protected void FadeOut( GameTime gameTime )
      {
         // This cap only matters when FADE_IN_TIME and FADE_OUT_TIME differ. Otherwise the fade-in
         // clamp already leaves the timer at 0.5.
         if ( timer > FADE_OUT_TIME )
         {
            timer = FADE_OUT_TIME;
         }

         timer -= gameTime.ElapsedGameTime.TotalSeconds;

         if ( timer < 0.0 )
         {
            // Transition fires only after the timer goes below zero. The last fade value drawn is
            // therefore the small positive one from the frame before.
            Transition();
         }
         else
         {
            fade = (float)timer / (float)FADE_OUT_TIME;
         }
      }

      public override void Draw( GameTime gameTime )
      {
         // Fade tint
         Vector3 tint = new Vector3( fade );
         // All three colour channels are set to fade, giving a grey tint from black (0) to
         // untouched (1).
         Color color = new Color( tint );

         // Begin batch
         Game1.spriteBatch.Begin();

         // Draw background texture
         Game1.spriteBatch.Draw( infoTexture, new Rectangle( 0, 0, Game1.device.Viewport.Width, Game1.device.Viewport.Height ), color );

         // Draw options
         Game1.spriteBatch.DrawString( controllerImageFont, "'", new Vector2( 50, 300 ), color );
         // The labels are drawn in fixed black rather than the fade tint, so only the background
         // and glyphs fade.
         Game1.spriteBatch.DrawString( spriteFont, "Play", new Vector2( 50, 330 ), Color.Black );

         Game1.spriteBatch.DrawString( controllerImageFont, ")", new Vector2( 150, 300 ), color  );
         Game1.spriteBatch.DrawString( spriteFont, "Back", new Vector2( 150, 330 ), Color.Black );

         // End batch
         Game1.spriteBatch.End();

         // Call ancestor Draw()
         base.Draw( gameTime );
      }
   }
}
