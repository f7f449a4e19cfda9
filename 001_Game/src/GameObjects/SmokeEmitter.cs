/*
 * Sends one smoke piece from a fixed position to SmokeController whenever its Notificator fires.
 * The Notificator is built with a 200 ms TimeSpan and advances only through Update. Enabled copies
 * its value onto the Notificator.
 */
using System;
using Common;
using Game.GameObjects.Characters;
using Microsoft.Xna.Framework;

namespace Game.GameObjects {
    public class SmokeEmitter : IUpdateable {
        private Vector3 position;
        private Notificator timeToReleaseSmoke;
        /// <summary>
        /// Starts on; the constructor copies this value to the Notificator, which the field
        /// initializer alone cannot reach.
        /// </summary>
        private bool enabled = true;

        public SmokeEmitter(Vector3 position) {
            this.position = position;
            timeToReleaseSmoke = new Notificator(new TimeSpan(0, 0, 0, 0, 200), ReleaseSmokePiece);
            timeToReleaseSmoke.Enabled = enabled;
        }

        public bool Enabled {
            get { return enabled; }
            set {
                timeToReleaseSmoke.Enabled = value;
                enabled = value;
            }
        }

        private void ReleaseSmokePiece(object sender, EventArgs eventArgs) {
            SmokeController.Instance.SendSmokePiece(position);
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime) {
            timeToReleaseSmoke.Update(gameTime);
        }
        public int UpdateOrder {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;
    }
}
