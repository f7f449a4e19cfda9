/*
 * A building that adds Constants.WINDMIL_POWER to the shared electricity when built and subtracts
 * the same amount in Release. The total stays balanced only if Release runs exactly once for each
 * windmill that goes away.
 */
using Common;
using Microsoft.Xna.Framework;

namespace Game
{
    /// <summary>
    /// Windmill: adds its power to the electricity while it stands.
    /// </summary>
    public class Wiatrak : BaseBuilding
    {
        public Wiatrak(BuildingClass buildingClass, Vector3 position) : base(buildingClass, position)
        {
            ResourceController.Instance.Electricity += Constants.WINDMIL_POWER;
        }

        public override string Name
        {
            get { return "Windmill"; }
        }

        public override bool CanBeDeleted()
        {
            return true;
        }

        public override void Release()
        {
            ResourceController.Instance.Electricity -= Constants.WINDMIL_POWER;
        }
    }
}
