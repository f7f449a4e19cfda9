/*
 * Declares what a game character's body exposes: world position and a 2D variant, walking, running
 * and turning speeds, Y rotation, a replaceable brain, a removal flag, shooting, and pairing state
 * with a partner and cooldown.
 */
using System;
using NorriVio;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters {
    internal interface IBody : Common.IGameObject {
        Vector3 WorldPosition { get; set; }
        Vector3 WorldPosition2D { get; }
        float WalkSpeed { get; }
        float RunSpeed { get; }
        float RotationSpeed { get; }
        float RotationY { get; set; }
        IBrain Brain { get; set; }
        bool Remove { get; set; }
        void Shoot(float power);
        TimeSpan AfterfuckCooldown { get; set; }
        bool SexuallyAvailable { get; set; }
        EventHandler OnTargetDisapears { get; }
        /// <summary>
        /// Partner is typed as another body, so two bodies can refer to each other.
        /// </summary>
        IBody Partner { get; set; }
        BaseAnimal ConnectedAnimal { get; }
    }
}
namespace Game.GameObjects.Characters {
    public enum TurnDirection {
        LEFT, RIGHT
    }
}
