/*
 * Lazily creates a single controller that shows and hides controls on the layers of the model
 * given through SetModel. It also keeps the tool box mode and selected building class, and hands
 * out random numbers. SetModel must run before LayerManager or any show, hide or close call, since
 * those read the model.
 */
using System;
using Controls;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Singleton that puts controls on the model's layers and hands out random numbers.
    /// </summary>
    public class Controller : IController
    {
        private static Controller instance;
        private IModel model;
        private Random random;
        private ToolBoxState toolBoxState;
        private BuildingClass selectedBuildingClass;

        /// <summary>
        /// The constructor is private, so Instance is the only way to get a controller; it starts
        /// in HAND mode with a default-seeded Random.
        /// </summary>
        private Controller()
        {
            random = new Random();
            toolBoxState = ToolBoxState.HAND;
        }

        public static IController Instance
        {
            get
            {
                // The instance is created on first access and reused after that.
                if (instance == null)
                {
                    instance = new Controller();
                }
                return instance;
            }
        }

        public void SetModel(IModel model)
        {
            this.model = model;
        }

        public LayerManager LayerManager
        {
            get { return model.LayerManager; }
        }

        /// <summary>
        /// A value in [0, 1).
        /// </summary>
        public float Random
        {
            get { return (float)random.NextDouble(); }
        }

        public ToolBoxState ToolBoxState
        {
            get { return toolBoxState; }
            set { toolBoxState = value; }
        }

        public BuildingClass SelectedBuildingClass
        {
            get { return selectedBuildingClass; }
            set { selectedBuildingClass = value; }
        }

        public void ShowControl(Control control, LayerID layer)
        {
            model.LayerManager.AddGameObject(control, layer);
        }

        public void HideControl(Control control, LayerID layer)
        {
            model.LayerManager.RemoveGameObject(control, layer);
        }

        /// <summary>
        /// Closing a panel just hides it on the given layer.
        /// </summary>
        public void ClosePanel(Control control, LayerID layer)
        {
            HideControl(control, layer);
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
        }
    }
}
