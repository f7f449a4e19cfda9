/*
 * Extends XNA's IDrawable with BeforeDrawEffects and AfterDrawEffects methods, each taking a
 * GameTime.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Common
{
    public interface ICustomDrawable : IDrawable
    {
        void BeforeDrawEffects(GameTime time);
        void AfterDrawEffects(GameTime time);
    }
}
