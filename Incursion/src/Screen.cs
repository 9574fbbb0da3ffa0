/*
 * Base class for menu screens. The constructor pulls shared services from the game's service
 * container, then calls the virtual Initialize and LoadContent, so subclass overrides run before
 * the subclass constructor body. It supplies menu drawing, a map-and-title background and
 * save-slot boxes, all laid out from menuPosition and menuLineGap. Input helpers turn key presses,
 * gamepad buttons and thumbstick movement into single-step menu navigation. Subclasses call Update
 * each frame so the thumbstick edge flags stay current. In trial mode a fixed set of item labels
 * is greyed out and skipped during navigation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Input;
using System.Diagnostics;

namespace Incursion
{
    public class Screen
    {
        protected SpriteBatch spriteBatch;
        protected ContentManager content;

        // Services
        protected IInputHandler input;
        /// <summary>
        /// Used by subclasses to replace or clear the stack of active screens.
        /// </summary>
        protected IMenuSystem menuSystem;
        protected ILevelManager levelManager;
        protected ICursor cursor;
        protected IFileManager fileManager;

        // State control
        protected bool active;
        protected bool visible;

        // Common menu properties
        protected Vector2 menuPosition;
        /// <summary>
        /// Vertical spacing between text items in DrawMenu; item i is drawn at menuPosition.Y +
        /// menuLineGap * i.
        /// </summary>
        protected float menuLineGap;
        /// <summary>
        /// Index into menuItems; navigation wraps it within 0..Count-1 and, in trial mode, keeps it
        /// off locked labels.
        /// </summary>
        protected int selectedMenuItem;
        protected List<string> menuItems;
        /// <summary>
        /// Images drawn by DrawFileBoxes; the base class never fills this, so a subclass must
        /// assign it before calling that method.
        /// </summary>
        protected List<Texture2D> graphicItems;

        /// <summary>
        /// Thumbstick state from the previous and current frame; a step fires only on the frame the
        /// stick first tilts, not while it is held.
        /// </summary>
        protected bool upLastFrame, upThisFrame;
        protected bool downLastFrame, downThisFrame;

        // Menu visuals
        protected SpriteFont spriteFont;
        protected SpriteFont controllerImageFont;
        private Texture2D textBox;
        private Texture2D baseWorld;
        private Texture2D usMexicoBase;
        protected Texture2D saveBlockTexture;
        
        /// <summary>
        /// Map scale and origin are derived in LoadContent from the viewport and the title-safe
        /// fraction.
        /// </summary>
        private Vector2 menuMapScale;
        private Vector2 menuMapOrigin;

        // Title
        private Texture2D title;
        /// <summary>
        /// Vertical centre of the title when it sits at the top margin; the title is drawn around
        /// its centre, so half its height is added.
        /// </summary>
        private float titleHeightAtTop;
        private float titleMapGap;
        private float titleScale;
        private float titleHeight;

        // Pause delay
        protected int delay = 500;
        protected Stopwatch stopwatch = new Stopwatch();

        protected ISound sound;

        #region Accessors

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        #endregion

        /// <summary>
        /// Services are resolved before Initialize and LoadContent run, so overrides of those
        /// methods can already use input, sound and the menu system.
        /// </summary>
        public Screen()
        {
            content = Game1.content;
            spriteBatch = Game1.spriteBatch;
            input = (IInputHandler)Game1.game.Services.GetService(typeof(IInputHandler));
            menuSystem = (IMenuSystem)Game1.game.Services.GetService(typeof(IMenuSystem));
            levelManager = (ILevelManager)Game1.game.Services.GetService(typeof(ILevelManager));
            fileManager = (IFileManager)Game1.game.Services.GetService(typeof(IFileManager));
            cursor = (ICursor)Game1.game.Services.GetService(typeof(ICursor));
            sound = (ISound)Game1.game.Services.GetService(typeof(ISound));

            Initialize();
            LoadContent();
        }

        /// <summary>
        /// Overrides must call this to keep the screen active and visible.
        /// </summary>
        public virtual void Initialize()
        {
            active = true;
            visible = true;

            titleScale = 1.0f;
            titleMapGap = 10;
        }

        public virtual void LoadContent()
        {
            // Load in our menu textures, including the main background graphic
            textBox = content.Load<Texture2D>("Textures/Menu/textBox");
            spriteFont = content.Load<SpriteFont>("Fonts/MenuFont");
            controllerImageFont = content.Load<SpriteFont>("Fonts/xboxControllerSpriteFont");

            title = content.Load<Texture2D>("Textures/Menu/RobTitle2");
            baseWorld = content.Load<Texture2D>("Textures/Menu/map");
            usMexicoBase = content.Load<Texture2D>("Textures/Menu/us-mexico-base");
            saveBlockTexture = content.Load<Texture2D>("Textures/Menu/saveBlock");

            // Initialize our dimensions and scales
            menuMapScale.X = (Game1.device.Viewport.Width * Game1.TITLE_SAFE_AREA) / baseWorld.Width;
            menuMapScale.Y = menuMapScale.X;

            // With a viewport 720 high and a safe fraction of 0.9, the top margin is 72, so the
            // title's centre sits 72 plus half its height down.
            titleHeightAtTop = title.Height / 2 + ((1 - Game1.TITLE_SAFE_AREA) * Game1.device.Viewport.Height);
            titleHeight = titleHeightAtTop;

            // Half the unused horizontal margin, which centres the scaled map; the vertical origin
            // starts titleMapGap below the title's bottom edge.
            menuMapOrigin.X = (Game1.device.Viewport.Width * (1 - Game1.TITLE_SAFE_AREA)) / 2;
            menuMapOrigin.Y = titleHeightAtTop + title.Height / 2 + titleMapGap; 
        }

        public virtual void Update(GameTime gameTime)
        {
            // Must run every frame for thumbstick navigation to detect fresh tilts.
            UpdateSelectionInputs(); 
        }

        /// <summary>
        /// Copies this frame's flags to last frame first; if the pad is disconnected, the flags
        /// stay unchanged, so both frames match and no step fires.
        /// </summary>
        private void UpdateSelectionInputs()
        { 
            upLastFrame = upThisFrame;
            downLastFrame = downThisFrame;

            if(input.GamePadStates[StaticGlobals.controllerIndex].IsConnected)
            {
                GamePadThumbSticks thumbSticks = input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks;

                // Any deflection below zero counts as down and any above zero as up, with no dead
                // zone applied here.
                if (thumbSticks.Left.Y < 0)
                {
                    upThisFrame = false;
                    downThisFrame = true;
                }
                else if (input.GamePadStates[StaticGlobals.controllerIndex].ThumbSticks.Left.Y > 0)
                {
                    upThisFrame = true;
                    downThisFrame = false;
                }
                else // idle
                {
                    upThisFrame = false;
                    downThisFrame = false;
                }
			}
		}

        public virtual void Draw(GameTime gameTime)
        {
        }
        
        protected void DrawMenu()
        {
            spriteBatch.Begin();

            for(int menuIndex = 0; menuIndex < menuItems.Count; menuIndex++)
            {
                // Selected item is red and others white; in trial mode a locked label is grey even
                // when selected.
                Color menuItemColor = ((menuIndex == selectedMenuItem) ? Color.Red : Color.White);

                if (StaticGlobals.GameIsTrialMode)
                {
                    if (menuItems[menuIndex] == "New Campaign" || menuItems[menuIndex] == "Load Campaign" || menuItems[menuIndex] == "Hard" || menuItems[menuIndex] == "North Korea" || menuItems[menuIndex] == "Mauritania")
                    {
                        menuItemColor = Color.Gray;
                    }
                }

                spriteBatch.DrawString(spriteFont, menuItems[menuIndex], 
                    new Vector2(menuPosition.X, menuPosition.Y + (menuLineGap * menuIndex)),
                    menuItemColor);
            }

            spriteBatch.End();
        }

        protected void DrawMapBackground()
        {
            spriteBatch.Begin();
            // The map is stretched to the full viewport, ignoring its aspect ratio, as a backdrop.
            spriteBatch.Draw(baseWorld, new Rectangle(0, 0, Game1.game.GraphicsDevice.Viewport.Width, Game1.game.GraphicsDevice.Viewport.Height), Color.White);

            // The origin is set at the title's centre, so the given position places the title
            // centred horizontally at titleHeight.
            spriteBatch.Draw(title, new Vector2(Game1.device.Viewport.Width / 2, titleHeight),
                            null, Color.White, 0f, new Vector2(title.Width / 2, title.Height / 2),
                            titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        protected void DrawFileBoxes()
        {
            // Draws the background itself, so callers should not draw it again first.
            DrawMapBackground();
            spriteBatch.Begin();

            // Draw our images
            for (int index = 0; index < graphicItems.Count; index++)
            {
                Color menuItemColor = ((index == selectedMenuItem) ? Color.Red : Color.White);

                // Boxes are stacked with a 5-pixel gap below each save-block height; the selected
                // box is tinted red.
                spriteBatch.Draw(graphicItems[index], new Vector2(menuPosition.X, menuPosition.Y + ((saveBlockTexture.Height + 5) * index)),
                        menuItemColor);
            }

            // Draw our strings
            for (int index = 0; index < menuItems.Count; index++)
            {
                // Colours are inverted relative to the boxes: selected text is white on the red
                // box and others are black.
                Color menuItemColor = ((index == selectedMenuItem) ? Color.White : Color.Black);

                // Each label is centred horizontally on the block width and stepped 60 pixels per
                // row, offset down by half its text height.
                spriteBatch.DrawString(spriteFont, menuItems[index],
                    new Vector2(menuPosition.X + (saveBlockTexture.Width / 2) - (spriteFont.MeasureString(menuItems[index]).X / 2),
                                menuPosition.Y + (spriteFont.MeasureString(menuItems[index]).Y / 2) + (60 * index)),
                    menuItemColor);
            }
            spriteBatch.End();
        }

        protected void ProcessMenuNavigation()
        {
            // Up is tested first, so if up and down arrive in the same frame only the move up
            // happens.
            if (WasPreviousMenuItemSelected())
            {
                if (StaticGlobals.SoundSettings.fxOn)
                {
                    sound.Play("beep-02");
                }
                SelectPreviousMenuItem();
            }
            else if (WasNextMenuItemSelected())
            {
                if (StaticGlobals.SoundSettings.fxOn)
                {
                    sound.Play("beep-02");
                }
                SelectNextMenuItem();
            }
        }

        /// <summary>
        /// Wraps from the first item to the last; in trial mode it keeps stepping past locked
        /// labels, so at least one item must be unlocked for this to end.
        /// </summary>
        protected void SelectPreviousMenuItem()
        {
            if(selectedMenuItem == 0)
            {
                selectedMenuItem = menuItems.Count - 1; // loop around as needed
            }
            else
            {
                selectedMenuItem--;
            }

            // Bypass menu item if we're in trial mode
            if (StaticGlobals.GameIsTrialMode)
            {
                // Going up from "Load Campaign" in the trial main menu hits "New Campaign", then
                // steps again to "Single Play", which ends the loop.
                while (menuItems[selectedMenuItem] == "New Campaign" || menuItems[selectedMenuItem] == "Load Campaign" || menuItems[selectedMenuItem] == "Hard" || menuItems[selectedMenuItem] == "North Korea" || menuItems[selectedMenuItem] == "Mauritania")
                {
                    SelectPreviousMenuItem();
                }
            }
        }

        protected void SelectNextMenuItem()
        {
            // Wraps from the last item to 0; in trial mode on the difficulty list, moving down
            // from "Medium" skips "Hard" and lands on "Easy".
            if(selectedMenuItem == menuItems.Count -1)
            {
                selectedMenuItem = 0;
            }
            else
            {
                selectedMenuItem++;
            }

            // Bypass menu item if we're in trial mode
            if (StaticGlobals.GameIsTrialMode)
            {
                while (menuItems[selectedMenuItem] == "New Campaign" || menuItems[selectedMenuItem] == "Load Campaign" || menuItems[selectedMenuItem] == "Hard" || menuItems[selectedMenuItem] == "North Korea" || menuItems[selectedMenuItem] == "Mauritania")
                {
                    SelectNextMenuItem();
                }
            }
        }

        protected bool WasMenuItemSelected()
        {
            // Only the active controller's A button counts, unlike WasSkipAheadRequested, which
            // listens to every slot.
            if (input.KeyJustPressed(Keys.Enter) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.A))
            {
                if (StaticGlobals.SoundSettings.fxOn)
                {
                    sound.Play("beep-03");
                }
                return true;
            }

            return false;
        }

        protected bool WasNextMenuItemSelected()
        {
            // Down arrow, D-pad down, or the thumbstick newly tilting down counts as one step.
            return ((input.KeyJustPressed(Keys.Down) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.Down)) ||
                (!downLastFrame && downThisFrame));
        }

        protected bool WasPreviousMenuItemSelected()
        {
            return ((input.KeyJustPressed(Keys.Up) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.Up)) ||
                (!upLastFrame && upThisFrame));
        }

        protected bool WasBackSelected()
        {
            // Escape, Back or B all count, and each plays the back sound when effects are on.
            if (input.KeyJustPressed(Keys.Escape) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.Back) || input.ControllerButtonJustPressed(StaticGlobals.controllerIndex, InputHandler.ControllerButtons.B))
            {
                if (StaticGlobals.SoundSettings.fxOn)
                {
                    sound.Play("beep-06");
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts Enter or A/Start from any of the four gamepad slots and plays no sound.
        /// </summary>
        protected bool WasSkipAheadRequested()
        {
            if(input.KeyJustPressed(Keys.Enter))
            {
                return true;
            }

            for(int index = 0; index < 4; index++)
            {
                if (input.ControllerButtonJustPressed(index, InputHandler.ControllerButtons.A) || input.ControllerButtonJustPressed(index, InputHandler.ControllerButtons.Start))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
