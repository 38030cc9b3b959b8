// Stand-in for Unity's UI module (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events), written from the calls the game makes: components keep their values; no rendering, layout or raycasting.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the values that UI components are given and runs their events in-process. With no
    /// raycasting here, Button.Click and EventTrigger.Execute deliver pointer events straight to
    /// components, and Toggle, ToggleGroup and Slider apply Unity's change and clamping rules.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c.Equals(call)); }

        // As in Unity, listeners added or removed during the call take effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.RemoveAll(c => c.Equals(call)); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled instances, most recent last; current is the last one still alive.
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_Selected;
        private int m_DragThreshold = 10;

        /// <summary>
        /// When no live system is registered, this creates a new EventSystem object and returns it,
        /// where Unity's current gives null.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                if (s_Systems.Count == 0)
                {
                    EventSystem made = new GameObject("EventSystem").AddComponent<EventSystem>();
                    if (!s_Systems.Contains(made)) s_Systems.Add(made);
                }
                return s_Systems[s_Systems.Count - 1];
            }
            set
            {
                if (value == null) return;
                s_Systems.Remove(value);
                s_Systems.Add(value);
            }
        }

        /// <summary>Stand-in only: forgets every event system (for the engine's reset between tests).</summary>
        public static void ResetStandIn() { s_Systems.Clear(); }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
            set { m_Selected = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        /// <summary>
        /// Only assigns the field; Unity also sends deselect to the old object and select to the
        /// new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        private void Awake() { current = this; }
        private void OnEnable() { current = this; }
        private void OnDisable() { s_Systems.Remove(this); }
        private void OnDestroy() { s_Systems.Remove(this); }
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4,
        Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11,
        InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set { m_Delegates = value; }
        }

        /// <summary>
        /// Stand-in only: delivers an event as the event system would, invoking every entry of that
        /// type. Like Unity, a disabled trigger or one on an inactive object receives nothing, and an
        /// exception from a callback is logged, not thrown.
        /// </summary>
        public void Execute(EventTriggerType id, BaseEventData eventData)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            try
            {
                foreach (Entry entry in triggers.ToArray())
                {
                    if (entry != null && entry.eventID == id && entry.callback != null)
                        entry.callback.Invoke(eventData);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        // Unity keeps "" rather than null.
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        // Clamped to 0..1 as in Unity.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;

        // Unity's defaults.
        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c;
                c.normalColor = new Color(1f, 1f, 1f, 1f);
                c.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                c.pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                return c;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { if (m_OnClick == null) m_OnClick = new ButtonClickedEvent(); return m_OnClick; }
            set { m_OnClick = value; }
        }

        // As in Unity, the button reacts to a click only while active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !interactable) return;
            onClick.Invoke();
        }

        /// <summary>
        /// Stand-in only: a tap on the button, as the event system delivers it. Nothing happens on an
        /// inactive object. Otherwise the enabled components of the object get, in order, pointer down,
        /// pointer up and pointer click (the button's own click runs onClick if it is interactable), with
        /// EventSystem.current.currentSelectedGameObject set to this object during the calls and restored
        /// after. An exception in a handler is logged and the next handler still runs, as in Unity.
        /// </summary>
        public void Click()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            EventSystem system = EventSystem.current;
            GameObject before = system.currentSelectedGameObject;
            system.currentSelectedGameObject = gameObject;
            try
            {
                PointerEventData data = new PointerEventData(system);
                // Receivers is called again for each phase. So a handler that disables a component
                // or deactivates the object during pointer down keeps it from the up and click
                // calls.
                foreach (MonoBehaviour c in Receivers()) if (c is IPointerDownHandler) Send(() => ((IPointerDownHandler)c).OnPointerDown(data));
                foreach (MonoBehaviour c in Receivers()) if (c is IPointerUpHandler) Send(() => ((IPointerUpHandler)c).OnPointerUp(data));
                foreach (MonoBehaviour c in Receivers()) if (c is IPointerClickHandler) Send(() => ((IPointerClickHandler)c).OnPointerClick(data));
            }
            finally
            {
                system.currentSelectedGameObject = before;
            }
        }

        private MonoBehaviour[] Receivers()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour c in gameObject.GetComponents<MonoBehaviour>())
                if (c != null && c.enabled && gameObject.activeInHierarchy) list.Add(c);
            return list.ToArray();
        }

        private static void Send(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { if (m_OnValueChanged == null) m_OnValueChanged = new ToggleEvent(); return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        // As Unity's Toggle.Set: only a change notifies; turning on switches the group's others off,
        // and a group that does not allow switch-off keeps its last toggle on.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.IsActive() && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !interactable) return;
            isOn = !isOn;
        }

        private void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        private void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        // Unity throws when the toggle is not registered in the group; without scene wiring a
        // toggle may not be, so here the others are switched off regardless.
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle || t == null) continue;
                t.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t != null && t.isOn);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (toggle != null && !m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { if (m_OnValueChanged == null) m_OnValueChanged = new SliderEvent(); return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        // Clamped to minValue..maxValue; listeners hear only a change.
        private void Set(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
            float v = input < lo ? lo : (input > hi ? hi : input);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        private float m_DecelerationRate = 0.135f;
        private RectTransform m_Content;

        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        // Kept as set; with no layout there is no content position to derive them from.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = new Vector2(0f, 0f);

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class LayoutElement : UIBehaviour
    {
        private bool m_IgnoreLayout;
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        private float m_MatchWidthOrHeight;
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }
}
