/*
 * Building class displayed as "Windmill". Its constructor passes everything to BuildingClass, and
 * CreateBuilding is the factory that makes a Wiatrak at the given position, passing this class as
 * the building's class.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game
{
    public class WiatrakClass : BuildingClass
    {
        protected Model lopatyModel;

        public WiatrakClass(GraphicsDevice device, Model buildingModel, Texture2D icon, Effect standardEffect, BuildingClass upgradeForBuilding)
            : base(device, buildingModel, icon, standardEffect, upgradeForBuilding)
        {
        }

        public override BaseBuilding CreateBuilding(Vector3 position)
        {
            return new Wiatrak(this, position);
        }

        public override String Name
        {
            get { return "Windmill"; }
        }

        public override String Description
        {
            get { return "Build it to produce electricity"; }
        }
    }
}
