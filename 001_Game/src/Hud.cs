using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Main screen holder that Game loads at start; the menu itself is GameMenu.
    /// </summary>
    public class Hud
    {
        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
        }
    }
}
