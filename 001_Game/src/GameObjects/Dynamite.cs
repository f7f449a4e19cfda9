/*
 * Moves a thrown stick each frame: it starts at the throw direction times 40, and gravity of 20
 * per second squared pulls Y down until the stick is at or below ground height. Explode plays the
 * blow sound, shakes the camera, shoots every animal within 15 units across the ground plane with
 * power 30 and switches drawing to the boom model. The boom then grows each frame while a 400 ms
 * Notificator runs, and when that timer ends, Vanish removes the object from the Buildings layer.
 * Drawing is split into an outline pass before effects and an interior pass in Draw.
 */
using System;
using Common;
using Game.GameObjects.Characters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.GameObjects
{
    /// <summary>
    /// Thrown stick of dynamite: flies along the throw direction and falls; where it reaches the
    /// ground it blows up, hits every animal in the blast radius and, after the boom, takes itself
    /// off the Buildings layer.
    /// </summary>
    public class Dynamite : IGameObject, ICustomDrawable
    {
        private const float THROW_SPEED = 40f;
        private const float GRAVITY = 20f;
        private const float BLAST_RADIUS = 15f;
        private const float BLAST_POWER = 30f;

        private Model dynamiteModel;
        private Model boomModel;
        private Vector3 position;
        private Vector3 velocity;
        private Matrix World;
        private bool exploded;
        private Notificator timeToVanish;

        public Dynamite(Model dynamite, Model boom, Vector3 from, Vector3 direction)
        {
            dynamiteModel = dynamite;
            boomModel = boom;
            position = from;
            // The direction is not normalised here, so its length scales the throw speed.
            velocity = direction * THROW_SPEED;
            World = Matrix.CreateTranslation(position);
            timeToVanish = new Notificator(new TimeSpan(0, 0, 0, 0, 400), Vanish);
        }

        private void Explode()
        {
            exploded = true;
            Sounds.Get().PlayBlow();
            Game.Instance.Camera.Shake();
            // The boom grows from a tenth of its size at the blast point, as Boom's does.
            World = Matrix.CreateScale(0.1f) * Matrix.CreateTranslation(position);
            // Distance is measured across the ground plane with the stick's height dropped. The
            // test is strict, so an animal exactly 15 units away is missed.
            foreach (BaseAnimal animal in BodySupervisor.Instance.Animals)
            {
                if ((animal.WorldPosition2D - new Vector3(position.X, 0, position.Z)).Length() < BLAST_RADIUS)
                    animal.Shoot(BLAST_POWER);
            }
            // The timer only advances in the exploded branch of Update.
            timeToVanish.Enabled = true;
        }

        private void Vanish(object sender, EventArgs args)
        {
            timeToVanish.Enabled = false;
            Game.Instance.LayerManager.RemoveGameObject(this, LayerID.Buildings);
        }

        #region IGameObject Members

        public bool Enabled { get { return true; } }
        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            // Velocity is updated before position. At 60 fps, seconds is about 0.0167, so the
            // vertical speed drops by about 0.33 per frame.
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (exploded)
            {
                timeToVanish.Update(gameTime);
                // Scale is applied before the existing transform, so the boom grows in place about
                // its centre. The growth depends on frame rate: at 60 fps, 400 ms is about 24
                // frames, and 0.1 × 1.12^24 ≈ 1.5 times model size.
                World = Matrix.CreateScale(1.12f) * World;
                return;
            }
            velocity.Y -= GRAVITY * seconds;
            position += velocity * seconds;
            World = Matrix.CreateTranslation(position);
            // Off the game region the height is NaN and the stick blows up where it is.
            if (!(position.Y > ((Game)Game.Instance).GetGroundObject().GetHeight(position.X, position.Z)))
                Explode();
        }

        public int UpdateOrder { get { return 0; } }
        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        #region ICustomDrawable Members

        public void BeforeDrawEffects(GameTime time)
        {
            // The outline and interior both draw the same model for the current state with the
            // same World.
            DrawingRoutines.DrawOutline(exploded ? boomModel : dynamiteModel,
                Game.Instance.ProjectionMatrix,
                Game.Instance.ViewMatrix,
                World);
        }

        public void AfterDrawEffects(GameTime time)
        {
        }

        public void Draw(GameTime gameTime)
        {
            DrawingRoutines.DrawInterior(exploded ? boomModel : dynamiteModel,
                Game.Instance.ProjectionMatrix,
                Game.Instance.ViewMatrix,
                World,
                DrawingRoutines.LightDirection);
        }

        public int DrawOrder { get { return 0; } }
        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible { get { return true; } }
        public event EventHandler<EventArgs> VisibleChanged;

        #endregion
    }
}
