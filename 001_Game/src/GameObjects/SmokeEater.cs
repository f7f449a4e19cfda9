/*
 * Asks SmokeController to vacuum one smoke piece at Position whenever its Notificator fires. By
 * default the Notificator is built with a 400 ms TimeSpan. Enabled copies its value onto the
 * Notificator, which advances only through Update.
 */
using System;
using Common;
using Microsoft.Xna.Framework;
namespace Game.GameObjects {
    public class SmokeEater : IUpdateable {
        private Notificator timeToEatSomeSmoke;
        public Vector3 Position { get; set; }
        private bool enabled;

        /// <summary>
        /// Reads the global smoke count, not anything near Position.
        /// </summary>
        public bool IsAirPolluted {
            get { return SmokeController.Instance.ActiveSmokePieces > 0; }
        }

        public SmokeEater(Vector3 position, TimeSpan inhalationTimeSpan)
            : this(position) {
            // Replaces the 400 ms Notificator that the chained constructor built.
            timeToEatSomeSmoke = new Notificator(inhalationTimeSpan, EatSmoke);
        }

        public SmokeEater(Vector3 position) {
            this.Position = position;
            timeToEatSomeSmoke = new Notificator(new TimeSpan(0, 0, 0, 0, 400), EatSmoke);
        }

        private void EatSmoke(object sender, EventArgs eventArgs) {
            SmokeController.Instance.VacuumSmokePiece(Position);
        }

        public bool Enabled {
            get { return enabled;}
            set {
                enabled = value;
                timeToEatSomeSmoke.Enabled = value;
            }
        }

        public event EventHandler<EventArgs> EnabledChanged;


        public void Update(GameTime gameTime) {
            timeToEatSomeSmoke.Update(gameTime);
        }

        public int UpdateOrder {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;
    }
}
