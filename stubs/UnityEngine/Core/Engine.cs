// Stand-in for Unity's player loop: runs frames in Unity's order and keeps the object lifecycle, Invoke, coroutines, deferred Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime { get; set; } = 1f / 60f;
        public static Action<string> Log { get; set; } = s => Console.Out.WriteLine(s);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static string pendingScene;
        const double Eps = 1e-6;

        sealed class Invocation { public MonoBehaviour target; public string name; public MethodInfo method; public double due, repeat; public bool cancelled; }

        // Every live GameObject (active or not, prefabs included), oldest first.
        public static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g._destroyed).ToArray();

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunStarts();
            Run(components.ToArray(), FixedUpdate);
            PhysicsWorld.Step(Time.deltaTime);
            PhysicsWorld.SendMouseEvents();
            RunStarts();
            Component[] all = components.ToArray();
            Run(all, Update);
            RunInvokes();
            RunCoroutines(false);
            Run(all, LateUpdate);
            foreach (Component c in components.ToArray()) if (c._running && !c._destroyed) c.EngineFrame(Time.deltaTime);
            RunCoroutines(true);
            RunDestroys();
            Sweep();
            if (pendingScene != null) { string scene = pendingScene; pendingScene = null; LoadScene(scene); }
        }

        // A fresh world: every object gone at once (no callbacks), time and input reset, PlayerPrefs read from saveFolder.
        public static void Reset(string saveFolder)
        {
            foreach (GameObject go in objects) { go._destroyed = true; foreach (Component c in go._components) c._destroyed = true; }
            objects.Clear(); components.Clear(); version++; invokes.Clear(); coroutines.Clear(); destroys.Clear();
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            SceneManager.activeScene = "";
            Application.persistentDataPath = saveFolder;
            PlayerPrefs.Load();
            StandInServices.Reset();
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g._destroyed);
            if (components.RemoveAll(c => c._destroyed) > 0) version++;
        }

        // Components by type (destroyed ones included until the next sweep), rebuilt when components come or go.
        internal static int version;
        static readonly Dictionary<Type, KeyValuePair<int, Component[]>> byType = new Dictionary<Type, KeyValuePair<int, Component[]>>();
        internal static Component[] OfType(Type type)
        {
            if (!byType.TryGetValue(type, out KeyValuePair<int, Component[]> entry) || entry.Key != version)
                byType[type] = entry = new KeyValuePair<int, Component[]>(version, components.Where(type.IsInstanceOfType).ToArray());
            return entry.Value;
        }

        // ---- lifecycle messages, found by name on the component's class and its bases (any visibility)
        const int Awake = 0, OnEnable = 1, OnDisable = 2, Start = 3, Update = 4, LateUpdate = 5, FixedUpdate = 6, OnDestroy = 7;
        static readonly string[] callbackNames = { "Awake", "OnEnable", "OnDisable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDestroy" };
        static readonly Dictionary<Type, MethodInfo[]> callbacks = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo[] Callbacks(Component c) => c._callbacks ??= Callbacks(c.GetType());
        static MethodInfo[] Callbacks(Type type)
        {
            if (!callbacks.TryGetValue(type, out MethodInfo[] found))
                callbacks[type] = found = callbackNames.Select(n => FindMethod(type, n, 0)).ToArray();
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        // Runs a script method as Unity does: an exception is logged and the frame goes on.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        static void Run(Component[] all, int callback)
        {
            foreach (Component c in all)
                if (c._started && c._running && !c._destroyed) Call(c, Callbacks(c)[callback], null);
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    if (c._started || !c._running || c._destroyed) continue;
                    c._started = any = true;
                    if (Call(c, Callbacks(c)[Start], null) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        // Brings a component in line with its object's active state and its enabled flag: Awake, OnEnable, OnDisable.
        internal static void Refresh(Component c)
        {
            if (c._destroyed || c is Transform) return;
            GameObject go = c._gameObject;
            MethodInfo[] cb = Callbacks(c);
            if (!go.activeInHierarchy)
            {
                if (c._running) { c._running = false; Call(c, cb[OnDisable], null); }
                if (c is MonoBehaviour mb && coroutines.Count > 0) StopCoroutines(mb);
                return;
            }
            if (!c._awake)
            {
                c._awake = true;
                if (cb[Awake] != null) { Call(c, cb[Awake], null); if (c._destroyed || !go.activeInHierarchy) return; }
            }
            bool run = !(c is Behaviour b) || b._enabled;
            if (run != c._running) { c._running = run; Call(c, cb[run ? OnEnable : OnDisable], null); }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray()) Refresh(c);
            foreach (Transform child in go._transform._children.ToArray()) RefreshTree(child._gameObject);
        }

        // ---- Destroy: at the end of the frame (or after t seconds); children go with their parent
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void RunDestroys()
        {
            while (destroys.Count > 0)
            {
                List<KeyValuePair<Object, double>> due = destroys.FindAll(d => Time.now >= d.Value - Eps);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => Time.now >= d.Value - Eps);
                foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed || obj._dying) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.Tree().ToList();
                foreach (GameObject g in tree) g._dying = true;
                foreach (GameObject g in tree) foreach (Component c in g._components.ToArray()) Disable(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g._components.ToArray())
                        if (c._awake && !c._destroyed) Call(c, Callbacks(c)[OnDestroy], null);
                go._transform._parent?._children.Remove(go._transform);
                go._transform._parent = null;
                foreach (GameObject g in tree) { g._destroyed = true; foreach (Component c in g._components) c._destroyed = true; }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                c._dying = true;
                Disable(c);
                if (c._awake) Call(c, Callbacks(c)[OnDestroy], null);
                c._destroyed = true;
                c._gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void Disable(Component c)
        {
            if (!c._running) return;
            c._running = false;
            Call(c, Callbacks(c)[OnDisable], null);
        }

        // ---- scenes
        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go._destroyed && go._transform._parent == null && !go._keep) DestroyNow(go);
            Sweep();
            SceneManager.activeScene = name;
            SceneManager.SceneBuilder?.Invoke(name);
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour target, string name, float delay, float repeat)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { target = target, name = name, method = m, due = Time.now + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string name)
        {
            foreach (Invocation i in invokes) if (ReferenceEquals(i.target, target) && (name == null || i.name == name)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour target, string name) =>
            invokes.Exists(i => !i.cancelled && ReferenceEquals(i.target, target) && i.name == name && i.target);

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
                while (!i.cancelled && Time.now >= i.due - Eps)
                {
                    if (!i.target) { i.cancelled = true; break; }
                    if (i.repeat < 0) i.cancelled = true;
                    else i.due = i.repeat > 0 ? i.due + i.repeat : Time.now + 2 * Eps;
                    Call(i.target, i.method, null);
                }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- coroutines: null (next frame), WaitForSeconds (scaled time), WaitForEndOfFrame, a nested IEnumerator or Coroutine
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = top.Current;
                co.waitFrame = Time.frameCount;
                if (co.wait is WaitForSeconds w) co.waitUntil = Time.now + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            if (coroutines.Count == 0) return;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner) { Finish(co); continue; }
                bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && co.waitFrame < Time.frameCount
                      && (co.wait is WaitForSeconds ? Time.now >= co.waitUntil - Eps : !(co.wait is Coroutine other) || other.done);
                if (ready) Resume(co);
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }
    }
}
