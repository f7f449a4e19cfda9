/*
 * A single smoke particle drawn from a model. It stays disabled until Start(), which resets it to
 * its start position, sets it going up and records a destination. While enabled, Update advances
 * PositionAtCurve and rebuilds WorldMatrix from Scale and Position, but does not move Position
 * itself. BeforeDrawEffects draws an outline and Draw the coloured interior, both with the game's
 * view and projection, and both skip disabled pieces.
 */
using System;
using Common;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.GameObjects
{
    class PieceOfSmoke : IGameObject
    {
        private float _curveLength;

        public Vector3 Position{get;set;}
        public Vector3 Destination{get;set;}
        public Vector3 StartPosition{get;set;}
        bool enabled = false;
        private Model smokeModel;
        public Vector4 Color { get;set; }

        public Matrix WorldMatrix { get; set; }
        public SmokePieceMode SmokePieceMode { get; set; }
        public float Scale { get; set; }
        public float TravelSpeed { get; set; }
        public float PositionAtCurve { get; set; }
        public float CurveLength { get {
            return _curveLength;
        }
            // A NaN value disables the piece and keeps the previous length instead of storing the
            // NaN.
            set {
                if (float.IsNaN(value))
                    enabled = false;
                else
                    _curveLength = value;
            }
        }

        public PieceOfSmoke(Model SmokeModel, Vector3 StartPosition, TimeSpan LifeTime)
        {
            // Light grey, fully opaque.
            Color = new Vector4(0.75f,0.75f,0.75f,1);
            Position = StartPosition;            
            enabled = false;
            this.StartPosition = StartPosition;
            this.smokeModel = SmokeModel;
        }

        public void Start(Vector3 destination)
        {
            // Reset runs before enabling, so a reused piece starts again at StartPosition with
            // PositionAtCurve 0.
            Reset();
            this.SmokePieceMode = SmokePieceMode.GOING_UP;
            Enabled = true;
            Destination = destination;
        }

        public void Reset()
        {
            Position = StartPosition;
            PositionAtCurve = 0;
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; 
            }
        }


        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            if(Enabled == false)
                return;
            // Fraction of the curve covered this frame: ms × TravelSpeed / CurveLength, e.g. 16 ms
            // × 0.5 / 40 = 0.2. CurveLength starts at 0, so it must be set before an enabled
            // Update, or the result becomes infinite or NaN.
            PositionAtCurve += (float)gameTime.ElapsedGameTime.TotalMilliseconds*TravelSpeed/CurveLength;
            WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
        }

        public int UpdateOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        #region ICustomDrawable Members

        public void BeforeDrawEffects(GameTime time)
        {
            if (Enabled == false)
                return;
            Matrix view = Game.Instance.ViewMatrix;
            Matrix projection = Game.Instance.ProjectionMatrix;
            // Position changes show up in the drawing only after Update has rebuilt WorldMatrix.
            DrawingRoutines.DrawOutline(smokeModel, projection, view, WorldMatrix, .2f);
        }

        public void AfterDrawEffects(GameTime time)
        {
        }

        #endregion

        #region IDrawable Members

        public void Draw(GameTime gameTime)
        {
            if (Enabled == false)
                return;
            Matrix view = Game.Instance.ViewMatrix;
            Matrix projection = Game.Instance.ProjectionMatrix;
            DrawingRoutines.DrawInterior(smokeModel, projection, view, WorldMatrix, DrawingRoutines.LightDirection, Color);
        }

        public int DrawOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> VisibleChanged;

        #endregion
    }
}
