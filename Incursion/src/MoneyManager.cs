using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Incursion
{
    /// <summary>
    /// Scrolls queued money amounts down the screen one at a time and adds each to the score once
    /// it passes the bottom.
    /// </summary>
    public class MoneyManager : DrawableGameComponent, IMoneyManager 
    {
        GraphicsDevice device;
        ContentManager content;
        IRefugeeManager refMan;
        IHUD hud;

        SpriteFont font;

        int frameCount = 0;

        //need a spritebatch and font.
        SpriteBatch myBatch;
        Queue<Text> messages;
        List<Text> activeMessages;

        //how fast money gets counted.
        int moneySpeed = 2;

        bool paused;
    

        //accessors
        public Queue<Text> Messages
        {
            get { return messages; }
            set { messages = value; }
        }

        public List<Text> ActiveMessages
        {
            get { return activeMessages; }
            set { activeMessages = value; }
        }

        //default constructor
        public MoneyManager(bool status) : base(Game1.game)
        {
            // Registers itself as a component and service on construction, so only one instance
            // should be created.
            Game1.game.Components.Add(this);
            Game1.game.Services.AddService(typeof(IMoneyManager), this);
            Enabled = status;
        }

        //loading function
        private void Load()
        {
            //load fonts
            font = content.Load<SpriteFont>("Fonts/MoneyFont");

            messages = new Queue<Text>();
            activeMessages = new List<Text>();
        }

        //initialize function
        public override void Initialize()
        {
            //grab graphics
            device = Game1.device;
            content = Game1.content;
            myBatch = Game1.spriteBatch;

            //grab other managers
            refMan = (IRefugeeManager)Game1.game.Services.GetService(typeof(IRefugeeManager));
            hud = (IHUD)Game1.game.Services.GetService(typeof(IHUD));

            //call ancestor initialize version
            base.Initialize();
        }

        //load content manager
        protected override void LoadContent()
        {
            //local content
            Load();

            //call ancestor LoadContent version
            base.LoadContent();
        }

        //update function
        public override void Update(GameTime gameTime)
        {
            if (!paused)
            {
                frameCount++;

                //reset frame count for a weaker system.
                if (frameCount == 30001)
                {
                    frameCount = 0;
                }

                // With moneySpeed 2, text moves one pixel every second frame.
                if (frameCount % moneySpeed == 0)
                {
                    //check for which messages are due to enter active texts.
                    CheckForCollectionTransfer(frameCount);

                    //move the texts
                    for (int i = 0; i < activeMessages.Count; i++)
                    {
                        activeMessages[i].textPosition = new Vector2(activeMessages[i].textPosition.X, activeMessages[i].textPosition.Y + 1);
                        CheckPosition(i);
                    }
                }            
            }
        }

        //draw function
        public override void Draw(GameTime gameTime)
        {
            if (Enabled)
            {
                myBatch.Begin();
                foreach (Text message in activeMessages)
                {
                    //draw with the dollar sign, then the number
                    myBatch.DrawString(font, "$", new Vector2(message.textPosition.X - 15, message.textPosition.Y), Color.Green);
                    myBatch.DrawString(font, message.number.ToString(), message.textPosition, Color.Green);
                }
                myBatch.End();
            }
        }

        //check for messages to transfer.
        private void CheckForCollectionTransfer(int frameCount)
        {
            //if there's messages left, and we've paused enough, move the next message.
            if (messages.Count > 0 && ((frameCount % 40) == 0))
            {
                activeMessages.Add(messages.Dequeue());
            }
        }

        //check positions of currently active money messages
        private void CheckPosition(int i)
        {
            //if any message is enough off the screen, add it to the score.
            if (activeMessages[i].textPosition.Y > 500)
            {
                // Score is credited only when the text passes Y 500, so money still scrolling is
                // not yet counted.
                hud.Score.number += activeMessages[i].number;
                activeMessages[i].textPosition = new Vector2(activeMessages[i].textPosition.X, 100);
                Text temp = activeMessages[i];
                // Removing at i shifts the next item into i, which the caller's loop then skips
                // for this step.
                activeMessages.RemoveAt(i);

                //recycle the messages
                messages.Enqueue(temp);                
            }

        }



        #region IMoneyManager

        public void Activate()
        {
            Enabled = true;
        }

        public void Deactivate()
        {
            Enabled = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        public void Reset()
        {
            activeMessages.Clear();
            messages.Clear();
        }

        #endregion
    }
}
