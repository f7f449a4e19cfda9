/*
 * Lays out one market row from left to right: product icon, name, quantity and quality icon, then
 * optional buy and sell buttons, each followed by a dollar price label. A running horizontal
 * offset places each child. When a button is unavailable, the offset skips the same distance its
 * button and price would have used, so every row ends up the same width. Button clicks call the
 * buy or sell callback supplied by the caller.
 */
using Common;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Controls
{
    public delegate void SellProductDelegate();
    public delegate void BuyProductDelegate();
    public class MarketEntry:Control
    {
        //Constants
        private const int ENTRY_HEIGHT = 40;
        private const int PRODUCT_ICON_SIZE = 40;
        private const int PRODUCT_NAME_WIDHT = 150;
        private const int HORIZONTAL_PADDING = 10;
        private const int QUANTITY_WIDTH = 50;
        private const int PRICE_WIDTH = 90;
        private const int LEBEL_TOP_PADDING = 10;
        private const int VERTICAL_PADDING = 15;

        public MarketEntry(GraphicsDevice GraphicsDevice, SpriteFont Font, SpriteBatch SpriteBatch,
                            Texture2D[] BuyIcons, Texture2D[] SellIcons, Texture2D[] QualityIcons, 
                            bool buyAvailable, bool sellAvailable, string ProductName, Texture2D ProductIcon, 
                            int Quantity, Constants.Quality Quality, int SellPrice, int BuyPrice,
                            SellProductDelegate SellAction, BuyProductDelegate BuyAction)
        {
            // Trace: icon at 0, name at 50, quantity at 210 (10 pixels down), quality icon at 270.
            int horizontalOffset = 0;
            
            // Product icon entry
            AddChild(new Panel(ProductIcon, SpriteBatch,horizontalOffset,0,PRODUCT_ICON_SIZE,PRODUCT_ICON_SIZE));
            horizontalOffset += QUANTITY_WIDTH;
            
            //Name entry
            AddChild(new Label(GraphicsDevice, Font, ProductName, new Vector2(horizontalOffset,0), Color.Black));
            horizontalOffset += 160;

            //Quantity entry
            AddChild(new Label(GraphicsDevice, Font, Quantity.ToString(), new Vector2(horizontalOffset,LEBEL_TOP_PADDING), Color.Black));
            horizontalOffset += 60;

            //Quality entry
            AddChild(new Panel(QualityIcons[(int)Quality], SpriteBatch, horizontalOffset,0, PRODUCT_ICON_SIZE, PRODUCT_ICON_SIZE ));

            //Buy button
            if (buyAvailable)
            {
                // BuyIcons must hold at least two textures; the first two are passed to the
                // button.
                Button buyButton = new Button(SpriteBatch, BuyIcons[0], BuyIcons[1], Font);
                horizontalOffset += QUANTITY_WIDTH;
                buyButton.Left = horizontalOffset;
                buyButton.Top = 0;
                buyButton.Width = PRODUCT_ICON_SIZE;
                buyButton.Height = PRODUCT_ICON_SIZE;
                // The callback takes no arguments; the row is known only through whatever the
                // delegate captures.
                buyButton.MouseClicked += delegate(object sender, MouseState state, Microsoft.Xna.Framework.Ray r, Vector3 v)
                {
                    BuyAction();
                };
                AddChild(buyButton);


                //Buy price entry                
                horizontalOffset += QUANTITY_WIDTH;
                AddChild(new Label(GraphicsDevice, Font,"$" + BuyPrice.ToString(), new Vector2(horizontalOffset, LEBEL_TOP_PADDING), Color.Black));
            }
            else
            {
                // Skips 100, matching the two 50-pixel steps of the buy branch, so the sell column
                // starts at 370 either way.
                horizontalOffset += PRODUCT_NAME_WIDHT-50;
            }
            //Sell button
            if (sellAvailable)
            {
                Button sellButton = new Button(SpriteBatch, SellIcons[0], SellIcons[1], Font);
                horizontalOffset += 100;
                sellButton.Left = horizontalOffset;
                sellButton.Top = 0;
                sellButton.Width = PRODUCT_ICON_SIZE;
                sellButton.Height = PRODUCT_ICON_SIZE;
                sellButton.MouseClicked += delegate(object sender, MouseState state, Microsoft.Xna.Framework.Ray r, Vector3 v)
                {
                    SellAction();
                };
                AddChild(sellButton);
            

                //Sell price entry
                horizontalOffset += QUANTITY_WIDTH;
                AddChild(new Label(GraphicsDevice, Font, "$"+SellPrice.ToString(),new Vector2(horizontalOffset,LEBEL_TOP_PADDING),Color.Black));
           }
            else
            {
                // Skips 150, the same as the 100 + 50 of the sell branch, so the offset always
                // ends at 520 and Width is 520 + 90 = 610 for every row.
                horizontalOffset += PRODUCT_NAME_WIDHT;
            }
            // Height is 15*2 + 25 = 55 regardless of the row's contents.
            this.Height = VERTICAL_PADDING*2 + 25;
            this.Width = horizontalOffset + PRICE_WIDTH;
        }
    }
}
