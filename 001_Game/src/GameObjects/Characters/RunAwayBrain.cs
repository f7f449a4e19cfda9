/*
 * A brain that, whenever asked for its next state, returns the current action unchanged.
 */
namespace Game.GameObjects.Characters
{
    using Common;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal class RunawayBrain : BaseBrain
    {
        protected override string SelectNextState(IBody body)
        {
            return CurrentBrainAction;
        }
    }
}
