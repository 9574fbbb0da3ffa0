/*
 * Holds a texture loaded from a content path and a screen position, and draws that texture as a
 * small square near the position. One constructor ties the icon to a refugee, and the other looks
 * up the world service from the game it is given.
 */
#region Using Statements
using System;
//Xna Libraries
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
    public class Icon
    {
        GraphicsDevice device;
        ContentManager content;

        public Texture2D picture;
        public Vector2 position;
        Refugee owner;
        IWorld world;

        public Icon(GraphicsDevice theDevice, ContentManager theLoader, Vector2 startPosition, Refugee person, String pathName)
        {
            device = Game1.device;
            content = Game1.content;

            position = startPosition;
            owner = person;
            picture = content.Load<Texture2D>(pathName);            
        }

        public Icon(GraphicsDevice theDevice, ContentManager theLoader, Vector2 startPosition, String pathName, Game thisGame)
        {
            device = Game1.device;
            content = Game1.content;

            position = startPosition;
            picture = content.Load<Texture2D>(pathName);
            world = (IWorld)thisGame.Services.GetService(typeof(IWorld));            
        }

        public void Draw(GameTime gameTime, SpriteBatch myBatch)
        {
            // The 25x25 destination square is shifted 10 pixels right and 20 up from position. An
            // icon at (100, 200) therefore covers (110, 180) to (135, 205).
            myBatch.Draw(picture, new Rectangle((int)position.X + 10, (int)position.Y - 20, 25, 25), Color.White);
        }
    }
}
