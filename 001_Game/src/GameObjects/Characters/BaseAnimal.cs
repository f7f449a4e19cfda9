/*
 * Base for animal characters that move under an IBrain. Each Update rebuilds the world matrix from
 * RotationY and WorldPosition, then lets the brain act on the animal and advance itself; drawing
 * uses that matrix for an outline pass and the main pass. Shooting lowers hit points for the two
 * bunny types and spawns meat pieces through BodySupervisor, removing the animal once hit points
 * reach zero. The explicit interface members lower down are separate from the public members of
 * the same names.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Common;

namespace Game.GameObjects.Characters
{
  internal abstract class BaseAnimal : IBody
  {
    protected Model _model;
    private Matrix _worldMatrix;
    
    //DATAS
    protected float _hitPoints;
    private TimeSpan _afterfuckCooldown;
    private bool _sexuallyAvailable;

    public abstract float WalkSpeed { get; }
    public abstract float RunSpeed { get; }
    public abstract float RotationSpeed { get; }

    public Matrix WorldMatrix
    {
      get { return _worldMatrix; }
      set { _worldMatrix = value; }
    }


    public BaseAnimal( Model model, Vector3 position )
    {
      _model = model;
      _worldPosition = position;
      // WorldPosition2D reads _worldPosition, so the position must be assigned before this line
      // for the brain to start at the spawn point.
      _brain = new WalkingBrain( this, WorldPosition2D );
      _afterfuckCooldown = TimeSpan.Zero;
    }

    public BoundingSphere BSphere
    {
      // Looks the bounding sphere up in the model Tag dictionary on every access, so the Tag must
      // hold a "BoundingSphere" entry.
      get { return (BoundingSphere)( (Dictionary<string, object>)_model.Tag )[ "BoundingSphere" ]; }
    }

    IBody _partner;
    Vector3 _worldPosition;
    float _rotationY;

    IBrain _brain;
    IBody _targetBody;

    public IBrain Brain { get { return _brain; } set { _brain = value; } }
    public Vector3 WorldPosition { get { return _worldPosition; } set {_worldPosition = value;} }
    public Vector3 WorldPosition2D
    {
      // Drops the height so brains work on the ground plane; for (3, 5, -2) it returns (3, 0, -2).
      get { return new Vector3( _worldPosition.X, 0, _worldPosition.Z ); }
    }

    public bool Enabled
    {
      get { return true; }
    }

    public event EventHandler<EventArgs> EnabledChanged;

    public virtual void Update( GameTime gameTime )
    {
      // The matrix is built before the brain runs, so any move the brain makes this frame shows in
      // the matrix only on the next Update.
      _worldMatrix = Matrix.CreateRotationY( RotationY );
      _worldMatrix *= Matrix.CreateTranslation( _worldPosition );

      if( _brain != null )
      {
        _brain.Action( this, _targetBody, gameTime );
        _brain.Update( gameTime );
      }
    }

    public int UpdateOrder
    {
      get { throw new Exception( "Not implemented" ); }
    }

    public event EventHandler<EventArgs> UpdateOrderChanged;

    public virtual void BeforeDrawEffects( GameTime time )
    {
      DrawingRoutines.DrawOutline( _model, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, _worldMatrix, 0.1f );
    }

    public void AfterDrawEffects( GameTime time )
    {
    }

    public virtual void Draw( GameTime gameTime )
    {
      DrawingRoutines.DrawInterior( _model, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, _worldMatrix, DrawingRoutines.LightDirection );
    }

    public int DrawOrder
    {
      get { return 0; }
    }

    public event EventHandler<EventArgs> DrawOrderChanged;

    public bool Visible
    {
      get { throw new Exception( "Not implemented yet" ); }
    }

    public event EventHandler<EventArgs> VisibleChanged;

    public float RotationY
    {
      get { return _rotationY; }
      set { _rotationY = value; }
    }

    bool _remove;

    public bool Remove
    {
      get { return _remove; }
      set { _remove = value; }
    }

    public void Shoot( float power )
    {
      // Only the two bunny types take damage; other animals ignore shots.
      if( !( this is SickBunny || this is Healthybunny ) )
        return;

      _hitPoints -= power;

      // For example, 10 hit points shot with power 4 leave 6 and spawn 5 meat pieces; a further
      // shot of power 6 reaches 0, which removes the animal, spawns 15 pieces and raises the head
      // count.
      if( _hitPoints <= 0 )
      {
        BodySupervisor.Instance.RemoveAnimal( this );
        for( int i = 0; i < 15; i++ )
          BodySupervisor.Instance.AddCharacter( BunnyFactory.CreateMeatPiece( WorldPosition2D ) );
        BodySupervisor.Instance.IncHeadCount();
      }
      else
      {
        for( int i = 0; i < 5; i++ )
          BodySupervisor.Instance.AddCharacter( BunnyFactory.CreateMeatPiece( WorldPosition2D ) );
      }
    }

    #region INTERFACES IMPLEMENTATION

    #region IUpdateable

    /// <summary>
    /// Calls made through an IUpdateable-typed reference go to these explicit members rather than
    /// to the public members of the same names.
    /// </summary>
    bool IUpdateable.Enabled
    {
      get { throw new NotImplementedException(); }
    }

    event EventHandler<EventArgs> IUpdateable.EnabledChanged
    {
      add { throw new NotImplementedException(); }
      remove { throw new NotImplementedException(); }
    }

    void IUpdateable.Update( GameTime gameTime )
    {
      throw new NotImplementedException();
    }

    int IUpdateable.UpdateOrder
    {
      get { throw new NotImplementedException(); }
    }

    event EventHandler<EventArgs> IUpdateable.UpdateOrderChanged
    {
      add { throw new NotImplementedException(); }
      remove { throw new NotImplementedException(); }
    }

    #endregion

    #region ICustomDrawable

    void ICustomDrawable.BeforeDrawEffects( GameTime time )
    {
      throw new NotImplementedException();
    }

    void ICustomDrawable.AfterDrawEffects( GameTime time )
    {
      throw new NotImplementedException();
    }

    #endregion


    #region IDrawable

    void IDrawable.Draw( GameTime gameTime )
    {
      throw new NotImplementedException();
    }

    int IDrawable.DrawOrder
    {
      get { throw new NotImplementedException(); }
    }

    event EventHandler<EventArgs> IDrawable.DrawOrderChanged
    {
      add { throw new NotImplementedException(); }
      remove { throw new NotImplementedException(); }
    }

    bool IDrawable.Visible
    {
      get { throw new NotImplementedException(); }
    }

    event EventHandler<EventArgs> IDrawable.VisibleChanged
    {
      add { throw new NotImplementedException(); }
      remove { throw new NotImplementedException(); }
    }

    public TimeSpan AfterfuckCooldown
    {
      get { return _afterfuckCooldown; }
      set { _afterfuckCooldown = value; }
    }

    public bool SexuallyAvailable
    {
      get { return _sexuallyAvailable; }
      set { _sexuallyAvailable = value; }
    }

    #endregion

    public EventHandler OnTargetDisapears
    {
      // Each read makes a new delegate, but delegates with the same target and method compare
      // equal, so one read can subscribe and a later read can unsubscribe.
      get { return new EventHandler( TargetDisapears ); }
    }

    private void TargetDisapears( object sender, EventArgs e )
    {
      // Replaces whatever brain was running with a fresh WalkingBrain started from the animal's
      // current ground position.
      Brain = new WalkingBrain( this, this.WorldPosition2D );
    }
    #endregion

    public IBody Partner
    {
      get
      {
        return _partner;
      }
      set
      {
        _partner = value;
      }
    }

    #region IBody Members

    public BaseAnimal ConnectedAnimal
    {
      // Lets code holding an IBody reach the concrete animal; for BaseAnimal this is the object
      // itself.
      get { return this; }
    }

    #endregion
  }
}
