/*
 * Builds the brain actions used by the brains: hops, rests, turns and humps. Each call returns a
 * new instance.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters
{
    class BrainActionFactory
    {
        public static IBrainAction CreateHopAction(float startRotation, Vector3 from, Vector3 destination)
        {
            // A normal hop uses a 200 ms phase at WalkSpeed; the long hop uses a 100 ms phase at
            // RunSpeed.
            return new BrainActionHop(false, startRotation, from, destination);
        }

        public static IBrainAction CreateLongHopAction(float startRotation, Vector3 from, Vector3 destination)
        {
            return new BrainActionHop(true, startRotation, from, destination);
        }

        public static IBrainAction CreateRestAction()
        {
            // A rest lasts 150 ms plus Random times 200 ms, cut to whole milliseconds; Random 0.5
            // gives 250 ms.
            return new BaseBrainAction(new TimeSpan(0, 0, 0, 0, 150 + (int)(Controller.Instance.Random * 200)));
        }
        
        internal static IBrainAction CreateTurnAction(TurnDirection spin)
        {
            return new BrainActionTurn(spin);
        }

        public static IBrainAction CreateHumpAction()
        {
            return new BrainActionHump();
        }

    }
}
