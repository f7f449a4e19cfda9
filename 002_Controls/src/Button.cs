/*
 * Draws a textured, clickable control whose text is centered on its cached screen rectangle, using
 * the SpriteBatch passed at construction. Mouse enter and leave notifications from Control toggle
 * a hover flag, which makes Draw stretch the background outward and draw the text larger and
 * tilted. A click calls Sounds, restarts a 200 ms timer that Update advances each frame, and then
 * lets Control raise MouseClicked. Each draw opens and closes its own Begin/End pair before
 * Control draws the children.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Common;


namespace Controls
{
    public class Button : Control
    {
        protected Texture2D graphicsNormal;
        protected Texture2D graphicsPressed;
        protected SpriteBatch spriteBatch;
        protected Rectangle onScreenPosition;
        protected SpriteFont font;

        public SpriteFont Font
        {
            get { return font; }
            set { font = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Chains to the three-texture constructor first, so size and textures are set before the
        /// font is stored.
        /// </summary>
        public Button(SpriteBatch spriteBatch, Texture2D bgNormal, Texture2D bgClicked, SpriteFont font) : this(spriteBatch, bgNormal, bgClicked)
        {
            this.font = font;
        }

        private string text = "";

        public Button(SpriteBatch spriteBatch, Texture2D bgNormal, Texture2D bgClicked)
        {
            // When either texture is null nothing is stored, not even the SpriteBatch, and Width
            // and Height stay 0.
            if (bgNormal == null || bgClicked == null)
                return;
            this.graphicsNormal = bgNormal;
            this.graphicsPressed = bgClicked;
            this.spriteBatch = spriteBatch;
            Width = bgNormal.Width;
            Height = bgNormal.Height;
        }

        private bool isMouseOver = false;

        /// <summary>
        /// Writes the layout fields directly and skips the setters, so the cached ScreenPosition
        /// only changes when a parent's AddChild or a later setter recalculates it.
        /// </summary>
        public Button(SpriteBatch spriteBatch, Texture2D bgNormal, Texture2D bgClicked, int x, int y, int width, int height)
        {
            this.graphicsNormal = bgNormal;
            this.graphicsPressed = bgClicked;
            this.spriteBatch = spriteBatch;
            
            this.left = x;
            this.top = y;
            this.width = width;
            this.height = height;

            

        }
        public override void Draw(GameTime gameTime)
        {
            if (isMouseOver)
            {
                // Example: a 100x40 button at screen (10, 10) is drawn as a 112x52 rectangle at
                // (4, 4), six pixels larger on every side, while the text stays centered on the
                // cached rectangle.
                this.onScreenPosition = GetOnScreenPosition();
                onScreenPosition.X -= 6;
                onScreenPosition.Y -= 6;
                onScreenPosition.Width += 12;
                onScreenPosition.Height += 12;

                spriteBatch.Begin();
                spriteBatch.Draw(graphicsNormal, onScreenPosition, Color.White);

                if (font != null)
                {
                    Vector2 offset = font.MeasureString(text) / 2;

                    Vector2 pos = new Vector2(ScreenPosition.X + ScreenPosition.Width / 2, ScreenPosition.Y + ScreenPosition.Height / 2) - offset;
                    // Scales the text by 1.4 and rotates it 0.1 radians about its top-left corner;
                    // the offset comes from the unscaled measurement.
                    spriteBatch.DrawString(font, text, pos, Color.Black, 0.1f, Vector2.Zero, 1.4f, SpriteEffects.None, 0);
                }
             
                spriteBatch.End();
            }
            else
            {
                DrawGraphics(graphicsNormal);
            }

            base.Draw(gameTime);
        }
        
        /// <summary>
        /// Background stretched over the screen rectangle, then the text at normal size; a 60x20
        /// string in a 100x40 rectangle at (0, 0) starts at (20, 10).
        /// </summary>
        private void DrawGraphics(Texture2D t)
        {
                this.onScreenPosition = GetOnScreenPosition();
                spriteBatch.Begin();
                spriteBatch.Draw(t, onScreenPosition, Color.White);
                if (font != null)
                {
                    Vector2 offset = font.MeasureString(text) / 2;

                    Vector2 pos = new Vector2(ScreenPosition.X + ScreenPosition.Width / 2, ScreenPosition.Y + ScreenPosition.Height / 2) - offset;
                    spriteBatch.DrawString(font, text, pos, Color.Black);
                }
                spriteBatch.End();
            
        }
        private bool animationStarted = false;
        private double animationTimeElapsed = 0;
        private const double ANIMATION_TIME = 200;

        public override void Update(GameTime t)
        {
            // Adds each frame's Milliseconds while under the limit; the flag clears on the first
            // Update after the total reaches 200, so with 16 ms frames the 13th frame reaches 208
            // and the 14th clears it.
            if (animationStarted && animationTimeElapsed < ANIMATION_TIME)
            {
                animationTimeElapsed += t.ElapsedGameTime.Milliseconds;
            }
            else if(animationStarted && animationTimeElapsed >= ANIMATION_TIME)
            {
                animationStarted = false;
            }

            base.Update(t);
        }

        private void StartAnimation()
        {
            this.animationTimeElapsed = 0;
            this.animationStarted = true;
        }

        protected override void OnMouseClicked(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
            Sounds.Get().PlayButton();
            StartAnimation();
            // Sound and timer run before base raises MouseClicked, so subscribers see the timer
            // already restarted.
            base.OnMouseClicked(mouseState, mouseRay, crossPoint);
        }

        protected override void OnMouseEnter(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
            this.isMouseOver = true;
            base.OnMouseEnter(mouseState, mouseRay, crossPoint);
        }

        protected override void OnMouseLeave(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay, Microsoft.Xna.Framework.Vector3 crossPoint)
        {
            this.isMouseOver = false;
            base.OnMouseLeave(mouseState, mouseRay, crossPoint);
        }



    }
}
