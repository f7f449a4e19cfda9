/*
 * Contract for a gun that fires along a ray once ready.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    public interface IGun
    {
        bool IsReadyToShot { get; }
        void Shot(Ray shotRay);
        void Update(GameTime gameTime);
    }
}
