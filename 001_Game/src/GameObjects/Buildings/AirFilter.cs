/*
 * Runs a SmokeEater, placed at an offset from the building, only while smoke exists and
 * electricity has been allocated. Each Update derives enabled from the air state and compares it
 * with the last frame to allocate or release electricity. A failed allocation is retried on later
 * frames. While the eater runs, both draw passes apply a per-frame shake translation before the
 * world matrix.
 */
using System;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Game.GameObjects.Buildings {
    public class AirFilter : BaseBuilding {
        const int ELECTRICITY_USAGE = 60;

        private SmokeEater desmoker;
        private Matrix ShakeMatrix;
        private Random Random;
        private bool PreviouslyEnabled;
        /// <summary>
        /// Set when Electricity was below ELECTRICITY_USAGE, so the allocation is tried again next
        /// frame even without a new false-to-true change.
        /// </summary>
        private bool RetryAllocation;

        public AirFilter(BuildingClass buildingClass, Vector3 position)
            : base(buildingClass, position) {
            desmoker = new SmokeEater(position);
            Random = new Random();
            desmoker.Position += new Vector3(-2,14,0);
        }

        public override string Name {
            get { return buildingClass.Name; }
        }

        private bool enabled;
        public bool Enabled {
            get { return enabled; }
            set { enabled = value; desmoker.Enabled = value; }
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);

            // Writes the field, not the property, so the eater itself is switched on below only
            // after electricity is allocated.
            enabled = desmoker.IsAirPolluted;

            // && binds tighter than ||, so this runs on a false-to-true change or while a retry is
            // pending. Example: with Electricity at 40, RetryAllocation is set, PreviouslyEnabled
            // still becomes true, and later frames enter only through the retry.
            if (!PreviouslyEnabled && Enabled || RetryAllocation)
            {
                if (ResourceController.Instance.Electricity >= ELECTRICITY_USAGE) {
                    ResourceController.Instance.AllocateElectricity(this, ELECTRICITY_USAGE);
                    Enabled = true;
                    RetryAllocation = false;
                    desmoker.Enabled = true;
                }
                else {
                    RetryAllocation = true;
                }
            }
            else if (PreviouslyEnabled && !Enabled) {
                ResourceController.Instance.ReleaseElectricity(this);
                desmoker.Enabled = false;
            }

            desmoker.Update(gameTime);

            PreviouslyEnabled = Enabled;

            if (desmoker.Enabled) {
                // One value is used for all three axes, so the model jitters diagonally by a value
                // in [0,1) per axis.
                var random = (float)Random.NextDouble();
                this.ShakeMatrix = Matrix.CreateTranslation(new Vector3(random, random, random));
            } else {
                this.ShakeMatrix = Matrix.Identity;
            }
        }

        public override void BeforeDrawEffects(GameTime time) {
            Matrix worldMatrix = ShakeMatrix * GetWorldMatrix();
            DrawingRoutines.DrawOutline(buildingClass.BuildingModel, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, worldMatrix);
        }

        public override void Draw(GameTime gameTime) {
            Matrix worldMatrix = ShakeMatrix*GetWorldMatrix();
            DrawingRoutines.DrawInterior(buildingClass.BuildingModel, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, worldMatrix, DrawingRoutines.LightDirection);
        }
        /// <summary>
        /// Refused while the last Update found polluted air.
        /// </summary>
        public override bool CanBeDeleted() {
            return !Enabled;
        }
        public override void Release()
        {  }
    }
}
