// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy, messages,
// coroutines and fixed-step frames, written from the calls the game makes. No rendering, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model. Destroyed objects compare equal to null, game objects hold
    /// their components, and messages are dispatched by method name through a cache of reflected
    /// methods. Coroutines are kept as stacks of nested enumerators, which the Engine player loop
    /// resumes once their wait condition holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The inspector attributes here discard their arguments, whereas Unity's HeaderAttribute and
    /// RangeAttribute keep them in public fields (header, min, max).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The required type is discarded, so AddComponent never adds it; Unity adds a component named
    /// by RequireComponent when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool m_destroyed;
        string m_name;
        /// <summary>A component's name is its game object's.</summary>
        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
            set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }
        /// <summary>The live objects of the type, in an array of that element type (the game casts it, as Unity allows).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Engine.s_objects)
                if (!g.m_destroyed && g.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(g)) found.Add(g);
                    foreach (Component c in g.m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add(c);
                }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_placeholder;
        internal bool m_asset;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            // Every game object gets a RectTransform in this stub, where Unity gives a plain
            // Transform to objects that are not UI elements.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) Engine.s_objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_asset) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.OnHierarchyActiveChanged(this, after);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return m_transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            c.name = name;
            m_components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            // On a placeholder object, made for a missing reference, any concrete component that
            // is asked for is created on the spot, so the lookup does not give null; Unity returns
            // null when the object lacks the component.
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !m_destroyed)
                return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.m_activeSelf) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.m_children.ToArray()) Collect(child, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponents<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !c.m_destroyed) received |= Messages.Invoke(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(false))
                received |= Messages.Invoke(mb, methodName, parameter, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return Engine.s_objects.FirstOrDefault(g => !g.m_destroyed && g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_filled;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && m_gameObject != null && m_gameObject.activeInHierarchy && mb.m_awoken)
                    Messages.Invoke(mb, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return StartCoroutine(routine, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            m_coroutines.Add(co);
            Engine.s_coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_method == methodName) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToArray()) c.Stop(); }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the pending scene is built at the end of a frame, unlike
        /// Unity, which also reports values in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_method;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal bool m_endOfFrame;
        Func<bool> m_wait;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner; m_root = routine; m_method = method;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_done || m_endOfFrame != endOfFrame) return false;
            if (!endOfFrame && m_frame == Time.frameCount) return false;
            return m_wait == null || m_wait();
        }

        internal void Step()
        {
            m_wait = null;
            m_endOfFrame = false;
            m_frame = Time.frameCount;
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Stop(); return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) { float until = Time.time + ws.m_seconds; m_wait = () => Time.time >= until - 1e-5f; }
                else if (y is WaitForEndOfFrame) m_endOfFrame = true;
                else if (y is Coroutine other) m_wait = () => other.m_done;
                else if (y is AsyncOperation op) m_wait = () => op.isDone;
                else if (y is WWW www) m_wait = () => www.isDone;
                return;
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 1 && withArg || n == 0 && found == null) found = m;
                    if (n == 1 && withArg) break;
                }
            }
            if (found == null && withArg) found = Find(type, name, false);
            s_cache[key] = found;
            return found;
        }

        internal static bool Invoke(MonoBehaviour target, string name, object arg, bool withArg)
        {
            MethodInfo m = Find(target.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target.m_gameObject.activeInHierarchy) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
            return true;
        }
    }
}
