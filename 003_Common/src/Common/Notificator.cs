/*
 * Repeating timer for XNA's update loop. While Enabled, Update adds up elapsed game time and, once
 * the total reaches alarmTime, calls the callback with the stored arguments and restarts from
 * zero. It starts disabled.
 */
using System;
using Microsoft.Xna.Framework;


namespace Common
{
    public class Notificator : IUpdateable
    {
        EventHandler wakeUpAction;
        EventArgs arguments;
        TimeSpan elapsedTime, alarmTime;
        bool enabled;

        public Notificator(TimeSpan alarmTime, EventHandler wakeUpAction, EventArgs arguments)
        {
            elapsedTime = TimeSpan.Zero;
            this.alarmTime = alarmTime;
            this.wakeUpAction += wakeUpAction;
            this.arguments = arguments;
            this.enabled = false;
        }

        public Notificator(TimeSpan alarmTime, EventHandler wakeUpAction)
            : this(alarmTime, wakeUpAction, null)
        {
        }

        #region IUpdateable Members

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            if (!enabled)
            {
                return;
            }
            // The check runs before this frame's time is added. With a 1s alarm and 0.4s frames
            // the totals go 0.4, 0.8, 1.2, so the fourth update fires, resets, and leaves 0.4. A
            // zero alarm fires on every enabled update.
            if (elapsedTime >= alarmTime && wakeUpAction != null)
            {
                wakeUpAction(this, arguments);
                elapsedTime = TimeSpan.Zero;
            }
            elapsedTime += gameTime.ElapsedGameTime;
        }

        public int UpdateOrder
        {
            get
            {
                return 0;
            }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion
    }
}
