using System;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    /// <summary>
    /// Turns the body left or right at its rotation speed for one 300 ms phase.
    /// </summary>
    class BrainActionTurn : BaseBrainAction
    {
        private TurnDirection _direction;

        public BrainActionTurn(TurnDirection direction) : base(new TimeSpan(0, 0, 0, 0, 300))
        {
            _direction = direction;
        }

        public override void Action(IBody body, GameTime t, BrainActionFinishedHandler actionFinished)
        {
            base.Action(body, t, actionFinished);
            // A positive angle about Y turns the forward direction to the left.
            float step = body.RotationSpeed * (float)t.ElapsedGameTime.TotalSeconds;
            body.RotationY += _direction == TurnDirection.LEFT ? step : -step;
        }
    }
}
