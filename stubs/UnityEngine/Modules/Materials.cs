// Stand-in for Unity's Material and Shader: a material keeps its shader and property values in dictionaries; Shader.Find returns a named placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// isSupported is always true here, whereas Unity reports whether the shader runs on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported => true;

        /// <summary>
        /// An unknown name still yields a shader here, where Unity's Find returns null.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Shader shader { get; set; }

        public Color color { get => m_Colors.TryGetValue("_Color", out var c) ? c : Color.white; set => m_Colors["_Color"] = value; }
        public Texture mainTexture { get => m_Textures.TryGetValue("_MainTex", out var t) ? t : null; set => m_Textures["_MainTex"] = value; }
        public Vector2 mainTextureScale { get => m_Scales.TryGetValue("_MainTex", out var s) ? s : Vector2.one; set => m_Scales["_MainTex"] = value; }

        public void SetFloat(string propertyName, float value) => m_Floats[propertyName] = value;
        public float GetFloat(string propertyName) => m_Floats.TryGetValue(propertyName, out var f) ? f : 0f;
        public void SetColor(string propertyName, Color color) => m_Colors[propertyName] = color;
        public void SetVector(string propertyName, Vector4 vector) => m_Vectors[propertyName] = vector;
        public void SetTexture(string propertyName, Texture texture) => m_Textures[propertyName] = texture;
        public void SetTextureScale(string propertyName, Vector2 scale) => m_Scales[propertyName] = scale;
        public void SetTextureOffset(string propertyName, Vector2 offset) => m_Offsets[propertyName] = offset;

        // True once a value for the property was set on this material.
        public bool HasProperty(string propertyName) =>
            m_Floats.ContainsKey(propertyName) || m_Colors.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName) ||
            m_Textures.ContainsKey(propertyName) || m_Scales.ContainsKey(propertyName) || m_Offsets.ContainsKey(propertyName);
    }
}
