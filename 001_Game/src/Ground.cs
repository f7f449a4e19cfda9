/*
 * Loads and draws the terrain and answers height queries. LoadContent must run first: it loads the
 * terrain model, a separate game-region model and three textures, takes the terrain's first mesh
 * and its absolute bone transform, and throws if the terrain's Tag lacks bounding-box and vertex
 * data. GetHeight works on the game-region model, not on the drawn terrain, and the camera uses it
 * to stand on the ground. Draw renders the terrain with the snow, dirt and grass textures, and
 * BeforeDrawEffects draws its outline.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Common;

namespace Game
{
    /// <summary>
    /// Terrain of the game world.
    /// The model should have a single mesh.
    /// Model transformations are copied using Microsoft.Xna.Framework.Graphics.Model.CopyAbsoluteBoneTransformsTo.
    /// </summary>
    public class Ground : IGameObject
    {      
        Model mdlGround;
        Texture2D texGrass;
        Texture2D texDirt;
        Texture2D texSnow;
        Texture2D texGroundMask;
        VertexPositionNormalTexture[] vertexData;
        ModelMesh groundMesh;
        private static Random rand = new Random();
        Model gameRegion;
        float min;
        float max;
        Matrix meshTransform;
        IModel model;
        IController ctrl;

        int sizeOfVertexPositionNormalTexture;
        int meshSize;
        int meshSizeSquared;
        float vertexSpan;

        ControlMouseState controlMouseState;

        public Ground()
        {           
            // Takes the game and controller singletons once; Draw reads view and projection from
            // the game on every call.
            model = Game.Instance;
            ctrl = Controller.Instance;
        }

        /// <summary>
        /// Gets the height of the 'game region' model at the given position.
        /// </summary>
        /// <param name="x">X Position to test.</param>
        /// <param name="z">Z position to test.</param>
        /// <returns>NaN if the position lies outside the model.</returns>
        public float GetHeight(float x, float z)
        {
            //get bounding box
            Dictionary<string, object> tag = gameRegion.Tag as Dictionary<string, object>;
            // The game-region Tag must be a dictionary holding both entries, otherwise the cast or
            // the lookup throws.
            BoundingBox bbox = (BoundingBox)tag["BoundingBox"];
            Vector3[] verts = (Vector3[])tag["Vertices"];
            // Vertices is read as a flat triangle list, three per triangle, so its length must be
            // a multiple of three. Triangles are tested in the XZ plane in array order, and the
            // first one containing the point gives the height, so where triangles overlap the
            // earlier one wins.
            for (int i = 0; i < verts.Length; i+=3)
                if (MathUtils.PointInTriangle(
                    new Vector2(verts[i].X, verts[i].Z),
                    new Vector2(verts[i + 1].X, verts[i + 1].Z),
                    new Vector2(verts[i + 2].X, verts[i + 2].Z),
                    new Vector2(x, z))
                    )
                    return MathUtils.GetTriangleInsidePoint(verts[i], verts[i + 1], verts[i + 2], x, z);
            return float.NaN;
        }

        public void LoadContent(ContentManager content)
        {
            mdlGround = content.Load<Model>("teren_niepodzielony");
            gameRegion = content.Load<Model>("game_region");
            texGrass = content.Load<Texture2D>("grass");
            texDirt = content.Load<Texture2D>("dirt");
            texSnow = content.Load<Texture2D>("snow");
            groundMesh = mdlGround.Meshes[0];
            Matrix[] xforms = new Matrix[mdlGround.Bones.Count];
            // Absolute transforms combine each bone with its parents, so meshTransform places the
            // mesh as it sits in the model.
            mdlGround.CopyAbsoluteBoneTransformsTo(xforms);
            meshTransform = xforms[groundMesh.ParentBone.Index]*(Matrix.Identity);
            if(!BuildQuadTree(2f))
                throw new Exception("nie mozna zbudowac drzewa czworkowego");

        }

        /// <summary>
        /// Returns true only when the terrain Tag is a dictionary holding both "BoundingBox" and
        /// "Vertices"; LoadContent turns false into an exception.
        /// </summary>
        bool BuildQuadTree(float resolution){
            Dictionary<string, object> tag = mdlGround.Tag as Dictionary<string, object>;
            if (tag == null)
                return false;
            if (!tag.ContainsKey("BoundingBox") || !tag.ContainsKey("Vertices"))
                return false;
            BoundingBox bbox = (BoundingBox)tag["BoundingBox"];
            Vector3[] verts = (Vector3[])tag["Vertices"];
            return true;
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
        }

        public int UpdateOrder
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        public void Draw(GameTime gameTime)
        {
            DrawingRoutines.DrawMainTerrainMesh(mdlGround, model.ProjectionMatrix, model.ViewMatrix,
                texSnow, texDirt, texGrass, DrawingRoutines.LightDirection);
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
        //do outlines
        public void BeforeDrawEffects(GameTime time)
        {
            // The world matrix is identity here, and 2.1 is passed for the outline, against the
            // 0.2 used by smoke pieces.
            DrawingRoutines.DrawOutline(mdlGround, model.ProjectionMatrix, model.ViewMatrix, Matrix.Identity, 2.1f);
        }

        public void AfterDrawEffects(GameTime time)
        {
        }
        #endregion
    }
}
