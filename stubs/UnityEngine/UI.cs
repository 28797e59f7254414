// Stand-in for the Unity engine: UI controls, their events and the pointer events. Setters clamp as the
// engine does and fire onValueChanged only when the value changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyFor(Dictionary<Object, Object> map);
        /// <summary>A listener whose target was copied now calls the copy.</summary>
        protected static D Rebind<D>(D d, Dictionary<Object, Object> map) where D : Delegate
        {
            if (d.Target is Object o) return map.TryGetValue(o, out Object to) ? (D)Delegate.CreateDelegate(typeof(D), to, d.Method) : d;
            // A listener that holds its target (a handler called by name) calls the copy's handler too.
            FieldInfo[] fields = d.Target?.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? new FieldInfo[0];
            if (!fields.Any(f => f.GetValue(d.Target) is Object fo && map.ContainsKey(fo))) return d;
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d.Target, null);
            foreach (FieldInfo f in fields) if (f.GetValue(d.Target) is Object fo && map.TryGetValue(fo, out Object to)) f.SetValue(copy, to);
            return (D)Delegate.CreateDelegate(typeof(D), copy, d.Method);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
        /// <summary>
        /// Listeners added with AddListener are copied and rebound to the copied objects, whereas
        /// in Unity only persistent, serialized listeners survive Instantiate.
        /// </summary>
        internal override UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (UnityAction a in listeners) e.listeners.Add(Rebind(a, map));
            return e;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg); }
        internal override UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var e = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            foreach (UnityAction<T0> a in listeners) e.listeners.Add(Rebind(a, map));
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Camera pressEventCamera;
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field, so values outside 0 to 1 stay as set, whereas Unity's fillAmount clamps
        /// them to that range.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }

    /// <summary>
    /// Implements no pointer or submit handler, so onClick fires only when invoked directly;
    /// Unity's Button invokes it on a click.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public RectTransform handleRect;
        float min, max = 1f, current;
        bool whole;

        public float minValue { get => min; set { min = value; Set(current); } }
        public float maxValue { get => max; set { max = value; Set(current); } }
        public bool wholeNumbers { get => whole; set { whole = value; Set(current); } }
        public float value { get => current; set => Set(value); }
        public float normalizedValue { get => max == min ? 0 : (current - min) / (max - min); set => this.value = min + (max - min) * value; }

        void Set(float v)
        {
            v = Mathf.Clamp(v, Math.Min(min, max), Math.Max(min, max));
            if (whole) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float current;
        public float size = 0.2f;
        public float value
        {
            get => current;
            set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    /// <summary>
    /// As with Button, no click handler is implemented here, whereas in Unity a click flips isOn.
    /// </summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get => toggleGroup;
            set { toggleGroup?.toggles.Remove(this); toggleGroup = value; value?.toggles.Add(this); if (on) value?.NotifyOn(this); }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && !toggleGroup.toggles.Any(t => t != this && t.on)) return;
                on = value;
                if (value) toggleGroup?.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle on) { foreach (Toggle t in toggles.ToList()) if (t != on && t.isOn) { allowSwitchOffOnce(t); } }
        void allowSwitchOffOnce(Toggle t) { bool a = allowSwitchOff; allowSwitchOff = true; t.isOn = false; allowSwitchOff = a; }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn && !t.destroyed);
        public void SetAllTogglesOff() { bool a = allowSwitchOff; allowSwitchOff = true; foreach (Toggle t in toggles.ToList()) t.isOn = false; allowSwitchOff = a; }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public OptionData(Sprite image) { this.image = image; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        int current;

        public int value
        {
            get => current;
            set
            {
                // With no options the value resets to 0, whereas Unity leaves the value unchanged
                // while playing if the list is empty.
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > current ? options[current].text : ""; }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub raises onEndEdit; only a direct Invoke fires it, unlike Unity,
        /// where it fires when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        string current = "";
        public string text
        {
            get => current;
            set
            {
                string v = value ?? "";
                if (v == current) return;
                current = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
