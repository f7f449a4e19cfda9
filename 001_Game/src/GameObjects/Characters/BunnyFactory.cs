/*
 * Creates bunnies and dead-animal pieces from models stored by Initialize, which has to run first
 * or the constructors receive null models. Create picks the offspring kind from two parent bodies
 * and registers it with BodySupervisor. Both bunny creators also count the new animal through
 * IncNumBunnies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.GameObjects.Characters
{
    class BunnyFactory
    {
        private static Model _healthyBunnyModel;
        private static Model _sickBunnyModel;
        private static Model _deadModel;

        public static void Initialize(Model healthyBunnyModel, Model sickBunnyModel, Model deadModel)
        {
            _healthyBunnyModel = healthyBunnyModel;
            _sickBunnyModel = sickBunnyModel;
            _deadModel = deadModel;
        }

        public static void Create(IBody bodyA, IBody bodyB)
        {
            // A healthy offspring comes only from a Healthybunny first body paired with a second
            // body that is not a SickBunny; every other pairing yields a sick one, placed at the
            // second body's position.
            bool healthy = bodyA is Healthybunny;
            bool sick = bodyB is SickBunny;
            BaseAnimal animal = null;
            if (healthy && !sick)
            {
                animal = CreateHealthyBunny(bodyB.WorldPosition2D);
            }
            else
            {
                animal = CreateSickBunny(bodyB.WorldPosition2D);
            }
            BodySupervisor.Instance.AddCharacter(animal);
        }

        public static BaseAnimal CreateHealthyBunny(Vector3 position)
        {

            BaseAnimal animal = new Healthybunny(_healthyBunnyModel, position);
            BodySupervisor.Instance.IncNumBunnies(animal);
            return animal;
        }

        public static BaseAnimal CreateSickBunny(Vector3 position)
        {

            BaseAnimal animal = new SickBunny(_sickBunnyModel, position);
            BodySupervisor.Instance.IncNumBunnies(animal);
            return animal;
        }

        public static BaseAnimal CreateMeatPiece(Vector3 position)
        {

            // Unlike the bunny creators, this neither counts the animal nor adds it to
            // BodySupervisor.
            BaseAnimal animal = new DeadAnimal(_deadModel, position);
            return animal;
        }
    }
}
