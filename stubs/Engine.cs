// Stand-in for the Unity engine's player loop: the part a host (the example program, the tests)
// drives. It loads registered scenes, runs frames (Start, Update, Invoke, coroutines, tweens,
// physics, end-of-frame destroys), and turns the host's input calls into the engine's input state,
// pointer events and mouse messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<MonoBehaviour> updatable = new List<MonoBehaviour>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        public static bool Loading { get { return loading; } }
        internal static int frame;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string ActiveScene { get; private set; }
        /// <summary>Receives every line the game logs (Debug.Log, print, errors).</summary>
        public static Action<string> Log = Console.WriteLine;

        internal class Timer { public float due; public Action action; public MonoBehaviour owner; public long order; }
        static long timerOrder;

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static bool HasScene(string name) { return scenes.ContainsKey(name); }

        /// <summary>Destroys the current scene and builds the named one: every Awake runs first,
        /// the Starts run before the first Update.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            Clear();
            ActiveScene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Wake(c);
        }

        /// <summary>Resets the engine to a clean state (a new program start) on the given save folder.</summary>
        public static void Boot(string saveFolder)
        {
            PlayerPrefs.Flush();
            ES2.Flush();
            foreach (var go in objects.ToArray()) go.destroyed = true;
            Clear();
            Time.Reset();
            Input.Reset();
            UnityEngine.SceneManagement.SceneManager.Reset();
            frame = 0;
            Application.persistentDataPath = System.IO.Path.GetFullPath(saveFolder);
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
            ES2.Reset();
        }

        static void Clear()
        {
            objects.Clear(); timers.Clear(); coroutines.Clear(); pendingStart.Clear(); updatable.Clear(); pendingDestroy.Clear();
            DG.Tweening.DOTween.KillAll();
        }

        // ---- life cycle ----
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb && FindMethod(c.GetType(), "Update", 0) != null) updatable.Add(mb);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (b.isEnabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                if (c is MonoBehaviour) Call(c, "OnEnable");
                MarkStart(b);
            }
        }
        internal static void MarkStart(Behaviour b) { if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b); }

        internal static void SendEnable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var t in go.transform.children.ToArray()) if (t.gameObject.active) SendEnable(t.gameObject);
        }
        internal static void SendDisable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var t in go.transform.children.ToArray()) if (t.gameObject.active) SendDisable(t.gameObject);
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && b.isEnabled) Call(c, "OnDisable");
            foreach (var co in coroutines) if (co.owner != null && co.owner.gameObject == go) co.done = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                bool act = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, act);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b && b.awoken)
            {
                if (active && b.isEnabled) Call(c, "OnDisable");
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
            foreach (var co in coroutines) if (co.owner == c) co.done = true;
            DG.Tweening.DOTween.Kill(c);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }
        /// <summary>Calls a message method by name, whatever its visibility; false when there is none.</summary>
        public static bool Call(Component c, string method, params object[] args)
        {
            var m = FindMethod(c.GetType(), method, args.Length);
            if (m == null) m = args.Length > 0 ? FindMethod(c.GetType(), method, 0) : null;
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }
        internal static void Report(Exception e)
        {
            // This stub logs only the first four lines of the stack trace. Unity logs the
            // exception's full trace.
            Log(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4)));
        }
        static void Safe(Action a) { try { a(); } catch (Exception e) { Report(e); } }
        public static void SendToAll(string method, params object[] args)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, method, args);
        }

        // ---- timers and coroutines ----
        internal static void Schedule(float due, Action action, MonoBehaviour owner = null)
        {
            timers.Add(new Timer { due = due, action = action, owner = owner, order = timerOrder++ });
        }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) { co.resumeAt = Time.time + w.seconds; return; }
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                // Here any yield other than WaitForSeconds, a nested enumerator or an unfinished
                // Coroutine resumes on the next frame. So WaitForEndOfFrame also waits a whole
                // frame, unlike Unity, which resumes it at the end of the same frame.
                co.resumeAt = y is Coroutine other && !other.done ? float.PositiveInfinity : 0;
                if (y is Coroutine o2 && !o2.done) co.waitFor = o2;
                return;
            }
            co.done = true;
        }

        // ---- the frame ----
        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Frame(float dt = FrameStep)
        {
            frame++;
            Time.Advance(dt);
            Input.BeginFrame();
            RunStarts();
            Input.DeliverEvents();
            foreach (var mb in updatable.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunTimers();
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.waitFor != null) { if (!co.waitFor.done) continue; co.waitFor = null; co.resumeAt = 0; }
                if (co.steppedFrame != frame && Time.time >= co.resumeAt) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            // This stub steps physics once a frame, after Update, using the frame's deltaTime.
            // Unity runs physics and FixedUpdate at the fixed timestep, before Update, zero or
            // more times a frame.
            Physics.Step(Time.deltaTime);
            UnityEngine.AI.NavMeshAgent.StepAll(Time.deltaTime);
            Input.EndFrame();
            FlushDestroy();
            UnityEngine.SceneManagement.SceneManager.Step();
            // Here preferences are written to disk at the end of every frame. Unity writes
            // PlayerPrefs only on PlayerPrefs.Save or when the application quits.
            PlayerPrefs.Flush();
            ES2.Flush();
        }
        static void RunStarts()
        {
            for (int guard = 0; guard < 10 && pendingStart.Count > 0; guard++)
                foreach (var b in pendingStart.ToArray())
                {
                    if (b.destroyed) { pendingStart.Remove(b); continue; }
                    if (!b.isActiveAndEnabled) continue;
                    pendingStart.Remove(b);
                    b.started = true;
                    if (b is MonoBehaviour) Call(b, "Start");
                }
        }
        static void RunTimers()
        {
            while (true)
            {
                var due = timers.Where(t => t.due <= Time.time + 1e-5f).OrderBy(t => t.due).ThenBy(t => t.order).FirstOrDefault();
                if (due == null) break;
                timers.Remove(due);
                Safe(due.action);
            }
        }
        public static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }
        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < n; i++) Frame();
        }

        // ---- finding ----
        public static GameObject Find(string path, bool activeOnly)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var root in objects.Where(g => g.transform.parent == null && !g.destroyed))
            {
                if (root.name != parts[0]) continue;
                var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            if (parts.Length == 1)
                return objects.FirstOrDefault(g => !g.destroyed && g.name == path && (!activeOnly || g.activeInHierarchy));
            return null;
        }
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (pos.HasValue) copy.transform.position = pos.Value;
            if (rot.HasValue) copy.transform.rotation = rot.Value;
            if (!loading && copy.activeInHierarchy) SendEnable(copy);
            return original is Component ? map[original] : copy;
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(map.Count == 0 ? src.name + "(Clone)" : src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = src.tag; go.active = src.active;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPos = src.transform.localPos; go.transform.localRot = src.transform.localRot; go.transform.scale = src.transform.scale;
            if (src.transform is RectTransform sr) ((RectTransform)go.transform).sizeDelta = sr.sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                Register(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentRef = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Behaviour) && f.Name != "isEnabled") continue;
                    // This stub copies every instance field, private and non-serialized ones
                    // included. Unity's Instantiate copies only serialized fields, so other fields
                    // of the clone keep their initial values.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                // This stub gives the clone its own copy of each Material. Unity's Instantiate
                // leaves the clone referring to the same Material.
                case Material mat: return mat.Copy();
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEngine.Events.UnityEventBase ev: return ev.CloneFor(map);
                case string _: return v;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                    return na;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) nl.Add(Remap(x, map));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Namespace == null)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(v, Remap(f.GetValue(v), map));
            }
            return v;
        }
    }
}
