/*
 * Builds textures, sounds, fonts, models and effects at load time from plain files under the
 * application's base directory and the content root. Load checks the inherited LoadedAssets cache
 * first, so each asset name is built once per loader. Build chooses a reader by the requested
 * type, and AssetPath turns the name and an extension into a path that must exist. Models are
 * parsed from OBJ text into one root bone with one mesh per object. Each mesh part gets a clone of
 * the "Effects/CelShader" effect, which is itself loaded through this loader and its cache.
 * Effects are packed from annotated GLSL into an in-memory MGFX byte stream, which the Effect
 * constructor then reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Builds the game's assets from the plain files under the content root, as the content
    /// processors once did: textures (.png), sounds (.wav), fonts (.png glyph sheets of the
    /// printable ASCII characters in 16 columns and 6 rows), models (.obj text meshes) and effects
    /// (.fx GLSL sources). Each asset name is built once and then shared.
    /// </summary>
    public class ContentLoader : ContentManager
    {
        /// <summary>
        /// The glyph grid is 16 by 6, which gives 96 cells for the 95 characters from space to
        /// tilde, so the last cell stays unused.
        /// </summary>
        private const int FontColumns = 16;
        private const int FontRows = 6;

        public ContentLoader(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }

        /// <summary>
        /// The device is fetched from the service provider on every use, so a graphics device
        /// service must be registered before any texture, font, model or effect is built.
        /// </summary>
        private GraphicsDevice Device
        {
            get { return ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        /// <summary>
        /// The cache is keyed by name alone: loading a name already built as another type returns
        /// that object, and the cast then throws. Assets built while another is building, such as
        /// CelShader during BuildModel, land in the same cache.
        /// </summary>
        public override T Load<T>(string assetName)
        {
            object asset;
            if (!LoadedAssets.TryGetValue(assetName, out asset))
            {
                asset = Build(typeof(T), assetName);
                // The asset is stored only after Build returns, so a build that throws leaves
                // nothing cached and is tried again on the next call.
                LoadedAssets[assetName] = asset;
            }
            return (T)asset;
        }

        /// <summary>
        /// The requested type must match exactly; a base or derived type falls through to the
        /// ContentLoadException. Fonts are read from a .png just like textures and are then cut
        /// into glyphs.
        /// </summary>
        private object Build(Type type, string assetName)
        {
            if (type == typeof(Texture2D))
                return Texture2D.FromFile(Device, AssetPath(assetName, ".png"), DefaultColorProcessors.PremultiplyAlpha);
            if (type == typeof(SoundEffect))
                return SoundEffect.FromFile(AssetPath(assetName, ".wav"));
            if (type == typeof(SpriteFont))
                return BuildFont(Texture2D.FromFile(Device, AssetPath(assetName, ".png"), DefaultColorProcessors.PremultiplyAlpha));
            if (type == typeof(Model))
                return BuildModel(File.ReadAllLines(AssetPath(assetName, ".obj")));
            if (type == typeof(Effect))
                return new Effect(Device, PackEffect(File.ReadAllText(AssetPath(assetName, ".fx"))));
            throw new ContentLoadException("No loader for " + type.Name + " (" + assetName + ")");
        }

        private string AssetPath(string assetName, string extension)
        {
            // A missing file raises ContentLoadException naming the asset without its extension.
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName + extension);
            if (!File.Exists(path))
                throw new ContentLoadException("The content file was not found: " + assetName);
            return path;
        }

        private static SpriteFont BuildFont(Texture2D sheet)
        {
            // Cell size uses integer division, so a 256×96 sheet gives 16×16 cells, and leftover
            // pixels at the right or bottom are ignored.
            int width = sheet.Width / FontColumns;
            int height = sheet.Height / FontRows;
            List<Rectangle> glyphs = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<char> characters = new List<char>();
            List<Vector3> kerning = new List<Vector3>();
            // Character index i counts from space and is placed at column i % 16 and row i / 16.
            // For example, 'A' (65) is i = 33, so it sits in column 1, row 2, at pixel (width, 2 ×
            // height).
            for (char c = ' '; c <= '~'; c++)
            {
                int i = c - ' ';
                glyphs.Add(new Rectangle(i % FontColumns * width, i / FontColumns * height, width, height));
                cropping.Add(new Rectangle(0, 0, width, height));
                characters.Add(c);
                // There is no left or right bearing and each advance is a full cell width, so
                // every character takes the same space.
                kerning.Add(new Vector3(0, width, 0));
            }
            // Line spacing is one cell height and the spacing between characters is zero.
            // Characters outside space to tilde draw as '?'.
            return new SpriteFont(sheet, glyphs, cropping, characters, height, 0, kerning, '?');
        }

        /// <summary>
        /// Reads "o name" (a mesh), "v x y z" and "f a b c ..." (1-based, fanned into triangles) and
        /// "Kd r g b" (the colour of the meshes named after it). Faces are counter-clockwise as OBJ
        /// has them and are turned clockwise, the front faces of XNA.
        /// </summary>
        private Model BuildModel(string[] lines)
        {
            // Positions are shared by all meshes because OBJ face indices count through the whole
            // file, not per object.
            List<Vector3> positions = new List<Vector3>();
            List<Vector3> triangles = new List<Vector3>();
            List<KeyValuePair<string, List<Vector3>>> meshTriangles = new List<KeyValuePair<string, List<Vector3>>>();
            Dictionary<string, Vector4> colors = new Dictionary<string, Vector4>();
            // Meshes named before any Kd line are white.
            Vector4 color = Vector4.One;
            foreach (string line in lines)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                // The current colour is fixed for the mesh at its "o" line. If two objects share a
                // name, the later colour overwrites the entry, and both meshes look it up under
                // that name.
                if (words[0] == "o")
                {
                    meshTriangles.Add(new KeyValuePair<string, List<Vector3>>(words[1], new List<Vector3>()));
                    colors[words[1]] = color;
                }
                else if (words[0] == "Kd")
                    color = new Vector4(Number(words[1]), Number(words[2]), Number(words[3]), 1);
                else if (words[0] == "v")
                    positions.Add(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
                else if (words[0] == "f")
                {
                    // A face needs an earlier "o" line; with none, index -1 throws.
                    List<Vector3> mesh = meshTriangles[meshTriangles.Count - 1].Value;
                    // Only the position index before any '/' is read, so texture and normal
                    // indices are dropped.
                    Vector3 first = positions[int.Parse(words[1].Split('/')[0]) - 1];
                    // A face of n vertices gives n − 2 triangles. For "f 1 2 3 4", i = 2 stores
                    // (1, 3, 2) and i = 3 stores (1, 4, 3); swapping the second and third corner
                    // reverses the winding.
                    for (int i = 2; i + 1 < words.Length; i++)
                    {
                        mesh.Add(first);
                        mesh.Add(positions[int.Parse(words[i + 1].Split('/')[0]) - 1]);
                        mesh.Add(positions[int.Parse(words[i].Split('/')[0]) - 1]);
                    }
                }
            }

            GraphicsDevice device = Device;
            // Each part gets its own Clone of the shared cached effect, so each clone can hold a
            // different DiffuseColor.
            Effect celShader = Load<Effect>("Effects/CelShader");
            ModelBone root = new ModelBone { Name = "root", Index = 0, Transform = Matrix.Identity };
            List<ModelMesh> meshes = new List<ModelMesh>();
            foreach (KeyValuePair<string, List<Vector3>> named in meshTriangles)
            {
                List<Vector3> mesh = named.Value;
                VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[mesh.Count];
                short[] indices = new short[mesh.Count];
                // mesh[i + 2] is the face's earlier OBJ vertex and mesh[i + 1] the later one, so
                // this cross product follows OBJ's counter-clockwise order and points out of the
                // front face.
                for (int i = 0; i < mesh.Count; i += 3)
                {
                    Vector3 normal = Vector3.Normalize(Vector3.Cross(mesh[i + 2] - mesh[i], mesh[i + 1] - mesh[i]));
                    for (int k = i; k < i + 3; k++)
                    {
                        // The three corners share one face normal and no vertex is shared between
                        // triangles, which gives flat shading. Texture coordinates are the X and Z
                        // position, a top-down planar mapping.
                        vertices[k] = new VertexPositionNormalTexture(mesh[k], normal, new Vector2(mesh[k].X, mesh[k].Z));
                        // Indices simply count vertices, and with 16-bit indices a mesh stays
                        // within 32768 vertices, about 10922 triangles.
                        indices[k] = (short)k;
                    }
                }
                // All corners of all meshes are gathered here in model space for the whole-model
                // bounds in the tag.
                triangles.AddRange(mesh);

                ModelMeshPart part = new ModelMeshPart();
                part.VertexBuffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), vertices.Length, BufferUsage.WriteOnly);
                part.VertexBuffer.SetData(vertices);
                part.IndexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
                part.IndexBuffer.SetData(indices);
                part.NumVertices = vertices.Length;
                // The buffers form a plain triangle list, one primitive for every three vertices.
                part.PrimitiveCount = vertices.Length / 3;

                ModelMesh modelMesh = new ModelMesh(device, new List<ModelMeshPart> { part });
                modelMesh.Name = named.Key;
                modelMesh.ParentBone = root;
                modelMesh.BoundingSphere = BoundingSphere.CreateFromPoints(mesh);
                part.Effect = celShader.Clone();
                // DiffuseColor must be a uniform of the CelShader source for this parameter lookup
                // to find it.
                part.Effect.Parameters["DiffuseColor"].SetValue(colors[named.Key]);
                root.AddMesh(modelMesh);
                meshes.Add(modelMesh);
            }

            Model model = new Model(device, new List<ModelBone> { root }, meshes);
            model.Root = root;
            // Other code can read the whole-model bounds from the tag. "Vertices" is a flat array
            // in which every three entries form one clockwise triangle.
            Dictionary<string, object> tag = new Dictionary<string, object>();
            tag["BoundingBox"] = BoundingBox.CreateFromPoints(triangles);
            tag["BoundingSphere"] = BoundingSphere.CreateFromPoints(triangles);
            tag["Vertices"] = triangles.ToArray();
            tag["AnimationEnabled"] = false;
            model.Tag = tag;
            return model;
        }

        private static float Number(string text)
        {
            // Invariant culture makes "0.5" parse with a dot whatever the machine's locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Packs a GLSL source into MonoGame's effect format for OpenGL. Before the first section
        /// stand the declarations that every shader shares; "#vertex NAME" and "#fragment NAME"
        /// open shaders, and "#technique NAME VERTEX FRAGMENT CULLMODE" makes a one-pass
        /// technique. Each "uniform float|vec4|mat4 NAME[COUNT];" becomes an effect parameter of
        /// that name held in the vec4 array NAME_c, each "uniform sampler2D NAME;" a texture
        /// parameter, and each "attribute TYPE UsageN;" a vertex input of that usage and index.
        /// </summary>
        private static byte[] PackEffect(string source)
        {
            // The Multiline option anchors declarations at a line start. Only these four types are
            // recognised; any other uniform passes through unchanged and gets no parameter.
            Regex uniform = new Regex(@"^uniform\s+(float|vec4|mat4|sampler2D)\s+(\w+)(?:\[(\d+)\])?\s*;", RegexOptions.Multiline);
            // The letters of the name become the usage and the trailing digits the index, so
            // "attribute vec4 TextureCoordinate0;" is usage TextureCoordinate, index 0.
            Regex attribute = new Regex(@"^attribute\s+\w+\s+([A-Za-z]+)(\d+)\s*;", RegexOptions.Multiline);
            // The lookahead keeps each header line at the start of its section. sections[0] is
            // everything before the first header and may be empty.
            string[] sections = Regex.Split(source, @"^(?=#(?:vertex|fragment|technique)\b)", RegexOptions.Multiline);

            List<Match> parameters = new List<Match>();
            List<Match> samplers = new List<Match>();
            // Only declarations in the common part become parameters, and their order of
            // appearance is the parameter index used everywhere below.
            string common = uniform.Replace(sections[0], m =>
            {
                string name = m.Groups[2].Value;
                if (m.Groups[1].Value == "sampler2D")
                {
                    samplers.Add(m);
                    parameters.Add(m);
                    return m.Value;
                }
                parameters.Add(m);
                // "uniform mat4 World;" takes 4 registers, so it becomes "uniform vec4
                // World_c[4];" plus a define rebuilding the mat4. An array such as "uniform vec4
                // Colors[3];" becomes Colors_c[3] with no define, so its elements are reached
                // through NAME_c.
                int registers = Registers(m);
                string declaration = "uniform vec4 " + name + "_c[" + registers + "];";
                if (m.Groups[3].Success)
                    return declaration;
                if (m.Groups[1].Value == "float")
                    return declaration + "\n#define " + name + " " + name + "_c[0].x";
                if (m.Groups[1].Value == "vec4")
                    return declaration + "\n#define " + name + " " + name + "_c[0]";
                return declaration + "\n#define " + name + " mat4(" + name + "_c[0], " + name + "_c[1], " + name + "_c[2], " + name + "_c[3])";
            });

            Dictionary<string, int> shaderIndexes = new Dictionary<string, int>();
            MemoryStream shaders = new MemoryStream();
            BinaryWriter shaderWriter = new BinaryWriter(shaders);
            List<string[]> techniques = new List<string[]>();
            List<int> cbufferParameters = new List<int>();
            // Each non-sampler parameter gets a constant buffer of its own, and its position in
            // this list is that buffer's index.
            for (int p = 0; p < parameters.Count; p++)
                if (parameters[p].Groups[1].Value != "sampler2D")
                    cbufferParameters.Add(p);

            for (int s = 1; s < sections.Length; s++)
            {
                // The header runs up to and including the first newline, so each header line must
                // end in a newline; without one the header is empty and words[0] throws.
                string header = sections[s].Substring(0, sections[s].IndexOf('\n') + 1);
                string[] words = header.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "#technique")
                {
                    techniques.Add(words);
                    continue;
                }
                bool vertex = words[0] == "#vertex";
                string body = sections[s].Substring(header.Length);
                // Fragment shaders get the common text without attribute lines, since GLSL allows
                // attributes only in the vertex stage.
                string glsl = (vertex ? common : Regex.Replace(common, @"^attribute.*$", "", RegexOptions.Multiline)) + body;
                // Shaders are numbered in order of appearance, and techniques refer to them by
                // name through this map, so each name should be distinct.
                shaderIndexes[words[1]] = shaderIndexes.Count;

                shaderWriter.Write(vertex);
                // ASCII encoding turns any non-ASCII character of the source into '?'.
                byte[] code = Encoding.ASCII.GetBytes(glsl);
                shaderWriter.Write(code.Length);
                shaderWriter.Write(code);
                // Only samplers named as whole words in this shader's body are bound. The i-th one
                // found, in declaration order, takes slot i.
                List<int> used = samplers.FindAll(m => Uses(body, m.Groups[2].Value)).ConvertAll(m => parameters.IndexOf(m));
                shaderWriter.Write((byte)used.Count);
                for (int i = 0; i < used.Count; i++)
                {
                    shaderWriter.Write((byte)0);
                    shaderWriter.Write((byte)i);
                    shaderWriter.Write((byte)i);
                    shaderWriter.Write(false);
                    shaderWriter.Write(parameters[used[i]].Groups[2].Value);
                    shaderWriter.Write((byte)used[i]);
                }
                List<int> cbuffers = new List<int>();
                // Stored values are buffer indexes into cbufferParameters, not parameter indexes.
                // Because only the body is searched, a uniform used only in common code is not
                // bound.
                for (int c = 0; c < cbufferParameters.Count; c++)
                    if (Uses(body, parameters[cbufferParameters[c]].Groups[2].Value))
                        cbuffers.Add(c);
                shaderWriter.Write((byte)cbuffers.Count);
                foreach (int c in cbuffers)
                    shaderWriter.Write((byte)c);
                // Attributes are taken from the common part, so every vertex shader declares the
                // same inputs.
                MatchCollection attributes = vertex ? attribute.Matches(common) : null;
                shaderWriter.Write((byte)(vertex ? attributes.Count : 0));
                for (int a = 0; vertex && a < attributes.Count; a++)
                {
                    shaderWriter.Write(attributes[a].Groups[1].Value + attributes[a].Groups[2].Value);
                    // The letters must exactly match a VertexElementUsage name, such as Position,
                    // Normal or TextureCoordinate; any other name makes Enum.Parse throw.
                    shaderWriter.Write((byte)(VertexElementUsage)Enum.Parse(typeof(VertexElementUsage), attributes[a].Groups[1].Value));
                    shaderWriter.Write(byte.Parse(attributes[a].Groups[2].Value));
                    shaderWriter.Write((short)0);
                }
            }

            MemoryStream effect = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(effect);
            // The stream starts with the signature, two format bytes and a hash of the source
            // text, and it ends with the signature again.
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Write((byte)10);
            writer.Write((byte)0);
            writer.Write(source.GetHashCode());

            // Each buffer is named NAME_c and sized at 16 bytes per vec4 register, so a mat4 takes
            // 64 bytes. It holds the single parameter p at offset 0.
            writer.Write(cbufferParameters.Count);
            foreach (int p in cbufferParameters)
            {
                writer.Write(parameters[p].Groups[2].Value + "_c");
                writer.Write((short)(Registers(parameters[p]) * 16));
                writer.Write(1);
                writer.Write(p);
                writer.Write((ushort)0);
            }
            // Shader records were gathered in their own stream during the section loop so that
            // they can follow the constant buffers here.
            writer.Write(shaderIndexes.Count);
            writer.Write(shaders.ToArray());

            // Each parameter writes its header and element count, which is 0 for non-arrays. An
            // array then writes one unnamed record with zeroed data per element, so "vec4
            // Colors[3]" writes three records of four zero floats. A plain parameter writes its
            // zeroed data after the member count.
            writer.Write(parameters.Count);
            foreach (Match m in parameters)
            {
                string type = m.Groups[1].Value;
                int count = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
                WriteParameter(writer, type, m.Groups[2].Value);
                writer.Write(count);
                for (int e = 0; e < count; e++)
                {
                    WriteParameter(writer, type, "");
                    writer.Write(0);
                    writer.Write(0);
                    WriteParameterData(writer, type);
                }
                writer.Write(0);
                if (count == 0)
                    WriteParameterData(writer, type);
            }

            // Techniques were collected during the loop and written last, so a technique may come
            // before its shaders in the source, but its shader names must exist. Each gets one
            // pass "P0", the cull mode named by its fourth word (for example
            // CullCounterClockwiseFace) and solid fill.
            writer.Write(techniques.Count);
            foreach (string[] technique in techniques)
            {
                writer.Write(technique[1]);
                writer.Write(0);
                writer.Write(1);
                writer.Write("P0");
                writer.Write(0);
                writer.Write(shaderIndexes[technique[2]]);
                writer.Write(shaderIndexes[technique[3]]);
                writer.Write(false);
                writer.Write(false);
                writer.Write(true);
                writer.Write((byte)(CullMode)Enum.Parse(typeof(CullMode), technique[4]));
                writer.Write(0f);
                writer.Write((byte)FillMode.Solid);
                writer.Write(false);
                writer.Write(false);
                writer.Write(0f);
            }
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            return effect.ToArray();
        }

        private static bool Uses(string body, string name)
        {
            // The match is on whole words, so "Color" matches "Color.rgb" but not "DiffuseColor".
            // A name that appears only in a comment also counts.
            return Regex.IsMatch(body, @"\b" + name + @"\b");
        }

        /// <summary>
        /// Counts vec4 registers: a float or vec4 takes one and a mat4 four, times the array
        /// length, so "mat4 Bones[10]" takes 40.
        /// </summary>
        private static int Registers(Match uniform)
        {
            int count = uniform.Groups[3].Success ? int.Parse(uniform.Groups[3].Value) : 1;
            return (uniform.Groups[1].Value == "mat4" ? 4 : 1) * count;
        }

        /// <summary>
        /// Writes the class by type, Texture2D or Single, the name, an empty string and a zero.
        /// Rows and columns are 4×4 for mat4, 1×4 for vec4, 1×1 for float and 0×0 for a sampler.
        /// </summary>
        private static void WriteParameter(BinaryWriter writer, string type, string name)
        {
            bool texture = type == "sampler2D";
            writer.Write((byte)(texture ? EffectParameterClass.Object : type == "mat4" ? EffectParameterClass.Matrix
                : type == "vec4" ? EffectParameterClass.Vector : EffectParameterClass.Scalar));
            writer.Write((byte)(texture ? EffectParameterType.Texture2D : EffectParameterType.Single));
            writer.Write(name);
            writer.Write("");
            writer.Write(0);
            writer.Write((byte)(type == "mat4" ? 4 : texture ? 0 : 1));
            writer.Write((byte)(type == "mat4" || type == "vec4" ? 4 : texture ? 0 : 1));
        }

        private static void WriteParameterData(BinaryWriter writer, string type)
        {
            // Every value starts at zero: 16 floats for a mat4, 4 for a vec4, 1 for a float and
            // none for a sampler.
            int floats = type == "mat4" ? 16 : type == "vec4" ? 4 : type == "float" ? 1 : 0;
            for (int i = 0; i < floats; i++)
                writer.Write(0f);
        }
    }
}
