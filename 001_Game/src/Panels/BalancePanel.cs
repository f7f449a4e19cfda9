/*
 * Draws the balance HUD: a bar split between healthy and sick rabbit counts, framed by a rabbit
 * icon at each end and a gauge image, a centred crosshair, and the health value in the lower-left
 * corner. Textures are loaded once in the constructor. Draw computes the layout from the current
 * resolution each frame and draws everything in one Begin/End pair on the SpriteBatch it was
 * given.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Game.GameObjects.Characters;
using Game.GameObjects;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Game.Panels
{
    using Controls;

    internal class BalancePanel : Control
    {
        private Texture2D probowka;
        private Texture2D water;
        private Texture2D water2;
        private Texture2D healthyBunny;
        private Texture2D sickBunny;
        private Texture2D wskaznik;
        private Texture2D crossair;
        private SpriteFont font;
        private SpriteBatch spriteBatch;
        private IModel model;

        public BalancePanel(SpriteBatch spriteBatch)
        {
            ContentManager cm = Game.Instance.Content;
            font = cm.Load<SpriteFont>(@"MainFont50Pt");
            this.spriteBatch = spriteBatch;
            model = Game.Instance;

            water = model.Content.Load<Texture2D>(@"water_slice");
            water2 = model.Content.Load<Texture2D>(@"water_slice2");
            healthyBunny = model.Content.Load<Texture2D>(@"healthy_bunny");
            sickBunny = model.Content.Load<Texture2D>(@"sick_bunny");
            wskaznik = model.Content.Load<Texture2D>(@"wskaznik");
            crossair = model.Content.Load<Texture2D>(@"crossair");
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            int waterLevel = ResourceController.Instance.WaterLevel;
            
            // This is the total width of the row, from the left icon to the right edge of the sick
            // icon. With a 1280 wide screen and a 128 wide icon, szer is 694 and x is 293.
            int szer = 630 + sickBunny.Width/2;

            int x = (Game.Instance.CurrentResolution.X - szer) / 2;
            Rectangle healthyBunnyRect = new Rectangle(x, 10, healthyBunny.Width/2, healthyBunny.Height/2);
            Rectangle wskaznikRect = new Rectangle(x + 130, 70, wskaznik.Width, wskaznik.Height);
            Rectangle sickBunnyRect = new Rectangle(x + 630, 10, sickBunny.Width/2 + 16, sickBunny.Height/2 + 16);
            const int waterWidth = 470;
            int healthyRabbits = BodySupervisor.Instance.NumHealthyRabbits;
            int sickRabbits = BodySupervisor.Instance.NumSickRabbits;
            // With no rabbits at all the ratio would divide by zero; counting one sick rabbit
            // makes the whole bar sick-coloured.
            if (healthyRabbits == 0 && sickRabbits == 0)
            {
                sickRabbits = 1;
            }
            // This is the healthy share of the 470 pixel bar; for example, 3 healthy and 1 sick
            // give 352 pixels.
            int healthyWaterVolume = (int)((float)healthyRabbits / (healthyRabbits + sickRabbits) * waterWidth);
            Rectangle healthyWaterRect = new Rectangle(x + 136, 70+9, healthyWaterVolume, 24);
            // The sick part starts where the healthy part ends, so together the two parts always
            // fill the 470 pixels.
            Rectangle sickWaterRect = new Rectangle(x + 136 + healthyWaterVolume, 70+9, waterWidth - healthyWaterVolume, 24);

            Rectangle crossairRect = new Rectangle(
                (Game.Instance.CurrentResolution.X - crossair.Width)/2,
                (Game.Instance.CurrentResolution.Y - crossair.Height)/2,
                crossair.Width,
                crossair.Height
                );

            string text = Game.Instance.Health.ToString();
            spriteBatch.Begin();
            spriteBatch.Draw(water, healthyWaterRect, Color.White);
            spriteBatch.Draw(water2, sickWaterRect, Color.White);
            spriteBatch.Draw(healthyBunny, healthyBunnyRect, Color.White);
            spriteBatch.Draw(sickBunny, sickBunnyRect, Color.White);
            spriteBatch.Draw(wskaznik, wskaznikRect, Color.White);
            spriteBatch.Draw(crossair, crossairRect, Color.White);

            // The text is drawn twice, first as a black copy 4 pixels right and down, then in red
            // over it, which gives a drop shadow. The order decides which copy is on top.
            spriteBatch.DrawString(
                font,
                text,
                new Vector2(94, Game.Instance.CurrentResolution.Y - 80 + 4),
                Color.Black);

            spriteBatch.DrawString(
                font,
                text,
                new Vector2(90, Game.Instance.CurrentResolution.Y - 80),
                Color.Red);

            spriteBatch.End();
        }
    }
}
