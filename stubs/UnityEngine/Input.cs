// Stand-in for the Unity engine's input and event system (UnityEngine.Input, Touch,
// UnityEngine.EventSystems): the state the scripts poll, pointer and drag events bubbled to the
// first handler up the hierarchy, mouse messages (OnMouseDown, OnMouseDrag, OnMouseUp) to the
// collider under the pointer, and StandIn.Hands, through which a host gives the player's input.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool held, down, up;
        internal static Touch[] touchList = new Touch[0];
        internal static readonly Queue<List<Action>> scripted = new Queue<List<Action>>();
        static List<Action> current = new List<Action>();
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList; } }
        public static Touch GetTouch(int i) { return touchList[i]; }
        /// <summary>
        /// These two report only button 0, which the Hands gestures set; Unity's calls also report
        /// the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && held; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up; }

        internal static void Reset() { held = down = up = false; touchList = new Touch[0]; scripted.Clear(); current.Clear(); }
        internal static void BeginFrame()
        {
            current = scripted.Count > 0 ? scripted.Dequeue() : new List<Action>();
        }
        /// <summary>Runs the host's input for this frame (state changes, then pointer events).</summary>
        internal static void DeliverEvents() { foreach (var a in current) { try { a(); } catch (Exception e) { Engine.Report(e); } } }
        internal static void EndFrame() { down = up = false; }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    /// <summary>
    /// This stub builds it with no arguments, while Unity's PointerEventData constructor takes the
    /// EventSystem; of Unity's many pointer fields, it carries only position, delta and the pressed
    /// and dragged objects.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerPress { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>
    /// The body is empty and nothing raycasts: Hands.Press only checks that one is present and
    /// enabled on the main camera before it sends pointer events to a world object, whereas Unity's
    /// version raycasts the scene to find the colliders that receive pointer events.
    /// </summary>
    public class PhysicsRaycaster : MonoBehaviour { }

    /// <summary>
    /// Only the two drag entries exist here; Unity's enum also lists pointer, drop, scroll, select,
    /// submit and other events.
    /// </summary>
    public enum EventTriggerType { BeginDrag, EndDrag }
    /// <summary>Scene-wired callbacks for an object's drag events.</summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        /// <summary>
        /// Only BeginDrag and EndDrag entries ever run, because this trigger handles just those two
        /// events; Unity's EventTrigger handles every event in its enum.
        /// </summary>
        void Run(EventTriggerType id, PointerEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
        public void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag, eventData); }
        public void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag, eventData); }
    }

    public static class ExecuteEvents
    {
        /// <summary>The first object from go up the hierarchy with an enabled T handler.</summary>
        public static GameObject GetEventHandler<T>(GameObject go)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }
        /// <summary>
        /// Unlike Unity's ExecuteEvents.Execute, which also takes a BaseEventData and an
        /// EventFunction delegate, this passes no event data; each caller's lambda captures its own
        /// PointerEventData.
        /// </summary>
        public static bool Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return false;
            var list = go.components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
            foreach (var h in list) { try { call(h); } catch (Exception e) { Engine.Report(e); } }
            return list.Count > 0;
        }
    }
}

namespace StandIn
{
    using UnityEngine;

