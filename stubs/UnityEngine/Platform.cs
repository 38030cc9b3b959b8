// Stand-in for the Unity engine (UnityEngine): the platform side (Application, PlayerPrefs, Screen, SystemInfo, Input, WWW,
// scenes, the Android bridge and Social), written from the calls the game makes. Settings come from Engine (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Answers platform queries from Engine settings and turns side effects into records: OpenURL,
    /// Android Java calls and Social reports go into Engine lists, PlayerPrefs live in memory and
    /// in a JSON file under Engine.DataPath, and WWW reads files under Engine.WwwRoot instead of
    /// the network.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static SystemLanguage systemLanguage { get { return Engine.Language; } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
        /// <summary>
        /// Unlike Unity's Quit, which ends the player, this only sets Engine.QuitRequested, passes
        /// OnApplicationQuit to Engine.SendToAll and writes PlayerPrefs to disk.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Engine.SendToAll("OnApplicationQuit"); PlayerPrefs.Save(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            s_values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                JsonElement v = p.Value.GetProperty("v");
                switch (p.Value.GetProperty("t").GetString())
                {
                    case "i": s_values[p.Name] = v.GetInt32(); break;
                    case "f": s_values[p.Name] = v.GetSingle(); break;
                    default: s_values[p.Name] = v.GetString(); break;
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            var data = s_values.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object>
                { { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value } });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); }
        public static void DeleteAll() { s_values.Clear(); }
        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values, where Unity reports the real screen size and density.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 320f; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Read from the TANGENT_DEVICE_ID environment variable with a fixed fallback, where Unity
        /// reports the device's own identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("TANGENT_DEVICE_ID") ?? "stand-in-device"; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>Keys and touches that the start program or a test queues are seen during the next frame.</summary>
    public static class Input
    {
        /// <summary>
        /// Input is only what the Queue methods add, not a device. A queued key shows in GetKeyDown
        /// after the next BeginFrame and in GetKeyUp after the one following, unless it is queued
        /// again. For example, QueueKey(A) before frame 1 gives A down in frame 1 and A up in frame
        /// 2. Mouse buttons and touches last one frame.
        /// </summary>
        static readonly List<KeyCode> s_queuedDown = new List<KeyCode>(), s_queuedUp = new List<KeyCode>();
        static readonly List<int> s_queuedMouse = new List<int>();
        static readonly List<Touch> s_queuedTouches = new List<Touch>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>(), s_held = new HashSet<KeyCode>();
        static HashSet<int> s_mouse = new HashSet<int>();
        static Touch[] s_touches = new Touch[0];

        public static void QueueKey(KeyCode key) { s_queuedDown.Add(key); s_queuedUp.Add(key); }
        public static void QueueMouseButton(int button) { s_queuedMouse.Add(button); }
        public static void QueueTouch(Touch touch) { s_queuedTouches.Add(touch); }

        internal static void Reset()
        {
            s_queuedDown.Clear(); s_queuedUp.Clear(); s_queuedMouse.Clear(); s_queuedTouches.Clear();
            s_down.Clear(); s_up.Clear(); s_held.Clear(); s_mouse.Clear(); s_touches = new Touch[0];
        }

        internal static void BeginFrame()
        {
            // a queued key goes down this frame and up the next
            s_up = new HashSet<KeyCode>(s_held.Where(k => !s_queuedDown.Contains(k)));
            s_held.ExceptWith(s_up);
            s_down = new HashSet<KeyCode>(s_queuedDown);
            s_held.UnionWith(s_down);
            s_queuedDown.Clear();
            s_mouse = new HashSet<int>(s_queuedMouse); s_queuedMouse.Clear();
            s_touches = s_queuedTouches.ToArray(); s_queuedTouches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_mouse.Contains(button); }
        public static Touch[] touches { get { return s_touches; } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
    }

    /// <summary>Serves http(s)://host/path from the folder that Engine.WwwRoot names; never goes on the network.</summary>
    public class WWW : IDisposable
    {
        byte[] m_bytes;
        public string error { get; }
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        /// <summary>
        /// The form is ignored, and every request reads the file at Engine.WwwRoot/host/path, where
        /// Unity would POST the form's fields; isDone is true at once.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                error = "Unsupported URL";
            else if (Engine.Reachability == NetworkReachability.NotReachable || string.IsNullOrEmpty(Engine.WwwRoot))
                error = "Cannot resolve destination host";
            else
            {
                string path = Path.Combine(Engine.WwwRoot, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
                if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                else error = "404 Not Found";
            }
        }

        public string text { get { return m_bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                if (m_bytes != null) tex.LoadImage(m_bytes);
                return tex;
            }
        }
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, new Newtonsoft.Json.JsonSerializerSettings
            { ContractResolver = new FieldsResolver() });
        }

        // JsonUtility reads the public and [SerializeField] fields, as Unity's serializer does
        class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)).Cast<System.Reflection.MemberInfo>().ToList();
            }
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    /// <summary>
    /// Where Unity calls into Java, this records each construction, call and field read as text in
    /// Engine.AndroidCalls. Results are a fresh AndroidJavaObject for object types and default
    /// otherwise. getLaunchIntentForPackage gives default unless the package is in
    /// Engine.InstalledPackages.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;
        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            Record("new", args);
        }
        internal AndroidJavaObject(string className, bool quiet) { m_className = className; }

        protected void Record(string member, object[] args)
        {
            Engine.AndroidCalls.Add(m_className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.m_className : a?.ToString())) + ")");
        }
        static T Answer<T>(string name)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(name, true);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "getLaunchIntentForPackage" && Array.IndexOf(Engine.InstalledPackages, args[0]) < 0) return default(T);
            return Answer<T>(m_className + "." + methodName);
        }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(m_className + "." + methodName); }
        public T Get<T>(string fieldName) { Record(fieldName, null); return Answer<T>(m_className + "." + fieldName); }
        public T GetStatic<T>(string fieldName) { Record(fieldName, null); return Answer<T>(m_className + "." + fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }

    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }
            /// <summary>
            /// Sign-in succeeds exactly when Engine.SocialSignIn is set, where Unity asks the
            /// active social platform.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = Engine.SocialSignIn;
                callback?.Invoke(authenticated);
            }
        }
        static LocalUser s_user = new LocalUser();
        internal static void Reset() { s_user = new LocalUser(); }

        public static SocialPlatforms.ILocalUser localUser { get { return s_user; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.AndroidCalls.Add("Social.ReportProgress(" + achievementID + ", " + progress + ")");
            callback?.Invoke(s_user.authenticated);
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.AndroidCalls.Add("Social.ReportScore(" + score + ", " + board + ")");
            callback?.Invoke(s_user.authenticated);
        }
        public static void ShowAchievementsUI() { Engine.AndroidCalls.Add("Social.ShowAchievementsUI()"); }
        public static void ShowLeaderboardUI() { Engine.AndroidCalls.Add("Social.ShowLeaderboardUI()"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
