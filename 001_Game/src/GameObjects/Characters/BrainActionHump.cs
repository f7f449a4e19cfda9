/*
 * A 100 ms brain action that bobs the body up and down while the base timer runs.
 */
using System;
using NorriVio;

namespace Game.GameObjects.Characters
{
    class BrainActionHump : BaseBrainAction
    {
        private float _humpTime = 0;
        private float _humpOffset = 0;
        public BrainActionHump() : base(new TimeSpan(0,0,0,0,100)) {}

        public override void Action(IBody body, Microsoft.Xna.Framework.GameTime t, BrainActionFinishedHandler onActionFinished)
        {            
            base.Action(body, t, onActionFinished);
            // The offset reaches up to 0.07 units, with one cycle every 2π/30 ≈ 0.21 s of
            // accumulated time. _humpTime grows only after the offset is used, so the first
            // frame's offset is 0.
            float y = (float)Math.Sin(_humpTime*30)*0.07f;
            // The last frame's offset is taken back first, so the body bobs about its rest height.
            Microsoft.Xna.Framework.Vector3 target = new Microsoft.Xna.Framework.Vector3(body.WorldPosition.X, body.WorldPosition.Y - _humpOffset + y, body.WorldPosition.Z);
            _humpOffset = y;
            body.WorldPosition = target;
            _humpTime += (float)t.ElapsedGameTime.TotalSeconds;
        }
    }
}
