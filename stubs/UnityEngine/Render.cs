// Part of the engine stand-in (Unity is not available here): renderers, materials, shaders, textures, lights and render/quality settings, kept as state only (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        Shader() { }

        // Unity returns null for an unknown shader; here every name gives a holder of that name.
        public static Shader Find(string name)
        {
            lock (found)
            {
                if (!found.TryGetValue(name ?? "", out Shader s)) found[name ?? ""] = s = new Shader { name = name ?? "" };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Renderer owner; // the renderer whose `material` made this instance

        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { colors.TryGetValue(name, out Color c); return c; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { textures.TryGetValue(name, out Texture t); return t; }
    }

    public class Renderer : Component
    {
        // Replaced, never changed in place, so a copied renderer never shares changes with its source.
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { Material[] a = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1]; a[0] = value; shared = a; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get { Material m = Own(sharedMaterial); if (m != sharedMaterial) sharedMaterial = m; return m; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { Material[] a = (Material[])shared.Clone(); for (int i = 0; i < a.Length; i++) a[i] = Own(a[i]); shared = a; return (Material[])a.Clone(); }
            set { sharedMaterials = value; }
        }

        Material Own(Material m)
        {
            if (m == null || m.owner == this) return m;
            return new Material(m) { name = m.name + " (Instance)", owner = this };
        }

        // Placeholder files: `mats=a,b` gives one new material per name.
        string mats
        {
            set
            {
                List<Material> l = new List<Material>();
                foreach (string n in (value ?? "").Split(','))
                    if (n.Trim().Length > 0) l.Add(new Material(Shader.Find("Standard")) { name = n.Trim() });
                shared = l.ToArray();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; set; }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            format = textureFormat;
            pixels = new Color[w * h];
            name = "";
        }

        public TextureFormat format { get; private set; }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// This does nothing. Unity uploads the pixels to the GPU, and with makeNoLongerReadable it
        /// makes later GetPixels calls fail. Here the texture stays readable.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }
}
