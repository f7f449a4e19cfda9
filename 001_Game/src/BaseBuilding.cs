/*
 * Represents a placed building in the world as an instance of a BuildingClass, which supplies the
 * shared model whose Tag dictionary holds the animation flag, skinning data and bounding sphere.
 * The constructor reads that Tag once and picks a small random yaw. GetWorldMatrix, Draw and
 * BeforeDrawEffects then place and render the shared model with that yaw at the stored position.
 * Update advances the skinned animation only for animated models, and HitTest picks the building
 * by intersecting a mouse ray with the bounding sphere; subclasses supply Name, deletion rules and
 * Release.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Common;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using Game.GameObjects;
using Game.GameObjects.Tools;

namespace Game
{
  //Factory Pattern BuildingObject
  public abstract class BaseBuilding : IGameObject, ICollisionable
  {
    //BuildingType, instance of BuildingClass
    protected BuildingClass buildingClass;
    
    /// <summary>
    /// Set once in the constructor from the model Tag; when it is false, player and skinningData
    /// stay null.
    /// </summary>
    bool isAnimated;
    protected AnimationPlayer player;
    protected Vector3 position;
    protected Vector4 LightDirection;
    /// <summary>
    /// Yaw in radians, fixed at construction so that placed copies of the same model can face
    /// slightly different ways.
    /// </summary>
    protected float rollAngle;
    protected ControlMouseState controlMouseState;
    protected bool isMouseOver;
    protected IModel model;
    protected IController ctrl;
    protected SkinningData skinningData;

    #region IBuilding Membri
    public abstract void Release();
    public abstract bool CanBeDeleted();
    public abstract String Name { get; }

    public bool IsAnimated
    {
      get { return isAnimated; }
    }
    
    public virtual String WhyNotDeleted()
    {
      return "This structure is doing something right now\n\nI know that dynamite is cool,\nbut not this time, Pal ;)";
    }
    #endregion

    public AnimationPlayer Player
    {
      get { return player; }
    }
    
    public BuildingClass BuildingClass
    {
      get { return buildingClass; }
      set { buildingClass = value; }
    }
    
    public Vector3 Position
    {
      get{ return position; }
      set{ position = value; }
    }

    Boom boom;

    public BaseBuilding( BuildingClass buildingClass, Vector3 position )
    {
      LightDirection = DrawingRoutines.LightDirection;
      model = Game.Instance;
      ctrl = Controller.Instance;
      this.buildingClass = buildingClass;
      this.position = position;
      
      Random rnd = new Random();
      
      // NextDouble lies in [0,1), so the angle lies in [-π/10, π/10), about ±18 degrees; for
      // example, 0.75 gives 0.25·π/5 = π/20, or 9 degrees.
      rollAngle = (float)(rnd.NextDouble()-0.5f)*MathHelper.Pi/5f;

      // The Tag must be a dictionary with an "AnimationEnabled" bool, and a missing key throws
      // from the indexer; when the flag is true, the Tag must also hold SkinningData with an
      // "Idle" clip.
      Dictionary<string, object> tag = (Dictionary<string, object>)buildingClass.BuildingModel.Tag;
      isAnimated = (bool)tag[ "AnimationEnabled" ];
     if (isAnimated)
     {
       skinningData = (SkinningData)tag[ "SkinningData" ];
       player = new AnimationPlayer( skinningData );
       player.StartClip( skinningData.AnimationClips[ "Idle" ] ); 
     }
      
    }

    protected virtual Matrix GetWorldMatrix()
    {
      Matrix[] transforms = new Matrix[ buildingClass.BuildingModel.Bones.Count ];
      buildingClass.BuildingModel.CopyAbsoluteBoneTransformsTo( transforms );
      
      // Rotation comes first so the model turns about its own origin before it is moved to
      // position.
      return Matrix.Identity * Matrix.CreateRotationY( rollAngle ) * Matrix.CreateTranslation( position );
    }

    public virtual void Draw( GameTime gameTime )
    {
      DrawingRoutines.DrawInterior( buildingClass.BuildingModel, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, GetWorldMatrix(), LightDirection );
    }
    
    public int DrawOrder
    {
      get { throw new NotImplementedException(); }
    }
    
    public event EventHandler<EventArgs> DrawOrderChanged;
    
    public bool Visible
    {
      get { throw new NotImplementedException(); }
    }
    
    public event EventHandler<EventArgs> VisibleChanged;
    
    public virtual void Update( GameTime gameTime )
    {
      if (isAnimated)
      {
        // Passing the translation as the root transform places the animated skeleton at the
        // building's position; ElapsedGameTime is the per-frame delta.
        player.Update( gameTime.ElapsedGameTime, true, Matrix.CreateTranslation( position ) );
      }
    }
    
    public bool Enabled
    {
      get { throw new NotImplementedException(); }
    }
    
    public event EventHandler<EventArgs> EnabledChanged;
    
    public int UpdateOrder
    {
      get { throw new NotImplementedException(); }
    }

    public event EventHandler<EventArgs> UpdateOrderChanged;

    public bool HitTest( MouseState mouseState, Ray mouseRay, out Vector3 crossPoint )
    {
      crossPoint = Vector3.Zero;
      // This repeats the rotation and translation of GetWorldMatrix rather than calling it, so an
      // override of GetWorldMatrix changes drawing but not picking.
      Matrix worldMatrix = Matrix.CreateRotationY( rollAngle )*Matrix.CreateTranslation( position );
      Matrix invWorldMatrix = Matrix.Invert( worldMatrix );
      Ray newRay = new Ray( Vector3.Transform( mouseRay.Position, invWorldMatrix ),
                            Vector3.TransformNormal( mouseRay.Direction, invWorldMatrix ) );//hit test should be done in ccordinates of object's sphere 

      BoundingSphere bSphere = (BoundingSphere)( (Dictionary<string, object>)buildingClass.BuildingModel.Tag )[ "BoundingSphere" ];
      float? f = bSphere.Intersects( newRay );
      if (f.HasValue)
      {
        // The transform is only a rotation plus a translation, so lengths are kept, and the
        // distance f found in model space also measures along the original world ray.
        crossPoint = mouseRay.Position + mouseRay.Direction * (float)f;
        return true;
      }
      return false;
    }

    public void ApplyTool( BaseTool tool )
    {
      throw new NotImplementedException();	
    }

    public virtual void BeforeDrawEffects( GameTime time ) /*Effect pre processing pass*/
    {
      DrawingRoutines.DrawOutline( buildingClass.BuildingModel, model.ProjectionMatrix, model.ViewMatrix, GetWorldMatrix() );
    }

    public  virtual void AfterDrawEffects( GameTime time ) /*Effect post processing pass*/
    { 
    }

    public virtual bool IsCollision( Vector3 position, out Vector3 reflect )
    {
      reflect = Vector3.Zero;
      return false;
    }
  }
}
