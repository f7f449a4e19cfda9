/*
 * Defines the tree building type, built with no effect and no upgrade source, and gives each
 * placed tree a small random position offset and a random size multiplier before passing them to
 * the Tree it creates.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Game.GameObjects.Buildings;
using System;

namespace Game.GameObjects.Buildings
{
    class TreeClass : BuildingClass
    {
        private Random random;

        public TreeClass(GraphicsDevice device, Model treeModel, Texture2D icon)
            : base(device, treeModel, icon, null, null)
        {
            random = new Random();
        }

        public override string Name
        {
            get { return "Tree"; }
        }

        public override string Description
        {
            get { return "Slightly reduces CO2 polution"; }
        }

        public override BaseBuilding CreateBuilding(Vector3 position)
        {
            float deltaX = 0.5f;
            float deltaZ = 0.5f;
            float deltaY = 0.5f;

            // Each relative value lies in [-0.5, 0.5), so after scaling by 0.5 every offset
            // component lies in [-0.25, 0.25); a NextDouble of 0.9 gives 0.4 and an offset of 0.2.
            float relativeX = (float)random.NextDouble() - 0.5f;
            float relativeZ = (float)random.NextDouble() - 0.5f;
            float relativeY = (float)random.NextDouble() - 0.5f;

            // The multiplier lies in [1, 1.7); a NextDouble of 0.5 gives 1.35.
            float multiplier = 1f +(float)random.NextDouble() * 0.7f;

            Vector3 disturbPositionVector = new Vector3(deltaX * relativeX, deltaZ * relativeZ, deltaY * relativeY);
            
            return new Tree(this, position,
                disturbPositionVector, multiplier);
        }

    }
}
