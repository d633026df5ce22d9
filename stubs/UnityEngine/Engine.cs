// Stand-in for the Unity engine (the host, not rebuilt): the frame loop, time and scene loading.
// The host (example, tests) drives frames with Engine.Run; nothing renders and nothing simulates physics.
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
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(float at, MonoBehaviour owner, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        static readonly List<(float at, Object target)> destroys = new List<(float, Object)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static float fixedTime;

        // Set by Application.Quit: the host's run ends.
        public static bool HasQuit { get; internal set; }

        // Runs frames of step seconds (before Time.timeScale) until seconds have passed or the game quits.
        public static void Run(float seconds, float step = 0.02f)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0 && !HasQuit; i--)
                Frame(step);
        }

        static void Frame(float step)
        {
            SceneManager.LoadPending();
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Running())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            IEnumerable<MonoBehaviour> physics = Running();
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
                foreach (MonoBehaviour b in physics)
                    Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Running())
                Call(b, "Update");
            foreach (var due in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (!due.owner.Dead) Call(due.owner, due.method);
            }
            // Each coroutine resumes once a frame whatever it yields, so a yielded WaitForSeconds
            // waits just one frame here, unlike Unity, which honours the wait.
            foreach (var c in coroutines.ToArray())
                if (c.owner.Dead || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
                    coroutines.Remove(c);
            foreach (var due in destroys.Where(d => d.at <= Time.time).ToArray())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (PlayerPrefs.dirty) PlayerPrefs.Save();
        }

        // Ends every object and pending call, as a restart of the program does; PlayerPrefs stay on disk.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) DestroyNow(g);
            invokes.Clear();
            destroys.Clear();
            coroutines.Clear();
            Time.time = fixedTime = 0;
            Time.timeScale = 1;
            HasQuit = false;
            SceneManager.Reset();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => b.awoken && b.enabled && !b.Dead).ToArray();
        }

        internal static void Call(Component target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
        }

        // Awake for the components of an active object and its children, once; deferred while a scene builds.
        internal static void Wake(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                // Only Awake is called here; OnEnable and OnDisable are never called in this stub,
                // unlike Unity, which calls OnEnable after Awake and on each activation.
                Call(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToArray()) Wake(g);
        }

        internal static void Destroy(Object target, float delay) { destroys.Add((Time.time + delay, target)); }

        internal static void DestroyNow(Object target)
        {
            // Destroying calls no OnDestroy here, unlike Unity, which calls OnDestroy on each
            // destroyed MonoBehaviour.
            target.destroyed = true;
            if (target is GameObject g)
            {
                objects.Remove(g);
                g.transform.parent = null;
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
            }
            else if (target is Component c)
                c.gameObject.components.Remove(c);
        }

        internal static void DestroyScene()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) DestroyNow(g);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) { invokes.Add((Time.time + delay, owner, method)); }

        // As in the engine, a coroutine runs at once up to its first yield, then resumes once a frame.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine));
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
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
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static string active, pending;

        // The host's part of the build settings: which objects a scene holds.
        public static void AddScene(int buildIndex, string name, Action build)
        {
            names[buildIndex] = name;
            builders[name] = build;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(names[sceneBuildIndex]); }

        // As in the engine, the scene changes at the start of the next frame.
        public static void LoadScene(string sceneName) { pending = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            Engine.DestroyScene();
            active = pending;
            pending = null;
            // A scene name not added with AddScene throws KeyNotFoundException here, unlike Unity,
            // which logs an error and does not load.
            Engine.Build(builders[active]);
        }

        internal static void Reset() { active = pending = null; }
    }
}
