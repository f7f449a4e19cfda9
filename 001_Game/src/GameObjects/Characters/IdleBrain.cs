/*
 * A brain that only rests. Its single "idle" action is picked again every time, and because the
 * same rest action is reused, its length stays the one drawn at construction.
 */
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    class IdleBrain : BaseBrain
    {
        public IdleBrain()
            : base()
        {
            AddAction("idle", BrainActionFactory.CreateRestAction());
            CurrentBrainAction = "idle";
        }

        protected override string SelectNextState(IBody body)
        {
            return "idle";
        }
    }
}
