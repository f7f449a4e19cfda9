/*
 * A gun with a 1.5 s cooldown. Shot restarts the cooldown and hits every animal whose 3 unit
 * sphere around its transformed centre meets the ray. Update counts the cooldown down to zero, and
 * at zero IsReadyToShot is true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game.GameObjects.Buildings;
using Game.GameObjects.Characters;

namespace Game
{
    public class Shotgun : IGun
    {
        private const float ShotDelay = 1.5f;

        private float shotTime;

        public Shotgun()
        {
        }

        public bool IsReadyToShot
        {
            get
            {
                // The exact comparison works because Update clamps the timer to 0 with Math.Max.
                return shotTime == 0.0f;
            }
        }

        public void Shot(Ray shotRay)
        {
            shotTime = ShotDelay;
            var animals = BodySupervisor.Instance.Animals;

            foreach (var animal in animals)
            {
                // The radius is then overwritten with 3, so only the transformed centre from
                // BSphere matters.
                BoundingSphere sphere = animal.BSphere.Transform(animal.WorldMatrix);
                sphere.Radius = 3.0f;
                // Intersects returns null on a miss. Every animal the ray meets gets Shoot(10), so
                // one shot can hit several.
                var intersection = sphere.Intersects(shotRay);

                if (intersection != null)
                {
                    animal.Shoot(10f);
                }
            }
        }

        public void Reload()
        {
        }

        public void Update(GameTime gameTime)
        {
            shotTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            shotTime = Math.Max(0, shotTime);
        }
    }
}
