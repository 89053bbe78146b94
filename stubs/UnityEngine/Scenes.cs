// Stand-in for UnityEngine.AI (NavMeshAgent: moves its object straight toward the destination at a
// fixed speed; a new destination's path is pending until the agent's next step) and
// UnityEngine.SceneManagement (asynchronous loads of scenes the host registered, one after another,
// with progress rising to 0.9 while activation is held back).
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public Vector3 destination { get; private set; }
        bool hasPath;
        public bool pathPending { get; private set; }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(Flat(transform.position), Flat(destination)) : 0; } }
        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; pathPending = true; return true; }
        internal static void StepAll(float dt)
        {
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var a in go.components.OfType<NavMeshAgent>())
                    {
                        if (a.enabled) a.pathPending = false;
                        if (a.enabled && a.hasPath && a.remainingDistance > a.stoppingDistance)
                        {
                            var p = a.transform.position;
                            var target = new Vector3(a.destination.x, p.y, a.destination.z);
                            var dir = target - p;
                            if (dir.magnitude > 1e-4f) a.transform.rotation = Quaternion.LookRotation(dir);
                            a.transform.position = Vector3.MoveTowards(p, target, a.speed * dt);
                        }
                    }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal float loaded;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1 : System.Math.Min(0.9f, loaded * 0.9f); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        /// <summary>Seconds a scene takes to reach 0.9.</summary>
        public static float LoadSeconds = 1.5f;
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            if (!Engine.HasScene(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); op.isDone = true; return op; }
            loads.Add(op);
            return op;
        }
        internal static void Reset() { loads.Clear(); }
        /// <summary>Loads run one at a time in the order asked: one held back at 0.9 blocks the
        /// ones after it.</summary>
        internal static void Step()
        {
            if (loads.Count == 0) return;
            var op = loads[0];
            op.loaded = System.Math.Min(1, op.loaded + Time.unscaledDeltaTime / LoadSeconds);
            if (op.loaded >= 1 && op.allowSceneActivation)
            {
                loads.RemoveAt(0);
                Engine.LoadScene(op.scene);
                op.isDone = true;
            }
        }
    }
}
