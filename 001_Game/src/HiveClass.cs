/*
 * The building class for hives. CreateBuilding makes a Hive tied to this class at the given
 * position, and Name and Description return fixed texts. The constructor passes all its arguments
 * unchanged to BuildingClass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public class HiveClass : BuildingClass
    {
        public HiveClass(
            GraphicsDevice device,
            Model buildingModel,
            Texture2D icon,
            Effect standardEffect,
            BuildingClass upgradeForBuilding)
            : base(device, buildingModel, icon, standardEffect, upgradeForBuilding)
        {
        }

        public override BaseBuilding CreateBuilding(Vector3 position)
        {
            return new Hive(this, position);
        }

        public override string Name
        {
            get { return "Hive"; }
        }

        public override string Description
        {
            get { return "Buil it to produce honny"; }
        }
    }
}
