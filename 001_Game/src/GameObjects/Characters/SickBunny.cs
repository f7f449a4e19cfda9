/*
 * Sick bunny that damages the player as well as moving. On each Update, if it is within 10 units
 * of the camera and not cooling down, it takes 2 health and shakes the camera, then blocks further
 * hits until a one-second timer re-enables them.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using NorriVio;

namespace Game.GameObjects.Characters
{
    class SickBunny : BaseAnimal
    {
        private Timer _playerAttackCoolDownTimer;
        private bool _canAttack = true;

        public SickBunny(Model model, Vector3 position)
            : base(model, position)
        {
            _hitPoints = 15.0f;
            // The four-argument TimeSpan is days, hours, minutes, seconds, so this is 1 plus a
            // random whole number of seconds; a Random of 0.5 gives 2 seconds.
            AfterfuckCooldown = new TimeSpan(0, 0, 0, 1 + (int)(Controller.Instance.Random *2));
            _playerAttackCoolDownTimer = new Timer(new TimeSpan(0, 0, 1), DisableAttackCoolDown);
            _playerAttackCoolDownTimer.Disable();
        }

        private void DisableAttackCoolDown()
        {
            // Disabling the timer here makes it fire once per hit; the next hit in Update enables
            // it again.
            _playerAttackCoolDownTimer.Disable();
            _canAttack = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _playerAttackCoolDownTimer.Update(gameTime);

            if (_canAttack)
            {
                if ((Game.Instance.Camera.Position - WorldPosition2D).Length() < 10)
                {
                    Game.Instance.Health -= 2;
                    Game.Instance.Camera.Shake();
                    _canAttack = false;
                    _playerAttackCoolDownTimer.Enable();
                }
            }
        }

        public override float WalkSpeed
        {
            get { return 30; }
        }

        public override float RunSpeed
        {
            get { return 50; }
        }

        public override float RotationSpeed
        {
            get { return 1f; }
        }
    }
}
