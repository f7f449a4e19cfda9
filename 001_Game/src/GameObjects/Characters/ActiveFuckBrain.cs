/*
 * Drives a body that keeps the "hump" action against a target body for five seconds. After that,
 * the next state selection spawns an offspring through BunnyFactory and gives both bodies new
 * walking brains. When the acting body's animal is a SickBunny, the target's animal is also
 * replaced by a new sick bunny at the same spot and facing.
 */
using System;
using Microsoft.Xna.Framework;
using NorriVio;

namespace Game.GameObjects.Characters
{
    class ActiveFuckBrain : BaseBrain
    {
        private Timer _fuckingTime;
        private bool _endOfFuck = false;
        public ActiveFuckBrain(IBody targetBody)
        {
            AddAction("hump", BrainActionFactory.CreateHumpAction());
            TargetBody = targetBody;
            CurrentBrainAction = "hump";
            // The timer only advances through Update below; EndOfFuck just sets the flag that
            // SelectNextState reads.
            _fuckingTime = new Timer(new TimeSpan(0, 0, 5), EndOfFuck);
            _fuckingTime.Enable();
        }

        protected void EndOfFuck()
        {
            _endOfFuck = true;
        }

        protected override string SelectNextState(IBody body)
        {
            if (_endOfFuck)
            {
                BunnyFactory.Create(body, TargetBody);
                body.Brain = new WalkingBrain(body, body.WorldPosition2D);
                TargetBody.Brain = new WalkingBrain(TargetBody, TargetBody.WorldPosition2D);
                body.RotationY = TargetBody.RotationY;

                // The target's animal is removed from BodySupervisor before its sick replacement
                // is added, and the replacement copies the target's facing.
                if (body.ConnectedAnimal is SickBunny)
                {
                    BodySupervisor.Instance.RemoveAnimal(TargetBody.ConnectedAnimal);
                    BaseAnimal animal = BunnyFactory.CreateSickBunny(TargetBody.WorldPosition2D);
                    animal.RotationY = TargetBody.RotationY;
                    BodySupervisor.Instance.AddCharacter(animal);

                }
            }
            return "hump";
        }

        public override void Update(GameTime t)
        {
            base.Update(t);
            _fuckingTime.Update(t);
        }
    }
}
