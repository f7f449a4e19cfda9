/*
 * A tree building that removes smoke. Each tree owns a SmokeEater at its position. Update switches
 * the eater on only while the SmokeController reports active smoke pieces, and the tree refuses
 * deletion while the eater is on. The world matrix puts a fixed rotation and scale in front of the
 * base building transform, and collision is tested as a circle on the XZ plane.
 */
using System;
using System.Collections.Generic;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.GameObjects.Buildings
{
    class Tree : BaseBuilding
    {
        SmokeEater smokeEater;
        Matrix rotationMatrix;
        Matrix scaleMatrix;

        public Tree(BuildingClass buildingClass, Vector3 position, Vector3 rotationNoise, float scale)
            : base(buildingClass, position)
        {
            smokeEater = new SmokeEater(position, new TimeSpan(0, 0, 0, 10));

            scaleMatrix = Matrix.CreateScale(scale);
            rotationMatrix = Matrix.CreateFromYawPitchRoll(rotationNoise.X, rotationNoise.Y, rotationNoise.Z);
        }

        protected override Matrix GetWorldMatrix()
        {
            // XNA multiplies row vectors left to right, so the model is rotated first, then
            // scaled, then given the base building transform.
            return rotationMatrix * scaleMatrix * base.GetWorldMatrix();
        }

        public override void Release()
        {
        }

        public override bool CanBeDeleted()
        {
            // Deletion is refused whenever any smoke exists, because Update keeps the eater
            // enabled while ActiveSmokePieces is above zero.
            return !smokeEater.Enabled;
        }

        public override string WhyNotDeleted()
        {
            return "Just let them finish their job ;)";
        }

        public override string Name
        {
            get { return "Tree"; }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            smokeEater.Enabled = SmokeController.Instance.ActiveSmokePieces > 0;
            smokeEater.Update(gameTime);
        }

        public override bool IsCollision(Vector3 position, out Vector3 reflect)
        {
            reflect = Vector3.Zero;

            // The radius comes from the model's Tag dictionary under the "BoundingSphere" key, so
            // a model without that entry makes this lookup fail.
            BoundingSphere sphere = (BoundingSphere)((Dictionary<string, Object>)buildingClass.BuildingModel.Tag)["BoundingSphere"];
            Vector2 distanceVector = new Vector2(position.X, position.Z) - new Vector2(this.position.X, this.position.Z);

            // Height is ignored: a point hits when its XZ distance is within 105% of the radius,
            // so radius 4 gives a 4.2 unit circle.
            if (distanceVector.Length() <= sphere.Radius * 1.05f)
            {
                // The reflection is the horizontal unit direction from the tree centre out to the
                // tested point.
                reflect = new Vector3(distanceVector.X, 0, distanceVector.Y);
                reflect.Normalize();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
