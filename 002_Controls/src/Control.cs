/*
 * Builds a tree of UI elements in which each control holds Left and Top relative to its parent and
 * caches its absolute screen rectangle. Changing position or size, and AddChild, recomputes that
 * cache for the control and every descendant. Mouse input enters through DispatchMouseAction,
 * which offers it to children before the control itself. The public Fire methods forward to
 * virtual On methods that subclasses override and that raise the matching events. Update, Draw and
 * the draw-effect hooks walk the children in list order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Common;

namespace Controls
{
    public class Control : IMouseListener, IGameObject, IUpdateable, ICustomDrawable, IDrawable
    {
        protected bool isEnabled = true;
        protected ControlMouseState controlMouseState;


        public Control()
        {
            // Created here, so subclass constructors that rely on the implicit base call still get
            // an empty child list and their own mouse-state tracker.
            children = new List<Control>();
            controlMouseState = new ControlMouseState(this);
        }

        private Control parent;
        public bool Transparent
        {
            get { return transparent;  }
            set { transparent = value;}
        }
        private List<Control> children;
        public List<Control> Children
        {
            get
            {
                return children;
            }
        }
        /// <summary>
        /// When true, DispatchMouseAction still passes input to the children but this control never
        /// handles it.
        /// </summary>
        protected bool transparent;

        /// <summary>
        /// Cached copy set by RecalculateOnScreenPosition; unlike GetOnScreenPosition it does not
        /// reflect layout fields written without a setter.
        /// </summary>
        protected Rectangle ScreenPosition
        {
            get { return screenPosition; }
        }

        object tag;
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Rejects the control itself and any control that already has a parent. Recalculating this
        /// control after linking cascades to the new child, giving it a correct ScreenPosition.
        /// </summary>
        public virtual void AddChild(Control control)
        {
            if(control == this)
            {
                throw new InvalidOperationException("Nie mozna dodac kontrolki do siebie samej, glupcze");
            }
            if (control.Parent != null)
            {
                throw new InvalidOperationException("Dziecko juz jest dodane do jakiegos rodzica. Usun je stamtad najpierw");
            }
            control.Parent = this;
            Children.Add(control);
            RecalculateOnScreenPosition();
        }
        public void RemoveChild(Control control)
        {
            // Clears the parent link even if the control was not in this list, and does not
            // recompute the removed control's cached rectangle.
            control.Parent = null;
            Children.Remove(control);
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
        public Control Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        protected int width;
        /// <summary>
        /// Szerokość kontrolki (dla celów wyliczania pozycji kliknięcia, tło, itp)
        /// </summary>
        public virtual int Width
        {
            get { return width; }
            // Each layout setter, here and for Height, Top and Left, recomputes the cached
            // rectangle of this control and its whole subtree.
            set { width = value;  RecalculateOnScreenPosition();}
        }
        protected int height;
        /// <summary>
        /// Wysokość kontrolki (dla celów wyliczania pozycji kliknięcia, tło, itp)
        /// </summary>
        public virtual int Height
        {
            get { return height; }
            set { height = value; RecalculateOnScreenPosition(); }
        }

        protected int top;
        public int Top
        {
            get { return top; }
            set { top = value; RecalculateOnScreenPosition(); }
        }

        protected int left;
        public int Left
        {
            get { return left; }
            set { left = value; RecalculateOnScreenPosition(); }
        }

        Rectangle screenPosition;

        /// <summary>
        /// Adds every ancestor's Left and Top on each call; size is unchanged. Example: Left 10,
        /// Top 5 inside a parent at (100, 50), whose parent sits at (20, 0), gives (130, 55).
        /// </summary>
        public Rectangle GetOnScreenPosition()
        {
            Rectangle onScreenPosition = new Rectangle(Left, Top, Width, Height);
            Control temp = Parent;
            while(temp != null)
            {
                onScreenPosition.X += temp.Left;
                onScreenPosition.Y += temp.Top;
                temp = temp.Parent;
            }
            return onScreenPosition;
        }

        /// <summary>
        /// Walks the whole subtree because moving a parent shifts every descendant's absolute
        /// rectangle.
        /// </summary>
        protected virtual void RecalculateOnScreenPosition()
        {
            screenPosition = GetOnScreenPosition();
            foreach (Control c in Children)
                c.RecalculateOnScreenPosition();
        }


        /// <summary>
        /// Each Fire method only calls its virtual On method, so overrides add behaviour and still
        /// raise the event by calling base.
        /// </summary>
        public void FireMouseClicked(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseClicked(mouseState, mouseRay, crossPoint);
        }
        public  void FireMouseDown(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseDown(mouseState, mouseRay, crossPoint);
        }
        public void FireMouseUp(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseUp(mouseState, mouseRay, crossPoint);
        }
        public void FireMouseMove(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseMove(mouseState, mouseRay, crossPoint);
        }
        public void FireMouseEnter(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseEnter(mouseState, mouseRay, crossPoint);
        }
        public void FireMouseLeave(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseLeave(mouseState, mouseRay, crossPoint);
        }
        public virtual void FireMouseOver(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            OnMouseOver(mouseState, mouseRay, crossPoint);
        }


        protected virtual void OnMouseClicked(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            // Raises the event only when it has subscribers, passing this control as sender.
            if (MouseClicked != null)
                MouseClicked(this, mouseState, mouseRay, crossPoint);
        }
        protected virtual void OnMouseDown(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseDown != null)
                MouseDown(this, mouseState, mouseRay, crossPoint);
        }
        protected virtual void OnMouseUp(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseUp != null)
                MouseUp(this, mouseState, mouseRay, crossPoint);
        }

        protected virtual void OnMouseOver(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseOver != null)
                MouseOver(this, mouseState, mouseRay, crossPoint);
        }

        protected virtual void OnMouseMove(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseMove != null)
                MouseMove(this, mouseState, mouseRay, crossPoint);
        }
        protected virtual void OnMouseEnter(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseEnter != null)
                MouseEnter(this, mouseState, mouseRay, crossPoint);
        }
        protected virtual void OnMouseLeave(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            if (MouseLeave != null)
                MouseLeave(this, mouseState, mouseRay, crossPoint);
        }

        /// <summary>
        /// Returns true as soon as any child reports the input handled, so earlier children shadow
        /// later ones and the parent. Otherwise an opaque control returns its ControlMouseState's
        /// answer, and a transparent one returns false so the caller keeps looking.
        /// </summary>
        public virtual bool DispatchMouseAction(MouseState mouseState, Ray mouseRay)
        {
            foreach (Control c in Children)
            {
                if (c.DispatchMouseAction(mouseState, mouseRay))
                    return true;
            }
            if (!transparent)
                return controlMouseState.UpdateMouseState(mouseState, mouseRay);
            else
                return false;
        }

        public bool HitTest(MouseState mouseState, Ray mouseRay, out Vector3 crossPoint)
        {
            // The ray is not used and crossPoint is always Vector3.Zero. The mouse pixel is a 1x1
            // rectangle, so a 100-wide control at X 0 is hit for mouse X 0 to 99.
            crossPoint = Vector3.Zero;
            return GetOnScreenPosition().Intersects(new Rectangle(mouseState.X, mouseState.Y, 1, 1));
        }

        // IMouseListener implementation
        public event MouseHandler MouseClicked;
        public event MouseHandler MouseDown;
        public event MouseHandler MouseUp;
        public event MouseHandler MouseMove;
        public event MouseHandler MouseEnter;
        public event MouseHandler MouseLeave;
        public event MouseHandler MouseOver;
        // IUpdateable
        public virtual void Update(GameTime t)
        {
            // Only recurses; overrides must call base to keep children updating.
            foreach (Control c in Children)
                c.Update(t);
        }

        public bool Enabled
        {
            get { return isEnabled; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// UpdateOrder, DrawOrder and Visible are fixed, so ordering comes only from the children
        /// list.
        /// </summary>
        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;
        /////////////
        /// IDRAWABLE

        public virtual void Draw(GameTime gameTime)
        {
            // Runs after whatever an override draws before calling base, so children appear on
            // top, in list order.
            foreach (Control c in Children)
                c.Draw(gameTime);
        }

        public int DrawOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> VisibleChanged;

        public void FireMouseRightClicked(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
        }

        public void FireMouseRightUp(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
        }

        public void FireMouseRightDown(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
        }

        public event MouseHandler MouseRightClicked;

        public event MouseHandler MouseRightDown;

        public event MouseHandler MouseRightUp;


        /// <summary>
        /// The base versions of both draw-effect hooks only forward to the children.
        /// </summary>
        public virtual void BeforeDrawEffects(GameTime time)
        {
            foreach (Control child in Children)
                child.BeforeDrawEffects(time);
        }

        public virtual void AfterDrawEffects(GameTime time)
        {
            foreach (Control child in Children)
                child.AfterDrawEffects(time);
        }
    }
}
