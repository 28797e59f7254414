// Stand-in for the Unity engine: the frame loop, messages and coroutines. The start (Player) and the tests
// drive it: they load a scene, step frames in simulated time and hand in input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float at, Action act)> later = new List<(float, Action)>();
        static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static float fixedAccumulator;
        static MonoBehaviour dragged;
        static int fixedSteps;

        /// <summary>The messages a script threw, as the engine's console shows them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int FrameCount { get; private set; }

        /// <summary>Clears every object, the clocks and the input: a new, empty scene.</summary>
        public static void Reset()
        {
            Objects.Clear(); Behaviours.Clear(); coroutines.Clear(); later.Clear(); Errors.Clear();
            Time.Reset(); AudioSettings.Reset(); Input.Reset(); PlayerPrefs.Reload();
            fixedAccumulator = 0; FrameCount = 0; fixedSteps = 0; dragged = null; Camera.main = null;
        }

        /// <summary>While a scene loads, its components wait for their fields before Awake.</summary>
        public static void BeginScene() => loading = true;
        public static void EndScene()
        {
            loading = false;
            foreach (Behaviour b in Behaviours.ToList())
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Register(Behaviour b)
        {
            Behaviours.Add(b);
            if (!loading && b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (loading) return;
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true).ToList())
            {
                if (nowActive && b.gameObject.activeInHierarchy)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Send(b, "OnEnable");
                }
                else if (!nowActive && b.awoken)
                {
                    if (b.enabled) Send(b, "OnDisable");
                    StopCoroutines(b as MonoBehaviour, null);
                }
            }
        }

        /// <summary>Calls a message method by name on a component (private ones too), as the engine does.</summary>
        public static object Send(object target, string method, params object[] args)
        {
            if (target is GameObject go)
            {
                foreach (Component c in go.components.ToList()) Send(c, method, args);
                return null;
            }
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == args.Length);
                methods[(type, method)] = m;
            }
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && method == "Start") StartCoroutine(mb, routine, null);
                return result;
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static void Later(float seconds, Action act) => later.Add((Time.time + seconds, act));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || !dying.Add(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = go.transform.destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (c is Behaviour ob && ob.awoken) Send(ob, "OnDestroy");
                StopCoroutines(c as MonoBehaviour, null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is Behaviour bb) Behaviours.Remove(bb);
            }
            else obj.destroyed = true;
            dying.Remove(obj);
        }

        static IEnumerable<Behaviour> Live() => Behaviours.ToList().Where(b => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy);

        /// <summary>Runs one frame of the given length in simulated time.</summary>
        public static void Step(float seconds)
        {
            FrameCount++;
            AudioSettings.Advance(seconds);
            Time.Advance(seconds);
            foreach (Behaviour b in Live()) if (!b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                fixedSteps++;
                foreach (Behaviour b in Live()) if (b.started) Send(b, "FixedUpdate");
                Resume(co => co.fixedStep != fixedSteps && co.waiting is WaitForFixedUpdate);
            }
            foreach (Behaviour b in Live()) if (b.started) Send(b, "Update");
            // AsyncOperation and WWW waits resume on the next frame whether or not they have
            // finished, whereas Unity keeps the coroutine waiting until the operation is done.
            Resume(co => co.frame != FrameCount && (co.waiting == null || (co.waiting is WaitForSeconds ws && ws.seconds <= Time.time)
                || co.waiting is AsyncOperation || co.waiting is WWW || (co.waiting is Coroutine c && c.done)));
            foreach (Behaviour b in Live()) if (b.started) Send(b, "LateUpdate");
            foreach (var item in later.Where(l => l.at <= Time.time).ToList()) { later.Remove(item); item.act(); }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given simulated time.</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += frame) Step(Math.Min(frame, seconds - t));
        }

        public static void Quit() { foreach (Behaviour b in Behaviours.ToList()) if (b.awoken) Send(b, "OnApplicationQuit"); }
        public static void Pause(bool paused) { foreach (Behaviour b in Behaviours.ToList()) if (b.awoken) Send(b, "OnApplicationPause", paused); }

        /// <summary>The pointer's movement at the last mouse command: a pointer event's delta.</summary>
        public static Vector2 MouseDelta { get; private set; }

        /// <summary>The pointer and button 0: a press on an object with a collider sends it OnMouseDown, a move with the button held OnMouseDrag.</summary>
        public static void Mouse(float x, float y, string action)
        {
            MouseDelta = new Vector2(x, y) - (Vector2)Input.mousePosition;
            Input.mousePosition = new Vector3(x, y, 0);
            if (action == "down")
            {
                Input.SetMouse(true);
                // The press goes to the first live behaviour, in list order, whose collider
                // contains the point, with no camera ray or depth. Only that one component then
                // gets OnMouseDown, OnMouseDrag and OnMouseUp. Unity picks the nearest collider
                // along a ray from the camera and sends the message to every script on that
                // object.
                dragged = Behaviours.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy && b.GetComponent<Collider>() != null)
                    .FirstOrDefault(b => b.GetComponent<Collider>().Hit(new Vector2(x, y)));
                if (dragged != null) Send(dragged, "OnMouseDown");
            }
            else if (action == "move" && Input.GetMouseButton(0) && dragged != null) Send(dragged, "OnMouseDrag");
            else if (action == "up")
            {
                Input.SetMouse(false);
                if (dragged != null) Send(dragged, "OnMouseUp");
                dragged = null;
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            if (owner == null) return;
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (name == null || c.methodName == name)).ToList()) StopCoroutine(co);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
                if (ready(co)) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); StopCoroutine(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) y = new WaitForSeconds(Time.time + ws.seconds);
                co.waiting = y;
                co.frame = FrameCount;
                co.fixedStep = fixedSteps;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }
}
