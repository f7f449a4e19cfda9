/*
 * A round pop-up menu that fans its buttons out from the centre. AddButtons makes one button per
 * Hashtable entry plus a CLOSE button, placing their final rectangles evenly on a circle and
 * starting each one collapsed at the centre. The next Update then grows them toward those
 * rectangles over 200 ms, and mouse clicks are ignored during that time. Show and Hide put the
 * menu on and off the ContextMenu layer through the controller. UnsetActionCollection should run
 * before AddButtons gets a new set, because AddButtons appends to the lists kept for the
 * animation.
 */
namespace Game.Panels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;
    using Controls;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Game = global::Game.Game;

    internal class ContextMenu : Control
    {
        /// <summary>
        /// This value is both the inset of the circle from the edge and half the button width, so
        /// each button rectangle is centred on its circle point.
        /// </summary>
        private const int PADDING = 75;
        private const int BUTTON_WIDTH = 150;
        private const int BUTTON_HEIGHT = 50;
        private const int ANIMATION_TIME = 200;
        private Texture2D buttonTexture;
        private SpriteFont font;
        private IModel model;
        private IController ctrl;
        private SpriteBatch spriteBatch;
        private List<Control> currentChildren;
        private List<Rectangle> finalButtonsPosition;
        private bool beginAnimation;
        private bool animationInProgress;
        private int animationTime;
        private Point O;
        private float R;

        public ContextMenu()
        {
            model = Game.Instance;
            ctrl = Controller.Instance;

            ContentManager contentManager = model.Content;
            GraphicsDevice graphicsDevice = model.GraphicsDevice;

            buttonTexture = contentManager.Load<Texture2D>("btn_01_wide");
            font = contentManager.Load<SpriteFont>("MainFont");

            spriteBatch = new SpriteBatch(graphicsDevice);
            currentChildren = new List<Control>();
            finalButtonsPosition = new List<Rectangle>();
            Width = 330;
            Height = 330;
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
        }

        public void AddButtons(Hashtable actions)
        {
            O = new Point(Width / 2, Height / 2);
            // With the 330 wide menu, O is (165, 165) and R is 165 - 75 = 90.
            R = Width / 2f - PADDING;

            int buttonNum = 1;

            foreach (string action in actions.Keys)
            {
                Button button = new Button(spriteBatch, buttonTexture, buttonTexture, font);

                int x = (int) (R * Math.Sin(2.0 * Math.PI / (actions.Count + 1) * buttonNum));
                // The circle is split into Count + 1 slots starting at slot 1, which leaves the
                // last slot for CLOSE. With 3 actions the offsets are (90, 0), (0, -90) and (-90,
                // 0), and CLOSE gets (0, 90).
                int y = (int) (R * Math.Cos(2.0 * Math.PI / (actions.Count + 1) * buttonNum));

                button.Left = O.X;
                button.Top = O.Y;
                button.Width = 1;
                button.Height = 1;

                button.Text = action;

                finalButtonsPosition.Add(new Rectangle(x - PADDING, y - BUTTON_HEIGHT / 2,
                    BUTTON_WIDTH, BUTTON_HEIGHT));

                // Each Hashtable value must be a MouseHandler, or this cast throws. Key order
                // follows the Hashtable, not the order in which the actions were added.
                button.MouseDown += (MouseHandler)actions[action];
                AddChild(button);
                // currentChildren and finalButtonsPosition grow together, so index i in one
                // matches index i in the other during the animation.
                currentChildren.Add(button);
                ++buttonNum;
            }
            // exit button
            int tX = (int)(R * Math.Sin(2.0 * Math.PI / (actions.Count + 1) * buttonNum));
            int tY = (int)(R * Math.Cos(2.0 * Math.PI / (actions.Count + 1) * buttonNum));

            Button btnCancel = new Button(spriteBatch, buttonTexture, buttonTexture, font);
            finalButtonsPosition.Add(new Rectangle(tX - PADDING, tY - BUTTON_HEIGHT / 2,
                BUTTON_WIDTH, BUTTON_HEIGHT));

            btnCancel.Text = "CLOSE";
            btnCancel.MouseDown += delegate(object s, MouseState ms, Ray r, Vector3 v) { Hide(); };
            btnCancel.Left = O.X;
            btnCancel.Top = O.Y;
            btnCancel.Width = 1;
            btnCancel.Height = 1;

            AddChild(btnCancel);
            currentChildren.Add(btnCancel);

            // The animation itself is started by the next Update.
            beginAnimation = true;
        }

        protected override void OnMouseDown(MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            // Clicks reach the buttons only after the fan-out animation ends.
            if (!animationInProgress)
            {
                base.OnMouseDown(mouseState, mouseRay, crossPoint);
            }
        }

        public void Show()
        {
            // Hiding first takes the menu off the layer before it is shown again.
            Hide();
            ctrl.ShowControl(this, LayerID.ContextMenu);
        }

        public void Hide()
        {
            ctrl.HideControl(this, LayerID.ContextMenu);
        }


        public void UnsetActionCollection()
        {
            foreach (Control button in currentChildren)
            {
                RemoveChild(button);
            }
            // Both lists are cleared together to keep their indices matched.
            currentChildren.Clear();
            finalButtonsPosition.Clear();
        }

        public override void Update(GameTime t)
        {
            base.Update(t);

            if (beginAnimation)
            {
                beginAnimation = false;
                animationInProgress = true;
                animationTime = 0;
            }

            if (animationInProgress)
            {
                // Only the Milliseconds part of the elapsed time is added, and the total is capped
                // at 200.
                animationTime = Math.Min(animationTime + t.ElapsedGameTime.Milliseconds, ANIMATION_TIME);

                int i = 0;
                foreach (Control button in currentChildren)
                {
                    // Linear interpolation; at 100 ms the button is halfway to its offset and half
                    // its size. The last frame ends on the final size, since animationTime stops at
                    // ANIMATION_TIME.
                    button.Left = (int)(O.X + finalButtonsPosition[i].X * ((float)animationTime / ANIMATION_TIME));
                    button.Top = (int)(O.Y + finalButtonsPosition[i].Y * ((float)animationTime / ANIMATION_TIME));
                    button.Width = (int)(finalButtonsPosition[i].Width * ((float)animationTime / ANIMATION_TIME));
                    button.Height = (int)(finalButtonsPosition[i].Height * ((float)animationTime / ANIMATION_TIME));
                    ++i;
                }

                if (animationTime >= ANIMATION_TIME)
                {
                    animationInProgress = false;
                    animationTime = 0;
                }
            }
        }
    }
}
