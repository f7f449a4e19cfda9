/*
 * Holds an ordered list of game objects and forwards each frame's update, draw and both
 * draw-effect passes to them in insertion order. Every object added must also implement
 * IUpdateable, IDrawable and ICustomDrawable, because the loops cast without checking and a
 * missing interface throws InvalidCastException. Mouse input goes to the objects implementing
 * IMouseListener, and a counter tracks nested mouse captures.
 */
using System;
using System.Collections.Generic;
using Common;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public class Layer : ILayer
    {
        /// <summary>
        /// Gets the next mouse action and dispatches it to every game object implementing IMouseListener. 
        /// </summary>
        //takes state of mouse and ray coming out of the mouse. checks if any object uses the ray, if so, returns true;
        public bool DispatchMouseAction(MouseState mouseState, Ray mouseRay)
        {          
            // Listeners are asked in list order, and the first that returns true consumes the
            // action; later ones never see it.
            foreach (IGameObject gameObject in gameObjects)
            {
                if (gameObject is IMouseListener)
                {
                    if (((IMouseListener)gameObject).DispatchMouseAction(mouseState, mouseRay))
                        return true;
                }
            }
            return false;
        }

        private List<IGameObject> gameObjects;
        private int mouseCaptureCount;
        private bool isCelShaded;

        public Layer(bool isCelShaded)
        {
            this.isCelShaded = isCelShaded;
            // Adding or removing objects while one of the loops below runs, for example from an
            // object's Update, makes the List enumerator throw InvalidOperationException.
            gameObjects = new List<IGameObject>();
            mouseCaptureCount = 0;
        }

        public void AddGameObject(IGameObject gameObject)
        {
            // There is no duplicate check, so an object added twice is updated and drawn twice.
            gameObjects.Add(gameObject);
        }

        public void RemoveGameObject(IGameObject gameObject)
        {
            // Removes only the first occurrence, and does nothing if the object is absent.
            gameObjects.Remove(gameObject);
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            foreach (IGameObject gameObject in gameObjects)
                ((IUpdateable)gameObject).Update(gameTime);
        }

        public int UpdateOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        public void Draw(GameTime gameTime)
        {
            foreach (IGameObject gameObject in gameObjects)
                ((IDrawable)gameObject).Draw(gameTime);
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

        #endregion

        #region ILayer Members

        public bool IsCelShaded()
        {
            return isCelShaded;
        }

        public void CaptureMouse()
        {
            // Captures nest: the mouse stays captured until each CaptureMouse is matched by a
            // release.
            mouseCaptureCount++;
        }

        public void ReleaseCaptureMouse()
        {
            mouseCaptureCount--;
            // Extra releases clamp at zero, so they do not leave a debt that later captures must
            // repay.
            if (mouseCaptureCount < 0) mouseCaptureCount = 0;
        }

        public bool IsMouseCaptured
        {
            get { return mouseCaptureCount > 0; }
        }

        #endregion


        #region ICustomDrawable Members

        public void BeforeDrawEffects(GameTime time)
        {
            foreach (IGameObject gameObject in gameObjects)
                ((ICustomDrawable)gameObject).BeforeDrawEffects(time);
        }

        public void AfterDrawEffects(GameTime time)
        {
            foreach (IGameObject gameObject in gameObjects)
                ((ICustomDrawable)gameObject).AfterDrawEffects(time);
        }

        #endregion

        #region ILayer Members


        public void HardRemoveGameObject(IGameObject gameObject)
        {
            // Same list operation as RemoveGameObject, with the same rules.
            gameObjects.Remove(gameObject);
        }

        public void HardAddGameObject(IGameObject gameObject)
        {
            gameObjects.Add(gameObject);
        }

        #endregion
    }
}
