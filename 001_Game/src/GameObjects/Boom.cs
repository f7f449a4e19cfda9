/*
 * Plays a short explosion over a building and then removes that building. The constructor places a
 * scaled-down model at the building's position, adds itself to the Buildings layer, shakes the
 * camera and starts a 400 ms Notificator. Each Update ticks that timer and grows the model. When
 * the timer fires, RemoveBuilding takes the effect off its layer, removes the building through the
 * building manager and releases it.
 */
using System;
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.GameObjects
{
    public class Boom : IGameObject, ICustomDrawable
    {
        private Matrix World;
        private Model boomModel;
        private TimeSpan boomTime = new TimeSpan(0, 0, 0, 0, 400);
        private BaseBuilding buildingToRemove;
        private Notificator timeToDemolish;
        private Matrix boomMatrix;

        public Boom(BaseBuilding buildingToRemove)
        {
            World = Matrix.Identity;
            boomModel = Game.Instance.Content.Load<Model>("Tools/Models/boom");
            World = Matrix.CreateScale(0.1f) * Matrix.CreateTranslation(buildingToRemove.Position);
            this.buildingToRemove = buildingToRemove;

            // RemoveBuilding runs once boomTime has elapsed on this timer, which advances only in
            // Update.
            timeToDemolish = new Notificator(boomTime, RemoveBuilding, null);
            timeToDemolish.Enabled = true;
            Game.Instance.LayerManager.AddGameObject(this, LayerID.Buildings);
            Game.Instance.Camera.Shake();
        }

        private void RemoveBuilding(object sender, EventArgs args)
        {
            Controller.Instance.LayerManager.RemoveGameObject(this, LayerID.Buildings);
           Game.Instance.GetBuildingManager().RemoveBuilding(buildingToRemove, LayerID.Buildings);
            // Disabling the timer keeps further ticks from running the removal a second time.
            timeToDemolish.Enabled = false;
            buildingToRemove.Release();
        }

        #region ICustomDrawable Members

        public void Draw(GameTime gameTime)
        {
            DrawingRoutines.DrawInterior(boomModel,
                Game.Instance.ProjectionMatrix,
                Game.Instance.ViewMatrix,
                World,
                DrawingRoutines.LightDirection);
        }

        public int DrawOrder { get { return 0; } }
        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible { get { return true; } }
        public event EventHandler<EventArgs> VisibleChanged;

        public void BeforeDrawEffects(GameTime time)
        {
            DrawingRoutines.DrawOutline(boomModel,
                Game.Instance.ProjectionMatrix,
                Game.Instance.ViewMatrix,
                World);
        }

        public void AfterDrawEffects(GameTime time)
        {
           
        }

        #endregion

        #region IGameObject Members

        public bool Enabled { get { return true; } }
        public event EventHandler<EventArgs> EnabledChanged;
        #endregion

        #region IUpdateable Members

        public void Update(GameTime gameTime)
        {
            timeToDemolish.Update(gameTime);
            boomMatrix = Matrix.CreateScale(1.12f);
            // The scale is multiplied in on the left, so it acts in model space and the explosion
            // grows around the building's position. At 60 frames per second the 400 ms give about
            // 24 updates, which takes the scale from 0.1 to about 1.5.
            World = boomMatrix * World;
        }

        public int UpdateOrder { get { return 0; } }
        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion
    }
}
