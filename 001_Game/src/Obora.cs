/*
 * A building subclass shown as "Barn". Update, drawing and the outline pass go straight to
 * BaseBuilding, CanBeDeleted always reports true, and Release does nothing.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    public class Obora : BaseBuilding
    {
        private float fodderLevel;
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public float FodderLevel { get { return fodderLevel; } set { fodderLevel = value; } }
        private float producedMilkCount;

        public Obora(BuildingClass buildingClass, Vector3 position) : base(buildingClass, position)
        { }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public float CalcMilkPerSec()
        {
            return 0;
        }

        public override void BeforeDrawEffects(GameTime time)
        {
            base.BeforeDrawEffects(time);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override string Name
        {
            get { return "Barn"; }
        }

        public override bool CanBeDeleted()
        {
            return true;
        }

        public override string WhyNotDeleted()
        {
            // The line breaks split the message over three lines.
            return "Maybe you should consider evacuating\nyour livestock before it\nturns into deadstock?";
        }

        public override void Release()
        {         
        }
    }
}
