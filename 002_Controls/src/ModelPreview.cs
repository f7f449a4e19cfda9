/*
 * Renders a 3D model with the toon drawing routine into this control's on-screen rectangle. Each
 * Draw rebuilds the projection from the control's size and a viewport from its on-screen
 * rectangle. It then switches the device to that viewport, clears only depth, draws, and restores
 * the previous viewport so later drawing uses the full area again.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using Common;

namespace Controls
{
    public class ModelPreview : Control
    {
        private Microsoft.Xna.Framework.Matrix world = Microsoft.Xna.Framework.Matrix.Identity;
        private Model model;
        private Effect effect;
        private GraphicsDevice graphicsDevice;
        private Matrix projection;
        private Viewport viewport;
        private SpriteBatch spriteBatch;
        public Matrix World
        {
            get
            {
                return world;
            }
            set
            {
                world = value;
            }
        }

        public ModelPreview(Model model, Effect effect, GraphicsDevice graphicsDevice, int x, int y, int width, int height)
        {
            this.Transparent = true;
            this.model = model;
            this.effect = effect;
            this.graphicsDevice = graphicsDevice;
            this.Left = x;
            this.Top = y;
            this.Width = width;
            this.Height = height;
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        private void CreateViewport()
        {
            Microsoft.Xna.Framework.Rectangle screen = GetOnScreenPosition();
            viewport = new Viewport();
            viewport.Width = screen.Width;
            viewport.Height = screen.Height;
            viewport.X = screen.X;
            viewport.Y = screen.Y;
            viewport.MinDepth = 0;
            viewport.MaxDepth = 1;            
        }

        private void CreateProjectionMatrix()
        {
            // Uses a 60-degree vertical field of view (Pi/3) and takes the aspect ratio from the
            // control size, so 200 by 100 gives 2.0; the near and far planes are at 1 and 1000.
            projection = Matrix.CreatePerspectiveFieldOfView(
                                               MathHelper.Pi / 3.0f,width / (float)height,1.0f,1000.0f);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice state = graphicsDevice;

            CreateProjectionMatrix();
            CreateViewport();

            Viewport old = graphicsDevice.Viewport;


            graphicsDevice.Viewport = viewport;
            // Only the depth buffer is cleared, so whatever was drawn behind the control stays
            // visible around the model.
            graphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Transparent, 1, 0);

            state.DepthStencilState = DepthStencilState.Default;
            state.BlendState = BlendState.Opaque;

            // The view matrix is identity, so World alone must place the model in front of the
            // camera, between the near and far planes.
            DrawingRoutines.ToonDraw(model, projection, Matrix.Identity, world, DrawingRoutines.LightDirection, Color.White.ToVector4());
            
            state.DepthStencilState = DepthStencilState.Default;
            state.BlendState = BlendState.Opaque;

            Rectangle screen = GetOnScreenPosition();

            graphicsDevice.Viewport = old;

            state.DepthStencilState = DepthStencilState.Default;
            state.BlendState = BlendState.Opaque;

            base.Draw(gameTime);
        }
    }
}
