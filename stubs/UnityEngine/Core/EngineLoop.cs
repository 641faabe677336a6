// The engine's own part of the Unity stand-in: frame loop, lifecycle messages, destruction, scenes and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();   // all but Transforms, creation order
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static int pendingLoad = -1;
        static bool deferring, quitSent;
        internal static int loadedLevel;

        /// <summary>Builds scene objects for a scene index; Awake/OnEnable are deferred until it returns.</summary>
        public static Action<int> SceneBuilder;
        public static bool QuitRequested;
        public static Action<string> LogHandler;
        /// <summary>Exceptions thrown by game code inside engine calls: logged and collected, the frame goes on (as in Unity).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Folder that holds Data/ and Resources/ (the build output by default).</summary>
        public static string AssetRoot = AppContext.BaseDirectory;
        public static string PrefsFile { get => PlayerPrefs.file; set => PlayerPrefs.Open(value); }

        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g.destroyed && !g.tr.root.go.isPrefab).ToList();
        public static T LoadAsset<T>(string path) => (T)Assets.Load(path, typeof(T), true);

        public static GameObject Prefab(GameObject go)
        {
            go.templateActive = go.activeFlag;
            go.isPrefab = go.persistent = true;
            go.SetActive(false);
            return go;
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.NextFrame();
            if (pendingLoad >= 0) { int level = pendingLoad; pendingLoad = -1; LoadScene(level); }
            for (int pass = 0; pass < 8; pass++)
            {
                var todo = comps.Where(c => !c.started && c.enabledState && !c.destroyed).ToList();
                if (todo.Count == 0) break;
                foreach (var c in todo)
                {
                    if (c.started || !c.enabledState || c.destroyed) continue;
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            }
            // FixedUpdate runs exactly once per step, whatever dt is, while Unity runs it zero or
            // more times a frame on its fixed timestep.
            Pass("FixedUpdate");
            Pass("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines();
            Pass("LateUpdate");
            // Trigger callbacks come after LateUpdate here, while Unity sends them in its physics
            // step, after FixedUpdate and before Update.
            Physics.StepTriggers();
            Scheduler.RunEndOfFrame();
            for (int pass = 0; pass < 8 && destroyQueue.Any(d => d.due <= Time.time); pass++)
            {
                var all = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var d in all)
                    if (d.due <= Time.time) DestroyNow(d.obj); else destroyQueue.Add(d);
            }
            // Only OnApplicationQuit is sent here, and the objects live on, while Unity goes on to
            // disable and destroy every object when the application quits.
            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                foreach (var c in comps.ToList()) if (c.enabledState) Call(c, "OnApplicationQuit");
            }
            Compact();
        }

        static void Pass(string message)
        {
            foreach (var c in comps.ToArray())
                if (c.started && c.enabledState && !c.destroyed) Call(c, message);
        }

        static void Compact()
        {
            comps.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        public static void LoadScene(int index)
        {
            foreach (var g in objects.Where(g => !g.destroyed && g.tr.parentT == null && !g.persistent).ToList()) DestroyNow(g);
            Compact();
            var survivors = comps.ToList();
            loadedLevel = index;
            deferring = true;
            try { SceneBuilder?.Invoke(index); }
            finally { deferring = false; }
            foreach (var c in comps.ToList()) Sync(c);
            foreach (var c in survivors)
                if (!c.destroyed && c.go.activeInHierarchy) CallMessage(c, "OnLevelWasLoaded", index);
            foreach (var op in pendingOps) op.done = true;
            pendingOps.Clear();
        }

        internal static AsyncOperation RequestLoad(int index)
        {
            pendingLoad = index;
            var op = new AsyncOperation();
            pendingOps.Add(op);
            return op;
        }

        // A fresh start: no objects, time 0, Random at the given seed.
        public static void Reset(int seed = 0)
        {
            // As at quit: every object goes, so scripts' OnDisable/OnDestroy let go of static events.
            foreach (var g in objects.Where(g => !g.destroyed && g.tr.parentT == null).ToList()) DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); comps.Clear(); destroyQueue.Clear(); pendingOps.Clear();
            Scheduler.Clear();
            pendingLoad = -1; loadedLevel = 0;
            deferring = quitSent = QuitRequested = false;
            Time.Reset(); Input.Reset(); Assets.Clear(); Random.InitState(seed);
            Exceptions.Clear();
        }

        // ---- lifecycle ----

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object's active state.
        internal static void Sync(Component c)
        {
            if (deferring || c.destroyed || c is Transform) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && c.awoken && (!(c is Behaviour b) || b.enabledFlag);
            if (want && !c.enabledState) { c.enabledState = true; Call(c, "OnEnable"); }
            else if (!want && c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
            if (!active && c is MonoBehaviour mb) Scheduler.Stop(mb, co => true);
        }

        internal static void SyncTree(GameObject go)
        {
            if (deferring) return;
            foreach (var g in go.Tree().ToList())
                foreach (var c in g.components.ToArray()) Sync(c);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj) destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.dying) return;
                var tree = go.Tree().ToList();
                foreach (var g in tree) g.dying = true;
                var cs = tree.SelectMany(g => g.components).Where(c => !(c is Transform)).ToList();
                foreach (var c in cs) Retire(c);
                foreach (var c in cs) if (c.awoken) Call(c, "OnDestroy");
                go.tr.parentT?.children.Remove(go.tr);
                foreach (var g in tree) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                Retire(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // OnDisable if enabled, and the end of its coroutines and Invokes.
        static void Retire(Component c)
        {
            if (c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
            if (c is MonoBehaviour mb) { Scheduler.Stop(mb, co => true); Scheduler.CancelInvoke(mb); }
        }

        // ---- messages by reflection ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived method of that name (any visibility) callable with argCount arguments (0 always allowed).
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.ContainsGenericParameters).ToList();
                found = ms.FirstOrDefault(m => Accepts(m, argCount)) ?? ms.FirstOrDefault(m => Accepts(m, 0));
            }
            return methods[(type, name, argCount)] = found;
        }

        static bool Accepts(MethodInfo m, int n)
        {
            var ps = m.GetParameters();
            return ps.Length >= n && ps.Skip(n).All(p => p.IsOptional);
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = i == 0 && arg != null ? Convert(arg, ps[0].ParameterType) : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        static object Convert(object arg, Type type)
        {
            if (type.IsInstanceOfType(arg)) return arg;
            try { return System.Convert.ChangeType(arg, type); } catch { return arg; }
        }

        internal static object Call(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name, 0);
            return m == null ? null : Invoke(c, m, null);
        }

        internal static bool CallMessage(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            Invoke(c, m, arg);
            return true;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}
