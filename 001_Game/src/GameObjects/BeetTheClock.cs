/*
 * Counts a fixed game length down and ends the game with a score screen. A Notificator with a 100
 * ms interval calls back to subtract 100 ms from the remaining time. Update ticks it only while
 * this object is enabled, and the Enabled setter switches the Notificator along with it, so the
 * countdown starts only once Enabled is set to true. When the time is used up, the object disables
 * itself and shows a message box, and closing that box quits the game. The draw members do
 * nothing.
 */
namespace Game.GameObjects
{
    using System;
    using Common;

    using global::Game.Panels;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Game = global::Game.Game;

    internal class BeetTheClock : IUpdateable, ICustomDrawable
    {
        private Notificator secondStoper;
        /// <summary>
        /// This is both the Notificator's interval and the amount taken off per callback; for
        /// example, a 60 second game needs 600 callbacks.
        /// </summary>
        private TimeSpan oneTenthSecond;
        private TimeSpan timeLeft;
        private SpriteBatch spriteBatch;
        private SpriteFont font;
        private Vector2 clockPosition;
        private bool enabled;
        
        public BeetTheClock(TimeSpan gameTime)
        {
            timeLeft = gameTime;
            oneTenthSecond = new TimeSpan(0, 0, 0, 0, 100);
            secondStoper = new Notificator(oneTenthSecond, oneTenthSecondPassed, null);
            spriteBatch = new SpriteBatch(Game.Instance.GraphicsDevice);
            font = Game.Instance.Content.Load<SpriteFont>("MainFont");
            clockPosition = new Vector2(0, 30);
        }

        private void oneTenthSecondPassed(object sender, EventArgs args)
        {
            timeLeft -= oneTenthSecond;
        }

        private void DisplayStatus()
        {
            int balance = ResourceController.Instance.Cash;
            // Sustainability is divided by MAX_SUSTAINABILITY (2000); a result above 0.5 (raw above
            // 1000) ranks the player as an ecofarmer.
            float sustainability = (float)ResourceController.Instance.Sustainability / ResourceController.MAX_SUSTAINABILITY;

            // The score is the sustainability ratio times cash, rounded. For example, 5000 cash
            // with sustainability 1500 gives 0.75 × 5000 = 3750.
            int score = (int)Math.Round(sustainability * balance);

            string message = string.Format("You have beaten the clock!\n\n" +
                "Your score: {0}\n\n Your rank is ", score);

            string whichClass = null;
            Texture2D scoreCircle;
            if (sustainability > 0.5f)
            {
                scoreCircle = Game.Instance.Content.Load<Texture2D>("Icons/quality_4");
                whichClass = string.Format("ecofarmer!\n\nGood job!\n\nYou know how to take care of environment!");
            }
            else
            {
                scoreCircle = Game.Instance.Content.Load<Texture2D>("Icons/quality_0");
                whichClass = string.Format("greedy industrialist!\n\nI hope you enjoyed wasting environment\n" +
                    "pursuing for money.\n\nShame on you!");
            }

            MessageBox mb = new MessageBox(message + whichClass, scoreCircle, MessageBoxButtons.Ok);
            // Closing the box by any button quits the game without a confirmation prompt.
            mb.MessageBoxClosed += delegate(object sender, MessageBoxResults results) 
            { 
                Game.Instance.QuitGameWithoutAsking(); 
            };
            mb.Show();
            
        }

        #region IGameObject Members
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                // Keeping the Notificator in step means that pausing this object also stops its
                // ticks.
                secondStoper.Enabled = value;
            }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        #endregion

        #region IUpdateable Members

        public void Update(GameTime gameTime)
        {
            if (!enabled)
            {
                return;
            }

            secondStoper.Update(gameTime);

            if (timeLeft <= TimeSpan.Zero)
            {
                // Disabling before showing the result makes later Update calls return early, so
                // the message box is shown once.
                Enabled = false;
                DisplayStatus();
            }
        }

        /// <summary>
        /// The order is fixed at 0, and this class never raises the change events declared here.
        /// </summary>
        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        #region ICustomDrawable Members

        public void BeforeDrawEffects(GameTime time)
        {
        }

        public void AfterDrawEffects(GameTime time)
        {
        }

        public void Draw(GameTime gameTime)
        {
        }

        public int DrawOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible
        {
            // Reports itself visible even though Draw draws nothing.
            get { return true; }
        }

        public event EventHandler<EventArgs> VisibleChanged;

        #endregion
    }
}
