/*
 * Plays a staged intro, one stage per frame chain, where each stage runs only once the one before
 * is done. The first logo fades up and back down, then the second logo does the same, then the
 * title shrinks to full size and rises to the top. After that the map fades in and a short timer
 * runs. When the timer ends, or a skip is requested, the screen stops the current song, removes
 * itself and queues the game selection screen. The fields set in Initialize drive this sequence.
 */
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Incursion
{
    public class TitleScreen : Screen
    {
        float titleScreenTimer;

        Texture2D meltavelLogo;
        Texture2D melmevikLogo;
        Texture2D title;
        float titleScale;
        float scaleRate;
        float meltavelLogoAlpha, melmevikLogoAlpha;
        float meltavelLogoFadeRate, melmevikLogoFadeRate;
        float titleHeight, titleHeightAtTop;
        bool titleAtTop;
        float titleRiseRate;
        float menuFade;
        float menuFadeRate;
        bool menuFadedIn;

        Texture2D baseWorld;
        Texture2D usMexicoBase;
        Vector2 menuMapScale, menuMapOrigin;
        float titleMapGap;

        public TitleScreen()
        {
            // Initialize must run first, because LoadContent uses titleMapGap. Without it that gap
            // would still be 0 when the map origin is computed.
            Initialize();
            LoadContent();
        }

        /// <summary>
        /// Initializes the TitleScreen
        /// </summary>
        public override void Initialize()
        {
            titleHeight = Game1.device.Viewport.Height / 2;
            titleMapGap = 10;
            titleAtTop = false;
            scaleRate = 0.01f;
            titleScale = 5.0f;
            meltavelLogoAlpha = 0;
            melmevikLogoAlpha = 0;
            // Fade rates are per frame, not per second. A logo goes from 0 past 1.2 in about 121
            // frames, then takes about as many again to drop below 0.
            meltavelLogoFadeRate = 0.01f;
            melmevikLogoFadeRate = 0.01f;
            // Pixels per second: unlike the fades and the shrink, the rise is scaled by elapsed
            // time.
            titleRiseRate = 100;
            menuFadedIn = false;
            menuFade = 0;
            menuFadeRate = 0.01f;
            // Seconds to hold the finished menu image. It counts down only after menuFade reaches
            // 1.
            titleScreenTimer = 0.5f;
            base.Initialize();
        }

        /// <summary>
        /// This method will load the content for the TitleScreen
        /// </summary>
        public override void LoadContent()
        {
            // Load the background layer
            meltavelLogo = content.Load<Texture2D>(@"Textures/Menu/UNCClogo");
            melmevikLogo = content.Load<Texture2D>(@"Textures/Menu/MELMEVIK");

            title = content.Load<Texture2D>(@"Textures/Menu/DorriTec2");

            baseWorld = content.Load<Texture2D>(@"Textures/Menu/map");
            usMexicoBase = content.Load<Texture2D>(@"Textures/Menu/us-mexico-base");

            // Scales the map so its width fills the title-safe share of the viewport. Y copies X
            // to keep the aspect ratio.
            menuMapScale.X = (Game1.device.Viewport.Width * Game1.TITLE_SAFE_AREA) / baseWorld.Width;
            menuMapScale.Y = menuMapScale.X;

            // The title's resting centre sits half its height below the unsafe top margin. With a
            // 720-pixel viewport, a safe area of 0.9 and a 100-pixel title, this gives 50 + 72 =
            // 122.
            titleHeightAtTop = ((title.Height / 2) + ((1 - Game1.TITLE_SAFE_AREA) * Game1.device.Viewport.Height));
            // The X origin is half of the horizontal margin left outside the safe area, which
            // centres the scaled map. The Y origin is just under the risen title plus the gap.
            menuMapOrigin.X = (Game1.device.Viewport.Width * (1 - Game1.TITLE_SAFE_AREA)) / 2;
            menuMapOrigin.Y = titleHeightAtTop + (title.Height / 2) + titleMapGap;

            base.LoadContent();
        }

        /// <summary>
        /// This method will update the Screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The screen swap goes through the menu system's pending lists, so it takes effect
            // only after the menu system finishes its current pass. Update still runs to the end
            // this frame.
            if (WasSkipAheadRequested())
            {
                LoadNextMenuScreen();
            }

            // A logo stage is active while its alpha is non-negative. The sign flip at 1.2 turns
            // the fade around, and the stage ends once the alpha drops below 0.
            if (meltavelLogoAlpha >= 0)
            {
                meltavelLogoAlpha += meltavelLogoFadeRate;
                if (meltavelLogoAlpha > 1.2f)
                {
                    meltavelLogoFadeRate *= -1;
                }
            }
            else if (melmevikLogoAlpha >= 0)
            {
                melmevikLogoAlpha += melmevikLogoFadeRate;
                if (melmevikLogoAlpha > 1.2f)
                {
                    melmevikLogoFadeRate *= -1;
                }
            }
            else if (titleScale > 1.0f)
            {
                // A 0.01 step from scale 5 needs about 400 frames. The next branch snaps the scale
                // to exactly 1 to absorb float drift.
                titleScale -= scaleRate;
            }
            else if (!titleAtTop)
            {
                titleScale = 1.0f;
                titleHeight -= titleRiseRate * (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Clamps to the resting height and marks the title as risen. Starting from half of
                // a 720-pixel viewport (360), it takes about 2.4 s at 100 px/s to reach 122.
                if (titleHeight < titleHeightAtTop)
                {
                    titleHeight = titleHeightAtTop;
                    titleAtTop = true;
                }
            }
            else if (!menuFadedIn)
            {
                menuFade += menuFadeRate;
                if (menuFade > 1.0f)
                {
                    menuFade = 1.0f;
                    menuFadedIn = true;
                }
            }
            else
            {
                titleScreenTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (titleScreenTimer < 0)
            {
                LoadNextMenuScreen();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This method will draw the Screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // A grey tint from menuFade, black at 0 and full colour at 1. It is applied only to
            // the map.
            Color color = new Color(new Vector3(menuFade, menuFade, menuFade));

            int height = Game1.device.Viewport.Height;
            int width = Game1.device.Viewport.Width;
            int olHeight = 200;

            Vector2 position = new Vector2(width / 2, height / 2);

            int top = height - olHeight;

            // Chooses which stage to draw with the same alpha tests as Update, so drawing follows
            // the sequence. Logos are drawn centred on the screen.
            if (meltavelLogoAlpha >= 0)
            {
                //Draw MELTAVEL Logo
                spriteBatch.Draw(meltavelLogo, position, null,
                    new Color(new Vector3(meltavelLogoAlpha, meltavelLogoAlpha, meltavelLogoAlpha)), 0.0f,
                    new Vector2(meltavelLogo.Width / 2, meltavelLogo.Height / 2), 0.75f, SpriteEffects.None, 0.0f);
            }
            else if (melmevikLogoAlpha >= 0)
            {
                //Draw MELMEVIK/MELTAVEL Logo
                spriteBatch.Draw(melmevikLogo, position, null,
                    new Color(new Vector3(melmevikLogoAlpha, melmevikLogoAlpha, melmevikLogoAlpha)), 0.0f,
                    new Vector2(melmevikLogo.Width / 2, melmevikLogo.Height / 2), 1f, SpriteEffects.None, 0.0f);
            }
            else
            {
                // The map is drawn full screen only once the title has risen. It is drawn before
                // the title, so the title stays on top.
                if (titleAtTop)
                {
                    spriteBatch.Draw(baseWorld, new Rectangle(0, 0,
                        Game1.game.GraphicsDevice.Viewport.Width,
                        Game1.game.GraphicsDevice.Viewport.Height), color);
                }

                //Draw Title
                spriteBatch.Draw(title, new Vector2(width / 2, titleHeight), null, Color.White,
                    0.0f, new Vector2(title.Width / 2, title.Height / 2), titleScale, SpriteEffects.None, 0.0f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Sound.Stop with a name reaches only the cue most recently played under that name.
        /// </summary>
        private void LoadNextMenuScreen()
        {
            //Remove this screen from the manager and add the next one
            sound.Stop(StaticGlobals.CurrentSong.currentSong);
            menuSystem.RemoveScreen(this);
            menuSystem.AddScreen(new GameSelectionScreen());
        }
    }
}
