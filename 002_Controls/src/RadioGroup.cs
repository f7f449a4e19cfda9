/*
 * Builds a vertical list of CheckBox and Label pairs, one per AddCheckBox call, and tracks one
 * selected box whose Tag SelectedObject returns. Pressing an unchecked box unchecks every box and
 * calls the constructor's callback; releasing over that same box checks it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Common;

namespace Controls
{
    public class RadioGroup : Control
    {
        private List<CheckBox> boxes;
        private Texture2D checkBoxBackground;
        private Texture2D checkBoxIcon;
        private SpriteBatch spriteBatch;
        private CheckBox selectedCheckBox;
        private GraphicsDevice device;
        private SpriteFont font;

        private MouseHandler itemSelected;

        private int CURRENT_HEIGHT;
        private int CHECK_BOX_HEIGHT = 50;
        private int CHECK_BOX_WIDTH = 50;
        private int PADDING = 10;

        public RadioGroup(SpriteBatch spriteBatch, Texture2D checkBoxBackground, Texture2D checkBoxIcon, GraphicsDevice device,
            SpriteFont font, MouseHandler itemSelectedAction)
        {
            boxes = new List<CheckBox>();
            this.checkBoxBackground = checkBoxBackground;
            this.checkBoxIcon = checkBoxIcon;
            this.spriteBatch = spriteBatch;
            this.device = device;
            this.font = font;
            this.itemSelected = itemSelectedAction;
        }

        public void AddCheckBox(String text, Object tag)
        {
            CheckBox newCheckBox = new CheckBox(spriteBatch, checkBoxIcon, checkBoxBackground);
            
            // The label starts at x = 60, 10 px below the row top, then moves down half its own
            // height.
            Label label = new Label(device, font, text, new Vector2(CHECK_BOX_WIDTH + PADDING, CURRENT_HEIGHT + PADDING), Color.Black);
            label.Top = label.Top + label.Height / 2;

            // Rows are 50 px apart: the third box gets Top 100 and the group's Height becomes 150.
            newCheckBox.Top = CURRENT_HEIGHT;

            newCheckBox.Tag = tag;

            boxes.Add(newCheckBox);
            newCheckBox.MouseDown += delegate(Object sender, MouseState state, Ray r, Vector3 v)
            {
                CheckBox box = (CheckBox)sender;
                if (box.IsChecked == false)
                {
                    foreach (var cbox in boxes)
                    {
                        cbox.isChecked = false;
                    }
                    this.selectedCheckBox = box;
                    // Passes the group, not the box, as sender; the callback must be non-null.
                    itemSelected(this, state, r, v);
                }
            };

            newCheckBox.MouseUp += delegate(Object sender, MouseState state, Ray r, Vector3 v)
            {
                
                if (selectedCheckBox == (CheckBox)sender)
                {
                    ((CheckBox)sender).isChecked = true;
                }
                
            };

            newCheckBox.isChecked = false;

            // Every call resets the selection to the first box added, dropping any earlier choice.
            selectedCheckBox = boxes[0];
            selectedCheckBox.isChecked = true;

            CURRENT_HEIGHT += CHECK_BOX_HEIGHT;
            this.Height = CURRENT_HEIGHT;
            // Width covers only the box column, so labels lie outside the group's rectangle.
            this.Width = CHECK_BOX_WIDTH;

            // The label is added first, so it is drawn first and offered mouse input first.
            this.AddChild(label);
            this.AddChild(newCheckBox);

        }

        public object SelectedObject
        {
            // Throws NullReferenceException before any AddCheckBox call, since no box is selected
            // yet.
            get { return selectedCheckBox.Tag; }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

        }

    }
}
