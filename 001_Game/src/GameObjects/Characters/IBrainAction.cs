/*
 * One step that a brain runs on a body, which reports completion through the given callback.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters {
    internal interface IBrainAction {
        void Action(IBody bodyA, GameTime t, BrainActionFinishedHandler actionFinished);
    }
}
