/*
 * Builds one 50-pixel-high item row, laid out left to right: an icon button, a quality icon panel,
 * a name label and a quantity label prefixed with "x". Clicking the icon calls the supplied
 * handler with the args object given at construction, so the caller decides what the click refers
 * to.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Controls
{
    public delegate void ThrowToMachineHandler(object args);

    public class IconQualityNameQuantityEntry:Control
    {
        const int MAX_NAME_LABEL_WIDTH = 150;
        const int MAX_QUANTITY_LABEL_WIDTH = 50;
        const int ICON_WIDTH = 50;
        const int PADDING = 10;

        SpriteBatch spriteBatch;

        public IconQualityNameQuantityEntry(GraphicsDevice device, SpriteBatch spriteBatch, Texture2D icon, Texture2D qualityIcon, string Name, int quantity, SpriteFont font, ThrowToMachineHandler handler, object args)
        {
            this.spriteBatch = spriteBatch;

            Button b = new Button(spriteBatch, icon, icon);
            b.Left = 0;
            b.Width = ICON_WIDTH;
            b.Height = ICON_WIDTH;

            Panel qualityPanel = new Panel(qualityIcon, spriteBatch);
            qualityPanel.Width = ICON_WIDTH;
            qualityPanel.Height = ICON_WIDTH;
            qualityPanel.Left = ICON_WIDTH + PADDING;

            Label name = new Label(device, font);
            // The name column starts at 2*10 + 2*50 = 120, after the icon (0 to 50) and the
            // quality panel (60 to 110).
            name.Left = 2 * PADDING + ICON_WIDTH*2;
            name.Text = Name;
            // Text is set first, so the name is centered on y = 25 in the 50-pixel row.
            name.Top = 25 - name.Height / 2;

            // The quantity column starts after the name column at 2*10 + 2*50 + 150 = 270, and the
            // row is 270 + 50 = 320 wide.
            int nQLeft = 2 * PADDING + ICON_WIDTH * 2 + MAX_NAME_LABEL_WIDTH;
            Label nQuantity = new Label(device, font);
            nQuantity.Text = "x" + quantity.ToString();
            nQuantity.Top = 25 - nQuantity.Height / 2;
            nQuantity.Left = nQLeft;

            // The handler and args are captured by this closure, so each row's click reports the
            // args it was built with.
            b.MouseClicked += delegate(object sender, Microsoft.Xna.Framework.Input.MouseState state, Ray ray, Microsoft.Xna.Framework.Vector3 v)
            {
                handler(args);
            };

            this.AddChild(b);
            this.AddChild(qualityPanel);
            this.AddChild(name);
            this.AddChild(nQuantity);

            this.Height = 50;
            this.Width = nQLeft + ICON_WIDTH;

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
