// Stand-in for the Unity engine (UnityEngine): the player loop. Engine is the stand-in's own entry point, used only by the
// start program and the tests: it runs fixed-step frames, loads the scenes that the start program registers, and resets
// all engine state. Also Time, Debug and the placeholders for missing scene content and the copying done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        static List<Component> s_deferred;
        static (string name, AsyncOperation op)? s_pendingScene;

        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Every Debug.Log line, also printed to the console when LogToConsole is set.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static bool LogToConsole;
        public static string ActiveScene { get; internal set; } = "";

        // Settings, read from the environment at Reset (see README) and changeable by a test.
        public static RuntimePlatform Platform;
        public static SystemLanguage Language;
        public static NetworkReachability Reachability;
        public static string WwwRoot;
        public static string DataPath;
        /// <summary>The Android packages installed on the device: the only ones with a launch intent.</summary>
        public static string[] InstalledPackages;

        // What the game asked of the platform.
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> AndroidCalls = new List<string>();
        public static bool QuitRequested;
        public static bool SocialSignIn;

        static Engine() { Reset(); }

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static void Reset()
        {
            // what the last run left is gone: the game's static references to it now compare equal to null
            foreach (GameObject g in s_objects)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components) c.m_destroyed = true;
            }
            s_objects.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear();
            s_deferred = null; s_pendingScene = null; ActiveScene = "";
            Exceptions.Clear(); Logs.Clear(); OpenedUrls.Clear(); AndroidCalls.Clear();
            QuitRequested = false; SocialSignIn = false;
            Time.Reset();
            Input.Reset();
            // Random is reseeded with 0 on every reset, so runs repeat; Unity seeds it differently
            // at each launch.
            Random.InitState(0);
            string platform = Environment.GetEnvironmentVariable("TANGENT_PLATFORM");
            Platform = Enum.TryParse(platform, true, out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
            string language = Environment.GetEnvironmentVariable("TANGENT_LANGUAGE");
            Language = Enum.TryParse(language, true, out SystemLanguage l) ? l : SystemLanguage.English;
            string reach = Environment.GetEnvironmentVariable("TANGENT_REACHABLE");
            Reachability = Enum.TryParse(reach, true, out NetworkReachability r) ? r : NetworkReachability.NotReachable;
            WwwRoot = Environment.GetEnvironmentVariable("TANGENT_WWW_ROOT");
            InstalledPackages = (Environment.GetEnvironmentVariable("TANGENT_INSTALLED_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            DataPath = Environment.GetEnvironmentVariable("TANGENT_DATA_PATH")
                ?? System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
            Resources.Reset();
            PlayerPrefs.Reload();
            Social.Reset();
            EventSystems.EventSystem.ResetStandIn();
            Purchasing.PurchasingStandIn.Reset();
            KeyChainBinding.ResetStandIn();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        public static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.m_started && mb.m_awoken && Alive(mb)) { mb.m_started = true; Messages.Invoke(mb, "Start", null, false); }
            // FixedUpdate runs exactly once per frame, right before Update; Unity runs it on its
            // own fixed timestep (0.02 s by default), zero or more times per frame.
            Dispatch("FixedUpdate");
            Dispatch("Update");
            foreach (Coroutine co in s_coroutines.ToArray()) if (co.Ready(false) && Alive(co.m_owner)) co.Step();
            Dispatch("LateUpdate");
            if (s_pendingScene != null)
            {
                var pending = s_pendingScene.Value;
                s_pendingScene = null;
                LoadSceneNow(pending.name);
                if (pending.op != null) pending.op.isDone = true;
            }
            foreach (Coroutine co in s_coroutines.ToArray()) if (co.Ready(true) && Alive(co.m_owner)) co.Step();
            s_coroutines.RemoveAll(c => c.m_done);
            foreach (var d in s_destroyQueue.ToArray())
                if (d.time <= Time.time) { s_destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        static bool Alive(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in s_objects.ToArray())
                if (!g.m_destroyed && g.activeInHierarchy)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_enabled) list.Add(mb);
            return list;
        }

        static void Dispatch(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_started && Alive(mb) && Messages.Find(mb.GetType(), message, false) != null)
                    Messages.Invoke(mb, message, null, false);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- scenes ----
        internal static void RequestScene(string name, AsyncOperation op)
        {
            if (!s_scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            s_pendingScene = (name, op);
        }

        /// <summary>Unloads the current scene (all roots not kept by DontDestroyOnLoad) and builds the named one.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject g in s_objects.ToArray())
                if (!g.m_destroyed && g.transform.m_parent == null && !g.m_keepOnLoad) DestroyNow(g);
            ActiveScene = name;
            Build(s_scenes[name]);
        }

        /// <summary>Runs a scene builder: every object exists before any of them wakes, as when Unity loads a scene.</summary>
        public static void Build(Action build)
        {
            List<Component> outer = s_deferred;
            List<Component> pending = s_deferred = new List<Component>();
            try
            {
                build();
                // placeholders made while filling are part of the scene too: they wake with the rest
                for (int i = 0; i < pending.Count; i++) if (!pending[i].m_destroyed) Placeholders.Fill(pending[i]);
            }
            finally { s_deferred = outer; }
            foreach (Component c in pending.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && !mb.m_awoken && mb.m_gameObject.activeInHierarchy) Wake(mb);
        }

        // ---- lifetime ----
        internal static void OnComponentAdded(Component c)
        {
            if (s_deferred != null && !c.m_gameObject.m_asset) { s_deferred.Add(c); return; }
            Placeholders.Fill(c);
            if (c is MonoBehaviour mb && mb.m_gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Invoke(mb, "Awake", null, false);
            }
            if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Messages.Invoke(mb, "OnEnable", null, false);
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            if (s_deferred != null && active) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Gather(go.transform, list);
            if (active)
            {
                foreach (MonoBehaviour mb in list) if (!mb.m_filled) Placeholders.Fill(mb);
                foreach (MonoBehaviour mb in list)
                    if (!mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Wake(mb);
            }
            else
            {
                foreach (MonoBehaviour mb in list)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_awoken && mb.m_enabled) Messages.Invoke(mb, "OnDisable", null, false);
                }
            }
        }

        // the object switched itself is gathered even when it has just been switched off; of its children only the active ones
        static void Gather(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.m_components.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in t.m_children.ToArray()) if (child.gameObject.m_activeSelf) Gather(child, list);
        }

        internal static void DestroyLater(Object obj, float delay = 0f)
        {
            if (ReferenceEquals(obj, null)) return;
            s_destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, active);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, comp.m_gameObject.activeInHierarchy);
                comp.m_gameObject.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (active && mb.m_enabled && mb.m_awoken) Messages.Invoke(mb, "OnDisable", null, false);
                if (mb.m_awoken) Messages.Invoke(mb, "OnDestroy", null, false);
            }
            c.m_destroyed = true;
        }

        /// <summary>Sends a message to every live behaviour, as the player does for OnApplicationPause and OnApplicationQuit.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_awoken) Messages.Invoke(mb, message, arg, arg != null);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; timeScale = 1f; frameCount = 0; }
        internal static void Advance()
        {
            // Every frame lasts exactly FrameTime (1/30 s), however long the work takes, so time
            // after 30 frames is 1 at a timeScale of 1; in Unity deltaTime is the measured frame
            // time.
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            unscaledTime += unscaledDeltaTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            if (Engine.Logs.Count < 100000) Engine.Logs.Add(line);
            if (Engine.LogToConsole) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// Does nothing here; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    internal static class Placeholders
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Type[] s_blankAssets = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Mesh) };

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != s_engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        internal static void Fill(Component c)
        {
            if (c.m_filled) return;
            c.m_filled = true;
            if (c.GetType().Assembly == s_engine) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                object value = Make(f.FieldType, f.Name, c.transform, 0);
                if (value != null) f.SetValue(c, value);
            }
        }

        static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name) { m_placeholder = true };
            go.transform.SetParent(parent, false);
            return go;
        }

        static object Make(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            // An unassigned object reference gets a made-up child object, component or blank asset
            // here, where Unity leaves such a field null.
            if (type == typeof(GameObject)) return parent == null ? null : Child(parent, name);
            if (typeof(Transform).IsAssignableFrom(type)) return parent == null ? null : Child(parent, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (parent == null) return null;
                if (type.Assembly == s_engine)
                {
                    Type concrete = type.IsAbstract ? s_engine.GetTypes().FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract) : type;
                    return concrete == null ? null : Child(parent, name).AddComponent(concrete);
                }
                if (type.IsAbstract) return null;
                foreach (GameObject g in Engine.s_objects)
                    foreach (Component existing in g.m_components)
                        if (existing.GetType() == type && !existing.m_destroyed) return existing;
                return Child(parent, name).AddComponent(type);
            }
            if (s_blankAssets.Contains(type)) { Object asset = (Object)Activator.CreateInstance(type, true); asset.name = name; return asset; }
            if (depth < 3 && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object inst = Activator.CreateInstance(type, true);
                if (type.Assembly != s_engine)
                    foreach (FieldInfo f in Fields(type))
                        if (f.GetValue(inst) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                        {
                            object v = Make(f.FieldType, f.Name, null, depth + 1);
                            if (v != null) f.SetValue(inst, v);
                        }
                return inst;
            }
            return null;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CopyTree(source, map, made);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            foreach (var pair in map)
                if (pair.Key is Transform ft) CopyTransform(ft, (Transform)pair.Value);
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, false);
            else { rt.localPosition = source.transform.position; rt.localRotation = source.transform.rotation; }
            foreach (GameObject g in made) Engine.s_objects.Add(g);
            if (root.activeInHierarchy) Engine.OnHierarchyActiveChanged(root, true);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject copy = new GameObject(src.name, true) { m_asset = false };
            made.Add(copy);
            copy.m_activeSelf = src.m_activeSelf;
            copy.layer = src.layer;
            copy.m_placeholder = src.m_placeholder;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy; cc.name = copy.name; cc.m_filled = true;
                if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cg = CopyTree(child.gameObject, map, made);
                cg.transform.m_parent = copy.transform;
                copy.transform.m_children.Add(cg.transform);
            }
            return copy;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform fr && to is RectTransform tr)
            { tr.sizeDelta = fr.sizeDelta; tr.pivot = fr.pivot; }
        }

        static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                if (t.Assembly == typeof(Object).Assembly)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }

        // a game component copies its serialized fields; the engine parts (a UI base class, an engine component) copy their state
        static void CopyFields(Component from, Object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Placeholders.Fields(from.GetType()).Concat(EngineFields(from.GetType())))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (depth < 5 && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
