/*
 * A building kind whose CreateBuilding makes Shed instances tied back to this class, so every Shed
 * shares its model, effect and icon. It reports the name "Barn" and an empty description.
 */
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  public class ShedClass : BuildingClass
  {
    public ShedClass( GraphicsDevice device, Model buildingModel, Texture2D icon, Effect standardEffect, BuildingClass upgradeForBuilding )
      : base( device, buildingModel, icon, standardEffect, upgradeForBuilding )
    { }	

    public override string Name
    {
      get
      {
        return "Barn";
      }
    }

    public override string Description
    {
      get
      {
        return "";
      }
    }

    #region BuildingClass Members

    public override BaseBuilding CreateBuilding( Vector3 position )
    {
      return new Shed( this, position );
    }
    #endregion
  }
}
