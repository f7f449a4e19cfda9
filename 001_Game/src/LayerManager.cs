/*
 * Holds a fixed array of eleven layers indexed by LayerID and passes updates, drawing and mouse
 * input to them. Drawing and both effect passes go from the highest index down to zero. Mouse
 * dispatch goes upward from zero and stops at the first layer that handles the event, so lower
 * indices are drawn later and get input first. While a layer has captured the mouse, only
 * capturing layers receive events. Adding and removing game objects is passed to the Game instance
 * rather than done on the layers here.
 */
using System;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
public class LayerManager : IUpdateable, ICustomDrawable
  {
    /// <summary>
    /// Must exceed the largest LayerID index in use, because layers are addressed by casting
    /// LayerID to int.
    /// </summary>
    private const int LayersCount=11;
    ILayer[] layers;

    public ILayer[] Layers
    {
      get { return layers; }
    }

    private LayerID lockedLayer = LayerID.None;

    public void CaptureMouse( LayerID layerId )
    {
      layers[(int)layerId].CaptureMouse();
    }

    public void ReleaseCaptureMouse( LayerID layerId )
    {
      layers[(int)layerId].ReleaseCaptureMouse();
    }

    public void AddGameObject( IGameObject gameObject, LayerID layer )
    {
      Game.Instance.AddObjectToAddToLayerList( gameObject, layer );
    }

    public void RemoveGameObject( IGameObject gameObject, LayerID layer )
    {
      Game.Instance.AddObjectToRemoveFromLayerList( gameObject, layer );
    }

    public LayerManager()
    {
      layers = new ILayer[LayersCount];
      for (int i = 0; i < LayersCount; i++)
      {
        // Only the Modal, HUD and Cursor layers are built with true; every other index gets false.
        if( i!=(int)LayerID.Modal && i!=(int)LayerID.HUD && i!=(int)LayerID.Cursor)
          layers[i] = new Layer(false);
        else
          layers[i] = new Layer(true);
      }
        }

    public void DispatchMouseAction(MouseState mouseState, Ray mouseRay )
    {
      //lets check if one of the layers captured mouse 
      bool someoneCapturedMouse=false; 
      
      // This first pass checks every layer, so capture is known before any layer is offered the
      // event.
      for (int i = 0; i < LayersCount; i++)
      {
        if (layers[i].IsMouseCaptured)//yep, he did it
        {
          someoneCapturedMouse=true;
          break;
        }
      }
      
      for( int i = 0; i < LayersCount; i++ )
      {
        //if mouse is not captured by one of the layers, then try each layer untill we find one capable to process this event
        //if mouse is captured by some layer, then try to pass that event to its layer only
        if((!someoneCapturedMouse) || ((someoneCapturedMouse && layers[i].IsMouseCaptured)))
        {
          if( layers[i].DispatchMouseAction( mouseState, mouseRay ) )
            return;
    }
      }
    }
    #region IUpdateable Members

    public bool Enabled
    {
      get { throw new NotImplementedException(); }
    }

    public event System.EventHandler<System.EventArgs> EnabledChanged;

    public void Update( GameTime gameTime )
    {
      for( int i = 0; i < LayersCount; i++ )
      layers[i].Update( gameTime );
    }

    public int UpdateOrder
    {
      get { throw new NotImplementedException(); }
    }

    public event System.EventHandler<System.EventArgs> UpdateOrderChanged;

    #endregion

    #region IDrawable Members

    public void Draw( GameTime gameTime )
    {
      for( int i = LayersCount-1; i >= 0; i-- )
        (layers[i]).Draw( gameTime );
    }

    public int DrawOrder
    {
      get { throw new NotImplementedException(); }
    }

    public event System.EventHandler<System.EventArgs> DrawOrderChanged;

    public bool Visible
    {
      get { throw new NotImplementedException(); }
    }

    public event System.EventHandler<System.EventArgs> VisibleChanged;

    #endregion

    #region ICustomDrawable Members

    public void BeforeDrawEffects( GameTime time ) //Effect pre processing pass
    {
      for( int i = LayersCount-1; i >= 0; i-- )
        layers[i].BeforeDrawEffects( time );
    }

    public void AfterDrawEffects( GameTime time ) //Effect post processing pass
    {
      for( int i = LayersCount-1; i >= 0; i-- )
        layers[i].AfterDrawEffects( time );
    }

    #endregion
  }
}
