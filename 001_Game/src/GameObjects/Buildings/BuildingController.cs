/*
 * Keeps building classes and placed buildings. Adding or removing a building also adds it to or
 * removes it from the given layer of Game.Instance's layer manager. CheckCollision asks each
 * placed building in the order it was added and reports the first one hit.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Buildings
{
    /// <summary>
    /// Keeps the building classes and the placed buildings, and tells the camera when a position
    /// runs into one of them.
    /// </summary>
    public class BuildingController : ICollisionManager
    {
        private List<BuildingClass> buildingClasses = new List<BuildingClass>();
        private List<BaseBuilding> buildings = new List<BaseBuilding>();

        public void AddBuildingClass(BuildingClass buildingClass)
        {
            buildingClasses.Add(buildingClass);
        }

        /// <summary>
        /// Null when no class has that name.
        /// </summary>
        public BuildingClass FindBuildingClass(string name)
        {
            // Returns the first class in add order whose name matches exactly, case included.
            return buildingClasses.Find(c => c.Name == name);
        }

        public List<BuildingClass> GetBuildingClasses()
        {
            // This returns the live list, so changes made by callers change the controller's
            // classes.
            return buildingClasses;
        }

        public void AddBuilding(BaseBuilding building, LayerID layer)
        {
            buildings.Add(building);
            Game.Instance.LayerManager.AddGameObject(building, layer);
        }

        public void RemoveBuilding(BaseBuilding building, LayerID layer)
        {
            // Only the first occurrence leaves the list, and the layer removal runs even if the
            // building was not in it.
            buildings.Remove(building);
            Game.Instance.LayerManager.RemoveGameObject(building, layer);
        }

        public bool CheckCollision(Vector3 position, out Vector3 normal, out ICollisionable with)
        {
            foreach (BaseBuilding building in buildings)
            {
                // The first building hit wins, with the normal its IsCollision gave.
                if (building.IsCollision(position, out normal))
                {
                    with = building;
                    return true;
                }
            }
            normal = Vector3.Zero;
            with = null;
            return false;
        }
    }
}
