/*
 * Turns raw per-frame mouse snapshots into element-level events for one IMouseListener.
 * UpdateMouseState asks the listener to hit-test the mouse ray. On a hit, it compares buttons and
 * position with the stored previous snapshot and fires enter or over, press, release, click and
 * move. On a miss, it fires leave once and drops any unfinished click. Edges are found only
 * between successive calls, so each new state has to be passed in, and the return value tells the
 * caller whether this frame hit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Common
{
    /// <summary>
    /// Signature shared by every listener event; crossPoint is the point the listener's HitTest
    /// reported for the current frame.
    /// </summary>
    public delegate void MouseHandler(object sender, MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
    public interface IMouseListener
    {
        bool DispatchMouseAction(MouseState mouseState, Ray mouseRay);
        event MouseHandler MouseClicked;
        event MouseHandler MouseDown;
        event MouseHandler MouseUp;
        event MouseHandler MouseRightClicked;
        event MouseHandler MouseRightDown;
        event MouseHandler MouseRightUp;
        event MouseHandler MouseMove;
        event MouseHandler MouseEnter;
        event MouseHandler MouseLeave;
        event MouseHandler MouseOver;
        void FireMouseClicked(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseDown(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseUp(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseMove(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseEnter(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseLeave(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseOver(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        /// <summary>
        /// Reports whether the ray hits the listener and, through crossPoint, where; its result
        /// picks the hit or miss branch of UpdateMouseState.
        /// </summary>
        bool HitTest(MouseState mouseState, Ray mouseRay, out Vector3 crossPoint);
        void FireMouseRightClicked(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseRightUp(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
        void FireMouseRightDown(MouseState mouseState, Ray mouseRay, Vector3 crossPoint);
    }

    
    public class ControlMouseState
    {
        public ControlMouseState(IMouseListener mouseListener)
        {
            this.mouseListener = mouseListener;
        }

        /// <summary>
        /// Last snapshot seen while over the listener. It is not refreshed on misses, so after
        /// re-entry edges are measured against the last inside frame, and a button pressed outside
        /// and still held on entry reads as a fresh press.
        /// </summary>
        private MouseState prevMouseState;
        private IMouseListener mouseListener;
        /// <summary>
        /// Set by a left press seen inside and cleared by a release or a leave, so Clicked needs
        /// both press and release inside with no exit between.
        /// </summary>
        private bool isClicking;
        private bool isRightClicking;
        private bool isMouseInside;
        public bool UpdateMouseState(MouseState mouseState, Ray mouseRay)
        {
            Vector3 crossPoint;
            if (mouseListener.HitTest(mouseState,mouseRay, out crossPoint))
            {
                // Over fires only from the second inside frame on: this check runs before the
                // Enter branch sets isMouseInside.
                if (isMouseInside)
                    mouseListener.FireMouseOver(mouseState, mouseRay, crossPoint);
                if (!isMouseInside)
                {
                    isMouseInside = true;
                    mouseListener.FireMouseEnter(mouseState, mouseRay, crossPoint);
                }
                if (prevMouseState.RightButton == ButtonState.Released
                    && mouseState.RightButton == ButtonState.Pressed)
                {
                    isRightClicking = true;
                    mouseListener.FireMouseRightDown(mouseState, mouseRay, crossPoint);
                }
                if (prevMouseState.RightButton == ButtonState.Pressed
                    && mouseState.RightButton == ButtonState.Released)
                {
                    mouseListener.FireMouseRightUp(mouseState, mouseRay, crossPoint);
                    if (isRightClicking)
                    {
                        isRightClicking = false;
                        mouseListener.FireMouseRightClicked(mouseState, mouseRay, crossPoint);
                    }
                }
                if (prevMouseState.LeftButton == ButtonState.Released
                    && mouseState.LeftButton == ButtonState.Pressed)
                {
                    isClicking = true;
                    mouseListener.FireMouseDown(mouseState, mouseRay, crossPoint);
                }
                // Up fires for any release seen inside, Clicked only if isClicking survived;
                // pressing inside, leaving, returning and releasing gives Up with no Clicked,
                // because the leave cleared the flag.
                if (prevMouseState.LeftButton == ButtonState.Pressed
                    && mouseState.LeftButton == ButtonState.Released)
                {
                    mouseListener.FireMouseUp(mouseState, mouseRay, crossPoint);
                    if (isClicking)
                    {
                        isClicking = false;
                        mouseListener.FireMouseClicked(mouseState, mouseRay, crossPoint);
                    }
                }
                // Move fires on any change of X or Y between inside frames, including the first
                // frame back if the pointer differs from the last inside snapshot.
                if (prevMouseState.X != mouseState.X
                    || prevMouseState.Y != mouseState.Y)
                {
                    mouseListener.FireMouseMove(mouseState, mouseRay, crossPoint);
                }
            }
            else
            {
                // Leave fires once per exit; the cleared isMouseInside keeps later misses silent.
                if (isMouseInside)
                {
                    isClicking = false;
                    isRightClicking = false;
                    isMouseInside = false;
                    mouseListener.FireMouseLeave(mouseState, mouseRay, crossPoint);
                }
                // The early return on a miss is what leaves prevMouseState untouched.
                return false;
            }
            this.prevMouseState = mouseState;
            return true;
        }


    }
}
