/*
 * Draws a single text string with a font and colour at the control's on-screen position, and
 * reports its own size as the measured size of that text. Each label creates its own SpriteBatch
 * and wraps its drawing in a separate Begin/End pair.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Controls
{
    public class Label : Control
    {
        private GraphicsDevice graphicsDevice;
        private string text;
        private SpriteFont spriteFont;
        private SpriteBatch spriteBatch;
        private Color color;

        public Label(GraphicsDevice graphicsDevice, SpriteFont spriteFont)
        {
            // Only this constructor marks the label transparent; the positioned constructor below
            // keeps the base default.
            this.Transparent = true;
            this.graphicsDevice = graphicsDevice;
            this.spriteFont = spriteFont;
            this.color = Color.Black;
            spriteBatch = new SpriteBatch(graphicsDevice);            
        }

        public Label(GraphicsDevice graphicsDevice, SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            this.graphicsDevice = graphicsDevice;
            this.spriteFont = spriteFont;
            this.spriteBatch = new SpriteBatch(graphicsDevice);
            this.text = text;
            // Position is written directly to the base layout fields and fractions are truncated,
            // so (12.7, 30.2) becomes left 12, top 30.
            this.left = (int)position.X;
            this.top = (int)position.Y;
            this.color = color;
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Size follows the text: changing Text changes Width and Height at once, and null text
        /// measures as 0 by 0. Only the getters are overridden, so values assigned through the base
        /// setters do not show here.
        /// </summary>
        public override int Width
        {
            get
            {
                if (text != null)
                    return (int)spriteFont.MeasureString(text).X;
                else
                    return 0;
            }
        }

        public override int Height
        {
            get
            {
                if (text != null)
                    return (int)spriteFont.MeasureString(text).Y;
                else
                    return 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Microsoft.Xna.Framework.Rectangle r = GetOnScreenPosition();
            spriteBatch.Begin();
            if (text != null)
                spriteBatch.DrawString(spriteFont, text, new Vector2(r.X, r.Y), color);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
