// Stand-in for Unity's rendering types (renderers, materials, shaders, textures, sprites, meshes, Graphics): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared = new Material((Shader)null);
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                instanced = false;
            }
        }

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced && shared != null)
                {
                    // The copy keeps the shared material's name, whereas Unity appends "
                    // (Instance)" to the copy's name.
                    shared = new Material(shared);
                    instanced = true;
                }
                return shared;
            }
            set => sharedMaterial = value;
        }

        public Material[] materials => shared == null ? new Material[0] : new[] { material };

        private MaterialPropertyBlock propertyBlock;

        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount => positions.Count;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public int GetPositions(Vector3[] positions)
        {
            int count = Mathf.Min(positions.Length, this.positions.Count);
            this.positions.CopyTo(0, positions, 0, count);
            return count;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh : Object
    {
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out int id))
            {
                id = Ids.Count + 1;
                Ids[name] = id;
            }
            return id;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) => values[nameID] = value;
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> values;

        public Material(Shader shader)
        {
            // The shader argument is ignored here, whereas Unity's Material keeps it as its
            // shader.
            values = new Dictionary<int, object>();
        }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<int, object>(source.values);
        }

        // The URP main colour and main texture.
        public Color color
        {
            get => GetColor(Shader.PropertyToID("_BaseColor"));
            set => SetColor("_BaseColor", value);
        }

        public Vector2 mainTextureOffset
        {
            get => Get("_BaseMap_ST", Vector2.zero);
            set => values[Shader.PropertyToID("_BaseMap_ST")] = value;
        }

        private T Get<T>(string name, T fallback) => values.TryGetValue(Shader.PropertyToID(name), out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;

        public void SetColor(int nameID, Color value) => values[nameID] = value;

        public Color GetColor(int nameID) => values.TryGetValue(nameID, out object v) && v is Color c ? c : Color.white;

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;

        public void SetFloat(int nameID, float value) => values[nameID] = value;

        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;

        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;

        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;

        public void SetTextureOffset(string name, Vector2 value) => values[Shader.PropertyToID(name + "_ST")] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    // Pixels are not decoded: the texture keeps the encoded image it was given and, for a PNG, its size.
    public class Texture2D : Texture
    {
        private byte[] encoded = new byte[0];

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            encoded = data;
            // Only a PNG header sets the size, so after a JPG width and height stay as
            // constructed, whereas Unity resizes the texture to any PNG or JPG it loads.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// Both return the bytes last loaded, unchanged and in whatever format they came, or an
        /// empty array before any load, whereas Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() => encoded;

        public byte[] EncodeToJPG() => encoded;
    }

    public class RenderTexture : Texture
    {
        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped here, whereas Unity's Sprite keeps it in its pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
