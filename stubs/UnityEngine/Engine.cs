// A plain stand-in for the Unity engine's player loop, messages, coroutines, Time and scene loading, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances time by exactly this amount, so the clock runs at a fixed 60 frames
        /// per second. In Unity, by contrast, deltaTime follows the measured length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> pending = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        internal static string sceneToLoad, activeScene = "";

        public static List<string> Log { get; } = new List<string>();
        public static bool EchoLog = true;              // Debug lines also go to the console
        public static bool RethrowExceptions;           // a throwing message is logged (like the engine) unless this is set
        public static event Action Ticked;
        public static event Action Resetting;           // raised at the end of Reset, for stand-ins holding their own state

        public static IEnumerable<GameObject> SceneObjects => Live().ToList();
        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.Live);

        public static void Reset()
        {
            for (int pass = 0; pass < 5 && Live().Any(); pass++)
            {
                foreach (var g in Live().Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            }
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pending.Clear();
            doomed.Clear();
            scenes.Clear();
            building = 0;
            sceneToLoad = null;
            activeScene = "";
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            Application.Reset();
            Random.InitState(0);
            Log.Clear();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            while (pending.Count > 0)
            {
                var c = pending[0];
                pending.RemoveAt(0);
                c.deferred = false;
                SyncComponent(c);
            }
        }

        public static GameObject NewPrefab(string name) { return new GameObject(name) { assetRoot = true }; }

        public static void Step()
        {
            Time.BeginFrame();
            for (int pass = 0; pass < 10; pass++)
            {
                var unstarted = components.Where(c => !c.started && Ready(c)).ToList();
                if (unstarted.Count == 0) break;
                foreach (var c in unstarted)
                {
                    if (c.started || !Ready(c)) continue;
                    c.started = true;
                    Call(c, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per Step whenever timeScale is above zero, and
            // fixedDeltaTime only changes the deltaTime it reads. Unity instead runs FixedUpdate
            // zero or more times per frame to keep pace with fixedDeltaTime.
            if (Time.timeScale > 0f)
            {
                Time.inFixed = true;
                try { SendAll("FixedUpdate"); }
                finally { Time.inFixed = false; }
            }
            SendAll("Update");
            Ticked?.Invoke();
            foreach (var co in coroutines.ToList())
            {
                if (co.StartFrame != Time.frameCount) co.Advance();
            }
            coroutines.RemoveAll(co => co.Done);
            SendAll("LateUpdate");
            Input.EndFrame();
            EndFrame();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // Sends a message to every live component of every live object (e.g. OnApplicationPause with a bool).
        public static void SendToAll(string message, object arg)
        {
            foreach (var c in components.Where(c => !c.destroyed && c.gameObject.Live).ToList()) Call(c, message, arg);
        }

        /// <summary>
        /// Objects with no component that has the method are passed over silently. Unity's
        /// SendMessage, with its default RequireReceiver option, logs an error in that case.
        /// </summary>
        public static void SendMessageTo(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToList())
            {
                if (!c.destroyed) Call(c, message, arg);
            }
        }

        static bool Ready(Component c) => !c.destroyed && c.awoken && c.IsOn && c.gameObject.Live && c.gameObject.activeInHierarchy;

        static void SendAll(string message)
        {
            foreach (var c in components.ToList())
            {
                if (c.started && Ready(c)) Call(c, message, null);
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            }
            return methods[(type, name)] = m;
        }

        // Calls a message by reflection; an IEnumerator result runs as a coroutine. Returns the method's result.
        internal static object Call(Component c, string message, object arg, bool asCoroutine = true)
        {
            var m = Method(c.GetType(), message);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (asCoroutine && r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException);
                return null;
            }
        }

        internal static void Report(Exception ex)
        {
            if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
            Debug.LogException(ex);
        }

        // Awake / OnEnable / OnDisable as the component's object becomes (in)active or the component (dis)abled.
        internal static void SyncComponent(Component c)
        {
            if (c.destroyed || c.deferred || c is Transform) return;
            var go = c.gameObject;
            if (!c.awoken && go.Live && go.activeInHierarchy)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            bool on = c.awoken && !c.destroyed && go.Live && go.activeInHierarchy && c.IsOn;
            if (on && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable", null);
            }
            else if (!on && c.enabledCalled)
            {
                c.enabledCalled = false;
                Call(c, "OnDisable", null);
            }
            if (!go.activeInHierarchy || go.destroyed) StopCoroutines(c, co => true);
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.components.ToList()) SyncComponent(c);
            foreach (var child in go.transform.children.ToList()) SyncTree(child.gameObject);
        }

        internal static Component NewComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            return c;
        }

        // A component just attached: messages now, after the Build, or never (assets).
        internal static void Attached(Component c)
        {
            c.deferred = false;
            if (c.gameObject.IsAsset || c is Transform) return;
            if (building > 0)
            {
                c.deferred = true;
                pending.Add(c);
            }
            else SyncComponent(c);
        }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var g in Live().ToList())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine) { StartFrame = Time.frameCount };
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines)
            {
                if (co.Owner == owner && which(co)) co.Done = true;
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj != null) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        public static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Tree(true).ToList())
                {
                    foreach (var c in g.components.ToList()) Disable(c);
                }
                foreach (var g in go.Tree(true).ToList())
                {
                    foreach (var c in g.components.ToList()) Kill(c);
                    g.destroyed = true;
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                Disable(comp);
                Kill(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable", null);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            StopCoroutines(c, co => true);
            if (c.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
        }

        static void EndFrame()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = doomed.Where(d => d.Value <= Time.time).ToList();
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.Value <= Time.time);
                foreach (var d in due) DestroyNow(d.Key);
            }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                foreach (var g in Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(g);
                activeScene = name;
                Build(scenes[name]);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(co => co.Done);
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            else sceneToLoad = name;
        }
    }

    // Instantiate: copies a hierarchy, its components' serialized fields, and remaps references into it.
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = Structure(srcGo, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            if (parent == null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            root.assetRoot = false;
            if (parent != null) t.SetParent(parent, false);
            foreach (var p in pairs) Engine.Attached(p.Value);
            return (Object)map[original];
        }

        static GameObject Structure(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, assetRoot = true };
            map[src] = go;
            if (!src.activeSelf) go.SetActive(false);
            var st = src.transform;
            if (st.GetType() != typeof(Transform)) go.transform.ReplaceWith(st.GetType());
            map[st] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(st, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = Engine.NewComponent(go, c.GetType());
                copy.deferred = true;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in st.children)
            {
                var cg = Structure(child.gameObject, map, pairs);
                cg.assetRoot = false;
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (engineType) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainData(t);
        }

        // [Serializable] classes and structs, and the stand-in's own data classes (events etc.), copied by value.
        static bool PlainData(Type t)
        {
            return !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                if (t == typeof(Component)) break;
                bool engineType = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, engineType)) f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            var type = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(Copy(e, map));
                return nl;
            }
            if (v is Delegate d)
            {
                var list = d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(type, nt, x.Method) : x);
                return Delegate.Combine(list.ToArray());
            }
            if (!type.IsValueType && PlainData(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(type, true);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float until = float.NegativeInfinity;
        Coroutine waitingOn;
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal int StartFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        // Runs the routine up to its next yield that waits.
        internal void Advance()
        {
            while (!Done)
            {
                if (Owner.destroyed || !Owner.gameObject.activeInHierarchy) { Done = true; return; }
                if (Time.time < until) return;
                if (waitingOn != null && !waitingOn.Done) return;
                waitingOn = null;
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Done = true;
                    Engine.Report(ex);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: until = Time.time + w.seconds; return;
                    case Coroutine c: waitingOn = c; continue;
                    case IEnumerator e: stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }

    public static class Time
    {
        static float scale = 1f, fixedDt = Engine.FrameTime;
        internal static bool inFixed;
        static float dt;
        public static float deltaTime => inFixed ? fixedDt : dt;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This follows the simulated unscaled clock, which only moves on Step. Unity's
        /// realtimeSinceStartup is wall-clock time that keeps running between frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get { return fixedDt; } set { fixedDt = value; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Reset()
        {
            scale = 1f;
            fixedDt = Engine.FrameTime;
            dt = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            dt = Engine.FrameTime * scale;
            unscaledTime += Engine.FrameTime;
            time += dt;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
