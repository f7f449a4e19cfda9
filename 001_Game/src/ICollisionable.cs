/*
 * Contract for an object that tests whether a point hits it.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    public interface ICollisionable
    {
        bool IsCollision(Vector3 position, out Vector3 reflect);
    }
}
