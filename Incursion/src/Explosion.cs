#region Using Directives
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;


#endregion

namespace Incursion
{
    /// <summary>
    /// This is a manager for everything related to the explosion when a refugee steps on a mine.
    /// </summary>
    public class Explosion
    {
        #region Member Variables

        //these are objects used for drawng the explosion
        GraphicsDevice device;
        /// <summary>
        /// One explosion animation; it removes itself from the shared list when the animation ends.
        /// </summary>
        ContentManager content;
        Texture2D grenadeTexture;
        List<Explosion> landmines;
        ISound music;

        int frameCount;

        //Timer for the animation
        double mExplosionElapsed;
        bool explodingSoundisPlaying;

        int texturePositionX;
        int texturePositionY;

        ILogicController logicController;

        Vector2 position;
        #endregion
        #region Properties
        /// <summary>
        /// This method returns the texture rectangle of the current frame of the explosion.
        /// </summary>
        public Rectangle SourceRectangle
        {
            // Frames are 80x80 and start 90 pixels apart across one row of the sheet.
            get { return new Rectangle(texturePositionX, texturePositionY, 80, 80); }
        }

        public Rectangle DestinationRectangle
        {
            get { return new Rectangle(0,0, 80, 80); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// This constructor loads the explosion class.
        /// </summary>
        /// <param name="theDevice">The device the explosion will be drawn to.</param>
        /// <param name="aLoader">Content manager used to load the textures for the explosions</param>
        /// <param name="x">x posion in world coordinates </param>
        /// <param name="y">y position in world coordinates</param>
        public Explosion(GraphicsDevice theDevice, ContentManager aLoader, float x, float y, List<Explosion> explosion, ExplosionManager explosionManager)
        {
            device = theDevice;
            content = aLoader;
            // Keeps the caller's list so that the last frame can remove this explosion from it.
            landmines = explosion;
            music = explosionManager.music;

            
            Load();
            logicController = (ILogicController)Game1.game.Services.GetService(typeof(ILogicController));
            position = new Vector2(x, y);
        }

        #endregion

        #region Instance Methods
        /// <summary>
        /// This loads the texture used to draw the explosion animation.
        /// </summary>
        private void Load()
        {
            grenadeTexture = content.Load<Texture2D>(@"Textures\grenade3");
        }

        /// <summary>
        /// This updates the explosion by cycling through the frames of the explosion image.
        /// </summary>
        public void UpdateExplosions(GameTime gameTime)
        {
            mExplosionElapsed += gameTime.ElapsedGameTime.TotalMilliseconds;
           
            // On the first update the time is reset, so a long first frame delta cannot skip the
            // opening frames.
            if (frameCount == 0)
            {
                mExplosionElapsed = 0;
                frameCount++;
            }
            
                //cycle through frames on the explosion image and destory mine after that
            if (mExplosionElapsed < 100)
            {
                // The sound is played once per explosion; the flag stops it repeating on every
                // update in the first 100 ms.
                if (StaticGlobals.SoundSettings.fxOn && !explodingSoundisPlaying)
                {
                        music.Play("kaboom");
                        explodingSoundisPlaying = true;
                }
                texturePositionX = 0;
            }

            else if (mExplosionElapsed < 200)
            {
                texturePositionX = 90;
            }
            else if (mExplosionElapsed < 300)
            {
                texturePositionX = 180;
            }
            else if (mExplosionElapsed < 400)
            {
                texturePositionX = 270;
            }
            else if (mExplosionElapsed < 500)
            {
                texturePositionX = 360;
            }
            else if (mExplosionElapsed < 600)
            {
                texturePositionX = 450;
            }
            else if (mExplosionElapsed < 700)
            {
                texturePositionX = 540;
            }
            else if (mExplosionElapsed < 800)
            {
                texturePositionX = 630;
            }

            else
            {
                explodingSoundisPlaying = false;
                // Removing the explosion from the list while it is being enumerated would throw,
                // so the caller must loop over a copy or by index.
                landmines.Remove(this);
                mExplosionElapsed = 0;

            }
                                                
        }

        public void Draw(SpriteBatch myBatch, int viewportX, int viewportY)
        {
            myBatch.Begin();
           // The stored position is in grid cells and is converted to the viewport here, so the
           // viewport arguments are not used.
           myBatch.Draw(grenadeTexture, logicController.ConvertGridToViewport((int)position.X, (int)position.Y), SourceRectangle, Color.White);
            myBatch.End();
        }

        #endregion

    }
}
