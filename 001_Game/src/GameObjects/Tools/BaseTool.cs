/*
 * Abstract base for tools. It keeps the ToolClass it was made from and a world matrix, and leaves
 * per-frame update, drawing and applying the tool to a finite state machine to subclasses. Its
 * draw-effect hooks do nothing, so tools get no outline pass.
 */
using System;
using FiniteStateMachine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Common;

namespace Game.GameObjects.Tools
{
    public abstract class BaseTool : IGameObject
    {
        protected ToolClass toolClass;
        /// <summary>
        /// Rotation and translation are protected state for subclasses; nothing here reads them or
        /// folds them into worldMatrix.
        /// </summary>
        protected float rotationAngle;
        protected Vector3 translation;
        protected Matrix worldMatrix;

        public Matrix WorldMatrix
        {
            get { return worldMatrix; }
            set { worldMatrix = value; }
        }

        public abstract void Update(GameTime gameTime);
        /// <summary>
        /// Receives the state machine the tool acts on; what it changes is up to each subclass.
        /// </summary>
        public abstract void Apply(FSMclass FiniteStateMachine);
        public abstract void Draw(GameTime gameTime);

        public BaseTool(ToolClass toolClass)
        {
            this.toolClass = toolClass;
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public int UpdateOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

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

        public void BeforeDrawEffects(GameTime time)
        {
        }
        public void AfterDrawEffects(GameTime time)
        {
        }
        #endregion
    }
}
