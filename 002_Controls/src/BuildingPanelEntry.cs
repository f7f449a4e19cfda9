/*
 * Builds one fixed-size row of a building list: an icon button on the left with the price label
 * drawn over its lower part, and the name and description labels to its right. All layout is done
 * once in the constructor from the constants.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Controls
{
    public class BuildingPanelEntry:Control
    {
        private const int PRICE_WIDTH = 120;
        private const int DESCRIPTION_WIDTH = 500;
        private const int NAME_WIDTH = 200;
        private const int ICON_WIDTH_HEIGHT = 128;
        private const int PADDING = 20;

        private Button buildingButton;
        private Label priceLabel;
        private Label nameLabel;
        private Label descriptionLabel;
        private const int VERTICAL_PADDING = 20;

        public BuildingPanelEntry(GraphicsDevice device,SpriteFont font,SpriteBatch spriteBatch, Texture2D buildingIcon, string price, string name, string description)
        {
            // A price of "250" is shown as "$250".
            price = "$" + price;
            // Width is 128 + 500 + 20 = 648, enough for the icon plus the description column;
            // height is 128 + 20 = 148, which leaves 20 pixels below the icon.
            this.Width = ICON_WIDTH_HEIGHT + DESCRIPTION_WIDTH + PADDING;
            this.Height = ICON_WIDTH_HEIGHT + VERTICAL_PADDING;

            priceLabel = new Label(device, font);
            nameLabel = new Label(device, font);
            descriptionLabel = new Label(device, font);

            nameLabel.Top = PADDING;
            nameLabel.Left = PADDING + ICON_WIDTH_HEIGHT;

            // At (78, 98) the price sits inside the 128-pixel icon square, near its bottom-right
            // corner.
            priceLabel.Top = 98;
            priceLabel.Left = 78;

            descriptionLabel.Top = 50;
            descriptionLabel.Left = PADDING + ICON_WIDTH_HEIGHT;

            // Label's Width and Height getters return the measured text size, so these assigned
            // sizes do not change what the labels report.
            priceLabel.Height = ICON_WIDTH_HEIGHT;
            nameLabel.Height = ICON_WIDTH_HEIGHT;
            descriptionLabel.Height = ICON_WIDTH_HEIGHT;

            buildingButton = new Button(spriteBatch, buildingIcon, buildingIcon);

            priceLabel.Width = PRICE_WIDTH;
            descriptionLabel.Width = DESCRIPTION_WIDTH;
            nameLabel.Width = NAME_WIDTH;

            priceLabel.Text = price;
            nameLabel.Text = name;
            descriptionLabel.Text = description;

            buildingButton.Top = 0;
            buildingButton.Left = 0;
            buildingButton.Width = ICON_WIDTH_HEIGHT;
            buildingButton.Height = ICON_WIDTH_HEIGHT;

            AddChild(buildingButton);
            AddChild(priceLabel);
            AddChild(nameLabel);
            AddChild(descriptionLabel);
        }
    }
}