    /// <summary>The player's hands: each call queues the input frames of one gesture and runs them.</summary>
    public static class Hands
    {
        static void Frames(params Action[] frames)
        {
            foreach (var f in frames) Input.scripted.Enqueue(new List<Action> { f });
            for (int i = 0; i < frames.Length; i++) Engine.Frame();
        }
        static bool IsUI(GameObject go) { return go.transform is RectTransform; }
        static Vector3 ScreenPoint(GameObject go)
        {
            if (IsUI(go) && go.transform.root is RectTransform) return go.transform.position;
            var col = go.GetComponent<Collider>();
            var p = go.transform.position;
            if (col != null) { col.WorldBounds(out var a, out var b); p = (a + b) / 2; }
            var cam = Camera.main;
            return cam == null ? Vector3.zero : cam.WorldToScreenPoint(p);
        }
        static GameObject WorldHit(Vector3 screen)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            return Physics.Raycast(cam.ScreenPointToRay(screen), out var hit) ? hit.collider.gameObject : null;
        }
        static bool RaycasterLive()
        {
            var cam = Camera.main;
            var r = cam == null ? null : cam.GetComponent<PhysicsRaycaster>();
            return r != null && r.isActiveAndEnabled;
        }
        static void Mouse(GameObject go, string message)
        {
            if (go == null) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour m && m.isActiveAndEnabled) Engine.Call(c, message);
        }
        static void SetPointer(Vector3 p, bool isHeld, TouchPhase? phase, Vector2 delta = default(Vector2))
        {
            Input.mousePosition = p;
            Input.held = isHeld;
            Input.touchList = phase.HasValue ? new[] { new Touch { position = p, phase = phase.Value, deltaPosition = delta } } : new Touch[0];
        }

        /// <summary>A press on an object, held for the given seconds, then released.</summary>
        public static void Press(GameObject target, float seconds)
        {
            var p = ScreenPoint(target);
            GameObject pressed = null, mouseObj = null;
            var data = new PointerEventData { position = p };
            var frames = new List<Action>();
            frames.Add(() =>
            {
                SetPointer(p, true, TouchPhase.Began); Input.down = true;
                if (IsUI(target)) pressed = target;
                else { mouseObj = WorldHit(p); Mouse(mouseObj, "OnMouseDown"); pressed = RaycasterLive() ? mouseObj : null; }
                data.pointerPress = pressed;
                ExecuteEvents.Execute<IPointerDownHandler>(ExecuteEvents.GetEventHandler<IPointerDownHandler>(pressed), h => h.OnPointerDown(data));
            });
            int n = (int)Math.Round(seconds / Engine.FrameStep);
            for (int i = 0; i < n; i++) frames.Add(() => { SetPointer(p, true, TouchPhase.Stationary); Mouse(mouseObj, "OnMouseDrag"); });
            frames.Add(() =>
            {
                SetPointer(p, false, TouchPhase.Ended); Input.up = true;
                Mouse(mouseObj, "OnMouseUp");
                ExecuteEvents.Execute<IPointerUpHandler>(ExecuteEvents.GetEventHandler<IPointerUpHandler>(pressed), h => h.OnPointerUp(data));
                ExecuteEvents.Execute<IPointerClickHandler>(ExecuteEvents.GetEventHandler<IPointerClickHandler>(pressed), h => h.OnPointerClick(data));
            });
            frames.Add(() => SetPointer(p, false, null));
            Frames(frames.ToArray());
        }
        public static void Tap(GameObject target) { Press(target, 0); }

        /// <summary>Presses on source, moves the pointer to target over a number of frames and lets go
        /// there: drag events for UI, OnMouseDrag for world objects, and a drop on the target.</summary>
        public static void Drag(GameObject source, GameObject target, int steps = 20)
        {
            Vector3 a = ScreenPoint(source), b = ScreenPoint(target);
            var data = new PointerEventData { position = a };
            GameObject mouseObj = null, dragged = null;
            var frames = new List<Action>();
            frames.Add(() =>
            {
                SetPointer(a, true, null); Input.down = true;
                if (!IsUI(source)) { mouseObj = WorldHit(a); Mouse(mouseObj, "OnMouseDown"); }
                else
                {
                    dragged = ExecuteEvents.GetEventHandler<IDragHandler>(source);
                    data.pointerDrag = dragged;
                    ExecuteEvents.Execute<IPointerDownHandler>(ExecuteEvents.GetEventHandler<IPointerDownHandler>(source), h => h.OnPointerDown(data));
                    ExecuteEvents.Execute<IBeginDragHandler>(ExecuteEvents.GetEventHandler<IBeginDragHandler>(source), h => h.OnBeginDrag(data));
                }
            });
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector3.Lerp(a, b, (float)i / steps);
                frames.Add(() =>
                {
                    data.delta = (Vector2)(p - (Vector3)data.position); data.position = p;
                    SetPointer(p, true, null);
                    Mouse(mouseObj, "OnMouseDrag");
                    ExecuteEvents.Execute<IDragHandler>(dragged, h => h.OnDrag(data));
                });
            }
            frames.Add(() =>
            {
                SetPointer(b, false, null); Input.up = true;
                Mouse(mouseObj, "OnMouseUp");
                if (dragged != null)
                {
                    ExecuteEvents.Execute<IDropHandler>(ExecuteEvents.GetEventHandler<IDropHandler>(target), h => h.OnDrop(data));
                    ExecuteEvents.Execute<IEndDragHandler>(ExecuteEvents.GetEventHandler<IEndDragHandler>(source), h => h.OnEndDrag(data));
                }
            });
            Frames(frames.ToArray());
        }

        /// <summary>Slides a slider's handle to the value in a few steps.</summary>
        public static void Slide(Slider slider, float value, int steps = 5)
        {
            float from = slider.value;
            var frames = new List<Action>();
            for (int i = 1; i <= steps; i++) { float v = from + (value - from) * i / steps; frames.Add(() => { if (slider.isActiveAndEnabled && slider.interactable) slider.value = v; }); }
            Frames(frames.ToArray());
        }

        /// <summary>One finger moving by (dx, dy) screen pixels over ten frames.</summary>
        public static void Pan(float dx, float dy, int steps = 10)
        {
            var c = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var d = new Vector2(dx / steps, dy / steps);
            var frames = new List<Action> { () => SetPointer(c, false, TouchPhase.Began) };
            for (int i = 1; i <= steps; i++) { var p = c + (Vector3)(d * i); frames.Add(() => SetPointer(p, false, TouchPhase.Moved, d)); }
            frames.Add(() => SetPointer(c, false, null));
            Frames(frames.ToArray());
        }

        /// <summary>Two fingers whose distance changes by d pixels (positive spreads them).</summary>
        public static void Pinch(float d, int steps = 10)
        {
            var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float gap = 200;
            var frames = new List<Action>();
            for (int i = 1; i <= steps; i++)
            {
                float half = (gap + d * i / steps) / 2, step = d / steps / 2;
                frames.Add(() => Input.touchList = new[]
                {
                    new Touch { fingerId = 0, position = c - new Vector2(half, 0), deltaPosition = new Vector2(-step, 0), phase = TouchPhase.Moved },
                    new Touch { fingerId = 1, position = c + new Vector2(half, 0), deltaPosition = new Vector2(step, 0), phase = TouchPhase.Moved },
                });
            }
            frames.Add(() => Input.touchList = new Touch[0]);
            Frames(frames.ToArray());
        }

        /// <summary>Drives or walks an object to a position; trigger enters follow on the way.</summary>
        public static void Move(GameObject go, Vector3 target, float step = 0.5f)
        {
            var start = go.transform.position;
            int n = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(start, target) / step));
            var frames = new List<Action>();
            for (int i = 1; i <= n; i++) { var p = Vector3.Lerp(start, target, (float)i / n); frames.Add(() => Physics.Sweep(go, p)); }
            Frames(frames.ToArray());
        }

        /// <summary>The source's particles hit the target for a second.</summary>
        public static void Spray(GameObject source, GameObject target, float seconds = 1)
        {
            var frames = new List<Action>();
            for (int i = 0; i < Math.Max(1, (int)(seconds / Engine.FrameStep)); i++)
                frames.Add(() =>
                {
                    foreach (var p in source.GetComponentsInChildren<ParticleSystem>()) p.Emit(1);
                    foreach (var c in source.components.ToArray()) if (c is MonoBehaviour m && m.isActiveAndEnabled) Engine.Call(c, "OnParticleCollision", target);
                });
            Frames(frames.ToArray());
        }

        public static void Focus(bool focus) { Frames(() => Engine.SendToAll("OnApplicationFocus", focus)); }
    }
}
