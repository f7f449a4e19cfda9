/*
 * Static helpers that draw XNA models through a custom effect offering Outline, CelShading and
 * CelShadingAmbient techniques. Each routine walks the meshes and their parts, switches each
 * part's effect to one technique, fills named parameters, then calls Draw on the mesh, so every
 * technique and parameter named here must exist in that effect. The toon ramp lives in a static
 * field shared by all callers and must be set before any interior, terrain or lake pass. ToonDraw
 * chains an outline pass with an interior pass. The overloads taking a bone array serve skinned
 * models, and the terrain and lake routines draw one named mesh each.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


#endregion

namespace Common
{
    /// <summary>
    /// Utility methods for cel-shaded rendering of models.
    /// </summary>
    public class DrawingRoutines
    {
        private static Texture2D toonMap;
        private static Texture2D terrainColorMap;

        public static Texture2D ToonMap
        {
            get { return DrawingRoutines.toonMap; }
            set { DrawingRoutines.toonMap = value; }
        }

        public static Texture2D TerrainColorMap
        {
            get { return DrawingRoutines.terrainColorMap; }
            set { DrawingRoutines.terrainColorMap = value; }
        }

        /// <summary>
        /// Direction of the sky light
        /// </summary>
        static Vector4 lightDirection = Vector4.Normalize(new Vector4(3, 2, 1, 1));

        /// <summary>
        /// Exposes the shared light; its start value is (3,2,1,1) normalized as a four-component
        /// vector, so W counts toward the length: sqrt(15) ≈ 3.873, giving about (0.775, 0.516,
        /// 0.258, 0.258).
        /// </summary>
        public static Vector4 LightDirection
        {
            get { return DrawingRoutines.lightDirection; }
            set { DrawingRoutines.lightDirection = value; }
        }


        /// <summary>
        /// Outline pass for rigid models. Each mesh's world is its absolute bone transform followed
        /// by World, and width, world, view-projection, full MVP and inverse world are all set
        /// before that mesh is drawn.
        /// </summary>
        public static void DrawOutline(Model model, Matrix Projection, Matrix View, Matrix World, float outlineWidth)
        {

            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            // Fills one root-relative transform per bone; the array must hold Bones.Count entries,
            // which is why it is sized from the model.
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                //matWorld
                Matrix objectWorld = Matrix.Identity;
                if (boneTransforms != null)
                {
                    // With XNA's row-vector matrices the bone transform applies first and World
                    // second, so a mesh offset inside the model moves and turns with the whole
                    // object.
                    objectWorld = boneTransforms[mesh.ParentBone.Index] * World;
                }
                else
                {
                    objectWorld = World;
                }

                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // The technique choice is stored on the part's effect object and stays in
                    // place for later draws until another routine switches it.
                    meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["Outline"];

                    meshPart.Effect.Parameters["W"].SetValue(objectWorld);
                    meshPart.Effect.Parameters["OutlineWidth"].SetValue(outlineWidth);
                    meshPart.Effect.Parameters["VP"].SetValue(View * Projection);
                    meshPart.Effect.Parameters["matMVP"].SetValue(objectWorld * View * Projection);
                    meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(objectWorld));

                }
                // Draw renders every part with the values just assigned, so all parameters must be
                // set before this call.
                mesh.Draw();
            }

        }

        public static void DrawOutline(Model model, Matrix Projection, Matrix View, Matrix World)
        {
            // Uses a default outline width of 0.3, in whatever units the Outline technique applies
            // it.
            DrawOutline(model, Projection, View, World, 0.3f);
        }



        /// <summary>
        /// Plain interior pass on CelShading; lighting comes from the lightDir argument rather than
        /// the static LightDirection, and the static toon map is bound as texToonMap.
        /// </summary>
        public static void DrawInterior(Model model, Matrix Projection, Matrix View, Matrix World, Vector4 lightDir)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                //matWorld
                Matrix objectWorld = Matrix.Identity;
                if (boneTransforms != null)
                {
                    objectWorld = boneTransforms[mesh.ParentBone.Index] * World;
                }
                else
                {
                    objectWorld = World;
                }
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShading"];

                    meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);

                    meshPart.Effect.Parameters["matMVP"].SetValue(objectWorld * View * Projection);
                    meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(objectWorld));
                    meshPart.Effect.Parameters["vLightDir"].SetValue(lightDir);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same as the plain interior pass but on CelShadingAmbient, with color bound as
        /// AmbientColor.
        /// </summary>
        public static void DrawInterior(Model model, Matrix Projection, Matrix View, Matrix World, Vector4 lightDir, Vector4 color)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                //matWorld
                Matrix objectWorld = Matrix.Identity;
                if (boneTransforms != null)
                {
                    objectWorld = boneTransforms[mesh.ParentBone.Index] * World;
                }
                else
                {
                    objectWorld = World;
                }
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShadingAmbient"];

                    meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);
                    meshPart.Effect.Parameters["AmbientColor"].SetValue(color);

                    meshPart.Effect.Parameters["matMVP"].SetValue(objectWorld * View * Projection);
                    meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(objectWorld));
                    meshPart.Effect.Parameters["vLightDir"].SetValue(lightDir);
                }
                mesh.Draw();
            }
        }

        
        public static void ToonDraw(Model model, Matrix Projection, Matrix View, Matrix World, Vector4 lightDir)
        {
          // The outline pass is issued before the interior pass, with the same transforms.
          DrawOutline(model, Projection, View, World);
          DrawInterior(model, Projection, View, World, lightDir);
        }

        public static void ToonDraw(Model model, Matrix Projection, Matrix View, Matrix World, Vector4 lightDir, Vector4 color)
        {
            // The outline is drawn only when alpha is exactly 1.0: color (0,0,1,0.3) gives just
            // the tinted interior, while (1,1,1,1) gives both passes.
            if (color.W == 1.0f)
                    DrawOutline(model, Projection, View, World);
          DrawInterior(model, Projection, View, World, lightDir, color);
        }

        public static void DrawMainTerrainMesh(Model model, Matrix Projection, Matrix View, Vector4 lightDirection)
        {
        }

        /// <summary>
        /// Draws only the mesh named waterSurface with no caller world, so the lake sits wherever
        /// the model's own bones place it.
        /// </summary>
        public static void DrawLakeSurface(Model model, Matrix Projection, Matrix View, Vector4 lightDirection)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);


            ModelMesh mesh = model.Meshes["waterSurface"];

            
                //matWorld
                Matrix objectWorld = Matrix.Identity;
                if (boneTransforms != null)
                {
                    // Multiplying by Identity changes nothing, so objectWorld is just the mesh's
                    // absolute bone transform.
                    objectWorld = boneTransforms[mesh.ParentBone.Index] * Matrix.Identity;
                }
                
            foreach (ModelMeshPart meshPart in mesh.MeshParts)
            {
                    meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShadingAmbient"];

                    // Texture inside cel shading
                    meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);
                    // Actual translation/scale transformations
                    meshPart.Effect.Parameters["matMVP"].SetValue(objectWorld * View * Projection);
                    // Inversed world matrix, for lighting purpose
                    meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(objectWorld));
                    // The lake tint is fixed pure blue with alpha 0.3, whatever the caller passes.
                    meshPart.Effect.Parameters["AmbientColor"].SetValue(new Vector4(0, 0, 1, 0.3f));
                    meshPart.Effect.Parameters["vLightDir"].SetValue(lightDirection);
               
            }
                mesh.Draw();
            
        }
        
        /// <summary>
        /// Draws model
        /// </summary>
        /// <param name="model">Model to draw</param>
        /// <param name="Projection">Projection matrix</param>
        /// <param name="View">View matrix</param>
        public static void DrawMainTerrainMesh(Model model, Matrix Projection, Matrix View, Texture2D texSnow, Texture2D texDirt, Texture2D texGrass, Vector4 lightDirection)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);


            // Only the mesh named terrain is drawn; any other meshes in the model are skipped.
            ModelMesh mesh = model.Meshes["terrain"];

            
                //matWorld
                Matrix objectWorld = Matrix.Identity;
                if (boneTransforms != null)
                {
                    objectWorld = boneTransforms[mesh.ParentBone.Index] * Matrix.Identity;
                }
            foreach (ModelMeshPart meshPart in mesh.MeshParts)
            {
                    meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShading"];

                    // Texture inside cel shading
                    meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);
                    // Parameters are matched by name, so the signature order (snow, dirt, grass)
                    // differing from the order set here has no effect.
                    meshPart.Effect.Parameters["texDirtColorMap"].SetValue(texDirt);
                    meshPart.Effect.Parameters["texSnowColorMap"].SetValue(texSnow);
                    meshPart.Effect.Parameters["texGrassColorMap"].SetValue(texGrass);
                    meshPart.Effect.Parameters["matMVP"].SetValue(objectWorld * View * Projection);
                    meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(objectWorld));
                    meshPart.Effect.Parameters["vLightDir"].SetValue(lightDirection);
               
            }
                mesh.Draw();

        }
        /// <summary>
        /// Draws model
        /// </summary>
        /// <param name="model">Model to draw</param>
        /// <param name="projection">Projection matrix</param>
        /// <param name="view">View matrix</param>
        public static void DrawInterior(Model model, Matrix projection, Matrix view, Matrix world, Vector4 lightDir, Matrix[] bones)
        {
            // Skinned variant. No per-mesh bone transforms are computed: world is used unchanged
            // for every mesh, and the caller's palette goes to Bones, so its length must fit what
            // the effect declares.
            foreach (ModelMesh mesh in model.Meshes)
            {
              
               
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShading"];
                        meshPart.Effect.Parameters["Bones"].SetValue(bones);

                        meshPart.Effect.Parameters["matMVP"].SetValue(world * view * projection);
                        meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(world));

                        meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);
                        meshPart.Effect.Parameters["vLightDir"].SetValue(lightDir);
                    }
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Skinned outline sets only Bones, W and VP. OutlineWidth keeps whatever value the effect
        /// last held, for example from an earlier rigid DrawOutline call on the same model.
        /// </summary>
        public static void DrawOutline(Model model, Matrix projection, Matrix view, Matrix world, Matrix[] bones)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
               
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    
                    foreach (Effect effect in mesh.Effects)
                    {
                        meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["Outline"];
                        meshPart.Effect.Parameters["Bones"].SetValue(bones);

                        meshPart.Effect.Parameters["W"].SetValue(world);
                        meshPart.Effect.Parameters["VP"].SetValue(view * projection);
                    }
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Skinned ambient interior: the bone-array interior pass plus AmbientColor, on the
        /// CelShadingAmbient technique.
        /// </summary>
        public static void DrawInterior(Model model, Matrix projection, Matrix view, Matrix world, Vector4 lightDir, Vector4 color, Matrix[] bones)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        meshPart.Effect.CurrentTechnique = meshPart.Effect.Techniques["CelShadingAmbient"];
                        meshPart.Effect.Parameters["AmbientColor"].SetValue(color);
                        meshPart.Effect.Parameters["Bones"].SetValue(bones);

                        meshPart.Effect.Parameters["matMVP"].SetValue(world * view * projection);
                        meshPart.Effect.Parameters["matInvWorld"].SetValue(Matrix.Invert(world));

                        meshPart.Effect.Parameters["texToonMap"].SetValue(toonMap);
                        meshPart.Effect.Parameters["vLightDir"].SetValue(lightDir);
                    }
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// All members are static, so an instance carries no state of its own.
        /// </summary>
        public DrawingRoutines()
        {
        }
    }
}
