/*
 * Keeps a first-person view that rides on the terrain. Update() moves Position by the pending
 * step, slides that step along any surface the collision manager reports, and pins the height
 * three units above the ground. It then builds the view from yaw, pitch and roll. Update(GameTime)
 * drives the shake: Shake() sets its strength to 1, each frame lowers it and draws a new random
 * offset, and the next Update() puts that offset in front of the view.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Common;

namespace Game
{
    public class Camera : IUpdateable
    {
        public Vector3 Position;
        private Notificator timeToStopShaking;
        System.Random random;

        public Vector3 MoveTarget
        {
            // The step is not cleared after use, so the camera keeps moving by it on every
            // Update() until a new value is set.
            set { nextMove = value; }
        }

        private Vector3 nextMove = Vector3.Zero;

        private float roll;
        private float yaw;
        private float pitch = MathHelper.PiOver4;
        private float epsilon = 1f;
        Ground ground;
        ICollisionManager collisionManager;
        Vector3 cameraTarget = Vector3.Forward;
        Vector3 cameraUp = new Vector3(0f, 1f, 0f);

        public Camera(Vector3 position, Ground ground, ICollisionManager collisionManager)
        {
            random = new Random();
            this.ground = ground;
            this.collisionManager = collisionManager;
            this.Position = position;
            // These override the field initialisers, so pitch starts at 0, not PiOver4.
            this.Yaw = 0;
            this.Pitch = 0;
            this.Roll = 0;
            shakingTime = new TimeSpan(0, 0, 0, 0, 500);
            // The notifier starts disabled; the shake itself is timed by shakePower in
            // Update(GameTime), not by this notifier.
            timeToStopShaking = new Notificator(shakingTime, StopShakingAction, null);
            timeToStopShaking.Enabled = false;
        }

        private void StopShakingAction(object sender, EventArgs args)
        {
            timeToStopShaking.Enabled = false;
        }

        public Vector3 CameraTarget
        {
            get { return cameraTarget; }
            set { cameraTarget = value; }
        }

        public float Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        public float Roll
        {
            get { return roll; }
            set { roll = value; }
        }

        public float Yaw
        {
            get { return yaw; }
            set { yaw = value; }
        }

        ///<summary>
        /// Gets a Vector3 indication the direction at where should the unit be moved.
        /// It's normalized so you need to scale it yourself.
        ///</summary>
        public Vector3 GetMoveTarget()
        {
            // Ignores pitch, so the result stays level: with yaw 0 it is Forward, (0, 0, -1).
            return Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(-yaw));
        }

        public void Update()
        {
            Matrix matrix = Matrix.CreateRotationY(yaw) * Matrix.CreateRotationX(pitch) * Matrix.CreateRotationZ(roll);

            Vector3 collisionNormal;
            ICollisionable collisionObject;

            if (collisionManager.CheckCollision(Position + nextMove, out collisionNormal, out collisionObject))
            {
                if (nextMove != Vector3.Zero)
                {
                    // Only horizontal directions are compared. The tangent is the normal turned 90
                    // degrees about Y, flipped to point along the move, and scaled by 1 + cos of
                    // the angle between normal and move. Running straight into a wall gives cos -1
                    // and no motion; moving along it gives cos 0 and a full step. The step's
                    // length comes from the normal, not from nextMove.
                    Vector2 v1 = new Vector2(collisionNormal.X, collisionNormal.Z);
                    Vector2 v2 = new Vector2(nextMove.X, nextMove.Z);
                    v1.Normalize();
                    v2.Normalize();
                    Vector3 tangent = Vector3.Transform(collisionNormal, Matrix.CreateRotationY(MathHelper.PiOver2));
                    if (Vector3.Dot(tangent, nextMove) < 0)
                        tangent = -tangent;
                    float cos = Vector2.Dot(v1, v2);
                    nextMove = tangent * (1f + cos);
                }
            }

            Position += nextMove;
            // Outside the game region GetHeight returns NaN, and Y takes that value.
            Position.Y = ground.GetHeight(Position.X, Position.Z) + 3;
            // With XNA's row vectors, the shake offset is applied in world space before the camera
            // translation and rotation.
            view = (shakePower > 0 ? shakeMatrix : Matrix.Identity) * Matrix.CreateTranslation(-Position) * matrix;
        }

        Matrix view;

        public Matrix ViewMatrix
        {
            get { return view; }
            set { view = value; }
        }
        private Matrix shakeMatrix;
        public void Shake()
        {
            shakePower = 1f;
        }
        float shakePower = 0;
        TimeSpan shakingTime;
        #region IGameObject Members

        public bool Enabled
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            // Power drops by one per second, so a shake lasts one second and fades. Each axis is
            // offset by up to 0.6 times the remaining power.
            shakePower -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            shakePower = Math.Max(0, shakePower);
            if (shakePower > 0)
            {
                Vector3 target = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
                shakeMatrix = Matrix.CreateTranslation(target * shakePower * .6f);
            }
        }

        public int UpdateOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        public Vector3 GetLookTarget()
        {
            // Unlike GetMoveTarget, this includes pitch, so the result tilts up or down.
            return Vector3.Transform(Vector3.Forward, Matrix.CreateRotationX(-pitch) * Matrix.CreateRotationY(-yaw));
        }
    }


}
