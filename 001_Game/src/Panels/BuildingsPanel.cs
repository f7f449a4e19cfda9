/*
 * Full-screen panel for choosing a building. LoadContent builds a background the size of the
 * current resolution, places the building panel inside it and adds a close button plus one icon
 * button per building class from the building manager. Hovering over a button shows the class's
 * name and description at the cursor. A click either selects the class in the controller and
 * closes the panel or, when the class cannot be built, shows the reason in a message box. Nothing
 * is laid out until LoadContent runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Controls;
using Common;

namespace Game.Panels
{
    public class BuildingsPanel : Control
    {
        /// <summary>
        /// Number of building buttons per row before the layout wraps to the next row.
        /// </summary>
        private const int RowLimit = 4;

        private Panel panel;
        private ScrolledContainer container;
        private GraphicsDevice device;
        private SpriteBatch spriteBatch;
        private IModel model;
        private IController ctrl;
        private SpriteFont font;
        private SpriteFont btnFont;

        public BuildingsPanel()
            : base()
        {
            model = Game.Instance;
            ctrl = Controller.Instance;
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
            // The label font comes from the game's content manager, while the button font and
            // textures come from the manager passed in.
            font = Game.Instance.Content.Load<SpriteFont>("MainFont");

            this.device = device;
            spriteBatch = new SpriteBatch(device);
            btnFont = content.Load<SpriteFont>("Courier New");
            Texture2D panelTexture = content.Load<Texture2D>("buildings_panel");
            Texture2D bgTexture = content.Load<Texture2D>("panels_bg");

            Panel bgPanel = new Panel(
                bgTexture,
                spriteBatch,
                0,
                0,
                Game.Instance.CurrentResolution.X,
                Game.Instance.CurrentResolution.Y
            );

            bgPanel.Left = 0;
            bgPanel.Top = 0;
            bgPanel.Width = Game.Instance.CurrentResolution.X;
            bgPanel.Height = Game.Instance.CurrentResolution.Y;

            this.AddChild(bgPanel);

            // The control itself is also sized to the full resolution, like its background.
            this.Left = 0;
            this.Top = 0;
            this.Width = Game.Instance.CurrentResolution.X;
            this.Height = Game.Instance.CurrentResolution.Y;

            // The panel's position is whatever Game.Instance.PanelPosition returns for the
            // texture's size.
            Point position = Game.Instance.PanelPosition(panelTexture.Width, panelTexture.Height);

            panel = new Panel(
                panelTexture,
                spriteBatch,
                position.X,
                position.Y,
                panelTexture.Width,
                panelTexture.Height
            );
            bgPanel.AddChild(panel);

            // The close button reads panel.Width, so it can only be created after panel is
            // assigned above.
            panel.AddChild(CreateCloseButton());
            FillPanelWithBuildings();
        }

        private Control CreateCloseButton()
        {
            Texture2D btnTexture = Game.Instance.Content.Load<Texture2D>("btn_01_wide");
            // Placed 30 pixels from the panel's right edge at a fixed top of 570, using the same
            // texture for both button states.
            Button btn = new Button(spriteBatch, btnTexture, btnTexture,
                panel.Width - btnTexture.Width - 30,
                570,
                btnTexture.Width,
                btnTexture.Height);
            btn.Font = font;
            btn.Text = "Close";
            btn.MouseClicked += new MouseHandler(closeBtn_MouseClicked);
            return btn;
        }

        private void closeBtn_MouseClicked(object sender, Microsoft.Xna.Framework.Input.MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            Controller.Instance.ClosePanel(this, LayerID.BuildingsPanel);
            // Closing this way also returns the toolbox to HAND, which a building pick does not
            // do.
            Controller.Instance.ToolBoxState = ToolBoxState.HAND;
        }

        private void FillPanelWithBuildings()
        {
            List<BuildingClass> buildingClasses = model.GetBuildingManager().GetBuildingClasses();

            int x = 80;
            int y = 140;
            int count = 0;
            foreach (BuildingClass buildingClass in buildingClasses)
            {
                // Each button is half its icon's size and keeps its building class in Tag, which
                // the mouse handlers cast back.
                Button btn = new Button(spriteBatch, buildingClass.BuildingIcon, buildingClass.BuildingIcon, btnFont);
                btn.Left = x;
                btn.Top = y;
                btn.Width = buildingClass.BuildingIcon.Width / 2;
                btn.Height = buildingClass.BuildingIcon.Height / 2;
                btn.MouseClicked += new MouseHandler(btnBuilding_MouseClicked);
                btn.MouseEnter += new MouseHandler(btnBuilding_MouseEnter);
                btn.MouseLeave += new MouseHandler(btnBuilding_MouseLeave);
                btn.Tag = buildingClass;
                this.panel.AddChild(btn);

                // Buttons advance by width plus 40. With 128-pixel icons (64-pixel buttons) the
                // first row gets x 80, 184, 288 and 392, and the fifth button starts a new row at
                // x 80.
                x += btn.Width + 40;
                count++;
                if (count == RowLimit)
                {
                    count = 0;
                    x = 80;
                    // The row step uses the height of the row's last button plus 20.
                    y += btn.Height + 20;
                }
            }
        }

        private void btnBuilding_MouseLeave(object sender, Microsoft.Xna.Framework.Input.MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            model.ShowTipOnCursor(null);
        }

        private void btnBuilding_MouseEnter(object sender, Microsoft.Xna.Framework.Input.MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            Button btn = (Button)sender;
            BuildingClass bClass = (BuildingClass)btn.Tag;
            model.ShowTipOnCursor(bClass.Name + "\n\n" + bClass.Description);
        }

        void btnBuilding_MouseClicked(object sender, Microsoft.Xna.Framework.Input.MouseState mouseState, Ray mouseRay, Vector3 crossPoint)
        {
            // The tip is cleared first, so it does not stay on screen after the panel closes or
            // the message box opens.
            model.ShowTipOnCursor(null);

            Button btn = (Button)sender;
            BuildingClass bClass = (BuildingClass)btn.Tag;

            String errorMessage;
            // A class that can be built is picked and the panel closes; otherwise the reason is
            // shown.
            if (!bClass.CanBeBuilt(out errorMessage))
            {
                MessageBox box = new MessageBox(errorMessage, null, MessageBoxButtons.Ok);
                box.Show();
            }
            else
            {
                ctrl.SelectedBuildingClass = bClass;
                ctrl.ClosePanel(this, LayerID.BuildingsPanel);
            }
        }
    }
}
