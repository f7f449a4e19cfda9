/*
 * Animates and draws the first-person hand and shotgun in camera space. Shoot only raises a flag;
 * each Update then advances the shot, the reload it triggers, the kolba phase inside that reload
 * and a walking sway. Update stores the projection, view and world matrices that BeforeDrawEffects
 * and Draw read, so it must run before drawing. The hand takes the kolba movement, while the gun
 * follows only the shot and the reload.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Common;
using Microsoft.Xna.Framework.Input;


namespace Game.GameObjects.Weapons
{
    public class ShotgunView : IGameObject, IUpdateable, ICustomDrawable, IDrawable, IGunView
    {
        private Model _handModel;
        private Model _shotgunModel;
        private Matrix _projection;
        private Matrix _view;
        private Matrix _hand_world;
        private Matrix _gun_world;

        private bool shoot = false;
        private float shootAnim = 0;
        private float shootDuration = 1.0f;

        private bool reload = false;
        private float reloadAnim = 0;
        private float reloadDuration = 0.7f;

        private bool kolba = false;
        private float kolbaAnim = 0;
        private float kolbaDuration = 0.3f;

        /// <summary>
        /// Set once the kolba phase of a reload has run, so it does not repeat in the same reload;
        /// a new shot clears it.
        /// </summary>
        private bool poKolbie = false;

        private float walkingAnim = 0;
        private bool walking = false;

        public ShotgunView(Model handModel, Model shotgunModel)
        {
            _handModel = handModel;
            _shotgunModel = shotgunModel;
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        #endregion


        #region IUpdateable Members

        public void Update(GameTime gameTime)
        {
            Matrix shootMatrix = Matrix.Identity;
            Matrix reloadMatrix = Matrix.Identity;

            if (shoot)
            {
                poKolbie = false;
                shootAnim += (float)gameTime.ElapsedGameTime.TotalSeconds;
                #region przyspiesz pierwszą trzecią część
                // During the first third the clock gets seven times the frame time (1 plus 6). At
                // 60 frames per second that is about 0.117 s per frame, so the first third passes
                // in three frames.
                if (shootAnim <= shootDuration / 3)
                {
                    shootAnim += (float)(gameTime.ElapsedGameTime.TotalSeconds * 6);
                }
                #endregion
                if (shootAnim >= shootDuration)
                {
                    shootAnim = 0.0f;
                    shoot = false;
                }
                else
                {
                    // Sine of pi times progress pushes the model along z from 0 up to 1 at
                    // mid-shot and back to 0 at the end; hand and gun move together here.
                    shootMatrix = Matrix.CreateTranslation(0, 0, (float)Math.Sin(MathHelper.Pi * (shootAnim / shootDuration)));
                    reloadMatrix = Matrix.CreateTranslation(0, 0, (float)Math.Sin(MathHelper.Pi * (shootAnim / shootDuration)));
                }

                // With shootDuration 1.0 the reload starts once the shot passes about 0.667 s,
                // overlapping the last third of the shot.
                if (shootAnim > shootDuration / 1.5f)
                {
                    reload = true;
                }
            }

            if (reload)
            {
                reloadAnim += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (reloadAnim >= reloadDuration)
                {
                    reloadAnim = 0.0f;
                    reload = false;
                }
                else
                {
                    // With reloadDuration 0.7 the kolba phase starts after about 0.233 s and lasts
                    // 0.3 s, so it ends near 0.533 s, before the reload finishes.
                    if (reloadAnim >= reloadDuration / 3 && !poKolbie)
                    {
                        kolba = true;
                    }

                    if (kolba)
                    {
                        kolbaAnim += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    if (kolbaAnim >= kolbaDuration)
                    {
                        kolbaAnim = 0.0f;
                        kolba = false;
                        poKolbie = true;
                    }


                    if (kolba)
                    {
                        // The kolba push along z reaches twice the shot's distance and is combined
                        // with the reload tilt about X of at most 0.4 rad; in XNA's row-vector
                        // order the left factor applies first, so this stacks on any shot offset
                        // still running.
                        shootMatrix = Matrix.CreateTranslation(0, 0, (float)Math.Sin(MathHelper.Pi * (kolbaAnim / kolbaDuration)) * 2)
                            * Matrix.CreateRotationX((float)Math.Sin(MathHelper.Pi * (reloadAnim / reloadDuration)) * 0.4f)
                            * shootMatrix;
                    }
                    else
                    {
                        shootMatrix = Matrix.CreateRotationX((float)Math.Sin(MathHelper.Pi * (reloadAnim / reloadDuration)) * 0.4f)
                            * shootMatrix;
                    }

                    // The gun gets only the tilt, so during the kolba phase only the hand moves
                    // apart from it.
                    reloadMatrix = Matrix.CreateRotationX((float)Math.Sin(MathHelper.Pi * (reloadAnim / reloadDuration)) * 0.4f)
                        * reloadMatrix;
                }
            }

            if (walking)
            {
                // The sway phase advances 8 radians per second while walking and keeps its value
                // when walking stops.
                walkingAnim += (float)gameTime.ElapsedGameTime.TotalSeconds * 8;
            }

            _projection = Game.Instance.ProjectionMatrix;
            // The view is identity apart from a sway about Y of at most 0.05 rad, so the weapons
            // stay fixed in front of the camera.
            _view = Matrix.Identity * Matrix.CreateRotationY((float)Math.Sin(walkingAnim) * 0.05f);
            // The animation applies in model space first, and the result is then moved to the
            // fixed offset left of, below and in front of the viewer.
            _hand_world = shootMatrix *
                Matrix.CreateTranslation(new Vector3(-0.5f, -1.1f, -1.5f));
            _gun_world = reloadMatrix *
                Matrix.CreateTranslation(new Vector3(-0.5f, -1.1f, -1.5f));
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        #region ICustomDrawable Members

        public void BeforeDrawEffects(GameTime time)
        {
            // Outlines use the matrices from the last Update; the last argument is 0.01 for the
            // hand and 0.02 for the gun.
            DrawingRoutines.DrawOutline(_handModel, _projection, _view, _hand_world, 0.01f);
            DrawingRoutines.DrawOutline(_shotgunModel, _projection, _view, _gun_world, 0.02f);
        }

        public void AfterDrawEffects(GameTime time)
        {
        }

        #endregion

        #region IDrawable Members

        public void Draw(GameTime gameTime)
        {
            // The light direction is brought into view space, because the weapon is drawn with an
            // identity-based view; only the view's rotation applies to a direction.
            Matrix viewRotation = Game.Instance.ViewMatrix;
            viewRotation.Translation = Vector3.Zero;
            Vector4 lightDirection = Vector4.Transform(DrawingRoutines.LightDirection, viewRotation);

            DrawingRoutines.DrawInterior(_handModel, _projection, _view, _hand_world, lightDirection);
            DrawingRoutines.DrawInterior(_shotgunModel, _projection, _view, _gun_world, lightDirection);
        }

        public int DrawOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> VisibleChanged;

        #endregion

        #region IGunView Members

        public void Shoot()
        {
            // Calling this while a shot runs does not restart it; the current shot continues from
            // its elapsed time.
            shoot = true;
        }

        public void Reload()
        {
        }

        public void StartWalking()
        {
            walking = true;
        }

        public void StopWalking()
        {
            walking = false;
        }

        public void ChangeGun(GunType gunType)
        {
        }

        #endregion
    }
}
