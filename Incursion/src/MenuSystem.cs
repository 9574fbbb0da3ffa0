#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameLibrary.Input;
#endregion

namespace Incursion
{
    /// <summary>
    /// This is a menu system
    /// </summary>
    public class MenuSystem : Microsoft.Xna.Framework.DrawableGameComponent, IMenuSystem
    {

        //Game level variables
        IInputHandler input;
        ILevelManager levelManager;
        FileManager fileManager;

        //Screen pointers
        List<Screen> screens;
        /// <summary>
        /// Adds and removals are staged in these lists and applied after the update loop, so
        /// screens can add or remove screens while the list is being iterated.
        /// </summary>
        List<Screen> screensToRemove;
        List<Screen> screensToAdd;

        bool launched;

        SpriteBatch spriteBatch;
        ContentManager content;
        /// <summary>
        /// This constructor initializes all of the fields
        /// </summary>
        public MenuSystem(Game game, bool enabled)
            : base(game)
        {

            //Register the MenuSystem as a game component and service
            base.Game.Components.Add(this);
            base.Game.Services.AddService(typeof(IMenuSystem), this);
            this.Enabled = enabled;
        }

        /// <summary>
        /// This method will initialize the menu system
        /// </summary>
        public override void Initialize()
        {

            spriteBatch = Game1.spriteBatch;
            content = Game1.content;

            //Grab references to the game level services
            input = (IInputHandler)Game.Services.GetService(typeof(IInputHandler));
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));
            fileManager = (FileManager)Game.Services.GetService(typeof(FileManager));

            //Initialize fields
            screens = new List<Screen>();
            screensToRemove = new List<Screen>();
            screensToAdd = new List<Screen>();

            base.Initialize();
        }

        /// <summary>
        /// This method will load the content for the menus
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// This method will update the Game
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The first screen is added on the first Update rather than in Initialize, so all
            // services exist before any screen is built.
            if (!launched)
            {
                Launch();
            }


            //Update active screens
            foreach (Screen screen in screens)
            {
                if (screen.Active)
                {
                    screen.Update(gameTime);
                }
            }

            // Removals are applied before additions, so a screen that replaces itself in one frame
            // leaves the old instance gone and the new one present.
            if (screensToRemove.Count > 0)
            {
                for (var i = 0; i < screensToRemove.Count; i++)
                {
                    screens.Remove(screensToRemove[i]);
                }
                screensToRemove.Clear();
            }

            if (screensToAdd.Count > 0)
            {
                // Screens added this frame are not updated until the next frame.
                for (var i = 0; i < screensToAdd.Count; i++)
                {
                    screens.Add(screensToAdd[i]);
                }
                screensToAdd.Clear();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This method will draw the Screens through the spriteBatch
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            if (base.Enabled)
            {
                foreach (Screen screen in screens)
                {
                    if (screen.Visible)
                    {
                        screen.Draw(gameTime);
                    }
                }
                base.Draw(gameTime);
            }
        }

        public void Launch()
        {
            launched = true;
            // Queued like any other addition, so the quote screen first updates on the following
            // frame.
            AddScreen(new QuoteScreen());
        }

        public void Activate()
        {
            this.Enabled = true;
        }

        public void ReturnToMenu()
        {
            AddScreen(new GameSelectionScreen());
        }

        public void Deactivate()
        {
            this.Enabled = false;
        }

        private void DisableGamePlaying()
        {
            if (levelManager != null)
            {
                levelManager.Deactivate();
            }
        }

        //Functions for interface
        public void AddScreen(Screen newScreen)
        {
            screensToAdd.Add(newScreen);
        }

        public void RemoveScreen(Screen screenToRemove)
        {
            this.screensToRemove.Add(screenToRemove);
        }

        public void RemoveAllScreens()
        {
            // Only queues the current screens. Screens added in the same frame are still put in
            // and are not removed.
            foreach (Screen screen in screens)
            {
                screensToRemove.Add(screen);
            }
        }
    }
}
