// Stand-in of the Unity engine: renderers, materials, shaders, meshes, fonts, particles and the immediate-mode drawing calls (state kept, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the state of render objects so that code reading it back gets what it wrote. Nothing
    /// is rasterised: the only pixels ever written are those of the active render texture when it
    /// is cleared.
    /// </summary>
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name yields a shader, made on first request and shared afterwards,
            // whereas Unity returns null for a shader it does not have.
            if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader(name);
            return s;
        }
    }

    // Properties live in maps that are replaced on each write, so a copied material never shares them.
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public int renderQueue { get; set; } = 2000;

        static Dictionary<string, T> With<T>(Dictionary<string, T> map, string key, T value) => new Dictionary<string, T>(map) { [key] = value };

        public void SetColor(string propertyName, Color value) => colors = With(colors, propertyName, value);
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : propertyName == "_Color" ? Color.white : new Color(0, 0, 0, 0);
        public void SetFloat(string propertyName, float value) => floats = With(floats, propertyName, value);
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var f) ? f : 0f;
        public void SetTexture(string propertyName, Texture value) => textures = With(textures, propertyName, value);
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
        public void SetTextureScale(string propertyName, Vector2 value) => scales = With(scales, propertyName, value);
        public Vector2 GetTextureScale(string propertyName) => scales.TryGetValue(propertyName, out var v) ? v : Vector2.one;
        public void SetTextureOffset(string propertyName, Vector2 value) => offsets = With(offsets, propertyName, value);
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero;
        /// <summary>
        /// Answered from the colour, float and texture names written so far plus _Color and
        /// _MainTex, without consulting the shader, whereas Unity answers from the shader's
        /// declared properties. A name set only through SetTextureScale or SetTextureOffset counts
        /// as absent here.
        /// </summary>
        public bool HasProperty(string propertyName) =>
            colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";

        public void CopyPropertiesFromMaterial(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = source.colors;
            floats = source.floats;
            textures = source.textures;
            scales = source.scales;
            offsets = source.offsets;
        }
    }

    // material/materials hand out this renderer's own copies (made on first use, named "… (Instance)").
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only the enabled flag and the object's activity count, whereas Unity's isVisible is true
        /// only while some camera renders the object, so here it is true off screen too.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set => sharedMaterials = new[] { value };
        }
        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; }
        }
        public Material material
        {
            get
            {
                if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return materials[0];
            }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i]) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value;
        }

        // A unit box at the object, scaled by it.
        public Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public sealed class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, Math.Max(0, value)); }

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class Mesh : Object
    {
        public Mesh() { name = ""; }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        /// <summary>
        /// Assigning triangles leaves bounds as they were, while Unity recalculates the bounds on
        /// that assignment, so here RecalculateBounds must be called.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
        public Bounds bounds { get; set; }

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh own;

        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get
            {
                if (own == null || own != sharedMesh)
                {
                    own = sharedMesh ? Instantiate(sharedMesh) : new Mesh();
                    sharedMesh = own;
                }
                return own;
            }
            set { sharedMesh = value; own = value; }
        }
    }

    public sealed class Font : Object
    {
        public Font() : this("") { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; } = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        bool playing, paused;

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public bool enableEmission { get; set; } = true;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            paused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = paused = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            if (playing) paused = true;
            if (withChildren) ForChildren(p => p.Pause(false));
        }
        /// <summary>
        /// Does nothing, since no particles are simulated here, while Unity's Clear removes the
        /// live particles.
        /// </summary>
        public void Clear() { }

        void ForChildren(Action<ParticleSystem> action)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) action(p);
        }
    }

    public sealed class RenderSettings : Object
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Material skybox { get; set; }
    }

    public sealed class QualitySettings : Object
    {
        static readonly string[] levels = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, levels.Length - 1);
        public static void IncreaseLevel() => SetQualityLevel(level + 1);
        public static void DecreaseLevel() => SetQualityLevel(level - 1);
    }

    public sealed class GL
    {
        /// <summary>
        /// clearDepth is ignored because there is no depth buffer, and with no render texture
        /// active nothing is cleared, whereas Unity clears whatever target is current, the screen
        /// included.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Graphics.Clear(clearColor, backgroundColor);
    }

    // Clearing the active render target does fill its pixels, so a texture read back from it has that colour.
    public sealed class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
        internal static void Clear(bool clearColor, Color color)
        {
            if (clearColor && RenderTexture.active) RenderTexture.active.Fill(color);
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public class GUIContent
    {
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }

        public string text { get; set; }
    }

    // Text measured with a fixed glyph box: about half the font size wide, 1.15 times it high.
    public sealed class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }

        float Size => fontSize > 0 ? fontSize : 13;
        float LineHeight => (float)Math.Ceiling(Size * 1.15f);

        public Vector2 CalcSize(GUIContent content)
        {
            var lines = (content?.text ?? "").Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * Size * 0.5f, lines.Length * LineHeight);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            string text = content?.text ?? "";
            if (!wordWrap) return text.Split('\n').Length * LineHeight;
            int perLine = Math.Max(1, (int)(width / (Size * 0.5f)));
            int lines = 0;
            foreach (var paragraph in text.Split('\n'))
            {
                int col = 0;
                lines++;
                foreach (var word in paragraph.Split(' '))
                {
                    int len = word.Length;
                    if (col > 0 && col + 1 + len > perLine) { lines++; col = 0; }
                    col += (col > 0 ? 1 : 0) + len;
                    while (col > perLine) { lines++; col -= perLine; }
                }
            }
            return lines * LineHeight;
        }
    }
}
