/*
 * Draws an optional background texture stretched over the control's screen rectangle, then its
 * children, and offers a Closed event raised by Close.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Controls
{
    public class Panel : Control
    {
        protected Texture2D backgroundTex;

        protected SpriteBatch spriteBatch;

        public Panel(Texture2D backgroundTex, SpriteBatch spriteBatch)
        {
            // Sizes the panel from the texture by writing fields, so the cached ScreenPosition is
            // not refreshed here; with a null texture the size stays 0.
            if (backgroundTex != null) {
                this.backgroundTex = backgroundTex;
                width = backgroundTex.Width;
                height = backgroundTex.Height;
            }
            if (spriteBatch != null) {
                this.spriteBatch = spriteBatch;
            }
        }

        public Panel(Texture2D backgroundTex, SpriteBatch spriteBatch, int x, int y, int width, int height)
        {
            this.backgroundTex = backgroundTex;
            this.spriteBatch = spriteBatch;
            
            // Each setter recalculates the cached rectangle, so it is current after construction.
            this.Left = x;
            this.Top = y;
            this.Width = width;
            this.Height = height;
            
        }

        public override void Draw(GameTime gameTime)
        {
            if (backgroundTex != null)
            {
                Rectangle pos = GetOnScreenPosition();
                spriteBatch.Begin();
                spriteBatch.Draw(backgroundTex, pos, Color.White);
                spriteBatch.End();
            }
            base.Draw(gameTime);
        }

        public void Close()
        {
            // Passes null event arguments and leaves the panel in its parent's children.
            if (Closed != null)
                Closed(this, null);
        }

        public event EventHandler Closed;
    }
}
