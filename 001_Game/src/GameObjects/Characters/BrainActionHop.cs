/*
 * Moves a body through one hop toward a fixed point. The constructor fixes the travel direction
 * and the target yaw from the start and destination. Each Action call then moves the body along
 * that direction, lifts it on a sine arc and turns it toward the target yaw.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    class BrainActionHop : BaseBrainAction
    {
        private Vector3 _destination;
        private float _rotationDiff;
        private float _startRotation;
        private float _destRotation;
        private bool _turbo;
        private Vector3 dirNorm;
        float _jumpTime;

        public BrainActionHop(bool turbo, float startRotation, Vector3 from, Vector3 destination) :
            base((turbo)?(new TimeSpan(0,0,0,0,100)):(new TimeSpan(0,0,0,0,200)))
        {
            _destination = destination;
            _turbo = turbo;
            _startRotation = startRotation;

            Vector3 dir = _destination - from;
            // When from equals destination, dirNorm stays zero: the body does not move and the dot
            // product below is 0, which gives a target yaw of plus or minus π/2.
            if (dir != Vector3.Zero)
            {
                dirNorm = dir;
                dirNorm.Normalize();
            }

            // The yaw is the angle from +Z, signed by whether the destination has the larger X.
            // From the origin, (10,0,0) gives +π/2 and (0,0,-10) gives -π.
            float angle = Vector3.Dot(dirNorm, Vector3.UnitZ);
            float rad = (float)Math.Acos(angle);

            _destRotation = (destination.X > from.X ? 1 : -1) * rad;
            _rotationDiff = _startRotation - _destRotation;
        }

        public override void Action(IBody body, GameTime t, BrainActionFinishedHandler actionFinished)
        {
            base.Action(body, t, actionFinished);
            
            // Y is overwritten, not added to, so every hop keeps the body between 0 and 1 unit
            // high.
            float y = (float)Math.Sin(_jumpTime) * 1f;
            
            Vector3 newPosition = body.WorldPosition + dirNorm * ( _turbo?(body.RunSpeed):(body.WalkSpeed) ) * (float)t.ElapsedGameTime.TotalSeconds;
            body.WorldPosition = new Vector3(newPosition.X, y, newPosition.Z);

            if (Math.Abs(body.RotationY - _destRotation) >= 0.1f)
            {
                // Turning runs at 5 times the starting difference per second, which covers the gap
                // in about 0.2 s, and stops once the body is within 0.1 rad.
                body.RotationY -= 5 * _rotationDiff * (float)t.ElapsedGameTime.TotalSeconds;
            }

            // _jumpTime grows by π each time elapsed seconds add up to _phaseDuration, then wraps
            // to 0, so the sine traces one arch per phase.
            _jumpTime += ((float)t.ElapsedGameTime.TotalSeconds / _phaseDuration) * (float)Math.PI;
            if (_jumpTime >= (float)Math.PI)
            {
                _jumpTime = 0;
            }
        }
    }
}
