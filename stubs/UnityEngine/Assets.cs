// Stand-in for the Unity engine (UnityEngine): assets and the components that draw, sound, animate or collide, written from
// the calls the game makes. They keep their values; nothing is drawn, played or simulated. Resources reads the folder
// Resources/ beside the program: a text file is a TextAsset, and a missing sprite, texture, clip or prefab is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() { s_cache.Clear(); }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        /// <summary>
        /// Without a type this looks only for a text file, where Unity returns whatever asset is at
        /// the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (s_cache.TryGetValue((path, type), out Object cached) && cached) return cached;
            Object asset = null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null) asset = new TextAsset(File.ReadAllText(file).TrimStart('\uFEFF')) { name = Path.GetFileName(path) };
            }
            else if (type == typeof(GameObject)) asset = new GameObject(Path.GetFileName(path), true) { m_placeholder = true };
            else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                asset = (Object)Activator.CreateInstance(type, true);
            if (asset != null) { asset.name = Path.GetFileName(path); s_cache[(path, type)] = asset; }
            return asset;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Finished at once, where Unity completes the load over later frames.
            return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true };
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 2;
        public int height { get; protected set; } = 2;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        byte[] m_encoded;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }
        void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; }

        /// <summary>Keeps the bytes; reads the size of a PNG from its header (no decoding).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            m_encoded = data;
            // Only a PNG header changes the size, read from bytes 16 and 20; other data keeps the
            // old size. Nothing is decoded, so GetPixels gives default colours, unlike Unity.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        /// <summary>The bytes it was loaded from, else a blank PNG of its size.</summary>
        public byte[] EncodeToPNG() { return m_encoded ?? BigGustave.PngBuilder.Create(width, height, true).Save(); }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i < width && y + j < height) m_pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        /// <summary>
        /// Does nothing; EncodeToPNG ignores SetPixels, unlike Unity, which encodes the texture's
        /// pixels.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture?.name }; }
    }

    public class AudioClip : Object { }
    public class GUISkin : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Mesh : Object
    {
        public CombineInstance[] combined { get; private set; } = new CombineInstance[0];
        public void CombineMeshes(CombineInstance[] combine) { combined = combine; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, as no clip ends here; Unity clears it when a
        /// non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public bool IsName(string name) { return m_name == name || (m_name != null && m_name.EndsWith("." + name)); }
    }

    /// <summary>Keeps the state it was told to play and its parameters; there are no clips, so every state is at its end.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        public string currentState { get; private set; }
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { currentState = stateName; }
        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public void SetInteger(string name, int value) { m_parameters[name] = value; }
        /// <summary>
        /// Any name gives 0, where Unity gives -1 for a layer the controller lacks.
        /// </summary>
        public int GetLayerIndex(string layerName) { return 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_name = currentState }; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public float farClipPlane { get; set; } = 1000f;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class Physics
    {
        /// <summary>The enabled colliders of active objects whose centre lies within the radius plus half a unit, their own size.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
                .Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius + 0.5f).ToArray();
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            // The full force goes into velocity, ignoring mass, with no falloff with distance and
            // no cut-off beyond the radius as in Unity.
            if (!isKinematic) velocity = velocity + away.normalized * explosionForce;
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's material getter makes a per-renderer copy; here material and sharedMaterials
        /// share one object, and setting sharedMaterials keeps only the first.
        /// </summary>
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
        public Material[] sharedMaterials { get { return new[] { material }; } set { m_material = value?.FirstOrDefault(); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public void BakeMesh(Mesh mesh) { }
    }
    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public static class LayerMask
    {
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(s_layers, layerName);
            return i >= 0 ? i : -1;
        }
    }

    public static class RenderSettings
    {
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
