// Stand-in for Unity's player loop: the host drives it one frame at a time (Engine.Step) and registers scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> liveBehaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        internal static int deferWake;
        internal static string pendingLevel;
        internal static bool unloading;
        internal static string loadedLevelName = "";
        internal static int loadedLevel = -1;
        internal static bool quitRequested;
        internal static readonly List<Action> endOfFrameActions = new List<Action>();

        class Timer
        {
            public float due;
            public float repeat = -1f;
            public MonoBehaviour owner;
            public string method;
            public Action action;
        }

        /// True once the game called Application.Quit.
        public static bool QuitRequested { get { return quitRequested; } }

        /// Ends the run as the engine does: every live script gets OnApplicationQuit, once.
        internal static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (Behaviour b in liveBehaviours.ToList()) Call(b, "OnApplicationQuit");
        }

        /// Registers the code that builds a scene; Application.LoadLevel runs it by name or by the index of registration.
        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneBuilders.ContainsKey(name)) sceneOrder.Add(name);
            sceneBuilders[name] = builder;
        }

        /// Builds objects the way a scene file is loaded: Awake and OnEnable run after all fields are set.
        public static void Build(Action builder)
        {
            int before = objects.Count;
            deferWake++;
            try { builder(); }
            finally { deferWake--; }
            foreach (GameObject go in objects.Skip(before).ToList()) Cloning.ApplySerializedDefaults(go);
            if (deferWake == 0) foreach (GameObject go in objects.ToList()) if (go.transform.parent == null && !go.destroyed) go.WakeUp();
        }

        /// Builds an asset, as a prefab stored in the project is: it is not part of any scene, its
        /// scripts do not run, and Instantiate makes live copies of it.
        public static GameObject Prefab(Func<GameObject> builder)
        {
            deferWake++;
            GameObject go;
            try { go = builder(); }
            finally { deferWake--; }
            foreach (Transform t in go.transform.Subtree())
            {
                Cloning.ApplySerializedDefaults(t.gameObject);
                t.gameObject.isAsset = true;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        /// Forgets every object, timer and scene state: a fresh engine for the next run.
        public static void Reset()
        {
            Quit();
            foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            liveBehaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            destroyQueue.Clear();
            endOfFrameActions.Clear();
            pendingLevel = null;
            loadedLevelName = "";
            loadedLevel = -1;
            quitRequested = false;
            deferWake = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Physics.Reset();
            Social.Reset();
            Soomla.Store.SoomlaStore.Reset();
            // A new run draws the same random numbers as the program's first one.
            Random.seed = 0;
        }

        /// Advances one frame by deltaTime seconds of unscaled time.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            WWW.FinishPending();
            foreach (Behaviour b in liveBehaviours.ToList())
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // FixedUpdate, and the contact messages sent right after it, run exactly once per Step
            // whatever deltaTime is. Unity runs FixedUpdate zero or more times a frame to keep a
            // fixed timestep.
            ForLive("FixedUpdate");
            Physics.SendContacts();
            ForLive("Update");
            RunTimers();
            ResumeCoroutines(false);
            ForLive("LateUpdate");
            ResumeCoroutines(true);
            foreach (Action a in endOfFrameActions.ToList()) a();
            endOfFrameActions.Clear();
            Input.EndFrame();
            ProcessDestroys();
            if (pendingLevel != null) LoadPendingLevel();
        }

        static void ForLive(string message)
        {
            foreach (Behaviour b in liveBehaviours.ToList())
                if (b.live && b.started && !b.destroyed) Call(b, message);
        }

        /// An input event of the immediate-mode GUI (a turn of the scroll wheel): each live script's
        /// OnGUI sees it as Event.current.
        public static void SendGUIEvent(Event e)
        {
            Event.current = e;
            // OnGUI is never sent by Step and runs only when the host calls SendGUIEvent. Unity
            // calls OnGUI every frame for its layout and repaint events.
            try { ForLive("OnGUI"); }
            finally { Event.current = new Event { type = EventType.Repaint }; }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (live) liveBehaviours.Add(b);
            else liveBehaviours.Remove(b);
        }

        internal static void OnVisibility(GameObject go, bool visible) { EZGUIOutput.Visibility(go, visible); }

        internal static Type FindType(string name)
        {
            lock (typesByName)
            {
                if (typesByName.TryGetValue(name, out Type found)) return found;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t;
                    try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                    catch (ReflectionTypeLoadException) { continue; }
                    if (t != null) return typesByName[name] = t;
                }
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
                return methods[(type, name, args)] = m;
            }
        }

        /// Calls a parameterless engine message; an IEnumerator result runs as a coroutine.
        internal static void Call(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            Run(target, m, null);
        }

        static object Run(Object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb && m.ReturnType != typeof(object))
                    StartCoroutine(mb, e, m.Name);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        /// Calls a method by name with an optional argument, as SendMessage and Invoke do; false if there is none.
        internal static bool Message(Object target, string name, object value, bool startCoroutine)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            MethodInfo m0 = FindMethod(target.GetType(), name, 0);
            if (m != null && (value != null || m0 == null))
            {
                object arg = value;
                Type p = m.GetParameters()[0].ParameterType;
                if (arg == null && p.IsValueType) arg = Activator.CreateInstance(p);
                else if (arg != null && !p.IsInstanceOfType(arg))
                {
                    try { arg = Convert.ChangeType(arg, p); } catch (Exception) { }
                }
                Run(target, m, new[] { arg });
                return true;
            }
            if (m0 != null) { Run(target, m0, null); return true; }
            return false;
        }

        internal static object Invoke(Object target, string name, object value)
        {
            MethodInfo m = value == null ? FindMethod(target.GetType(), name, 0) ?? FindMethod(target.GetType(), name, 1) : FindMethod(target.GetType(), name, 1);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + target); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null) { c.done = true; return c; }
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitUntil = null;
            c.endOfFrame = false;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w:
                        float due = Time.time + w.seconds;
                        c.waitUntil = () => Time.time >= due;
                        // Because resumeFrame is the current frame, a WaitForSeconds(0) yielded
                        // before ResumeCoroutines resumes in the same Step: due equals Time.time,
                        // so the test passes at once. Unity always waits at least until the next
                        // frame.
                        c.resumeFrame = Time.frameCount;
                        return;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        return;
                    case Coroutine other:
                        c.waitUntil = () => other.done;
                        c.resumeFrame = Time.frameCount;
                        return;
                    case WWW www:
                        c.waitUntil = () => www.isDone;
                        return;
                    case AsyncOperation op:
                        c.waitUntil = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            coroutines.Remove(c);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (endOfFrame != c.endOfFrame) continue;
                if (!endOfFrame && (Time.frameCount < c.resumeFrame || (c.waitUntil != null && !c.waitUntil()))) continue;
                Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner == (object) owner && which(c)) Finish(c);
        }

        internal static void StopCoroutinesOf(GameObject go)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (ReferenceEquals(c.owner.gameObject, go)) Finish(c);
        }

        // Invoke and delayed actions, on game time

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { due = Time.time + delay, repeat = repeat, owner = owner, method = method });
        }

        internal static void AddTimer(float due, Action action) { timers.Add(new Timer { due = due, action = action }); }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object) owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == (object) owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.OrderBy(x => x.due).ToList())
            {
                if (!timers.Contains(t) || t.due > Time.time) continue;
                if (t.action != null) { timers.Remove(t); t.action(); continue; }
                if (!t.owner) { timers.Remove(t); continue; }
                if (t.repeat > 0f) t.due += t.repeat;
                else timers.Remove(t);
                Message(t.owner, t.method, null, true);
            }
        }

        // Destruction

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj.destroyPending || obj.destroyed) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<Transform> subtree = go.transform.Subtree().ToList();
                foreach (Transform t in subtree)
                    foreach (Component c in t.gameObject.components.ToList()) Retire(c);
                foreach (Transform t in subtree)
                {
                    StopCoroutinesOf(t.gameObject);
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                }
                go.transform.SetParentRaw(null);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                Retire(comp);
                comp.destroyed = true;
                comp.gameObject?.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
        }

        static void Retire(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; SetLive(b, false); Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb)
                {
                    CancelInvoke(mb, null);
                    StopCoroutines(mb, x => true);
                }
            }
            c.destroyed = true;
        }

        // Scenes

        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
        internal static int SceneCount { get { return sceneOrder.Count; } }

        internal static void RequestLevel(string requested)
        {
            string name = sceneOrder.FirstOrDefault(s => string.Equals(s, requested, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                Debug.LogError("Level '" + requested + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = name;
        }

        static void LoadPendingLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            unloading = true;
            try
            {
                foreach (GameObject go in objects.ToList())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            finally { unloading = false; }
            foreach (Timer t in timers.ToList()) if (t.action != null) timers.Remove(t);
            loadedLevelName = name;
            loadedLevel = sceneOrder.IndexOf(name);
            Time.LevelLoaded();
            Debug.Log("[scene] " + name);
            List<GameObject> before = objects.ToList();
            Build(sceneBuilders[name]);
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (c is MonoBehaviour mb && mb.live) Message(mb, "OnLevelWasLoaded", loadedLevel, true);
        }
    }
}
