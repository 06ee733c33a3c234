// Stand-in for the XNA 3 renderer (Microsoft.Xna.Framework.Graphics). Devices, effects, buffers
// and models draw nothing; they keep what is set on them. SpriteBatch is the screen: what a frame
// draws with it is shown when the frame ends (GraphicsDevice.Present), and only when it differs
// from what was last shown, as the frame's number and one line for each DrawString (the text, its
// position and colour) and each Draw of a texture (its asset name and position).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
    }

    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add }
    public enum PrimitiveType { PointList, TriangleList }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }
    public enum VertexElementFormat { Single, Vector3, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, PointSize, Color }

    public struct VertexElement
    {
        /// <summary>
        /// The arguments are thrown away, so an element keeps no stream, offset, format or usage;
        /// XNA's VertexElement keeps them and exposes them as properties.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { Elements = elements; }

        public VertexElement[] Elements { get; private set; }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
    }

    public class GraphicsDevice
    {
        List<string> drawn = new List<string>();
        List<string> shown = new List<string>();

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
            RenderState = new RenderState();
        }

        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(Color color) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) { }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount) { }

        internal void Record(string line) { drawn.Add(line); }

        /// <summary>Ends frame number frame: shows what it drew when that differs from the last frame shown.</summary>
        internal void Present(int frame)
        {
            if (!drawn.SequenceEqual(shown))
            {
                Console.WriteLine("frame " + frame);
                foreach (string line in drawn)
                    Console.WriteLine("  " + line);
                shown = drawn;
            }
            drawn = new List<string>();
        }
    }

    public class Texture2D
    {
        public string Name { get; set; }
    }

    public class SpriteFont
    {
        internal int CellWidth, LineSpacing;

        /// <summary>Every character takes one cell of the font's fixed size.</summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * CellWidth, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        static string Position(float x, float y)
        {
            return "(" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ")";
        }

        /// <summary>
        /// The blend, sort and state modes are ignored and Begin and End are not paired: XNA throws
        /// when Begin is called twice without End, or when Draw or DrawString comes outside Begin
        /// and End, while this stub records the draw anyway.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            device.Record("image " + texture.Name + " at " + Position(destinationRectangle.X, destinationRectangle.Y)
                + " size " + destinationRectangle.Width + "x" + destinationRectangle.Height);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            device.Record("image " + texture.Name + " at " + Position(position.X, position.Y)
                + (sourceRectangle.HasValue ? " from " + sourceRectangle.Value : ""));
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            device.Record("text \"" + text.Replace("\n", "\\n") + "\" at " + Position(position.X, position.Y) + " " + color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // Rotation, origin, scale, effects and depth are dropped, so the line records the
            // plain position, whereas in XNA the origin shifts the text and the scale resizes it.
            DrawString(spriteFont, text, position, color);
        }

        public void End() { }
    }

    public class EffectParameter
    {
        object value;

        public string Name { get; internal set; }

        /// <summary>
        /// Any value is stored without a check, where XNA's typed SetValue overloads throw when the
        /// value does not match the parameter's type.
        /// </summary>
        public void SetValue(object value) { this.value = value; }
    }

    public class EffectParameterCollection
    {
        internal List<EffectParameter> Items = new List<EffectParameter>();

        /// <summary>Null for a name the effect lacks, as in XNA.</summary>
        public EffectParameter this[string name] { get { return Items.FirstOrDefault(p => p.Name == name); } }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public string Name { get; internal set; }
        /// <summary>
        /// Every technique here has exactly one pass, whatever the effect defines; an XNA technique
        /// has the passes compiled into its effect.
        /// </summary>
        public List<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    public class EffectTechniqueCollection
    {
        internal List<EffectTechnique> Items = new List<EffectTechnique>();

        public EffectTechnique this[string name] { get { return Items.FirstOrDefault(t => t.Name == name); } }
    }

    public class Effect
    {
        internal Effect(IEnumerable<string> parameters, IEnumerable<string> techniques)
        {
            Parameters = new EffectParameterCollection();
            Parameters.Items.AddRange(parameters.Select(n => new EffectParameter { Name = n }));
            Techniques = new EffectTechniqueCollection();
            Techniques.Items.AddRange(techniques.Select(n => new EffectTechnique { Name = n }));
            CurrentTechnique = Techniques.Items.FirstOrDefault();
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect() : base(new string[0], new[] { "BasicEffect" }) { }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public bool PreferPerPixelLighting { get; set; }

        public void EnableDefaultLighting() { }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
        public ModelBone Parent { get; internal set; }
        public Matrix Transform { get; set; }
    }

    public class ModelMesh
    {
        public ModelBone ParentBone { get; internal set; }
        public List<Effect> Effects { get; } = new List<Effect>();

        public void Draw() { }
    }

    public class Model
    {
        public List<ModelBone> Bones { get; } = new List<ModelBone>();
        public List<ModelMesh> Meshes { get; } = new List<ModelMesh>();

        /// <summary>Each bone's transform times its parents', root last.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            foreach (ModelBone bone in Bones)
                destinationBoneTransforms[bone.Index] = bone.Parent == null ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
        }
    }
}
