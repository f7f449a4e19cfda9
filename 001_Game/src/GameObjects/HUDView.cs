/*
 * Draws a spinning heart fixed in view space and creates the balance panel, adding it to the HUD
 * layer. Update advances the rotation and rebuilds the world matrix. BeforeDrawEffects draws an
 * outline pass and Draw fills the interior, both with the game's projection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Common;

namespace Game.GameObjects
{
    class HUDView : IGameObject, ICustomDrawable
    {
        private Model _heartModel;

        private Panels.BalancePanel _balancePanel;

        private Matrix _view;
        private Matrix _world;

        private Single _heartRotY;

        /// <summary>
        /// Needs Game.Instance.LayerManager to exist; the game creates this view in LoadContent,
        /// after Initialize has built the layer manager.
        /// </summary>
        public HUDView(Model heartModel, SpriteBatch spriteBatch)
        {
            _balancePanel = new Panels.BalancePanel(spriteBatch);
            _balancePanel.Top = 10;
            _balancePanel.Left = 10;
            _balancePanel.Width = 1000;
            _balancePanel.Height = 300;

            _heartModel = heartModel;

            Game.Instance.LayerManager.AddGameObject(_balancePanel, LayerID.HUD);
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// Turns at 2 radians per second and wraps to zero after a full turn. With an identity
        /// view, the translation (-0.85,-0.6,-1.7) keeps the heart below and left of centre in
        /// front of the viewer, whatever the camera does.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            _heartRotY += (Single)gameTime.ElapsedGameTime.TotalSeconds * 2;

            if (_heartRotY > MathHelper.TwoPi)
            {
                _heartRotY = 0;
            }

            _world = Matrix.Identity *
                Matrix.CreateRotationY(_heartRotY) *
                Matrix.CreateTranslation(new Vector3(-0.85f, -0.6f, -1.7f));

            _view = Matrix.Identity;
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
            // The outline is drawn before the interior, with 0.0075 as its thickness argument.
            DrawingRoutines.DrawOutline(_heartModel, Game.Instance.ProjectionMatrix, _view, _world, 0.0075f);
        }


        public void AfterDrawEffects(GameTime time)
        {
        }

        #endregion

        #region IDrawable Members

        public void Draw(GameTime gameTime)
        {
            // UnitX + UnitW gives the colour (1,0,0,1), an opaque red.
            DrawingRoutines.DrawInterior(_heartModel, Game.Instance.ProjectionMatrix, _view, _world, DrawingRoutines.LightDirection, Vector4.UnitX + Vector4.UnitW);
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
    }
}
