/*
 * Plays the intro music and shows a three-line quote with its author, drifting slowly right as it
 * fades in, holds and fades out. After that the screen replaces itself with the title screen.
 * Update moves position, brightness and scale by rates multiplied by the elapsed milliseconds, and
 * Draw renders every line with that same brightness and scale. A skip request stops the stored
 * intro cue and jumps to the game selection screen, and Escape exits the game.
 */
#region Using Directives


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameLibrary.Input;

#endregion

namespace Incursion {
    /// <summary>
    /// Screen showing quote at the game start
    /// </summary>
    public class QuoteScreen : Screen {
        #region Class constants

        private const int TOTAL_QUOTE_TIME = 12000;
        private const int QUOTE_FADE_IN_TIME = 1000;
        private const int QUOTE_ON_SCREEN_TIME = 3000;
        private const int QUOTE_FADE_OUT_TIME = 1000;

        #endregion

        #region Member Variables

        IWorld world;

        Vector2 quotePosition;
        Vector2 quoteDelta;

        Vector2 quoteScale;
        float quoteScaleRate;

        float quoteFade;
        float quoteFadeRate;

        float lineYOffset;
        float lineXOffset;
        float authorXOffset;

        string quote;
        string quote2;
        string quote3;
        string author;

        ISound music;

        #endregion

        public QuoteScreen() {}

        public override void Initialize()
        {
            world = (IWorld)Game1.game.Services.GetService(typeof(IWorld));
            music = (ISound)Game1.game.Services.GetService(typeof(ISound));

            quote = "The aspiring immigrant ... is not content to progress alone.";
            quote2 = "Solitary success is imperfect sucess in his eyes.";
            quote3 = "He must take his family with him as he rises.";
            author = "- Mary Antin";

            quotePosition = new Vector2(100, 100);
            // A drift of 0.005 pixels per millisecond, about 5 pixels per second to the right.
            quoteDelta = new Vector2(0.005f, 0);
            quoteFade = 0;
            // Brightness rises 0.0005 per millisecond, reaching 1 after 2 s and 3 after 6 s.
            quoteFadeRate = 0.0005f;
            quoteScale = Vector2.One;
            quoteScaleRate = 0.0f;
            // Each following line sits 30 pixels lower and 15 pixels further right than the one
            // above it.
            lineYOffset = 30;
            lineXOffset = 15;
            authorXOffset = 300;

            base.Initialize();
        }

        public override void LoadContent()
        {
            // The cue is kept in the shared global so the skip path in Update can stop it.
            StaticGlobals.CurrentSong.currentSong = music.Play("intro-theme");

            spriteFont = content.Load<SpriteFont>("Fonts/quoteFont");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (WasSkipAheadRequested()) {
                music.Stop(StaticGlobals.CurrentSong.currentSong);
                menuSystem.RemoveAllScreens();
                menuSystem.AddScreen(new GameSelectionScreen());
            }

            if (input.KeyJustPressed(Keys.Escape)) {
                Game1.game.Exit();
            }

            // Control the intro quote
            quotePosition += quoteDelta * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            quoteFade += quoteFadeRate * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            quoteScale.X += quoteScaleRate * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            quoteScale.Y += quoteScaleRate * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Brightness above 1 still draws as full white, so the climb from 1 to 3 works as the
            // hold. Past 3 the rate turns to -0.001 per millisecond and stays negative.
            if (quoteFade > 3) {
                quoteFadeRate = -1f / QUOTE_FADE_OUT_TIME;
            }

            // The fall from 3 to below -0.1 takes about 3.1 s, with the visible fade in the second
            // from 1 down to 0. That makes about 9.1 s in all.
            if (quoteFade < -0.1f) {
                LoadNextScreen();
            }

            base.Update(gameTime);
        }

        private void LoadNextScreen()
        {
            menuSystem.RemoveScreen(this);
            menuSystem.AddScreen(new TitleScreen());
        }

        public override void Draw(GameTime gameTime)
        {
                // All four strings use the same position, brightness and scale values, so they
                // move and fade as one block.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                spriteBatch.DrawString(spriteFont, quote, quotePosition, new Color(new Vector3(quoteFade, quoteFade, quoteFade)), 0, Vector2.Zero, quoteScale, SpriteEffects.None, 0);
            
                Vector2 tempPosition = new Vector2(quotePosition.X + lineXOffset, quotePosition.Y + lineYOffset);
                spriteBatch.DrawString(spriteFont, quote2, tempPosition, new Color(new Vector3(quoteFade, quoteFade, quoteFade)), 0, Vector2.Zero, quoteScale, SpriteEffects.None, 0);

                tempPosition.Y += lineYOffset;
                tempPosition.X += lineXOffset;
               spriteBatch.DrawString(spriteFont, quote3, tempPosition, new Color(new Vector3(quoteFade, quoteFade, quoteFade)), 0, Vector2.Zero, quoteScale, SpriteEffects.None, 0);

               // The author line sits 300 pixels right of the third line and three line gaps below
               // it.
               Vector2 authorPosition = new Vector2(tempPosition.X + authorXOffset, tempPosition.Y + lineYOffset*3);
               spriteBatch.DrawString(spriteFont, author, authorPosition, new Color(new Vector3(quoteFade, quoteFade, quoteFade)), 0, Vector2.Zero, quoteScale, SpriteEffects.None, 0);


                spriteBatch.End();

            // Run normal draw stuff
            base.Draw(gameTime);
        }
    }
}
