// Stand-in for the XNA 3 content pipeline (Microsoft.Xna.Framework.Content). Load<T>(name) reads
// the text file <RootDirectory>/<name>.txt, backslashes read as folders: whitespace-separated
// tokens, a # starting a comment to the end of the line. The first token names the reader class
// (the game's, or one below for textures, fonts, effects and models). Loaded assets are kept by
// name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentManager
    {
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = "";
        }

        public IServiceProvider ServiceProvider { get; private set; }
        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                string path = Path.Combine(RootDirectory, assetName.Replace('\\', '/') + ".txt");
                string[] tokens;
                try
                {
                    tokens = File.ReadAllLines(path).Select(l => l.Split('#')[0])
                        .SelectMany(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                }
                catch (IOException e)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", e);
                }
                asset = new ContentReader(this, assetName, tokens).ReadObject<T>();
                loaded[assetName] = asset;
            }
            return (T)asset;
        }
    }

    public class ContentReader
    {
        string[] tokens;
        int next;

        internal ContentReader(ContentManager contentManager, string assetName, string[] tokens)
        {
            ContentManager = contentManager;
            AssetName = assetName;
            this.tokens = tokens;
        }

        public ContentManager ContentManager { get; private set; }
        public string AssetName { get; private set; }

        public string ReadString()
        {
            if (next >= tokens.Length)
                throw new ContentLoadException("Unexpected end of \"" + AssetName + "\".", null);
            return tokens[next++];
        }

        public int ReadInt32() { return int.Parse(ReadString(), CultureInfo.InvariantCulture); }
        public float ReadSingle() { return float.Parse(ReadString(), CultureInfo.InvariantCulture); }
        public byte ReadByte() { return byte.Parse(ReadString(), CultureInfo.InvariantCulture); }
        public bool ReadBoolean() { return bool.Parse(ReadString()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }

        /// <summary>Reads a reader's class name, then the object with that reader.</summary>
        public T ReadObject<T>()
        {
            string readerName = ReadString();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(readerName)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new ContentLoadException("Cannot find ContentTypeReader " + readerName + " for \"" + AssetName + "\".", null);
            return (T)((ContentTypeReader)Activator.CreateInstance(type)).Read(this);
        }
    }

    public abstract class ContentTypeReader
    {
        internal abstract object Read(ContentReader input);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected internal abstract T Read(ContentReader input, T existingInstance);

        internal override object Read(ContentReader input) { return Read(input, default(T)); }
    }

    /// <summary>A texture: no picture, only its asset name.</summary>
    public class Texture2DReader : ContentTypeReader<Texture2D>
    {
        protected internal override Texture2D Read(ContentReader input, Texture2D existingInstance)
        {
            return new Texture2D { Name = input.AssetName };
        }
    }

    /// <summary>A font: the width and the height of its fixed cell.</summary>
    public class SpriteFontReader : ContentTypeReader<SpriteFont>
    {
        protected internal override SpriteFont Read(ContentReader input, SpriteFont existingInstance)
        {
            return new SpriteFont { CellWidth = input.ReadInt32(), LineSpacing = input.ReadInt32() };
        }
    }

    /// <summary>An effect: the count and names of its parameters, then of its techniques.</summary>
    public class EffectReader : ContentTypeReader<Effect>
    {
        internal static string[] ReadNames(ContentReader input)
        {
            string[] names = new string[input.ReadInt32()];
            for (int i = 0; i < names.Length; i++)
                names[i] = input.ReadString();
            return names;
        }

        protected internal override Effect Read(ContentReader input, Effect existingInstance)
        {
            return new Effect(ReadNames(input), ReadNames(input));
        }
    }

    /// <summary>
    /// A model: the count of its bones and each bone's parent index (-1 for the root), then the
    /// count of its meshes and each mesh's bone index; each mesh has one BasicEffect.
    /// </summary>
    public class ModelReader : ContentTypeReader<Model>
    {
        internal static Model ReadModel(ContentReader input, Func<Effect> meshEffect)
        {
            Model model = new Model();
            int bones = input.ReadInt32();
            for (int i = 0; i < bones; i++)
            {
                int parent = input.ReadInt32();
                model.Bones.Add(new ModelBone { Index = i, Transform = Matrix.Identity, Parent = parent < 0 ? null : model.Bones[parent] });
            }
            int meshes = input.ReadInt32();
            for (int i = 0; i < meshes; i++)
            {
                ModelMesh mesh = new ModelMesh { ParentBone = model.Bones[input.ReadInt32()] };
                mesh.Effects.Add(meshEffect());
                model.Meshes.Add(mesh);
            }
            return model;
        }

        protected internal override Model Read(ContentReader input, Model existingInstance)
        {
            return ReadModel(input, () => new BasicEffect());
        }
    }
}
