/*
 * Contract for something updated each frame until it reports Finished.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    public interface IProgressElement
    {
        void Update(GameTime gameTime);
        bool Finished { get; }
    }
}
