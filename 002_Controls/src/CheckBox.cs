/*
 * A panel that flips a checked flag on each mouse press and, while the flag is set, draws a check
 * icon over its background at the panel's screen position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Common;

namespace Controls
{
    public class CheckBox : Panel
    {
        /// <summary>
        /// Starts checked; it is internal so code in the same assembly can set it, while IsChecked
        /// only reads it.
        /// </summary>
        internal bool isChecked = true;
        private Texture2D iconCheck;

        public bool IsChecked
        {
            get { return isChecked; }
        }

        public CheckBox(SpriteBatch spriteBatch, Texture2D iconCheck, Texture2D background)
            : base(background, spriteBatch)
        {
            this.iconCheck = iconCheck;
        }

        protected override void OnMouseDown(MouseState mouseState, 
            Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
            base.OnMouseDown(mouseState, mouseRay, crossPoint);

            if (isChecked)
            {
                isChecked = false;
            }
            else
            {
                isChecked = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The background is drawn by the base first so the check icon lands on top; the icon
            // uses its own Begin/End pair.
            base.Draw(gameTime);
            spriteBatch.Begin();            

            if (isChecked)
                spriteBatch.Draw(iconCheck, ScreenPosition, Color.White);            

            spriteBatch.End();
        }
    }
}
