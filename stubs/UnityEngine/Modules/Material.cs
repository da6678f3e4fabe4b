// Stand-in for Unity's Material and Shader (UnityEngine): a material holds its shader and the property values set on it; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // There are no shader files here: each name gives one blank shader of that name.
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        // replaced, never changed in place, so a copy made by Instantiate keeps its own values
        Dictionary<int, object> values = new Dictionary<int, object>();

        // A blank material (missing art loaded through Resources).
        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            mainTextureOffset = source.mainTextureOffset;
            values = new Dictionary<int, object>(source.values);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Vector2 mainTextureOffset { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture
        {
            get { object v; return values.TryGetValue(Shader.PropertyToID("_MainTex"), out v) ? v as Texture : null; }
            set { Set(Shader.PropertyToID("_MainTex"), value); }
        }

        // A property "exists" once a value has been set on it (there is no shader source to read).
        public bool HasProperty(int nameID) { return values.ContainsKey(nameID); }
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { Set(nameID, value); }

        void Set(int nameID, object value)
        {
            values = new Dictionary<int, object>(values) { [nameID] = value };
        }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { object v; return values.TryGetValue(nameID, out v) && v is Color ? (Color)v : default(Color); }

        public void SetVector(int nameID, Vector4 value) { Set(nameID, value); }

        public float GetFloat(string name)
        {
            object v;
            return values.TryGetValue(Shader.PropertyToID(name), out v) && v is float ? (float)v : 0f;
        }
    }
}
