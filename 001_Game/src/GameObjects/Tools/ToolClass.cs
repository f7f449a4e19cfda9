/*
 * Abstract base for tools that keeps a tool model and its effect and, at construction, binds the
 * tool to the Game singleton as its model and to the Controller singleton as its controller.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Game.GameObjects.Tools;
using Common;

namespace Game.GameObjects.Tools
{
    abstract public class ToolClass
    {
        protected Model toolModel;
        protected Effect standardEffect;
        public IModel model;
        protected IController controller;

        public Effect StandardEffect
        {
            get { return standardEffect; }
        }

        public Model ToolModel
        {
            get { return toolModel; }
        }

        public ToolClass(Model toolModel, Effect standardEffect)
        {
            this.standardEffect = standardEffect;
            this.toolModel = toolModel;
            this.model = Game.Instance;
            this.controller = Controller.Instance;
        }
    }
}
