/*
 * Contract for a body's controller: it acts on two bodies and updates with game time.
 */
using System;
using Microsoft.Xna.Framework;
using NorriVio;

namespace Game.GameObjects.Characters {
    internal interface IBrain {
        void Action(IBody bodyA, IBody bodyB, GameTime t);
        void Update(GameTime t);
    }
}
