/*
 * Draws an orange HUD label with its number 20 pixels below it, using a font loaded once at
 * construction. The public number can be changed between frames, and each Draw shows its current
 * value. A "Money:" label draws a "$" at the number's position and shifts the digits 25 pixels to
 * the right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Incursion
{
    public class Text
    {
        GraphicsDevice device;
        ContentManager content;

        SpriteFont font;

        string message;
        /// <summary>
        /// Current value shown under the label; callers update it directly.
        /// </summary>
        public int number;

        public Vector2 textPosition;
        Vector2 numberPosition;

        public Text(GraphicsDevice theDevice, ContentManager theLoader, string toDisplay, Vector2 placement, int value)
        {
            device = theDevice;
            content = theLoader;
            
            message = toDisplay;
            textPosition = placement;
            // The number line sits 20 pixels below the label's position.
            numberPosition = new Vector2(textPosition.X, textPosition.Y + 20);
            number = value;
            Load();
        }

        private void Load()
        {
            font = content.Load<SpriteFont>("Fonts/HudFont");
        }

        /// <summary>
        /// Must be called between Begin and End on the given batch, since it only issues DrawString
        /// calls.
        /// </summary>
        public void Draw(SpriteBatch myBatch)
        {
            if (message == "Money:")
            {
                myBatch.DrawString(font, message, textPosition, Color.Orange);
                // Digits shift right by 25 so the "$" drawn at the original number position
                // precedes them.
                myBatch.DrawString(font, number.ToString(), new Vector2(numberPosition.X + 25, numberPosition.Y), Color.Orange);
                myBatch.DrawString(font, "$", new Vector2(numberPosition.X, numberPosition.Y), Color.Orange);
            }
            else if(message == "Crossed:")
            {
                myBatch.DrawString(font, message, textPosition, Color.Orange);
                myBatch.DrawString(font, number.ToString(), new Vector2(numberPosition.X, numberPosition.Y), Color.Orange);
            }
            else
            {
                myBatch.DrawString(font, message, textPosition, Color.Orange);
                myBatch.DrawString(font, number.ToString(), new Vector2(numberPosition.X, numberPosition.Y), Color.Orange);
            }
        }
    }
}
