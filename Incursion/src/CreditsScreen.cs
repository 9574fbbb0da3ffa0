/*
 * Shows a credits screen whose background fades in while text lines scroll upward, and Back or
 * Escape fades it out and opens the game selection screen. Each Update moves one line from
 * completeCredits to activeCredits every scrollRate frames, shifts every active line up a pixel,
 * drops lines above the top, and advances the fade. activeCredits and activeCreditsPositions are
 * parallel lists. When both lists empty, the credits reload, so the roll loops until the player
 * leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary;
using GameLibrary.Input;


namespace Incursion
{
    public class CreditsScreen : Screen
    {
        #region Fields

        /// <summary>
        /// Fade lengths in seconds; fade is timer divided by these, so 0.25 s into a fade in gives
        /// 0.5.
        /// </summary>
        protected const double FADE_IN_TIME = 0.5;
        protected const double FADE_OUT_TIME = 0.5;

        protected string texturePath;
        protected Texture2D texture;
        protected Mode mode;
        /// <summary>
        /// Brightness from 0 to 1, applied in Draw to the background and the back glyph only.
        /// </summary>
        protected float fade;
        protected double timer;
        /// <summary>
        /// Counts Update calls, so scrolling speed follows the frame rate rather than elapsed time.
        /// </summary>
        int frameCount;

        protected List<string> completeCredits = new List<string>();
        protected List<string> activeCredits = new List<string>();
        /// <summary>
        /// Parallel to activeCredits: entry i is the position of line i there.
        /// </summary>
        protected List<Vector2> activeCreditsPositions = new List<Vector2>();

        SpriteFont creditFont;

        /// <summary>
        /// Frames between new lines; at one pixel per frame, consecutive lines end up 60 pixels
        /// apart.
        /// </summary>
        int scrollRate = 60;

        #endregion

        #region Constructors

        public CreditsScreen()
            : base()
        {
            // LoadContent must follow Initialize, which sets texturePath.
            Initialize();
            LoadContent();
            LoadCompleteCredits();
        }

        #endregion

        #region Virtual Methods

        public override void Initialize()
        {
            texturePath = @"Textures\Credits\credit";

            fade = 0.0f;
            timer = 0.0;
            mode = Mode.FADING_IN;

            base.Initialize();
        }

        public override void LoadContent()
        {
            texture = Game1.content.Load<Texture2D>(texturePath);
            creditFont = Game1.content.Load<SpriteFont>("Fonts/quoteFont");

            base.LoadContent();
        }

        private void LoadCompleteCredits()
        {
            completeCredits.Add("A. Daniel Marsh: Executive Producer");
            completeCredits.Add("Tom Brandt: Producer / Designer / Game Programmer");
            completeCredits.Add("Paul Ender: Game Programmer");
            completeCredits.Add("Laura Pike: Game Programmer / 2d Artist");
            completeCredits.Add("Eric Vance: Environment / Character Artist");
            completeCredits.Add("Nina Holt: 2d Artist");
            completeCredits.Add("Sam Ortiz: Research / Musical Assistant");
            completeCredits.Add("Owen Fisk: Level Track Musician");
            completeCredits.Add("Julia Stone: Lead Researcher");
            completeCredits.Add("Menu Music by:");
            completeCredits.Add("Drums: Peter Brandt");
            completeCredits.Add("Bass: Leo Grant");
            completeCredits.Add("Guitar: Dean Moss");
            completeCredits.Add("Recording Technician: Karl Weber");
            completeCredits.Add(" ");
            completeCredits.Add("Original Prototype by:");
            completeCredits.Add("Thomas Brandt");
            completeCredits.Add("Ravi Sen");
            completeCredits.Add("Mark Doyle");

            // Update only feeds lines while activeCredits is non-empty, so this blank line starts
            // the roll; it passes the top after about 400 frames, when real lines are already
            // showing.
            activeCredits.Add("");
            activeCreditsPositions.Add(new Vector2(400, 400));
        }


        public override void Update(GameTime gameTime)
        {
            // Both lists empty means the last line has scrolled off; reloading restarts the roll
            // with a fresh seed.
            if (activeCredits.Count == 0 && completeCredits.Count == 0)
            {
                LoadCompleteCredits();
            }

            frameCount++;
            // 30000 is a multiple of scrollRate, so wrapping to 0 keeps feeds exactly 60 frames
            // apart.
            if (frameCount == 30000)
                frameCount = 0;

            // At most one line per scrollRate frames, only while fewer than 12 show and lines
            // remain; each enters at y 600, a quarter of the way across.
            if (frameCount % (scrollRate) == 0 && activeCredits.Count < 12 && activeCredits.Count > 0 && completeCredits.Count > 0)
            {
                activeCredits.Add(completeCredits[0]);
                activeCreditsPositions.Add(new Vector2(Game1.device.Viewport.Width / 4, 600));
                completeCredits.RemoveAt(0);
            } 

            // Backwards, so a line removed by CheckPosition does not make the loop skip the next.
            for (int i = activeCredits.Count - 1; i >= 0; i--)
            {
                activeCreditsPositions[i] = new Vector2(activeCreditsPositions[i].X, activeCreditsPositions[i].Y - 1); 
                CheckPosition(i);
            }
           

            CheckForAction();

            if (mode == Mode.FADING_IN)
                FadeIn(gameTime);
            else if (mode == Mode.FADING_OUT)
                FadeOut(gameTime);

            base.Update(gameTime);
        }

        private void CheckPosition(int i)
        {
            // A line entering at y 600 is dropped after 601 frames.
            if (activeCreditsPositions[i].Y < 0)
            {
                activeCreditsPositions.Remove(activeCreditsPositions[i]);
                activeCredits.RemoveAt(i);
            }
        }

        protected virtual void CheckForAction()
        {
            // Back does not leave at once; it starts the fade out, which calls Transition when
            // finished.
            if (BackRequested())
                mode = Mode.FADING_OUT;
        }

        protected bool BackRequested()
        {
            return input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.B)
                || input.KeyJustPressed(Keys.Escape);
        }

        protected void FadeIn(GameTime gameTime)
        {
            timer += gameTime.ElapsedGameTime.TotalSeconds;

            // Clamping leaves timer at exactly FADE_IN_TIME, so a later fade out starts from full
            // brightness.
            if (timer > FADE_IN_TIME)
            {
                timer = FADE_IN_TIME;
                fade = 1.0f;
                mode = Mode.ACTIVE;
            }
            else
                fade = (float)(timer / FADE_IN_TIME);
        }

        protected void FadeOut(GameTime gameTime)
        {
            // If Back came mid fade in, the fade out starts from the current level: timer 0.2 s
            // gives fade 0.4.
            if (timer > FADE_OUT_TIME)
                timer = FADE_OUT_TIME;

            timer -= gameTime.ElapsedGameTime.TotalSeconds;
            if (timer < 0)
                Transition();
            else
                fade = (float)(timer / FADE_OUT_TIME);
        }

        protected virtual void Transition()
        {
            // Clears the whole screen stack, not just this screen, before adding game selection.
            menuSystem.RemoveAllScreens();
            menuSystem.AddScreen(new GameSelectionScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            // Equal red, green and blue give a grey tint that darkens the texture toward black.
            Color color = new Color(new Vector3(fade));

            Game1.spriteBatch.Begin();

            Game1.spriteBatch.Draw(texture, new Rectangle(0, 0, Game1.device.Viewport.Width, Game1.device.Viewport.Height), color);

            Game1.spriteBatch.DrawString(controllerImageFont, ")", new Vector2(450, 600), color);
            Game1.spriteBatch.DrawString(spriteFont, "Back", new Vector2(465, 630), Color.Black);

            for (int i = 0; i < activeCredits.Count; i++)
            {
                // Credits stay yellow at full brightness regardless of fade.
                Game1.spriteBatch.DrawString(creditFont, activeCredits[i], activeCreditsPositions[i], Color.Yellow);
            }


            Game1.spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Mode enum [protected]

        /// <summary>
        /// FADING_IN until the fade completes, ACTIVE until Back, then FADING_OUT until Transition.
        /// </summary>
        protected enum Mode
        {
            FADING_IN,
            FADING_OUT,
            ACTIVE
        }

        #endregion
    }
}
