/*
 * Describes one kind of building. It holds the model, effect and icon shared by every building of
 * that kind and acts as the factory whose CreateBuilding makes each placed BaseBuilding.
 * Subclasses give the name, description and concrete building type, and the lock state and
 * CanBeBuilt let callers gate construction.
 */
using System;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  //abstrac factory pattern building objects
  public abstract class BuildingClass
  {
    //Model for all buildings of that type
    private Model buildingModel;
    private Effect standardEffect;
    private GraphicsDevice device;
    private Texture2D icon;
    /// <summary>
    /// Set only through the constructor and readable afterwards; the constructor accepts whatever
    /// is passed, including null.
    /// </summary>
    private BuildingClass upgradeForBuilding;

    protected IModel model;
    protected IController ctrl;

    public abstract String Name { get; }
    public abstract String Description { get; }

    public abstract BaseBuilding CreateBuilding( Vector3 position );

    #region Properties
    public Model BuildingModel
    {
      get { return buildingModel; }
      set { buildingModel = value; }
    }

    public Effect StandardEffect
    {
      get { return standardEffect; }
      set { standardEffect = value; }
    }

    public Texture2D BuildingIcon
    {
      get { return icon; }
      set { icon = value; }
    }

    public BuildingClass UpgradeForBuilding
    {
      get { return upgradeForBuilding; }
    }

    /// <summary>
    /// New building kinds start locked until a caller sets IsLocked to false.
    /// </summary>
    protected bool isLocked = true;
    #endregion

    public BuildingClass( GraphicsDevice device, Model buildingModel, Texture2D icon, Effect standardEffect, BuildingClass upgradeForBuilding )
    {
      model = Game.Instance;
      ctrl = Controller.Instance;

      this.device = device;
      this.buildingModel = buildingModel;
      this.standardEffect = standardEffect;
      this.icon = icon;
      this.upgradeForBuilding = upgradeForBuilding;
    }

    public bool IsLocked
    {
      get { return isLocked; }
      set { isLocked = value; }
    }

    /// <summary>
    /// The base version always allows building and reports an empty reason; subclasses override it
    /// to refuse with a message.
    /// </summary>
    public virtual Boolean CanBeBuilt( out String WhyNot )
    {
      WhyNot = "";
      return true;
    }
  }
}
