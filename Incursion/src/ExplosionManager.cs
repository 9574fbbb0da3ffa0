/*
 * Keeps a list of Explosion objects and passes each game tick and each draw call on to every one
 * of them. The world service supplies the viewport offset given to each explosion's Draw, so
 * explosions are placed relative to the current view. Nothing in this class removes an explosion
 * from the public list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Incursion
{
    public class ExplosionManager
    {

        //resources
        GraphicsDevice device;
        ContentManager content;
        SpriteBatch myBatch;
        IWorld world;

        public ISound music;

        //game variables
        public List<Explosion> activeExplosions;

        //default constructor
        public ExplosionManager()
        {
            // Services are looked up once, at construction, so IWorld and ISound must already be
            // registered with Game1.game before an ExplosionManager is built.
            world = (IWorld)Game1.game.Services.GetService(typeof(IWorld));
            music = (ISound)Game1.game.Services.GetService(typeof(ISound));

            device = Game1.device;
            content = Game1.content;
            // The shared sprite batch is stored here and used by Draw.
            myBatch = Game1.spriteBatch;

            activeExplosions = new List<Explosion>();
        }

        // Add new explosions
        public void AddExplosion(Explosion mine)
        {

            activeExplosions.Add(mine);

        }

        //update function
        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < activeExplosions.Count; i++)
            {
                //update each explosion
                activeExplosions[i].UpdateExplosions(gameTime);
            }
        }

        //draw function
        public void Draw()
        {
            foreach (Explosion mine in activeExplosions)
            {
                // The viewport offset is read from the world on each pass, so every explosion is
                // drawn against the current view.
                mine.Draw(myBatch, world.ViewPortX, world.ViewPortY);
            }
        }

    }
}
