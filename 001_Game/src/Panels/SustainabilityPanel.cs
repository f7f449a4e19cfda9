/*
 * Gauge panel anchored to the bottom-right corner of the screen that computes two hand angles from
 * ResourceController. Sustainability and electricity are scaled so that their maximum values reach
 * MAX_HAND_ROTATION, and every Update adds a small shared random jitter. Textures, positions and
 * scale factors are all set in the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Controls;

namespace Game.Panels
{
    class SustainabilityPanel: Control
    {
        private Vector2 cashPosition = new Vector2(0, 0);

        private const float MAX_HAND_ROTATION = 3.9025996f; // in RADIANS

        private Texture2D background;
        private System.Random random;
        private Texture2D susHand;
        private Texture2D powHand;
        private SpriteBatch spriteBatch;
        private Rectangle backgroungPosition;
        private Vector2 susHandOrigin;
        private Vector2 powHandOrigin;
        private Rectangle susHandPosition;
        private Rectangle powHandPosition;
        private ResourceController resourceController;

        private float susHandRotation;
        private float powHandRotation;
        private float RADIANS_PER_SUSTAINABILITY_UNIT;
        private float RADIANS_PER_POWER_UNIT;

        private SpriteFont font;

        public SustainabilityPanel() 
            : base()
        {
            font = Game.Instance.Content.Load<SpriteFont>("MainFont");
            random = new System.Random();
            resourceController = ResourceController.Instance;
            spriteBatch = new SpriteBatch(Game.Instance.GraphicsDevice);
            background = Game.Instance.Content.Load<Texture2D>("Backgrounds/gauges");
 
            // panel
            Top = Game.Instance.CurrentResolution.Y - background.Height;
            // Subtracting the background size from the resolution puts the panel flush with the
            // bottom-right corner; the background rectangle reuses this Left and Top.
            Left = Game.Instance.CurrentResolution.X - background.Width;


            // backgroung
            backgroungPosition = new Rectangle(Left, Top, background.Width, background.Height);

            // sustainability gauge
            susHand = Game.Instance.Content.Load<Texture2D>("Backgrounds/gauge_sus");
            // Each hand's origin is its texture center; the fixed offsets from Left and Top set
            // where each hand sits on the gauge background.
            susHandOrigin = new Vector2(susHand.Width / 2, susHand.Height / 2);
            susHandPosition = new Rectangle(Left + 129, Top + 245, susHand.Width, susHand.Height);

            // power gauge
            powHand = Game.Instance.Content.Load<Texture2D>("Backgrounds/gauge_pow");
            powHandOrigin = new Vector2(powHand.Width / 2, powHand.Height / 2);
            powHandPosition = new Rectangle(Left + 158, Top + 93, powHand.Width, powHand.Height);

            Height = background.Height;
            Width  = background.Width;

            susHandRotation = (float) Math.PI / 2;
            // This gives 3.9025996 / 2000 ≈ 0.00195 rad per sustainability unit and 3.9025996 /
            // 1000 ≈ 0.0039 rad per power unit, so a sustainability of 1000 gives about 1.95 rad.
            RADIANS_PER_SUSTAINABILITY_UNIT = MAX_HAND_ROTATION / ResourceController.MAX_SUSTAINABILITY; 
            RADIANS_PER_POWER_UNIT = MAX_HAND_ROTATION / ResourceController.MAX_ELECTRICITY;

        }

        public override void Draw(GameTime gameTime)
        {
        }

        public override void Update(GameTime t)
        {
            // The jitter lies between -1 and 1 degree, converted to radians, is drawn once per
            // Update and is added to both hands, so they shake together.
            float dPointer = MathHelper.ToRadians((float)random.NextDouble() * 2 - 1);

            //check for changes
            powHandRotation = resourceController.Electricity * RADIANS_PER_POWER_UNIT;

            // Angles are recomputed from the resources on every Update, so the jitter does not
            // accumulate and the constructor's initial sustainability angle is overwritten on the
            // first call.
            susHandRotation = resourceController.Sustainability * RADIANS_PER_SUSTAINABILITY_UNIT;

            //add random noise
            susHandRotation += dPointer;
            powHandRotation += dPointer;
           
            base.Update(t);
        }

    }
}
