// Stand-in for the DOTween tweening plug-in (DG.Tweening and its Plugins namespaces, the
// DOTweenAnimation component): tweens run on the engine's frame clock with delays, ease curves,
// start/update/complete callbacks, kills without completing, paths through their points, shakes that
// return to the start, typed text, fades and the generic DOTween.To.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins { public class PathPlugin { } }
namespace DG.Tweening.Plugins.Options { public struct PathOptions { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCirc, OutCirc, InBack, OutBack, InOutBack, InBounce, OutBounce }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public enum ScrambleMode { None }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal Action begin;
        internal Action<float> apply;
    }
    public class Tweener : Tween { }
    public sealed class Sequence : Tween { }

    public class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static Tweener Make(object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            active.Add(t);
            return t;
        }
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            float from = 0;
            return Make(setter.Target, duration, () => from = getter(), p => setter(from + (end - from) * p));
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int end, float duration)
        {
            int from = 0;
            return Make(setter.Target, duration, () => from = getter(), p => setter((int)Math.Round(from + (end - from) * p)));
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            var from = Vector3.zero;
            return Make(setter.Target, duration, () => from = getter(), p => setter(Vector3.LerpUnclamped(from, end, p)));
        }
        public static Tweener To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 end, float duration)
        {
            var from = new Vector4();
            return Make(setter.Target, duration, () => from = getter(), p => setter(from + (end - from) * p));
        }

        public static int Kill(object target, bool complete = false)
        {
            var list = active.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in list) KillTween(t, complete);
            return list.Count;
        }
        public static void KillAll() { foreach (var t in active) t.killed = true; active.Clear(); }
        internal static void KillTween(Tween t, bool complete)
        {
            if (t.killed) return;
            if (complete) { Begin(t); Run(t, () => t.apply(Evaluate(t.ease, 1))); Run(t, () => t.onComplete?.Invoke()); }
            t.killed = true;
        }
        static void Begin(Tween t)
        {
            if (t.started) return;
            t.started = true;
            Run(t, t.begin);
            Run(t, () => t.onStart?.Invoke());
        }
        static void Run(Tween t, Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { t.killed = true; StandIn.Engine.Log("DOTween: " + e.GetType().Name + ": " + e.Message); }
        }

        /// <summary>Advances every running tween by dt seconds (called once a frame by the engine).</summary>
        internal static void Update(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && !o) { t.killed = true; continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                Begin(t);
                if (t.killed) continue;
                float p = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                Run(t, () => t.apply(Evaluate(t.ease, p)));
                Run(t, () => t.onUpdate?.Invoke());
                if (p >= 1 && !t.killed)
                {
                    t.killed = true;
                    Run(t, () => t.onComplete?.Invoke());
                }
            }
            active.RemoveAll(t => t.killed);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutBack:
                    if (t < 0.5f) { float u = 2 * t; return 0.5f * (u * u * ((s2 + 1) * u - s2)); }
                    else { float u = 2 * t - 2; return 0.5f * (u * u * ((s2 + 1) * u + s2) + 2); }
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                default: return t * (2 - t);
            }
        }
        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// The overshoot, amplitude and period arguments are ignored here; DOTween uses them to
        /// shape the Back and Elastic eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback a) where T : Tween { t.onStart = a; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback a) where T : Tween { t.onUpdate = a; return t; }
        public static T OnComplete<T>(this T t, TweenCallback a) where T : Tween { t.onComplete = a; return t; }
        /// <summary>
        /// Returns a new YieldInstruction not tied to the tween, whereas DOTween's waits until the
        /// tween completes or is killed.
        /// </summary>
        public static YieldInstruction WaitForCompletion(this Tween t) { return new YieldInstruction(); }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var from = Vector3.zero;
            return DOTween.Make(target, d, () => from = get(), p => set(Vector3.LerpUnclamped(from, end, p)));
        }
        static Tweener Num(object target, float d, Func<float> get, Action<float> set, float end)
        {
            float from = 0;
            return DOTween.Make(target, d, () => from = get(), p => set(from + (end - from) * p));
        }
        static Tweener Col(object target, float d, Func<Color> get, Action<Color> set, Color end)
        {
            var from = Color.white;
            return DOTween.Make(target, d, () => from = get(), p => set(new Color(from.r + (end.r - from.r) * p, from.g + (end.g - from.g) * p, from.b + (end.b - from.b) * p, from.a + (end.a - from.a) * p)));
        }
        static Tweener Fade(object target, float d, Func<Color> get, Action<Color> set, float alpha)
        {
            float from = 0;
            return DOTween.Make(target, d, () => from = get().a, p => { var c = get(); c.a = from + (alpha - from) * p; set(c); });
        }
        static Tweener Rot(Transform t, float d, bool local, Quaternion end)
        {
            var from = Quaternion.identity;
            return DOTween.Make(t, d, () => from = local ? t.localRotation : t.rotation,
                p => { var q = Quaternion.Slerp(from, end, p); if (local) t.localRotation = q; else t.rotation = q; });
        }
        static Tweener Path(Transform t, Vector3[] points, float d, bool local)
        {
            var pts = new List<Vector3>();
            return DOTween.Make(t, d, () => { pts.Clear(); pts.Add(local ? t.localPosition : t.position); pts.AddRange(points); }, p =>
            {
                float total = 0;
                for (int i = 1; i < pts.Count; i++) total += Vector3.Distance(pts[i - 1], pts[i]);
                float goal = total * Mathf.Clamp01(p);
                var pos = pts[pts.Count - 1];
                for (int i = 1; i < pts.Count && p < 1; i++)
                {
                    float seg = Vector3.Distance(pts[i - 1], pts[i]);
                    if (goal <= seg) { pos = Vector3.Lerp(pts[i - 1], pts[i], seg == 0 ? 1 : goal / seg); break; }
                    goal -= seg;
                }
                if (local) t.localPosition = pos; else t.position = pos;
            });
        }
        static Tweener Shake(Transform t, float d, Vector3 strength, int vibrato, bool rotation)
        {
            var startScale = Vector3.zero; var startRot = Quaternion.identity;
            var tw = DOTween.Make(t, d, () => { startScale = t.localScale; startRot = t.localRotation; }, p =>
            {
                var off = strength * ((1 - p) * (float)Math.Sin(p * Math.Max(1, vibrato) * Math.PI));
                if (rotation) t.localRotation = startRot * Quaternion.Euler(off);
                else t.localScale = startScale + off;
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        /// <summary>
        /// The snapping argument is ignored in this stub; in DOTween it rounds values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) { return Vec(t, d, () => t.position, v => t.position = v, end); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) { return Vec(t, d, () => t.localPosition, v => t.localPosition = v, end); }
        public static Tweener DOLocalMoveY(this Transform t, float end, float d, bool snapping = false)
        {
            return Num(t, d, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end);
        }
        public static Tweener DOScale(this Transform t, Vector3 end, float d) { return Vec(t, d, () => t.localScale, v => t.localScale = v, end); }
        public static Tweener DOScale(this Transform t, float end, float d) { return t.DOScale(new Vector3(end, end, end), d); }
        /// <summary>
        /// The rotate mode is ignored and rotation always slerps the short way; DOTween's
        /// FastBeyond360 and axis-add modes can turn past 360 degrees or by relative amounts.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) { return Rot(t, d, false, Quaternion.Euler(end)); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) { return Rot(t, d, true, Quaternion.Euler(end)); }
        /// <summary>
        /// The axis constraint and up vector are ignored; DOTween uses them to lock axes and to set
        /// the up direction.
        /// </summary>
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float d, AxisConstraint axis = AxisConstraint.None, Vector3? up = null)
        {
            var from = Quaternion.identity; var end = Quaternion.identity;
            return DOTween.Make(t, d, () => { from = t.rotation; var dir = towards - t.position; end = dir.magnitude > 1e-5f ? Quaternion.LookRotation(dir) : from; },
                p => t.rotation = Quaternion.Slerp(from, end, p));
        }
        /// <summary>
        /// Path type, mode and resolution are ignored, so even CatmullRom paths follow straight
        /// segments at constant speed, unlike DOTween's curved paths.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float d, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D, int resolution = 10, Color? gizmo = null)
        { return Path(t, (Vector3[])path.Clone(), d, false); }
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float d, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D, int resolution = 10, Color? gizmo = null)
        { return Path(t, (Vector3[])path.Clone(), d, true); }
        /// <summary>
        /// Randomness and fadeOut are ignored: the shake is a fixed sine that dies out linearly,
        /// whereas DOTween shakes in random directions.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return Shake(t, d, new Vector3(strength, strength, strength), vibrato, false); }
        public static Tweener DOShakeScale(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return Shake(t, d, strength, vibrato, false); }
        public static Tweener DOShakeRotation(this Transform t, float d, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return Shake(t, d, new Vector3(strength, strength, strength), vibrato, true); }
        public static Tweener DOShakeRotation(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return Shake(t, d, strength, vibrato, true); }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float d, bool snapping = false)
        { return Vec(t, d, () => t.anchoredPosition, v => t.anchoredPosition = v, end); }
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float d, bool snapping = false)
        { return Num(t, d, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end); }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float d, bool snapping = false)
        { return Num(t, d, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end); }

        public static Tweener DOFieldOfView(this Camera c, float end, float d) { return Num(c, d, () => c.fieldOfView, v => c.fieldOfView = v, end); }
        public static Tweener DOOrthoSize(this Camera c, float end, float d) { return Num(c, d, () => c.orthographicSize, v => c.orthographicSize = v, end); }
        public static Tweener DOColor(this Material m, Color end, float d) { return Col(m, d, () => m.color, v => m.color = v, end); }
        public static Tweener DOColor(this Graphic g, Color end, float d) { return Col(g, d, () => g.color, v => g.color = v, end); }
        public static Tweener DOFade(this Graphic g, float end, float d) { return Fade(g, d, () => g.color, v => g.color = v, end); }
        public static Tweener DOFade(this Outline o, float end, float d) { return Fade(o, d, () => o.effectColor, v => o.effectColor = v, end); }
        public static Tweener DOFade(this CanvasGroup g, float end, float d) { return Num(g, d, () => g.alpha, v => g.alpha = v, end); }
        public static Tweener DOFillAmount(this Image i, float end, float d) { return Num(i, d, () => i.fillAmount, v => i.fillAmount = v, Mathf.Clamp01(end)); }
        public static Tweener DOValue(this Slider s, float end, float d, bool snapping = false) { return Num(s, d, () => s.value, v => s.value = v, end); }
        public static Tweener DOText(this Text t, string end, float d, bool richText = true, ScrambleMode mode = ScrambleMode.None, string scrambleChars = null)
        {
            string from = "";
            return DOTween.Make(t, d, () => from = t.text ?? "", p =>
            {
                int n = (int)Math.Round(end.Length * p);
                t.text = end.Substring(0, n) + (n < from.Length ? from.Substring(n) : "");
            });
        }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    /// <summary>An animation set up in the inspector; the stand-in counts its restarts.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public int restarts;
        /// <summary>
        /// Restarting only counts the call; DOTween's DORestart replays the animation from the
        /// start.
        /// </summary>
        public void DORestart() { restarts++; }
    }
}
