namespace Game.GameObjects.Characters
{
    using Common;
    using Common.AI;
    using Common.Helpers;
    using Game.GameObjects.Interfaces;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Brain with no behaviour of its own beyond BaseBrain.
    /// </summary>
    internal class RunawayBrain : BaseBrain
    {
    }
}
