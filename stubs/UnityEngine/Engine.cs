// Stand-in for the Unity player loop: life cycle messages, frames on a fixed simulated step, coroutines,
// Invoke, deferred Destroy and scene loading through a table the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>();
        public static string DataFolder { get; private set; }
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Log = new List<string>();
        public static bool Echo = true;
        /// Runs once a fixed step, after FixedUpdate (the physics of later parts hooks in here).
        public static Action FixedStep;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> lives = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Action> posted = new List<Action>();
        static string loadingScene;
        static AsyncOperation loadingOp;

        /// Starts a fresh engine: empty scene, clock at zero, PlayerPrefs read from the data folder.
        public static void Start(string dataFolder)
        {
            Shutdown();
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            Time.Reset();
            Random.InitState(Environment.TickCount);
            PlayerPrefs.Load();
            Physics.Reset();
            Application.loadedLevelName = "";
            QuitRequested = false;
        }

        /// Drops every object and pending work without messages, as a process exit would.
        public static void Shutdown()
        {
            foreach (var go in SceneObjects().ToList())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            posted.Clear();
            roots.Clear(); pendingDestroy.Clear(); invokes.Clear(); timedDestroy.Clear();
            lives.Clear(); pendingStart.Clear(); coroutines.Clear();
            Resources.Clear();
            loadingScene = null; loadingOp = null;
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (var c in lives.ToList()) if (c.live) Call(c, "OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// Runs an action at the start of the next frame, as a message from outside the engine arrives.
        public static void Post(Action action) { posted.Add(action); }

        public static void LoadScene(string name) { RequestLoad(name, null); }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!Scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the scene table"); return; }
            loadingScene = name;
            loadingOp = op;
        }

        static void FinishLoad()
        {
            var name = loadingScene;
            var op = loadingOp;
            loadingScene = null;
            loadingOp = null;
            foreach (var go in roots.ToList()) if (!go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            foreach (var path in Scenes[name])
            {
                var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
                var go = (GameObject)Prefabs.Clone(prefab, null, null);
                go.name = prefab.name;
            }
            if (op != null) op.Finish();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep))); }

        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            var arrived = posted.ToList();
            posted.Clear();
            foreach (var a in arrived) Protect(a);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                ForLive("FixedUpdate");
                if (FixedStep != null) Protect(FixedStep);
                Resume(c => c.wait == Wait.Fixed);
            }
            // Start runs only here, after the fixed steps, and FixedUpdate needs a started
            // component, so a component enabled after the previous frame's starts gets no
            // FixedUpdate this frame; Unity calls Start before the first FixedUpdate of a scene's
            // objects.
            RunStarts();
            ForLive("Update");
            foreach (var inv in invokes.Where(i => Time.time >= i.time).ToList()) RunInvoke(inv);
            RunStarts();
            Resume(c => c.wait == Wait.Frame && c.resumeFrame <= Time.frameCount
                || c.wait == Wait.Time && Time.time >= c.resumeTime
                || c.wait == Wait.Async && c.async.isDone);
            Playback.Advance();
            ForLive("LateUpdate");
            Render();
            Resume(c => c.wait == Wait.EndOfFrame);
            foreach (var d in timedDestroy.Where(d => Time.time >= d.Value).ToList())
            {
                timedDestroy.Remove(d);
                Object.Destroy(d.Key);
            }
            // Objects queued for Destroy are torn down only here, after LateUpdate, rendering and
            // end-of-frame coroutines; Unity completes a deferred Destroy after the current Update
            // loop and before rendering.
            while (pendingDestroy.Count > 0)
            {
                var o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
            lives.RemoveAll(c => !c.live);
            if (loadingScene != null && (loadingOp == null || loadingOp.Tick())) FinishLoad();
        }

        /// No picture is drawn, but each camera tells the renderers it sees that they are about to be drawn.
        static void Render()
        {
            var renderers = lives.OfType<Renderer>().Where(r => r.live && !r.destroyed && r.enabled).ToList();
            foreach (var cam in lives.OfType<Camera>().Where(c => c.live && !c.destroyed).OrderBy(c => c.depth).ToList())
            {
                Camera.current = cam;
                foreach (var r in renderers)
                    if ((cam.cullingMask & (1 << r.gameObject.layer)) != 0) SendMessage(r.gameObject, "OnWillRenderObject", null);
            }
            Camera.current = null;
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var c = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (c.started || !c.live || c.destroyed) continue;
                c.started = true;
                var r = Call(c, "Start", null);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, "Start");
            }
        }

        static void ForLive(string message)
        {
            foreach (var c in lives.ToList())
                if (c.live && c.started && !c.destroyed) Call(c, message, null);
        }

        static void RunInvoke(Invocation inv)
        {
            invokes.Remove(inv);
            if (inv.owner.destroyed) return;
            var m = FindMethod(inv.owner.GetType(), inv.method);
            // A method name the type lacks is dropped without a message here, whereas Unity logs
            // an error when an Invoke cannot find its method.
            if (m != null) Protect(() => m.Invoke(inv.owner, null));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void DestroyLater(Object obj, float t) { timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var all = new List<Transform>();
            foreach (var r in roots.ToList()) r.transform.Walk(all);
            return all.Where(t => !t.destroyed).Select(t => t.gameObject);
        }

        internal static void AddRoot(GameObject go) { roots.Add(go); }

        /// Brings the life cycle of an object's subtree up to date with its activation.
        internal static void Refresh(GameObject go)
        {
            var all = new List<Transform>();
            go.transform.Walk(all);
            foreach (var t in all)
                foreach (var c in t.gameObject.components.ToList()) Refresh(c);
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed || c is Transform) return;
            var go = c.gameObject;
            if (!go.activeInHierarchy)
            {
                if (c.live) { c.live = false; Call(c, "OnDisable", null); }
                if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            bool shouldLive = !(c is Behaviour b) || b.enabled;
            if (shouldLive && !c.live)
            {
                c.live = true;
                lives.Add(c);
                Call(c, "OnEnable", null);
                if (!c.started) pendingStart.Add(c);
            }
            else if (!shouldLive && c.live)
            {
                c.live = false;
                Call(c, "OnDisable", null);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform passed here matches no branch below and is kept without a message,
            // whereas Unity logs an error for an attempt to destroy a Transform component.
            if (obj is GameObject go)
            {
                var all = new List<Transform>();
                go.transform.Walk(all);
                foreach (var t in all)
                    foreach (var c in t.gameObject.components.ToList()) Retire(c);
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                roots.Remove(go);
                foreach (var t in all) { t.gameObject.destroyed = true; t.destroyed = true; }
            }
            else if (obj is Component c && !(c is Transform))
            {
                Retire(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Retire(Component c)
        {
            if (c.destroyed) return;
            if (c.live) { c.live = false; Call(c, "OnDisable", null); }
            if (c.awoken) Call(c, "OnDestroy", null);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); invokes.RemoveAll(i => i.owner == mb); }
            c.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "::" + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        /// Calls a message method if the component has one; returns what it returned.
        internal static object Call(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            object result = null;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
                args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            Protect(() => result = m.Invoke(c, args));
            return result;
        }

        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool got = false;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour) || FindMethod(c.GetType(), name) == null) continue;
                got = true;
                var r = Call(c, name, arg);
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, name);
            }
            return got;
        }

        internal static void Protect(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static bool TypeNameMatches(Type t, string name) { return t.Name == name || t.FullName == name; }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// Finds a component or asset type by its short or full name in the loaded assemblies.
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            var context = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly);
            // The game's scripts are there from the start, as Unity loads its script assembly before any scene.
            if (!context.Assemblies.Any(a => a.GetName().Name == "Game")) try { context.LoadFromAssemblyName(new AssemblyName("Game")); } catch (IOException) { }
            foreach (var asm in context.Assemblies)
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                all = all.Where(x => typeof(Object).IsAssignableFrom(x)).ToArray(); // components and assets only: System.Xml has a StaticDataManager too
                found = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && !x.IsNested);
                if (found != null) break;
            }
            if (found != null) types[name] = found;
            return found;
        }

        // Coroutines

        internal enum Wait { None, Frame, Time, EndOfFrame, Fixed, Child, Async }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && !c.done && which(c)).ToList()) Finish(co);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.Where(c => !c.done && ready(c)).OrderBy(c => c.order).ToList())
                if (!co.done && ready(co)) Advance(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.wait = Wait.None;
            coroutines.Remove(co);
            foreach (var w in co.waiters.ToList()) if (!w.done) Advance(w);
            co.waiters.Clear();
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = Wait.Time; co.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.wait = Wait.Fixed; return;
                    case Coroutine child:
                        if (child.done) continue;
                        co.wait = Wait.Child;
                        child.waiters.Add(co);
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.wait = Wait.Async; co.async = op; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: co.wait = Wait.Frame; co.resumeFrame = Time.frameCount + 1; return;
                }
            }
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }
    }
}
