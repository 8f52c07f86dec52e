// Stands in for the Unity engine: the host API (Engine), the frame loop, Time, Input, SceneManager.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, double at)> delayedDestroy = new List<(Object, double)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static string pendingScene;
        internal static string activeScene = "";
        internal static double time, unscaledTime;
        internal static int inFlight;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float repeat; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Unloads what is not DontDestroyOnLoad and builds the scene now.</summary>
        public static void LoadScene(string name)
        {
            foreach (var r in roots.ToArray()) if (!r.dontDestroy) DestroyNow(r);
            activeScene = name;
            if (scenes.TryGetValue(name, out var build)) Safe(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }
        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>
        /// FixedUpdate is never called here, unlike Unity, which calls it on its physics step.
        /// OnGUI is called once per frame, while Unity calls it once per GUI event, often several
        /// times a frame.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Delta time is the fixed FrameTime scaled by timeScale, so with the default 1/30 and
            // a timeScale of 0.5 every frame advances 1/60 s. Unity measures the real time between
            // frames instead.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledDeltaTime = FrameTime;
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            Input.BeginFrame();

            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var a); n--) Safe(a);

            var snap = behaviours.ToArray();
            foreach (var mb in snap)
                if (!mb.destroyed && mb.awoken && mb.onEnabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in snap)
                if (!mb.destroyed && mb.started && mb.onEnabled) Call(mb, "Update");

            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (time + 1e-5 < inv.at) continue;
                if (inv.repeat < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, FrameTime);
                Call(inv.owner, inv.method);
            }

            RunCoroutines();
            Animator.Tick();

            foreach (var mb in snap)
                if (!mb.destroyed && mb.started && mb.onEnabled) Call(mb, "LateUpdate");
            GUILayout.Labels.Clear();
            foreach (var mb in snap)
                if (!mb.destroyed && mb.started && mb.onEnabled) Call(mb, "OnGUI");


            foreach (var d in delayedDestroy.ToArray())
                if (time + 1e-5 >= d.at) { delayedDestroy.RemoveAll(x => ReferenceEquals(x.obj, d.obj) && x.at == d.at); ScheduleDestroy(d.obj); }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) if (!o.destroyed) DestroyNow(o);
            }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        /// <summary>Runs frames (sleeping sleepMs of real time between them, for network replies) until cond() holds.</summary>
        public static bool RunUntil(Func<bool> cond, float realSeconds = 10f, int sleepMs = 5)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < realSeconds)
            {
                Frame();
                if (cond()) return true;
                System.Threading.Thread.Sleep(sleepMs);
            }
            return false;
        }
        /// <summary>HTTP requests of UnityWebRequest/WWW not yet delivered.</summary>
        public static int InFlight => inFlight;

        public static void Post(Action a) => posted.Enqueue(a);

        public static string Redirect(string url)
        {
            var b = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(b) || url == null || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            if (u.Scheme != "http" && u.Scheme != "https" && u.Scheme != "ws" && u.Scheme != "wss") return url;
            var bu = new Uri(b);
            var scheme = bu.Scheme;
            if (u.Scheme.StartsWith("ws")) scheme = scheme == "https" ? "wss" : "ws";
            return scheme + "://" + bu.Authority + u.PathAndQuery + u.Fragment;
        }

        public static T AddFilled<T>(GameObject go) where T : Component => (T)AddFilled(go, typeof(T));
        public static Component AddFilled(GameObject go, Type t)
        {
            var c = go.AddSilent(t);
            foreach (var f in Cloner.InstanceFields(t))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (Object.IsNull(f.GetValue(c) as Object)) f.SetValue(c, Placeholder(go, f.Name, ft));
                }
                else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                {
                    var cur = f.GetValue(c) as Array;
                    if (cur != null && cur.Length > 0) continue;
                    var a = Array.CreateInstance(ft.GetElementType(), 10);
                    for (int i = 0; i < 10; i++) a.SetValue(Placeholder(go, f.Name + "[" + i + "]", ft.GetElementType()), i);
                    f.SetValue(c, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                {
                    var cur = f.GetValue(c) as IList;
                    if (cur != null && cur.Count > 0) continue;
                    var l = cur ?? (IList)Activator.CreateInstance(ft);
                    var et = ft.GetGenericArguments()[0];
                    for (int i = 0; i < 10; i++) l.Add(Placeholder(go, f.Name + "[" + i + "]", et));
                    f.SetValue(c, l);
                }
            }
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        static object Placeholder(GameObject owner, string name, Type ft)
        {
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var child = new GameObject(name) { placeholder = true };
                child.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
                if (ft.IsAbstract || ft.IsInterface) return null;
                return child.AddComponent(ft);
            }
            if (ft.IsAbstract || ft == typeof(Object)) return null;
            var asset = typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : (Object)Activator.CreateInstance(ft, true);
            asset.name = name;
            return asset;
        }

        /// <summary>From a root by path, inactive objects too ("ScreenFactory/LoginScreen/guestLoginButton").</summary>
        public static GameObject Find(string path)
        {
            var parts = path.TrimStart('/').Split('/');
            var rest = string.Join("/", parts.Skip(1));
            foreach (var cand in roots.Where(r => r.name == parts[0]).Concat(AllGameObjects(true).Where(g => g.name == parts[0])).ToArray())
            {
                var t = cand.transform.Find(rest);
                if (t != null && !t.destroyed) return t.gameObject;
            }
            return null;
        }

        public static IEnumerable<GameObject> Roots => roots.Where(r => !r.destroyed).ToArray();

        /// <summary>Raised by Reset, for the SDK stand-ins to forget what the previous run subscribed.</summary>
        public static event Action Resetting;

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var r in roots.ToArray()) if (!r.destroyed) DestroyNow(r);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); delayedDestroy.Clear();
            while (posted.TryDequeue(out _)) { }
            pendingScene = null; activeScene = ""; QuitRequested = false;
            Animator.pending.Clear();
            Input.Clear();
        }

        /// <summary>Makes Resources.Load/LoadAsync(path) answer this object (e.g. a prefab built by the host).</summary>
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        internal static Object RegisteredResource(string path) => resources.TryGetValue(path, out var o) ? o : null;

        /// <summary>A click on an object: Button.onClick (if interactable), Toggle, EventTrigger pointer entries, else OnMouseDown.</summary>
        public static bool Click(GameObject go)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            bool handled = false;
            try
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is UI.Button b) { if (b.IsInteractable() && b.enabled) b.onClick.Invoke(); handled = true; }
                    else if (c is UI.Toggle tg) { if (tg.IsInteractable() && tg.enabled) tg.isOn = !tg.isOn; handled = true; }
                    else if (c is EventSystems.EventTrigger et)
                    {
                        foreach (var id in new[] { EventSystems.EventTriggerType.PointerDown, EventSystems.EventTriggerType.PointerUp, EventSystems.EventTriggerType.PointerClick })
                            foreach (var e in et.triggers.ToArray())
                                if (e.eventID == id) { e.callback.Invoke(new EventSystems.PointerEventData(EventSystems.EventSystem.current)); handled = true; }
                    }
                }
                if (!handled)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                        if (FindMethod(mb.GetType(), "OnMouseDown", 0) != null) { Call(mb, "OnMouseDown"); handled = true; }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
            return handled;
        }

        /// <summary>The app going to the background (true) or back (false): OnApplicationPause(bool) on active objects.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused, true);
        }

        // ---- internals ----

        /// <summary>Lists of Objects compare by reference here (Object.Equals treats destroyed objects as null).</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class { int i = list.FindIndex(x => ReferenceEquals(x, item)); if (i >= 0) list.RemoveAt(i); }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>Instance method by name at any access level, inherited; argc -1: 0 or 1 parameters.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name, argc), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition && (argc < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argc))
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return methodCache[(type, name, argc)] = m;
            }
        }

        /// <summary>Calls a message by name; exceptions are logged; an IEnumerator result starts a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(mb.GetType(), name, withArg ? -1 : 0);
            if (m == null) return;
            object[] args = null;
            var ps = m.GetParameters();
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            try
            {
                if (m.Invoke(mb, args) is IEnumerator e && mb.gameObject != null) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogError((e.InnerException ?? e).ToString()); }
            catch (ArgumentException e) { Debug.LogError(e.ToString()); }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb._enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (mb._enabled) Wake(mb); else Disable(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var g in go.Subtree(false).ToArray())
                foreach (var c in g.components.ToArray())
                    if (g.activeInHierarchy) Wake(c);
        }

        static IEnumerable<GameObject> ActiveSelfTree(GameObject go)
        {
            yield return go;
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject._active)
                    foreach (var g in ActiveSelfTree(ch.gameObject)) yield return g;
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in ActiveSelfTree(go).ToArray())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                    Disable(mb);
                }
        }

        internal static void ScheduleDestroy(Object o) { if (!pendingDestroy.Any(x => ReferenceEquals(x, o))) pendingDestroy.Add(o); }
        internal static void DelayedDestroy(Object o, float t) => delayedDestroy.Add((o, time + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = go.Subtree(true).ToArray();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray()) Kill(c);
                foreach (var g in all) g.destroyed = true;
                var p = go.transform._parent;
                if (p != null) RemoveRef(p.children, go.transform);
                foreach (var g in all) RemoveRef(roots, g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (c is MonoBehaviour mb) Disable(mb);
                Kill(c);
                if (c.gameObject != null) RemoveRef(c.gameObject.components, c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                RemoveRef(behaviours, mb);
            }
            c.destroyed = true;
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            foreach (var r in roots.ToArray())
                if (!r.destroyed)
                    foreach (var g in r.Subtree(includeInactive)) yield return g;
        }

        internal static IEnumerable<Object> AllObjects(Type type, bool includeInactive)
        {
            foreach (var g in AllGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (mb.gameObject == null || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = e, methodName = name };
            co.stack.Push(e);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.ToString()); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                if (cur is WaitForSeconds w) co.resumeAt = time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return time + 1e-5 >= co.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.steppedFrame == Time.frameCount || !Ready(co)) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    /// <summary>
    /// Only these five members exist in this stub. Unity's Time also has fixedDeltaTime,
    /// realtimeSinceStartup and others, which are missing here.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Only keys passed to SimulateKeyDown are ever down, and only for one frame, because
        /// BeginFrame moves them from pending to down. Unity reads the real keyboard and also
        /// offers GetKey and GetKeyUp, which are missing here.
        /// </summary>
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>Settable by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) { lock (pending) pending.Add(key); }
        internal static void BeginFrame() { lock (pending) { down.Clear(); down.UnionWith(pending); pending.Clear(); } }
        internal static void Clear() { lock (pending) { pending.Clear(); down.Clear(); } }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This stub carries only a name, unlike Unity's Scene, which also has a build index, a path, a
    /// loaded state and root objects.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        /// <summary>At the end of the frame: unloads what is not DontDestroyOnLoad and runs the host's builder.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
