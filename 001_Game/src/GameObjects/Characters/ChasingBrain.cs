/*
 * Makes a body chase a target by alternating long hops and rests. After each rest the hop is
 * rebuilt toward the target's current position. Once the body is within 3 units, the two bodies
 * are paired: both are placed and turned, given new brains and linked as partners.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    class ChasingBrain : BaseBrain
    {
        public ChasingBrain(IBody body, IBody targetBody)
            : base()
        {
            TargetBody = targetBody;

            AddAction("hop", BrainActionFactory.CreateLongHopAction(body.RotationY, body.WorldPosition2D, targetBody.WorldPosition2D));
            AddAction("rest", BrainActionFactory.CreateRestAction());

            CurrentBrainAction = "hop";
        }

        public override void Action(IBody bodyA, IBody bodyB, GameTime gameTime)
        {
            base.Action(bodyA, bodyB, gameTime);
        }

        protected override string SelectNextState(IBody body)
        {
            if (CurrentBrainAction == "hop")
            {
                return "rest";
            }
            else if (CurrentBrainAction == "rest")
            {
                if ((TargetBody.WorldPosition2D - body.WorldPosition2D).Length() < 3)
                {
                    body.Brain = new ActiveFuckBrain(TargetBody);
                    // "Behind" is the negative of +Z rotated by the target's yaw. With RotationY 0
                    // the chaser lands at the target's 2D position plus (0,0,-2.5).
                    Vector3 behindTarget = -Vector3.Transform(Vector3.UnitZ, Matrix.CreateRotationY(TargetBody.RotationY));
                    body.WorldPosition = TargetBody.WorldPosition2D + 2.5f * behindTarget;

                    TargetBody.WorldPosition = TargetBody.WorldPosition2D;
                    body.RotationY = TargetBody.RotationY;

                    // The target stops acting on its own, because an IdleBrain only rests.
                    TargetBody.Brain = new IdleBrain();
                    TargetBody.Partner = body;
                    body.Partner = TargetBody;
                }
                // The hop is replaced on every rest, even right after pairing, so its direction
                // follows a moving target.
                SetAction("hop", BrainActionFactory.CreateLongHopAction(body.RotationY, body.WorldPosition2D, TargetBody.WorldPosition2D));

                return "hop";
            }
            else
            {
                // Only "hop" and "rest" are registered, so any other name is treated as an error.
                throw new Exception("Nie ma takiego stanu, synek!");
            }
        }
    }
}
