/*
 * Building class whose buildings are Obora instances created at the requested position, with the
 * display name "Barn" and an empty description; the effect and upgrade source pass straight to
 * BuildingClass.
 */
using Common;

namespace Game
{
    public class OboraClass : BuildingClass
    {
        public OboraClass(Microsoft.Xna.Framework.Graphics.GraphicsDevice device, Microsoft.Xna.Framework.Graphics.Model buildingModel, Microsoft.Xna.Framework.Graphics.Texture2D icon, Microsoft.Xna.Framework.Graphics.Effect standardEffect, BuildingClass upgradeForBuilding)
            : base(device, buildingModel, icon, standardEffect, upgradeForBuilding)
        {
        }

        public override BaseBuilding CreateBuilding(Microsoft.Xna.Framework.Vector3 position)
        {
            return new Obora(this, position);
        }

        public override string Name
        {
            get { return "Barn"; }
        }

        public override string Description
        {
            // The BuildingsPanel tooltip then shows only the name followed by blank lines.
            get { return ""; }
        }
    }
}
