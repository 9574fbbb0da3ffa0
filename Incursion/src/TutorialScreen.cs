/*
 * Steps through a fixed sequence of full-screen tutorial images, fading each one in and out. A
 * small state machine drives it: FADING_IN raises brightness until the screen is ACTIVE, any
 * recognised input switches to FADING_OUT with a chosen destination, and when the fade-out runs
 * down, Transition moves to the next or previous image or leaves. Leaving replaces all screens
 * with either the pause menu or the game selection screen, depending on the destination passed to
 * the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Incursion
{
	public class TutorialScreen : Screen
	{
		/// <summary>
		/// PAUSE_MENU has meaning only as the constructor argument, where it chooses where Back and
		/// Exit lead.
		/// </summary>
		public enum Destination { NEXT_SCREEN = 0, BACK = 1, EXIT = 2, PAUSE_MENU = 3 } 
		protected enum Mode { FADING_IN = 0, FADING_OUT = 1, ACTIVE = 2 }
		
		private const int NUMBER_OF_TUTORIAL_SCREENS = 4;
		
		protected const double FADE_IN_TIME = 0.5;
		protected const double FADE_OUT_TIME = 0.5;
		
		private string[] imagePaths;
		private Texture2D[] images;
		
		private int currentIndex;
		
		protected Mode mode;
		private Destination destination;
		
		protected float fade;
		/// <summary>
		/// Seconds into the current fade. Fade-in counts it up and fade-out counts it back down, so
		/// an interrupted fade-in starts fading out from its current brightness.
		/// </summary>
		protected double timer;
		
		private Destination onQuit;
		
		/// <summary>
		/// Loads its own images here, so the screen is ready as soon as it is constructed.
		/// </summary>
		public TutorialScreen(Destination dest)
		{
			onQuit = dest;
		    Initialize();
		    LoadContent();
		}

		public override void Initialize()
		{
			imagePaths = new string[NUMBER_OF_TUTORIAL_SCREENS];
			images = new Texture2D[NUMBER_OF_TUTORIAL_SCREENS];
			
			mode = Mode.FADING_IN;
			destination = Destination.NEXT_SCREEN;
			currentIndex = 0;
			fade = 0f;
			timer = 0;
			
			for(int i = 0; i < NUMBER_OF_TUTORIAL_SCREENS; i++)
			{
				imagePaths[i] = "Textures\\Tutorial\\tutorialImage" + i;
			}
			
			base.Initialize();
		}

		public override void LoadContent()
		{
			for(int i = 0; i < NUMBER_OF_TUTORIAL_SCREENS; i++)
			{
				images[i] = Game1.content.Load<Texture2D>(imagePaths[i]);
			}
			
			base.LoadContent();
		}
		
		public override void Update(GameTime gameTime)
		{
			// Input is read on every update, including mid-fade, so a press during fade-in turns
			// straight into a fade-out.
			CheckForAction();
			
			if(mode == Mode.FADING_IN)
			{
				FadeIn(gameTime);
			}
			
			else if(mode == Mode.FADING_OUT)
			{
				FadeOut(gameTime);
			}
			
			base.Update(gameTime);
		}
		
		/// <summary>
		/// Checks requests in the order next, back, exit. On the last image the next request is
		/// ignored, but the back and exit checks still run.
		/// </summary>
		protected virtual void CheckForAction()
		{
			// Proceed to next tutorial screen
			if(currentIndex < NUMBER_OF_TUTORIAL_SCREENS - 1 && NextScreenRequested())
			{
				mode = Mode.FADING_OUT;
				destination = Destination.NEXT_SCREEN;
			}
			
			// Go back to previous screen, or to the menu at the beginning
			else if(BackRequested())
			{
				mode = Mode.FADING_OUT;
				destination = Destination.BACK;
			}
			
			// Exit tutorial, return to menu
			else if(ExitRequested())
			{
				mode = Mode.FADING_OUT;
				destination = Destination.EXIT;
			}
		}
		
		protected bool NextScreenRequested()
		{
			return input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, GameLibrary.Input.InputHandler.ControllerButtons.A)
				|| input.KeyJustPressed(Keys.Space) || input.KeyJustPressed(Keys.Enter);
		}
		
		protected bool BackRequested()
		{
			return input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, GameLibrary.Input.InputHandler.ControllerButtons.B)
				|| input.KeyJustPressed(Keys.Escape);
		}
		
		protected bool ExitRequested()
		{
			return input.KeyJustPressed(Keys.Y) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, GameLibrary.Input.InputHandler.ControllerButtons.Back);
		}

		/// <summary>
		/// Runs when the fade-out finishes. Next and back reset fade, move the index and fade in
		/// again. Back on the first image, or exit, clears the screen stack and opens the screen
		/// chosen by onQuit.
		/// </summary>
		protected virtual void Transition()
		{
			switch(destination)
			{
				case Destination.NEXT_SCREEN:
					fade = 0f;
					++currentIndex;
					mode = Mode.FADING_IN;
					break;
				case Destination.BACK:
					if(currentIndex == 0)
					{
						menuSystem.RemoveAllScreens();
						
						if(onQuit == Destination.PAUSE_MENU)
						{
							menuSystem.AddScreen(new PauseScreen());
						}
						
						else
						{
							menuSystem.AddScreen(new GameSelectionScreen());
						}
					}
					
					else
					{
						fade = 0f;
						--currentIndex;
						mode = Mode.FADING_IN;
					}
					break;
				case Destination.EXIT:
					menuSystem.RemoveAllScreens();
						
					if(onQuit == Destination.PAUSE_MENU)
					{
						menuSystem.AddScreen(new PauseScreen());
					}
						
					else
					{
						menuSystem.AddScreen(new GameSelectionScreen());
					}
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Raises fade linearly with elapsed seconds: at 0.25 seconds fade is 0.5, and past
		/// FADE_IN_TIME it clamps to 1 and the mode becomes ACTIVE.
		/// </summary>
		protected void FadeIn(GameTime gameTime)
		{
			timer += gameTime.ElapsedGameTime.TotalSeconds;
			
			if(timer > FADE_IN_TIME)
			{
				timer = FADE_IN_TIME;
				fade = 1.0f;
				
				mode = Mode.ACTIVE;
			}
			
			else
			{
				fade = (float) (timer / FADE_IN_TIME);
			}
		}
		
		/// <summary>
		/// Clamps the timer first, then counts it down. fade is the timer over FADE_OUT_TIME, and
		/// once the timer goes negative, Transition runs instead of updating fade.
		/// </summary>
		protected void FadeOut(GameTime gameTime)
		{
			if(timer > FADE_OUT_TIME)
			{
				timer = FADE_OUT_TIME;
			}
			
			timer -= gameTime.ElapsedGameTime.TotalSeconds;
			
			if(timer < 0.0)
			{
				Transition();
				return;
			}
			
			fade = (float) (timer / FADE_OUT_TIME);
		}
		
		public override void Draw(GameTime gameTime)
		{
			Color colour = new Color(new Vector3(fade));
			// Labels use fade only in the red channel, so they fade in as red.
			Color redColour = new Color(new Vector3(fade, 0, 0));
			
			Vector2 position = new Vector2(380, 600);
			
			int backSpacing = 100;
			int textSpacing = 30;
			
			Game1.spriteBatch.Begin();
			Game1.spriteBatch.Draw(images[currentIndex], new Rectangle(0, 0, Game1.device.Viewport.Width, Game1.device.Viewport.Height), colour);
			
			// On the last image the Next prompt is skipped and the other prompts shift left by 75,
			// so Back moves from x 480 to 405 and Exit from 580 to 505.
			if(currentIndex < NUMBER_OF_TUTORIAL_SCREENS - 1)
			{
				Game1.spriteBatch.DrawString(controllerImageFont, "'", position, colour);
				Game1.spriteBatch.DrawString(spriteFont, "Next", new Vector2(position.X + 15, position.Y + textSpacing), redColour);
			}
			
			else
			{
				// Manually adjust for lack of next screen
				position.X -= 75;
			}
			
			Game1.spriteBatch.DrawString(controllerImageFont, ")", new Vector2(position.X + backSpacing, position.Y), colour);
			Game1.spriteBatch.DrawString(spriteFont, "Back", new Vector2(position.X + backSpacing + 15, position.Y + textSpacing), redColour);
			
			Game1.spriteBatch.DrawString(controllerImageFont, "(", new Vector2(position.X + backSpacing + backSpacing, position.Y), colour);
			Game1.spriteBatch.DrawString(spriteFont, "Exit", new Vector2(position.X + backSpacing + backSpacing + 19, position.Y + textSpacing), redColour);
			Game1.spriteBatch.End();
			
			base.Draw(gameTime);
		}
	}
}
