/*
 * Extends Button with an icon on the left and a count on the right, drawn in a second Begin/End
 * pass after Button.Draw has drawn the background, text and children. The icon and font must both
 * be non-null.
 */
using System;
using System.Linq;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Controls
{
    public class IconNameValueButton : Button
    {
        private Texture2D icon;
        private Rectangle iconPosition;
        private Vector2 valueTextPosition;
        private int value;
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public IconNameValueButton(SpriteBatch spriteBatch, Texture2D bgNormal, Texture2D bgClicked, Texture2D icon, SpriteFont font) : base(spriteBatch, bgNormal, bgClicked, font)
        {
            this.icon = icon;
            // Integer division: a 64x64 icon on a 40-high background gives 64 * (64 / 40) = 64;
            // Draw recomputes both layout values every frame.
            iconPosition = new Rectangle(0, 0, icon.Width * (icon.Height / bgNormal.Height), bgNormal.Height);

            valueTextPosition = new Vector2(Width - 100, Height - (Math.Min(icon.Height, bgNormal.Height) / 2));
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);


            // Scales the icon to the background height and insets it: a 64x64 icon on a 40-high
            // background becomes 30x35 at (X + 10, Y + 5).
            iconPosition = new Rectangle(ScreenPosition.X + 10, ScreenPosition.Y+5, (int)(icon.Width * ((float)graphicsNormal.Height / icon.Height)) - 10, graphicsNormal.Height - 5);
            String valueText = "$" + this.value.ToString();
            // Only the height of this measurement is used, to center the count vertically.
            Vector2 valueTextSize = font.MeasureString(valueText);

            valueTextPosition = new Vector2(ScreenPosition.X + Width -40, ScreenPosition.Y + Height / 2 - valueTextSize.Y/2);
            spriteBatch.Begin();
            spriteBatch.Draw(icon, iconPosition, Color.White);
            spriteBatch.DrawString(font, "x " + this.value.ToString(), valueTextPosition, Color.White);
            spriteBatch.End();
        }

        protected override void RecalculateOnScreenPosition()
        {
            base.RecalculateOnScreenPosition();
        }

    }
}
