// Stand-in for the Unity engine's Material and Shader: a shader reference and named colour, float and texture properties kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // A blank placeholder (Resources).
        internal Shader()
        {
        }

        /// <summary>There is no graphics card to refuse a shader here.</summary>
        public bool isSupported => true;
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // A blank placeholder (Resources).
        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy with the source's shader and property values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        internal Shader shader;

        /// <summary>The "_Color" property (white until set).</summary>
        public Color color
        {
            get
            {
                Color c;
                return colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set { colors["_Color"] = value; }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 v;
                return offsets.TryGetValue("_MainTex", out v) ? v : new Vector2(0f, 0f);
            }
            set { offsets["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }
    }
}
