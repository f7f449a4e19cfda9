/*
 * Contract for finding what a point hits and the normal.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    public interface ICollisionManager
    {
        bool CheckCollision(Vector3 position, out Vector3 normal, out ICollisionable with);
    }
}
