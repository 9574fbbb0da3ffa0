/*
 * Shows a full-screen purchase offer that fades in, waits for the player, then fades out into an
 * action. Update runs a three-mode cycle. FADING_IN raises timer and fade over half a second,
 * ACTIVE waits for Back or a purchase request, and FADING_OUT lowers them back to zero before
 * Transition runs. Transition opens the Marketplace and fades the screen back in, exits the game,
 * or returns to game selection, depending on the purchasing flag and the destination passed in.
 * Draw scales every color by fade, so picture and labels brighten and darken together.
 */
#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameLibrary.Input;

#endregion

namespace Incursion {
    public class PurchaseScreen : Screen {
        #region Constants

        protected const double FADE_IN_TIME = 0.5;
        protected const double FADE_OUT_TIME = 0.5;

        #endregion

        #region Member Variables

        protected string texturePath;
        protected Texture2D texture;

        protected Mode mode;
        protected Destination destination;
        protected float fade;
        protected double timer;
        protected bool purchasing;

        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        public PurchaseScreen(Destination destination) {
            // Initialize and LoadContent are called here, so the screen is ready as soon as it is
            // constructed.
            this.destination = destination;
            Initialize();
            LoadContent();
        }


        public override void Initialize() {
            texturePath = "Textures\\Purchase\\purchaseImage";

            fade = 0;
            timer = 0;
            mode = Mode.FADING_IN;
            purchasing = false;

            base.Initialize();
        }


        public override void LoadContent() {
            texture = Game1.content.Load<Texture2D>(texturePath);

            base.LoadContent();
        }


        public override void Update(GameTime gameTime) {
            // Terminate now if no longer in trial mode (just in case)
            if (!Guide.IsTrialMode) {
                destination = Destination.MAIN_MENU;
                if (mode == Mode.ACTIVE) mode = Mode.FADING_OUT;
            }

            // Check for back buttons
            CheckForAction();


            // Fade back in
            if (mode == Mode.FADING_IN) FadeIn(gameTime);

            // Fade out and terminate
            else if (mode == Mode.FADING_OUT) FadeOut(gameTime);

            // Update the rest!
            base.Update(gameTime);
        }


        protected virtual void CheckForAction() {
            // Look for back buttons to start fading out
            if (WasBackSelected()) {
                // Back is checked first. Returning here means a purchase press in the same frame
                // is ignored.
                mode = Mode.FADING_OUT;
                return;
            }

            // Look for purchase request
            if (Guide.IsTrialMode && WasPurchaseRequested()) {
                // Purchase requests count only in trial mode. The purchasing flag makes Transition
                // open the Marketplace instead of leaving.
                mode = Mode.FADING_OUT;
                purchasing = true;
            }
        }


        protected bool WasPurchaseRequested() {
            // Either the X button on the current controller or the P key counts as a request.
            return input.ControllerButtonJustPressed
                (StaticGlobals.controllerIndex, InputHandler.ControllerButtons.X) ||
            input.KeyJustPressed(Keys.P);
        }


        protected void FadeIn(GameTime gameTime) {
            timer += gameTime.ElapsedGameTime.TotalSeconds;

            // Example: at 0.3 s fade is 0.6. Past 0.5 s, timer is held at 0.5, fade at 1, and the
            // screen becomes ACTIVE.
            if (timer > FADE_IN_TIME) {
                timer = FADE_IN_TIME;
                fade = 1;
                mode = Mode.ACTIVE;
            } else fade = (float)(timer / FADE_IN_TIME);
        }


        protected void FadeOut(GameTime gameTime) {
            // Can happen when jumping from fade in -> out
            if (timer > FADE_OUT_TIME) timer = FADE_OUT_TIME;


            // Counting down from whatever the fade-in reached keeps the fade smooth. Leaving at
            // timer 0.2 starts the fade-out at 0.4 instead of jumping to full.
            timer -= gameTime.ElapsedGameTime.TotalSeconds;

            if (timer < 0) {
                Transition();
            } else fade = (float)(timer / FADE_OUT_TIME);
        }


        /// <summary>
        /// Runs once timer drops below zero. The purchasing branch is checked first, so a purchase
        /// request wins over the destination.
        /// </summary>
        protected virtual void Transition() {
            if (purchasing) {
                // Going back to fading in makes the offer reappear after the Marketplace call.
                // Clearing purchasing means the next fade-out follows the destination.
                mode = Mode.FADING_IN;
                purchasing = false;

                // Show the Marketplace and see if they actually purchased the game
                Guide.ShowMarketplace(PlayerIndex.One);
            } else if (destination == Destination.EXITING) {
                // Actually exit the game
                Game1.game.Exit();
            } else if (destination == Destination.MAIN_MENU) {
                // Go to the main menu
                menuSystem.RemoveAllScreens();
                menuSystem.AddScreen(new GameSelectionScreen());
            }
        }


        public override void Draw(GameTime gameTime) {
            // Colors
            Color fadeColor = new Color(new Vector3(fade));
            // Button labels fade from black up to full red along with the background.
            Color fadeRedColor = new Color(new Vector3(fade, 0, 0));

            // Useful variables
            Vector2 drawStart = new Vector2(300, 600);
            int midButtonWidth = 100;
            int midButtonHeight = 30;

            Game1.spriteBatch.Begin();

            // Draw background
            Game1.spriteBatch.Draw
                (texture, new Rectangle(0, 0, Game1.device.Viewport.Width,
                    Game1.device.Viewport.Height), fadeColor);

            // Draw purchase buttons
            Game1.spriteBatch.DrawString(controllerImageFont,
                ")", new Vector2(drawStart.X + midButtonWidth,
                    drawStart.Y), fadeColor);
            // The label reads Exit when the destination is EXITING and Back otherwise, each with
            // its own small horizontal offset.
            Game1.spriteBatch.DrawString(spriteFont, (destination == Destination.EXITING ?
                "Exit" : "Back"), new Vector2(drawStart.X + midButtonWidth + (destination ==
                Destination.EXITING ? 15 : 10), drawStart.Y + midButtonHeight),
                fadeRedColor);

            Game1.spriteBatch.DrawString(controllerImageFont,
                "'", new Vector2(drawStart.X + midButtonWidth
                    + midButtonWidth, drawStart.Y), fadeColor);
            Game1.spriteBatch.DrawString(spriteFont, "Purchase", new Vector2
                (drawStart.X + midButtonWidth + midButtonWidth - 5,
                drawStart.Y + midButtonHeight), fadeRedColor);

            Game1.spriteBatch.End();

            base.Draw(gameTime);
        }


        #region Destination Enum

        /// <summary>
        /// Enum which represents where the game is going when the screen terminates.
        /// </summary>
        public enum Destination {
            EXITING,
            PURCHASING,
            MAIN_MENU,
        }

        #endregion
        #region Mode Enum

        /// <summary>
        /// Enum which represents the mode of the screen.
        /// </summary>
        protected enum Mode {
            /// <summary>
            /// Initialize starts the screen in this mode.
            /// </summary>
            FADING_IN,
            FADING_OUT,
            ACTIVE,
        }

        #endregion
    }
}
