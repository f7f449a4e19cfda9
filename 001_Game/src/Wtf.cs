/*
 * A building that halves the shared water respawn time while it stands and puts back the value it
 * found when Release runs. With two standing, 8 s becomes 4 s and then 2 s, and releasing them in
 * reverse order of building brings back 8 s.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game
{
    /// <summary>
    /// Water treatment facility: water respawns twice as fast while it stands.
    /// </summary>
    public class Wtf : BaseBuilding
    {
        private TimeSpan previousRespawnTime;

        public Wtf(BuildingClass buildingClass, Vector3 position) : base(buildingClass, position)
        {
            previousRespawnTime = ResourceController.Instance.WaterUnitRespawnTime;
            // Halving by ticks uses integer division, so an odd tick count drops its last tick.
            ResourceController.Instance.WaterUnitRespawnTime = new TimeSpan(previousRespawnTime.Ticks / 2);
        }

        public override string Name
        {
            get { return "Water Treatment Facitility"; }
        }

        public override bool CanBeDeleted()
        {
            return true;
        }

        public override void Release()
        {
            ResourceController.Instance.WaterUnitRespawnTime = previousRespawnTime;
        }
    }
}
