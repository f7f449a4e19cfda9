/*
 * A concrete building made by ShedClass that reports the name "Barn", can always be deleted and
 * releases nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
  public class Shed: BaseBuilding
  {
    public Shed ( BuildingClass buildingClass, Vector3 position ) : base (buildingClass, position)
    {}
    /// <summary>
    /// The empty override means the base animation update never runs for sheds, even when the model
    /// is animated.
    /// </summary>
    public override void Update( GameTime gameTime )
    {
    }
    
    #region IBuilding Membri
    public override string Name
   	{
     get
      {
        return "Barn";
      }
    }
    
    public override bool CanBeDeleted()
    {
      return true;
    }
    
    public override void Release()
    {
    }
    #endregion
  }
}
