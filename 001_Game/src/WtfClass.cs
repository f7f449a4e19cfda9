/*
 * Building class whose display name describes a water treatment facility. The constructor forwards
 * to BuildingClass, and CreateBuilding makes a Wtf at the given position, passing this class as
 * the building's class.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game
{
    public class WtfClass : BuildingClass
    {
        public WtfClass(GraphicsDevice device, Model buildingModel, Texture2D icon, Effect standardEffect, BuildingClass upgradeForBuilding)
            : base(device, buildingModel, icon, standardEffect, upgradeForBuilding)
        {
        }

        public override BaseBuilding CreateBuilding(Vector3 position)
        {
            return new Wtf(this, position);
        }

        public override String Name
        {
            get { return "Water Treatment Facitility"; }
        }

        public override String Description
        {
            get { return "Increases water restoration."; }
        }
    }
}
