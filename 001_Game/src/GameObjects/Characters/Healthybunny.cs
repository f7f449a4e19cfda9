/*
 * Healthy bunny with 25 hit points, walk speed 20, run speed 50 and a random AfterfuckCooldown.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    class Healthybunny :BaseAnimal
    {
        public Healthybunny(Model model, Vector3 position)
            : base(model, position)
        {
            _hitPoints = 25.0f;
            // The cooldown is 10 plus a random whole number of seconds; a Random of 0.5 gives
            // (int)7.5 = 7, so 17 seconds.
            AfterfuckCooldown = new System.TimeSpan(0, 0, (int)(Controller.Instance.Random * 15) + 10);
        }

        public override float WalkSpeed
        {
            get { return 20; }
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
