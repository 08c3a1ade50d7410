// The engine's host side of this stand-in (Unity's player loop): scene builders and resources
// registered by the host program, the object list, Awake/OnEnable/Start/Update/OnDisable/OnDestroy
// called by name, Invoke, coroutines, end-of-frame destruction and scene loads, pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneRef
        {
            public string name;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack;
            public bool done, endOfFrame;
            public float waitUntil;
            public object waitFor;
            public int steppedFrame = -1;
        }

        class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<SceneManagement.AsyncOperationQueueEntry> loadQueue = new List<SceneManagement.AsyncOperationQueueEntry>();
        internal static readonly List<SceneRef> scenes = new List<SceneRef>();
        internal static readonly SceneRef DontDestroyScene = new SceneRef { name = "DontDestroyOnLoad" };
        internal static SceneRef ActiveSceneRef;
        internal static int suspendAwake;
        static int prefabDepth;
        static SceneRef buildingScene;

        /// <summary>Whether this is a development build (Debug.isDebugBuild).</summary>
        public static bool Development { get; set; }

        /// <summary>Set once the app has quit (Application.Quit or the host's Quit).</summary>
        public static bool HasQuit { get; private set; }

        static int FrameCount { get; set; }

        internal static SceneRef CreationSceneRef { get { return prefabDepth > 0 ? null : buildingScene ?? ActiveSceneRef; } }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Registers what Resources.Load(path) returns; the object is made on first load.</summary>
        public static void RegisterResource(string path, Func<Object> make)
        {
            Object made = null;
            resources[path] = () => made ?? (made = make());
        }

        internal static Object LoadResource(string path) { return resources.TryGetValue(path, out var make) ? make() : null; }

        /// <summary>Builds a prefab: objects made inside live in no scene, never wake and are never found.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>The root objects of every loaded scene (and of those kept by DontDestroyOnLoad).</summary>
        public static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && g.sceneRef != null).ToList(); }

        /// <summary>Loads the first scene, as the built player does at its start.</summary>
        public static void Start(string scene)
        {
            SceneManagement.SceneManager.LoadScene(scene);
            ProcessLoads();
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, end of frame, destruction, scene loads.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            var behaviours = StartPending();
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled) CallByName(b, "Update", null);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) CallByName(inv.owner, inv.method, null);
            }
            foreach (var r in routines.ToList())
                if (!r.endOfFrame && r.steppedFrame != FrameCount && Ready(r)) Step(r);
            foreach (var r in routines.ToList())
                if (r.endOfFrame) { r.endOfFrame = false; Step(r); }
            routines.RemoveAll(r => r.done);
            ProcessDestroys();
            ProcessLoads();
            if (HasQuit) return;
            Time.EndFrame();
            FrameCount++;
        }

        /// <summary>Start on the live behaviours not yet started, as Unity does first in a frame, before its
        /// input module reads touches, and again on those that these Starts made; returns the live behaviours.</summary>
        internal static List<Behaviour> StartPending()
        {
            while (true)
            {
                var behaviours = LiveBehaviours();
                var pending = behaviours.Where(b => !b.started && b.isActiveAndEnabled && b.awoken).ToList();
                if (pending.Count == 0) return behaviours;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    if (CallByName(b, "Start", null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            }
        }

        static List<Behaviour> LiveBehaviours()
        {
            return LiveObjects().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => !b.destroyed).ToList();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live object, as the OS's background switch does.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in LiveBehaviours()) CallByName(b, "OnApplicationPause", paused);
        }

        /// <summary>Quits the app: OnApplicationQuit to every live object.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            // Only OnApplicationQuit is sent here; the Unity player then also runs OnDisable and
            // OnDestroy on its objects as it quits.
            foreach (var b in LiveBehaviours()) CallByName(b, "OnApplicationQuit", null);
        }

        /// <summary>Unloads everything and forgets the registered scenes, for a new start in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); loadQueue.Clear(); scenes.Clear();
            sceneBuilders.Clear(); resources.Clear();
            ActiveSceneRef = null; HasQuit = false; Development = false; FrameCount = 0;
            Time.Reset();
            PlayerPrefs.Reload();
        }

        // Lifecycle ---------------------------------------------------------------------------

        internal static void Wake(Component c)
        {
            if (suspendAwake > 0 || c.destroyed || c.gameObject.IsPrefab || !c.gameObject.activeInHierarchy) return;
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                CallByName(b, "Awake", null);
            }
            if (b.enabledField && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                CallByName(b, "OnEnable", null);
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || go.IsPrefab) return;
            foreach (var c in go.components.ToList()) Wake(c);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            CallByName(b, "OnDisable", null);
        }

        internal static void DisableTree(GameObject go)
        {
            foreach (var c in go.components.OfType<Behaviour>().ToList()) Disable(c);
            foreach (var r in routines.Where(r => r.owner.gameObject == go)) r.done = true;
            foreach (Transform child in go.transform) DisableTree(child.gameObject);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a method by name, private ones included; a missing method is no error.
        /// An exception is logged, as the engine does, and the frame goes on.</summary>
        internal static object CallByName(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Invoke and coroutines ---------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static void AddRoutine(Routine r) { routines.Add(r); }

        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case Coroutine c: return c.routine.done;
                case AsyncOperation op: return op.isDone;
            }
            return Time.time >= r.waitUntil;
        }

        internal static void Step(Routine r)
        {
            r.steppedFrame = FrameCount;
            r.waitFor = null;
            while (!r.done)
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { r.done = true; break; }
                var top = r.stack.Peek();
                bool next;
                try { next = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.done = true; break; }
                if (!next)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) r.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: r.waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: r.endOfFrame = true; return;
                    case IEnumerator inner: r.stack.Push(inner); continue;
                    case object o when o is Coroutine || o is AsyncOperation: r.waitFor = o; return;
                }
                r.waitUntil = 0;
                return;
            }
        }

        // Destruction and scene loads -----------------------------------------------------------

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var obj in due) DestroyNow(obj);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                DisableTree(go); // OnDisable on the whole tree first, while its hierarchy is whole
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) CallByName(b, "OnDestroy", null);
            }
            c.destroyed = true;
            CancelInvokes(c as MonoBehaviour, null);
            foreach (var r in routines.Where(r => r.owner == c)) r.done = true;
        }

        internal static void ProcessLoads()
        {
            while (loadQueue.Count > 0 && loadQueue[0].operation.allowSceneActivation)
            {
                var entry = loadQueue[0];
                loadQueue.RemoveAt(0);
                LoadNow(entry.sceneName, entry.additive);
                entry.operation.Complete();
            }
        }

        static void LoadNow(string name, bool additive)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (var go in LiveObjects().Where(g => g.sceneRef != DontDestroyScene && g.transform.parent == null)) DestroyNow(go);
                objects.RemoveAll(g => g.destroyed);
                scenes.Clear();
                invokes.RemoveAll(i => !i.owner);
            }
            var scene = new SceneRef { name = name };
            scenes.Add(scene);
            if (!additive || ActiveSceneRef == null) ActiveSceneRef = scene;
            buildingScene = scene;
            suspendAwake++;
            try { build(); }
            finally { suspendAwake--; buildingScene = null; }
            foreach (var go in objects.Where(g => g.sceneRef == scene).ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Wake(c);
        }

        internal static void UnloadNow(SceneRef scene)
        {
            foreach (var go in LiveObjects().Where(g => g.sceneRef == scene && g.transform.parent == null)) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            scenes.Remove(scene);
            if (ActiveSceneRef == scene) ActiveSceneRef = scenes.FirstOrDefault();
        }
    }
}
