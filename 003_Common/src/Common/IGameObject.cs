using Microsoft.Xna.Framework;

namespace Common
{
    /// <summary>
    /// Anything a layer holds: updated, drawn and given its effect passes.
    /// </summary>
    public interface IGameObject : IUpdateable, ICustomDrawable
    {
    }
}
