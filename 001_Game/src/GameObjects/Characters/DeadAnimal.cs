/*
 * A killed animal that is flung into the air and removed after it falls. It has no brain and zero
 * speeds. Update moves it along a random, mostly upward direction and pulls that direction down by
 * gravity. Once it drops below -5 it asks BodySupervisor to remove it. Draw renders it with a red
 * tint.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.GameObjects.Characters
{
    class DeadAnimal : BaseAnimal
    {
        private const float GFORCE = -8.0f;

        Vector3 _force;
        float _scale;

        public DeadAnimal(Model model, Vector3 position)
            : base(model, position)
        {
            this.Brain = null;

            // Random 0.5 gives a scale of 0.7 / 1.2, about 0.58.
            _scale = (Controller.Instance.Random + 0.2f) / 1.2f;

            WorldPosition = new Vector3(position.X, position.Y + 3, position.Z);
            float force1 = Controller.Instance.Random - 0.5f;
            // The Y part is multiplied by 3 before normalising, so the throw leans upward.
            float force2 = Controller.Instance.Random * 3.0f;
            float force3 = Controller.Instance.Random - 0.5f;

            _force = new Vector3(force1, force2, force3);
            _force.Normalize();
        }

        public override void Draw(GameTime gameTime)
        {
            Common.DrawingRoutines.DrawInterior(_model, Game.Instance.ProjectionMatrix, Game.Instance.ViewMatrix, WorldMatrix, Common.DrawingRoutines.LightDirection, new Vector4(1.0f, 0.0f, 0.0f, 1.0f));
        }

        public override float WalkSpeed
        {
            get { return 0; }
        }

        public override float RunSpeed
        {
            get { return 0; }
        }

        public override float RotationSpeed
        {
            get { return 0; }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // The scale is multiplied onto whatever matrix base.Update leaves, so it acts in model
            // space first.
            WorldMatrix = Matrix.CreateScale(_scale) * WorldMatrix;
            // Speed is 60 units per second along _force. Gravity takes 8 off _force.Y per second,
            // so a straight-up throw (Y of 1) stops rising after 0.125 s.
            WorldPosition = WorldPosition + 60 * _force * (float)gameTime.ElapsedGameTime.TotalSeconds;
            _force.Y += (float)gameTime.ElapsedGameTime.TotalSeconds * GFORCE;

            if (WorldPosition.Y <= -5.0f)
            {
                BodySupervisor.Instance.RemoveAnimal(this);
            }
        }

    }
}
