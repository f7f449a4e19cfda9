/*
 * Moves a model toward a destination at constant speed and turns it to face the way it walks.
 * SetDestinationPosition stores the target, a unit walking direction and a signed target yaw.
 * Update turns the yaw first, then steps the position along that direction. Draw reads the model
 * that LoadContent loads, so LoadContent must run first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Common;

namespace Game
{
    public class Farmer
    {
        /// <summary>
        /// Speed is in units per second, since Update multiplies it by elapsed seconds; at 60
        /// frames per second each frame moves 0.1.
        /// </summary>
        public const float WalkingSpeed = 0.1f*60.0f;
        public const float RollingSpeed = 2f;

        private Model mdlFarmer;
        private Effect fxStandardEffect;
        private Vector3 dstPosition;
        private Vector3 walkTarget;
        private Vector3 position;
        private float rollAngle;
        private float targetRollAngle;

        public void SetDestinationPosition(Vector3 dstPosition)
        {
            this.dstPosition = dstPosition;
            walkTarget = dstPosition - position;
            walkTarget.Normalize();
            targetRollAngle = MathUtils.GetAngle(walkTarget, Vector3.UnitZ);
            // The angle from GetAngle is negated for directions toward negative X, which gives a
            // signed yaw about Y.
            if (walkTarget.X < 0)
            {
                targetRollAngle = -targetRollAngle;
            }
        }
        public void LoadContent(ContentManager content)
        {
            mdlFarmer = content.Load<Model>("farmer");
            fxStandardEffect = content.Load<Effect>("StandardEffect");
        }
        private void CalculateRoll(float seconds)
        {
            float max = MathHelper.TwoPi;
            // This is the shortest angular distance. With target 3.0 and roll -3.0 the raw
            // difference is 6.0, and 2π minus 6.0 gives about 0.28.
            float delta = Math.Min(max - Math.Abs(targetRollAngle - rollAngle), Math.Abs(targetRollAngle - rollAngle));

            if (delta < 0.01f)
            {
                return;
            }
            // Turns 2 rad/s the short way round, and snaps to the target angle once a single
            // frame's turn would overshoot it.
            float rollStep = RollingSpeed * seconds;
            if (rollStep > delta)
            {
                rollAngle = targetRollAngle;
            }
            else
            {
                // Wrapping the difference picks the turning direction. In the example above, 6.0
                // wraps to about -0.28, so the roll decreases through -π and wraps round to the
                // target.
                rollAngle = MathHelper.WrapAngle(rollAngle + Math.Sign(MathHelper.WrapAngle(targetRollAngle - rollAngle)) * rollStep);
            }
        }
        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            CalculateRoll(seconds);

            if (Object.Equals(dstPosition, position))
            {
                return;
            }

            Vector3 vectorDif = dstPosition - position;

            Vector3 vectorToMove = walkTarget * WalkingSpeed * seconds;

            // Snapping keeps the last step from overshooting. A remaining 0.05 with a 0.1 step
            // ends exactly on the target, and later frames stop at the equality check.
            if (vectorToMove.Length() > vectorDif.Length())
            {
                position = dstPosition;
                return;
            }

            position += vectorToMove;
        }
        public void Draw(GameTime gameTime, Matrix projMatrix, Matrix view)
        {
            Matrix[] meshesTransormation = new Matrix[mdlFarmer.Bones.Count];

            mdlFarmer.CopyAbsoluteBoneTransformsTo(meshesTransormation);
            foreach (ModelMesh mesh in mdlFarmer.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["NoTexTech"];
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projMatrix);
                    // The bone transform comes first, then yaw about Y, then translation, so each
                    // mesh turns around the model origin before being placed in the world.
                    effect.Parameters["World"].SetValue(meshesTransormation[mesh.ParentBone.Index] *
                        Matrix.CreateRotationY(rollAngle) * Matrix.CreateTranslation(position));
                }
                mesh.Draw();
            }
        }
    }
}
