// Stand-in for the Unity engine's UI (UnityEngine.UI, Canvas, CanvasGroup) and UnityEvent: the
// state the scripts read and write, persistent (scene-wired) listeners that outlive
// RemoveListener/RemoveAllListeners, buttons that react only while enabled, interactable, active
// and on an enabled canvas, and sliders clamped to their range.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg);

    public abstract class UnityEventBase
    {
        internal class Call { public Object target; public MethodInfo method; public object[] args; }
        internal readonly List<Call> persistent = new List<Call>();
        /// <summary>Wires a listener as a scene file would: it stays through RemoveListener and
        /// RemoveAllListeners, and runs before the run-time listeners.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            var m = Engine.FindMethod(target.GetType(), method, args.Length)
                ?? target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new ArgumentException("no method " + method + " on " + target.GetType().Name);
            persistent.Add(new Call { target = target, method = m, args = args });
        }
        internal void InvokePersistent(object dynamicArg)
        {
            foreach (var c in persistent.ToArray())
            {
                if (!c.target) continue;
                var a = c.args.Length == 0 && c.method.GetParameters().Length == 1 ? new[] { dynamicArg } : c.args;
                try { c.method.Invoke(c.target, a.Length == 0 ? null : a); }
                catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
            }
        }
        internal abstract UnityEventBase CloneEmpty();
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var e = CloneEmpty();
            foreach (var c in persistent)
                e.persistent.Add(new Call { target = map.TryGetValue(c.target, out var t) ? t : c.target, method = c.method, args = c.args });
            return e;
        }
        internal static void Run(Delegate d, params object[] args)
        {
            try { d.DynamicInvoke(args); }
            catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void RemoveListener(UnityAction call) { runtime.Remove(call); }
        public void RemoveAllListeners() { runtime.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var a in runtime.ToArray()) Run(a);
        }
        internal override UnityEventBase CloneEmpty() { return (UnityEventBase)Activator.CreateInstance(GetType(), true); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> runtime = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }
        public void RemoveAllListeners() { runtime.Clear(); }
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            foreach (var a in runtime.ToArray()) Run(a, arg);
        }
        internal override UnityEventBase CloneEmpty() { return (UnityEventBase)Activator.CreateInstance(GetType(), true); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        /// <summary>
        /// Empty in this stub, so the size stays as it was; Unity's Image resizes its RectTransform
        /// to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        /// <summary>Raised on every change of a text, for a host that prints what appears on screen.</summary>
        public static event Action<Text> Changed;
        string value = "";
        public virtual string text { get { return value; } set { if (this.value != value) { this.value = value; Changed?.Invoke(this); } } }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// eventData is ignored here, so any pointer button clicks; Unity's Button invokes onClick
        /// only for the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable && UIRules.OnEnabledCanvas(gameObject)) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float min, max = 1, current;
        public float minValue { get { return min; } set { min = value; Set(current, true); } }
        public float maxValue { get { return max; } set { max = value; Set(current, true); } }
        public float value { get { return current; } set { Set(value, true); } }
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    /// <summary>A vertical scroll view: dragging moves the content with the pointer.</summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public Vector2 velocity { get; set; }
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition = content.anchoredPosition + new Vector2(0, eventData.delta.y);
            velocity = new Vector2(0, eventData.delta.y / Time.deltaTime);
        }
        /// <summary>
        /// Velocity is zeroed when the drag ends and nothing moves the content afterwards, unlike
        /// Unity's ScrollRect, which keeps scrolling by inertia and springs back inside its bounds.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) { velocity = Vector2.zero; }
    }

    /// <summary>Lays its children out in a row, spacing apart, as the engine's layout group does.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Unity's layout group starts with a spacing of 0; here each child sits at its index times
        /// the spacing, inactive children keep their slot, and child widths and padding are
        /// ignored, whereas Unity's group skips inactive children and adds each child's width.
        /// </summary>
        public float spacing = 150;
        void Update()
        {
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i) is RectTransform r) r.anchoredPosition = new Vector2(i * spacing, 0);
        }
    }

    static class UIRules
    {
        public static bool OnEnabledCanvas(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return false;
            }
            return true;
        }
    }
}
