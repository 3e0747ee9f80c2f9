// Stand-in for the Unity engine, which is not rebuilt here: textures, materials, shaders, cameras,
// renderers and colliders hold the values that the project's scripts set and read; nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Material answers HasProperty from its shader's declared names but stores values under any
    /// name, reading back zero, a default vector or null when unset. Its copy constructor
    /// duplicates the value dictionaries and shares the shader. Shader keywords and global vectors
    /// are static and shared until Reset. Texture2D encodes its zero-filled RGBA buffer with
    /// StbImageWriteSharp.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly byte[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            using (var png = new MemoryStream())
            {
                new ImageWriter().WritePng(_pixels, width, height, ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }
    }

    public class Shader : Object
    {
        private static readonly HashSet<string> s_keywords = new HashSet<string>();
        private static readonly Dictionary<string, Vector4> s_globalVectors = new Dictionary<string, Vector4>();
        internal readonly HashSet<string> properties;

        /// <summary>
        /// Stand-in only: in Unity a shader is an asset that declares its properties.
        /// </summary>
        public Shader(string name, params string[] properties)
        {
            this.name = name;
            this.properties = new HashSet<string>(properties);
        }

        public static void EnableKeyword(string keyword) => s_keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_keywords.Contains(keyword);
        public static void SetGlobalVector(string name, Vector4 value) => s_globalVectors[name] = value;
        public static Vector4 GetGlobalVector(string name) => s_globalVectors.TryGetValue(name, out var value) ? value : default;

        internal static void Reset()
        {
            s_keywords.Clear();
            s_globalVectors.Clear();
        }
    }

    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Shader shader { get; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        protected override Object Copy() => new Material(this);

        /// <summary>
        /// True when the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => shader.properties.Contains(name);

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var value) ? value : default;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var value) ? value : null;
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main => GameObject.s_all
            .Where(o => o.activeSelf && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// The camera covers the whole screen, so its aspect is the screen's.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
    }

    /// <summary>
    /// Unity's Canvas has members such as renderMode and scaleFactor; this stub has none and only
    /// marks an object as a canvas.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
        public Vector3 center;
    }
}
