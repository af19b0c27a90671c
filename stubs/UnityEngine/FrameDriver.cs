// The one non-Unity class of the UnityEngine stand-in: it plays the engine's player loop on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames for the host and tests: Start of new behaviours, Update, Invoke, coroutines, LateUpdate,
    /// then the destroy queue. Objects and their scripts run in creation order.
    /// </summary>
    public static class FrameDriver
    {
        const float FrameTime = 1f / 30f;
        static readonly List<GameObject> all = new List<GameObject>();
        static List<MonoBehaviour> ordered = new List<MonoBehaviour>();
        static bool dirty;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due, int frame)> toDestroy = new List<(Object, double, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>True once Application.Quit was called (the host reads it to stop).</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by scripts in lifecycle calls, coroutines, Invoke and SendMessage (logged, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Raised by Reset, so that other stand-ins can forget their static state.</summary>
        public static event Action OnReset;
        static bool InFrame;

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            // Time here is simulated: each frame moves the clock by exactly dt, unlike Unity,
            // where the frame time follows real time.
            Time.frameCount++;
            Time.dt = dt; Time.now += dt;
            InFrame = true;
            try
            {
                for (int pass = 0; pass < 8; pass++)
                {
                    bool any = false;
                    foreach (var mb in Ordered())
                        if (!mb.started && mb.isOn && IsLive(mb)) { mb.started = true; any = true; Call(mb, "Start"); }
                    if (!any) break;
                }
                // Step has no FixedUpdate pass, unlike Unity's player loop, so it never calls
                // FixedUpdate methods.
                foreach (var mb in Ordered()) if (mb.started && mb.isOn && IsLive(mb)) Call(mb, "Update");
                RunInvokes();
                RunCoroutines();
                foreach (var mb in Ordered()) if (mb.started && mb.isOn && IsLive(mb)) Call(mb, "LateUpdate");
                RunDestroyQueue();
            }
            finally { InFrame = false; }
        }

        /// <summary>Runs frames of 1/30 s until the given simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step(FrameTime);
        }

        /// <summary>Destroys every object (prefabs too), stops all coroutines and calls, sets the clock to 0,
        /// forgets prefs loaded in memory and the random generator, then raises OnReset.</summary>
        public static void Reset()
        {
            foreach (var go in all.ToArray())
                if (!go.destroyed && go.transform.parent == null) { try { DestroyNow(go); } catch (Exception e) { Report(e); } }
            all.Clear(); ordered = new List<MonoBehaviour>(); dirty = false;
            coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); Errors.Clear();
            Time.now = 0; Time.dt = 0; Time.frameCount = 0;
            QuitRequested = false;
            Random.Forget(); PlayerPrefs.Forget(); Advertisements.Advertisement.Forget();
            OnReset?.Invoke();
        }

        /// <summary>Takes an object (and its children) out of the scene as a prefab asset: no lifecycle, not found by
        /// Find/FindObjectOfType. Components added to it later get no lifecycle either. Instantiate copies it into the
        /// scene. The prefab is left active without calling anything.</summary>
        public static void MakePrefab(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            foreach (var g in go.Descendants(true).ToArray()) g.inScene = false;
            Sync(go);
            go.SetActiveQuiet(true);
            dirty = true;
        }

        // ---- registry ----
        internal static void Register(GameObject go) { all.Add(go); dirty = true; }
        internal static void ComponentsChanged() { dirty = true; }
        internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => g.inScene && !g.destroyed).ToArray(); }
        static bool IsLive(Component c) { var go = c.gameObject; return !c.destroyed && go != null && go.inScene && go.activeInHierarchy; }

        static List<MonoBehaviour> Ordered()
        {
            if (dirty)
            {
                all.RemoveAll(g => g.destroyed);
                var list = new List<MonoBehaviour>();
                // Behaviours run in the order their GameObjects were registered and then in
                // component order; Unity promises no such order unless a script execution order is
                // set.
                foreach (var go in all) if (go.inScene) foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
                ordered = list; dirty = false;
            }
            return ordered;
        }

        internal static GameObject FindPath(string path, bool includeInactive)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rootOnly = path[0] == '/';
            var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in SceneObjects())
            {
                if (go.name != parts[0] || (rootOnly && go.transform.parent != null)) continue;
                var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        // ---- lifecycle ----
        /// <summary>Brings every component under go to its state: Awake once when first live, OnEnable/OnDisable on changes.</summary>
        internal static void Sync(GameObject go)
        {
            foreach (var g in go.Descendants(true).ToArray())
                foreach (var c in g.components.ToArray()) SyncComponent(c);
        }

        internal static void SyncComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken && IsLive(mb)) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = mb.awoken && mb.enabled && IsLive(mb);
            if (on && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable"); }
            else if (!on && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
            if (!IsLive(mb)) StopCoroutines(mb, co => true);
        }

        internal static void Reparented(GameObject go)
        {
            var p = go.transform.parent;
            bool scene = p == null ? go.inScene : p.gameObject.inScene;
            if (scene != go.inScene) { foreach (var g in go.Descendants(true)) g.inScene = scene; dirty = true; }
            Sync(go);
        }

        static MethodInfo Lifecycle(Type t, string name)
        {
            if (!lifecycle.TryGetValue((t, name), out var m))
            {
                for (var bt = t; bt != null && m == null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                    m = bt.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                lifecycle[(t, name)] = m;
            }
            return m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = Lifecycle(mb.GetType(), name);
            if (m == null) return;
            object r = Invoke(m, mb, null);
            if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Method for SendMessage/Invoke/StartCoroutine(string): public or private, 0 or 1 parameter matching value.</summary>
        internal static MethodInfo FindMethod(Type t, string name, object value)
        {
            MethodInfo zero = null;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var m in bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && value != null && ConvertArg(value, ps[0].ParameterType, out _)) return m;
                    if (ps.Length == 1 && value == null && (!ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue)) return m;
                    if (ps.Length == 0 && zero == null) zero = m;
                }
            return zero;
        }

        static object ConvertArg(object value, Type type) { ConvertArg(value, type, out var r); return r; }
        static bool ConvertArg(object value, Type type, out object result)
        {
            result = value;
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value)) return true;
            try
            {
                if (type.IsEnum && value is string s) { result = Enum.Parse(type, s, true); return true; }
                if (type.IsEnum && value is IConvertible) { result = Enum.ToObject(type, value); return true; }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) { result = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>SendMessage to one behaviour; true when it has the method.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value == null && ps[0].HasDefaultValue ? ps[0].DefaultValue : ConvertArg(value, ps[0].ParameterType) };
            Invoke(m, mb, args);
            return true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!IsLive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.done = true; Report(e); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is WWW)) { co.stack.Push(nested); continue; }
                // A yielded WWW completes at once and resumes on the next frame, unlike Unity,
                // where the download takes as long as the network does.
                co.waitFor = y;
                co.resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.resumeTime = Time.now + w.seconds;
                else if (y is WWW www) www.Complete();
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.resumeFrame) return false;
            if (co.waitFor is WaitForSeconds) return Time.now >= co.resumeTime - 1e-4;
            if (co.waitFor is Coroutine other) return other.done;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!IsLive(co.owner)) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, Time.now + time)); }
        static void CancelInvokes(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == (object)owner); }

        static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (inv.due > Time.now + 1e-4 || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m != null && m.GetParameters().Length == 0) Invoke(m, inv.owner, null);
                else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) { toDestroy.Add((obj, Time.now + t, InFrame ? Time.frameCount : Time.frameCount + 1)); }

        static void RunDestroyQueue()
        {
            foreach (var d in toDestroy.ToArray())
                if (Time.frameCount >= d.frame && Time.now >= d.due - 1e-4) { toDestroy.Remove(d); if (!d.obj.destroyed) DestroyNow(d.obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = go.Descendants(true).ToArray();
                foreach (var g in tree) foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
                foreach (var g in tree) foreach (var c in g.components.ToArray()) DestroyComponent(c);
                foreach (var g in tree) g.destroyed = true;
                var p = go.transform.parentT;
                if (p != null) { p.children.Remove(go.transform); go.transform.parentT = null; }
                dirty = true;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                dirty = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
                CancelInvokes(mb);
            }
            c.destroyed = true;
        }

        internal static void SendToAll(string message)
        {
            foreach (var mb in Ordered().ToArray()) if (IsLive(mb)) Call(mb, message);
        }
    }
}
