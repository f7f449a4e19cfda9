/*
 * Draws a hive building with a toon shader and a swarm of bees circling above it. A nested static
 * class builds one unit circle of 62 points. Each of the 20 bees is a single black point that
 * walks that circle at its own speed, and its own rotation, scale and offset turn the shared
 * circle into a different orbit. The bees' values come from a Random with a fixed seed, so every
 * hive gets the same swarm. Draw advances and draws the bees first, then the hive model; Update
 * and Release do nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Common;

namespace Game
{
    public class Hive : BaseBuilding
    {
        private List<Bee> bees;
        private Texture2D colorMap;
        private Effect effect;

        public override string Name
        {
            get
            {
                return "Hive";
            }
        }

        static class BaseTrajectory
        {
            public const int POINTS_NO = 62;

            private const float R = 1f;

            public static List<Vector3> Init()
            {
                List<Vector3> trajectory = new List<Vector3>();

                // Angles run from 2π/62 up to 2π, so the last point is (0, 1, 0) and the 62 points
                // close one full circle.
                for (int i = 1; i < POINTS_NO + 1; ++i)
                {
                    float x = (float)(R * Math.Sin(2.0 * Math.PI / POINTS_NO * i));
                    float y = (float)(R * Math.Cos(2.0 * Math.PI / POINTS_NO * i));

                    trajectory.Add(new Vector3(x, y, 0f));
                }

                return trajectory;
            }

            /// <summary>
            /// Built once, when the nested class is first used, and shared by all bees.
            /// </summary>
            public static List<Vector3> trajectory = Init();
        }

        public Hive(BuildingClass buildingClass, Vector3 position)
            : base(buildingClass, position)
        {
            effect = model.Content.Load<Effect>("Effects/CelShader");
            colorMap = model.Content.Load<Texture2D>("dirt");
            bees = new List<Bee>();

            Random rnd = new Random(234);

            for (int i = 0; i < 20; ++i)
            {
                // Rotations fall in [0, π), scale in [1.4, 2.8) and segment time in [60, 360)
                // before truncation to int.
                bees.Add(new Bee((float)(rnd.NextDouble() * Math.PI),
                                    (float)(rnd.NextDouble() * Math.PI),
                                    (float)(rnd.NextDouble() * Math.PI),
                                    ((float)rnd.NextDouble() + 1f) * 1.4f,
                                    (int)((rnd.NextDouble() + 0.2f) * 300)));
            }
        }

        /// <summary>
        /// A single black point that moves one trajectory segment every segmentTime time units.
        /// </summary>
        public class Bee
        {
            private long segmentTime = 100;

            private VertexPositionColor[] point;
            private Effect effect;
            private IModel model;

            private long segmentElapsed;
            public float rotX;
            public float rotY;
            public float rotZ;
            public float scale;
            private Texture2D colorMap;

            int currentPoint;

            public Bee(float rotX, float rotY, float rotZ, float scale, int segmentTime)
            {
                this.segmentTime = segmentTime;
                this.rotX = rotX;
                this.rotY = rotY;
                this.rotZ = rotZ;
                this.scale = scale;
                model = Game.Instance;
                effect = model.Content.Load<Effect>("Effects/CelShader");
                point = new VertexPositionColor[1];
                // The single vertex sits at (0, 1, 0), and the trajectory offset is added to it
                // through the world matrix.
                point[0] = new VertexPositionColor(new Vector3(0f, 1f, 0f), Color.Black);
                colorMap = model.Content.Load<Texture2D>("dirt");
            }

            public void Draw(GameTime time, Vector3 position)
            {
                
                // Ticks are 100 ns, so ticks / 1000 counts tenths of a millisecond; with segmentTime
                // = 100 a segment takes about 10 ms.
                segmentElapsed += (time.ElapsedGameTime.Ticks / 1000);

                if (currentPoint >= BaseTrajectory.POINTS_NO)
                {
                    currentPoint = 0;
                }

                // Wrapping next closes the loop, so the segment from point 61 leads back to point
                // 0.
                int next = (currentPoint + 1) % BaseTrajectory.POINTS_NO;

                // This is the fraction of the current segment covered; for example, 50 of 200
                // units gives 0.25 of the way to the next point.
                float ratio = (float)segmentElapsed / segmentTime;

                Vector3 vector = new Vector3(
                    BaseTrajectory.trajectory[currentPoint].X +
                    (BaseTrajectory.trajectory[next].X - BaseTrajectory.trajectory[currentPoint].X) * ratio,
                    BaseTrajectory.trajectory[currentPoint].Y +
                    (BaseTrajectory.trajectory[next].Y - BaseTrajectory.trajectory[currentPoint].Y) * ratio,
                    0); 


                if (segmentElapsed >= segmentTime)
                {
                    // Any time left over past segmentTime is dropped rather than carried into the
                    // next segment.
                    segmentElapsed = 0;
                    ++currentPoint;
                }

                Matrix wm = Matrix.Identity;
                wm = wm * Matrix.CreateTranslation(vector);
                wm = wm * Matrix.CreateScale(this.scale);
                wm = wm * Matrix.CreateRotationY(rotY);
                wm = wm * Matrix.CreateRotationX(rotX);
                wm = wm * Matrix.CreateRotationZ(rotZ);
                wm = wm * Matrix.CreateTranslation(position);
                // In row-vector order, the circle point is scaled, rotated about Y, X and Z, moved
                // to the hive, then shifted by (rotX, 8 + rotY, rotZ). Each bee therefore orbits
                // its own centre about 8 units above the hive.
                wm = wm * Matrix.CreateTranslation(new Vector3(rotX, 8f+ rotY, rotZ));
                Matrix worldViewProj = wm * model.ViewMatrix * model.ProjectionMatrix;

                effect.Parameters["matMVP"].SetValue(worldViewProj);
                // The shader gets the combined model-view-projection matrix and the inverse world
                // matrix.
                effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(wm));

                effect.Parameters["vLightDir"].SetValue(new Vector4(0.5f, 1f, 1.1f, 1f));
                effect.Parameters["AmbientColor"].SetValue(new Vector4(0.92f, 0.92f, 0.1f, 1));
                effect.CurrentTechnique = effect.Techniques["CelShadingAmbient"];
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // One point is drawn per effect pass.
                    model.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.PointList, point, 0, 1);
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override bool CanBeDeleted()
        {
            return true;
        }

        public override void Release()
        {
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (Bee it in bees)
            {
                it.Draw(gameTime, position);
            }

            GraphicsDevice state = model.GraphicsDevice;
            // Depth and blend states are set to their defaults after the bees are drawn and before
            // the hive model is drawn.
            state.DepthStencilState = DepthStencilState.Default;
            state.BlendState = BlendState.Opaque;
            Matrix wm = Matrix.Identity;
            if (isMouseOver)
            {
                // The hover scale comes before rotation and translation, so the hive grows in
                // place by a fifth.
                wm *= Matrix.CreateScale(1.2f);
            }

            wm *= Matrix.CreateRotationY(rollAngle) * Matrix.CreateTranslation(position);
            DrawingRoutines.ToonDraw(
                BuildingClass.BuildingModel,
                model.ProjectionMatrix,
                model.ViewMatrix,
                wm,
                DrawingRoutines.LightDirection,
                Color.Brown.ToVector4());
        }
    }
}
