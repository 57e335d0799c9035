// Stand-in for the Unity engine: MonoBehaviour, the frame loop on a simulated clock, coroutines,
// Invoke, scenes, and what the host needs to build objects and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Message(GetType(), methodName, 0);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            var r = new Engine.Routine { owner = this, name = methodName, body = (IEnumerator)m.Invoke(this, null) };
            routines.Add(r);
            Engine.Advance(r);
            return new Coroutine();
        }
        public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);
        public void StopAllCoroutines() => routines.Clear();

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + Math.Max(time, 0f), order = Engine.invokeCount++ });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame reports the same fixed step as deltaTime; in Unity, deltaTime outside
        /// FixedUpdate is the measured length of the last frame and varies.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
        public static float fixedDeltaTime => Engine.FixedStep;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The stand-in's own loop: each Frame moves the clock one fixed step and sends the Unity messages.
    /// Not part of Unity; the host and the tests drive the game through it.
    /// </summary>
    public static class Engine
    {
        public static float FixedStep = 0.02f;
        /// <summary>Exceptions thrown by scripts' messages; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ActiveScene { get; private set; } = "";
        public static int ActiveSceneIndex { get; private set; } = -1;

        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public float resume; }
        internal class Invocation { public MonoBehaviour owner; public string name; public float due; public long order; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static long invokeCount;
        static int building;
        static readonly List<GameObject> built = new List<GameObject>();
        static object pendingScene;

        /// <summary>Clears the world, the clock, the registered scenes and the input.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); scenes.Clear(); destroyQueue.Clear(); invokes.Clear(); Errors.Clear();
            built.Clear(); building = 0; pendingScene = null; Time.time = 0f;
            ActiveScene = ""; ActiveSceneIndex = -1;
            Input.Clear();
            Physics.Clear();
            // A fixed seed makes each run draw the same random numbers; Unity seeds its generator
            // differently at each start.
            Random.InitState(1861);
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);

        /// <summary>
        /// Objects made inside build wake together when it ends, as a scene's objects do after it is loaded:
        /// their fields are set before Awake.
        /// </summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
            {
                var woken = built.ToList();
                built.Clear();
                foreach (GameObject go in woken) if (!go.destroyed) RefreshActivation(go);
            }
        }

        /// <summary>Takes an object out of the world: it becomes a prefab that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>())
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            return go;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);
        public static IEnumerable<T> FindAll<T>() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        public static T Find<T>() => FindAll<T>().FirstOrDefault();
        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name);

        /// <summary>Calls a method of the first active component of the named class, as a button's handler.</summary>
        public static object Call(string className, string method, params object[] args)
        {
            Component target = FindAll<Component>().FirstOrDefault(c => c.GetType().Name == className && !(c is Behaviour b && !b.enabled))
                ?? throw new ArgumentException("No active " + className);
            MethodInfo m = Message(target.GetType(), method, args.Length) ?? throw new MissingMethodException(className, method);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static void PressKey(string key) => Input.Press(key);
        public static void ReleaseKey(string key) => Input.Release(key);
        public static void SetAxis(string axis, float value) => CnControls.CnInputManager.axes[axis] = value;

        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene not registered: " + name);
            foreach (GameObject go in objects.ToList())
                if (go.transform.root.gameObject.keptOnLoad == false) Kill(go);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            ActiveScene = name;
            ActiveSceneIndex = scenes[name].index;
            Build(scenes[name].build);
        }

        internal static void RequestScene(object nameOrIndex) => pendingScene = nameOrIndex;

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.time += FixedStep;
            foreach (MonoBehaviour b in Live()) if (!b.started) { b.started = true; Send(b, "Start"); }
            // Exactly one FixedUpdate runs per frame here, before Update; Unity runs as many fixed
            // steps as the elapsed time needs, which can be none or several per frame.
            foreach (MonoBehaviour b in Live()) Send(b, "FixedUpdate");
            Physics.Step(FixedStep);
            foreach (MonoBehaviour b in Live()) Send(b, "Update");
            foreach (Invocation inv in invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ThenBy(i => i.order).ToList())
            {
                if (!invokes.Remove(inv) || inv.owner.destroyed) continue;
                // Invoking a method the script does not have does nothing here, since Send returns
                // quietly; Unity logs an error for it.
                Send(inv.owner, inv.name);
            }
            foreach (MonoBehaviour b in behaviours.ToList())
                foreach (Routine r in b.routines.ToList())
                    if (r.resume <= Time.time + 1e-4f && b.routines.Contains(r)) Advance(r);
            Input.EndFrame();
            EndOfFrame();
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.activeState).ToList();

        static void EndOfFrame()
        {
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go) Kill(go);
                else if (o is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            if (pendingScene != null)
            {
                object scene = pendingScene;
                pendingScene = null;
                LoadScene(scene as string ?? scenes.First(s => s.Value.index == (int)scene).Key);
            }
        }

        static void Kill(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>())
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        internal static void Advance(Routine r)
        {
            try
            {
                if (r.body.MoveNext()) r.resume = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f) + (r.body.Current is WaitForSeconds ? 0f : FixedStep / 2);
                else r.owner.routines.Remove(r);
            }
            catch (Exception e) { r.owner.routines.Remove(r); Log(e); }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0) built.Add(go);
            else go.activeState = true;
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isPrefab)
            {
                behaviours.Add(mb);
                if (building == 0 && c.gameObject.activeState) Wake(mb);
            }
        }

        internal static void Enabled(MonoBehaviour mb)
        {
            if (!mb.awoken) Wake(mb);
            else Send(mb, "OnEnable");
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        /// <summary>Brings the active state of an object and its children up to date: Awake and OnEnable
        /// for what became active, the coroutines stopped for what became inactive.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (go.isPrefab || building > 0 && built.Contains(go.transform.root.gameObject)) return;
            bool now = go.activeInHierarchy;
            if (now != go.activeState)
            {
                go.activeState = now;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now)
                    {
                        if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                        if (mb.enabled && !mb.destroyed && go.activeState) Send(mb, "OnEnable");
                    }
                    else mb.routines.Clear();
                }
            }
            foreach (Transform child in go.transform.children.ToList()) RefreshActivation(child.gameObject);
        }

        /// <summary>A copy of the prefab with its children and components; references into the prefab point into the copy.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(original, null, map);
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            map[src] = go;
            map[src.transform] = go.transform;
            if (src.transform is RectTransform) go.transform.BecomeRect();
            if (parent != null) { go.transform.SetParent(parent, false); }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Where(c => !(c is Transform)).ToList())
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.ToList()) CopyTree(child.gameObject, go.transform, map);
            foreach (Component cc in go.components.Where(c => !(c is Transform)).ToList()) Added(cc);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o when map.TryGetValue(o, out Object mapped): return mapped;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
                case Array arr when arr.Rank == 1 && !arr.GetType().GetElementType().IsValueType:
                    var a = (Array)arr.Clone();
                    for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                    return a;
                case Array arr: return arr.Clone();
                // Other reference values, such as a Dictionary or an object of a plain class, stay
                // shared between the prefab and the copy; Unity gives a copy its own instance of
                // serializable classes.
                default: return v;
            }
        }

        internal static MethodInfo Message(Type type, string name, int argCount)
        {
            if (messageCache.TryGetValue((type, name, argCount), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return messageCache[(type, name, argCount)] = m;
        }

        /// <summary>Sends a Unity message by name, private methods included.</summary>
        public static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo m = Message(target.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        /// <summary>Sends a message to every enabled script on an active object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.enabled && !mb.destroyed) Send(mb, message, arg);
        }

        static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}
