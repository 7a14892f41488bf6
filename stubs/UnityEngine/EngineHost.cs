// Stand-in for the Unity engine's player loop: lifecycle messages, coroutines, frames, scenes; driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static int pendingScene = -1;
        static Vector2 pressPoint, lastPoint;
        internal static double clock;
        internal static Scene activeScene = new Scene(-1, "");
        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
            objects.Clear();
            scenes.Clear();
            lock (posted) posted.Clear();
            destroys.Clear();
            routines.Clear();
            pendingScene = -1;
            clock = 0;
            Time.Reset();
            Input.Reset();
            activeScene = new Scene(-1, "");
            SceneManager.Clear();
            EventSystem.current = null;
            QuitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);
        internal static int SceneIndex(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
        internal static void RequestScene(int index) => pendingScene = index;

        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var s)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (var go in objects.ToArray()) if (go.transform.parentT == null && !go.kept) DestroyNow(go);
            activeScene = new Scene(index, s.name);
            building = true;
            try { s.build(); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
                foreach (var c in go.comps.ToArray())
                    if (c is Behaviour b) Refresh(b);
            SceneManager.RaiseLoaded(activeScene);
        }

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            clock += Time.deltaTime;
            Input.BeginFrame();
            Action[] cbs;
            lock (posted) { cbs = posted.ToArray(); posted.Clear(); }
            foreach (var cb in cbs) Safe(cb);
            foreach (var b in Behaviours()) if (b.on && !b.started) { b.started = true; Call(b, "Start"); }
            // Start, Update and OnGUI are the only per-frame messages sent here; Unity also calls
            // LateUpdate and FixedUpdate, which this loop never calls.
            foreach (var b in Behaviours()) if (b.on && b.started) Call(b, "Update");
            foreach (var b in Behaviours()) if (b.on && b.started) Call(b, "OnGUI");
            RunCoroutines();
            var due = destroys.Where(d => d.at < 0 || clock >= d.at - 1e-6).ToList();
            destroys.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.obj);
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                LoadScene(s);
            }
        }

        public static void Post(Action callback) { lock (posted) posted.Add(callback); }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { prefabRoot = true };

        public static void Click(UnityEngine.UI.Button button)
        {
            EventSystem.current.currentSelectedGameObject = button.gameObject;
            Safe(button.onClick.Invoke);
        }
        public static void PointerDown(GameObject target, Vector2 screenPoint)
        {
            pressPoint = lastPoint = screenPoint;
            Pointer(target, screenPoint, (t, e) => t.OnPointerDown(e));
        }
        public static void PointerDrag(GameObject target, Vector2 screenPoint) => Pointer(target, screenPoint, (t, e) => t.OnDrag(e));
        public static void PointerUp(GameObject target, Vector2 screenPoint) => Pointer(target, screenPoint, (t, e) => t.OnPointerUp(e));
        static void Pointer(GameObject target, Vector2 p, Action<EventTrigger, PointerEventData> send)
        {
            var e = new PointerEventData(EventSystem.current) { position = p, pressPosition = pressPoint, delta = p - lastPoint };
            lastPoint = p;
            foreach (var t in target.GetComponents<EventTrigger>()) if (t.isActiveAndEnabled) Safe(() => send(t, e));
        }

        public static void KeyDown(KeyCode key) => Input.Press(key);
        public static void Pause(bool paused) { foreach (var b in Behaviours()) if (b.on) Call(b, "OnApplicationPause", paused); }
        public static void Quit() { foreach (var b in Behaviours()) if (b.on) Call(b, "OnApplicationQuit"); }
        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isPrefab).ToArray();

        internal static void Register(GameObject go) => objects.Add(go);
        static List<Behaviour> Behaviours() => objects.SelectMany(g => g.comps.OfType<Behaviour>()).ToList();

        // Runs Awake/OnEnable/OnDisable as the object's state now asks (nothing while a scene builder runs).
        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Refresh(b);
            foreach (var t in go.transform.children.ToArray()) Refresh(t.go);
        }
        internal static void Refresh(Behaviour b)
        {
            if (building || b.destroyed) return;
            var go = b.go;
            bool live = go.activeInHierarchy && !go.isPrefab;
            if (live && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool on = !b.destroyed && b.isEnabled && go.activeInHierarchy && !go.isPrefab;
            if (on && !b.on) { b.on = true; Call(b, "OnEnable"); }
            else if (!on && b.on) { b.on = false; Call(b, "OnDisable"); }
            if (!go.activeInHierarchy && b is MonoBehaviour m) StopCoroutines(m, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, args), out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                return methods[(type, name, args)] = m;
            }
        }
        static void Call(Behaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m != null) Invoke(b, m, args);
        }
        internal static void Invoke(Behaviour b, MethodInfo m, object[] args)
        {
            object r = null;
            try { r = m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            // Any message that returns an IEnumerator is run as a coroutine here; Unity does this
            // for Start, but reports an error for Awake or Update written as a coroutine.
            if (r is IEnumerator e2 && b is MonoBehaviour mb) mb.StartCoroutine(e2);
        }
        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }
        static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null) destroys.Add((obj, t > 0 ? clock + t : -1));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject root)
            {
                var tree = new List<GameObject>();
                void Walk(GameObject g) { tree.Add(g); foreach (var c in g.transform.children.ToArray()) Walk(c.go); }
                Walk(root);
                foreach (var g in tree) foreach (var b in g.comps.OfType<Behaviour>().ToArray()) if (b.on) { b.on = false; Call(b, "OnDisable"); }
                foreach (var g in tree) foreach (var b in g.comps.OfType<Behaviour>().ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.comps) { c.destroyed = true; if (c is MonoBehaviour m) StopCoroutines(m, null); }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                root.transform.parentT?.children.Remove(root.transform);
                root.transform.parentT = null;
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity also refuses it, but logs
                // an error.
                if (c is Transform) return;
                if (c is Behaviour b)
                {
                    if (b.on) { b.on = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                    if (b is MonoBehaviour m) StopCoroutines(m, null);
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in routines)
                if (co.owner == (object)owner && (routine == null || co.stack.Count > 0 && co.stack.Last() == routine)) co.done = true;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more = false;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                co.until = y is WaitForSeconds w ? clock + w.seconds : 0;
                return;
            }
        }
        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.frameCount > co.frame && clock >= co.until - 1e-6;
                case Coroutine c: return c.done;
                default: return Time.frameCount > co.frame;
            }
        }
        static void RunCoroutines()
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            routines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt; time += dt; }
        internal static void Reset() { time = deltaTime = 0; frameCount = 0; }
    }

    public static class Input
    {
        static readonly object gate = new object();
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void Press(KeyCode key) { lock (gate) pending.Add(key); }
        internal static void BeginFrame() { lock (gate) { down = pending; pending = new HashSet<KeyCode>(); } }
        internal static void Reset() { lock (gate) { pending.Clear(); down.Clear(); } }
    }

    /// <summary>
    /// Only these four keys are defined; Unity's KeyCode has a value for every key, with these same
    /// numbers for the four listed.
    /// </summary>
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int index, string name) { buildIndex = index; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => EngineHost.activeScene;
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
        /// <summary>
        /// An unregistered name gives -1, which Step reads as no pending load, so the call does
        /// nothing; Unity logs an error for a scene name it cannot load.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(EngineHost.SceneIndex(sceneName));
        internal static void RaiseLoaded(Scene s)
        {
            foreach (var h in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                EngineHost.Safe(() => ((UnityEngine.Events.UnityAction<Scene, LoadSceneMode>)h)(s, LoadSceneMode.Single));
        }
        internal static void Clear() => sceneLoaded = null;
    }
}
