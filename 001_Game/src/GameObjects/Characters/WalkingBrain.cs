/*
 * Wandering behaviour that also looks for a mate. The body alternates hops toward _destination
 * with rests. At each rest the destination is renewed once the body is within 10 units. After the
 * cooldown timer has called ReadyToFuck, and while the body is available, a mate search may hand
 * the body over to a ChasingBrain. Update must be called for the cooldown to advance.
 */
using System;
using Microsoft.Xna.Framework;
using Common;
using NorriVio;

namespace Game.GameObjects.Characters
{
    class WalkingBrain : BaseBrain
    {
        Vector3 _destination;

        private Timer _afterfuckCooldown;

        private bool _isReadyToFuck;

        public WalkingBrain(IBody body, Vector3 destination)
        {
            AddAction("hop", BrainActionFactory.CreateHopAction(body.RotationY, body.WorldPosition2D, destination));
            AddAction("rest", BrainActionFactory.CreateRestAction());
            AddAction("turn_left", BrainActionFactory.CreateTurnAction(TurnDirection.LEFT));
            AddAction("turn_right", BrainActionFactory.CreateTurnAction(TurnDirection.RIGHT));
            // Creating this brain resets the body to available, with no partner.
            body.SexuallyAvailable = true;
            body.Partner = null;

            CurrentBrainAction = "hop";

            _destination = destination;
            // The cooldown is 10 s plus Random times 20 s, cut to whole seconds; Random 0.5 gives
            // 20 s.
            _afterfuckCooldown = new Timer(new TimeSpan(0,0,0,((int)(Controller.Instance.Random * 20)) + 10),ReadyToFuck);
            _afterfuckCooldown.Enable();
            _isReadyToFuck = false;
        }

        protected void ReadyToFuck()
        {
            _isReadyToFuck = true;
        }


        protected override string SelectNextState(IBody body)
        {
            if (CurrentBrainAction == "hop")
            {
                return "rest";
            }
            else if (CurrentBrainAction == "rest")
            {
                // The destination check runs before the mate check. The method returns "hop" even
                // when CheckForMate has just replaced body.Brain. The hop object stays the same
                // until PickNewDestination replaces it, so the heading fixed at its creation
                // repeats.
                CheckDestination(body);
                if (_isReadyToFuck && body.SexuallyAvailable)
                {
                    CheckForMate(body);
                }
                return "hop";
            }
            else
            {
                throw new Exception("WTF?! Tutaj nie może być takiego stanu! " + CurrentBrainAction);
            }
        }

        protected virtual void CheckForMate(IBody body)
        {
            // A null result means no partner was found within 1000 units, and nothing changes.
            var healthyRabit = BodySupervisor.Instance.HealthRabitWithinRange(body, 1000.0f);
            if (healthyRabit != null)
            {
                // Both bodies are marked unavailable and linked as partners, and the searcher's
                // brain becomes a ChasingBrain aimed at the mate.
                body.SexuallyAvailable = false;
                healthyRabit.SexuallyAvailable = false;
                
                body.Brain = new ChasingBrain(body, healthyRabit);

                body.Partner = healthyRabit;
                healthyRabit.Partner = body;
            }
        }

        private void CheckDestination(IBody body)
        {
            if ((body.WorldPosition2D - _destination).Length() <= 10.0f)
            {
                PickNewDestination(body);
            }
        }

        private void PickNewDestination(IBody body)
        {
            // The offset is taken around the old destination, not the body, then clamped to ±200.
            // With an old X of 195, Random 0.9 gives +20, so 215, which is clamped to 200.
            float newX = Controller.Instance.Random * 50f - 25f;
            float newZ = Controller.Instance.Random * 50f - 25f;

            newZ += _destination.Z;
            newX += _destination.X;

            if (newZ > 200.0f)
            {
                newZ = 200.0f;
            }
            if (newZ < -200.0f)
            {
                newZ = -200.0f;
            }

            if (newX > 200.0f)
            {
                newX = 200.0f;
            }
            if (newX < -200.0f)
            {
                newX = -200.0f;
            }

            _destination = new Vector3(newX, 0, newZ);
            
            // BrainActionHop fixes its direction when built, so the hop is rebuilt from the
            // current position and yaw.
            SetAction("hop", BrainActionFactory.CreateHopAction(body.RotationY, body.WorldPosition2D, _destination));
        }
        public override void Update(GameTime t)
        {
            base.Update(t);
            _afterfuckCooldown.Update(t);
        }

    }
}
