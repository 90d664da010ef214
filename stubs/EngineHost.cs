// Stand-in for the Unity engine's player loop. EngineHost is the stand-in's own class (not an engine
// name): it loads the scene that the example built, steps frames, keeps Resources, feeds one-finger
// touch input, quits, and clears everything for the next run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loaded;

        public static IReadOnlyList<GameObject> Roots => roots;
        /// <summary>What scripts threw: the engine logs an exception and goes on with the frame.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Registers what Resources.Load returns for the path; a game object becomes an asset outside the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) roots.Remove(g);
            resources[path] = asset;
        }

        /// <summary>Loads the built scene with the saved game in prefsFile: Awake, then Start.</summary>
        public static void Load(string prefsFile)
        {
            PlayerPrefs.Open(prefsFile);
            loaded = true;
            foreach (var r in roots.ToList()) Wake(r);
            foreach (var b in Behaviours().Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy).ToList()) { b.started = true; Call(b, "Start"); }
            EndOfFrame();
        }

        /// <summary>Runs frames of 1/60 s for the given time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Step(1 / 60f);
        }

        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            var list = Behaviours().ToList();
            foreach (var b in list.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy)) { b.started = true; Call(b, "Start"); }
            foreach (var b in list.Where(Running)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (Time.frameCount < c.resumeFrame || Time.time < c.resumeAt) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
            foreach (var b in list.Where(Running)) Call(b, "LateUpdate");
            Input.touches.Clear();
            EndOfFrame();
        }

        /// <summary>A finger moves by the given pixels during the next frame.</summary>
        public static void Touch(float dx, float dy) =>
            Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy) });

        public static void Quit()
        {
            foreach (var b in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToList()) Call(b, "OnApplicationQuit");
        }

        /// <summary>Clears the scene, Resources, time, input and engine settings for the next run.</summary>
        public static void Reset()
        {
            roots.Clear(); resources.Clear(); Errors.Clear(); destroyQueue.Clear(); coroutines.Clear(); Input.touches.Clear();
            loaded = false;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
            Screen.width = 1920; Screen.height = 1080;
            QualitySettings.level = 0; QualitySettings.antiAliasing = 0;
            RenderSettings.reflectionIntensity = 1; AudioListener.volume = 1;
        }

        static bool Running(MonoBehaviour b) => b && b.enabled && b.started && b.gameObject.activeInHierarchy;

        internal static IEnumerable<GameObject> SceneObjects() => roots.ToList().SelectMany(r => r.transform.Subtree()).Select(t => t.gameObject);
        static IEnumerable<MonoBehaviour> Behaviours() => SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>());

        /// <summary>Awake for each script of an object that has just become active in the loaded scene.</summary>
        internal static void Wake(GameObject g)
        {
            if (!loaded || !g.activeInHierarchy) return;
            foreach (var t in g.transform.Subtree().Where(t => t.gameObject.activeInHierarchy).ToList())
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) { b.awoken = true; Call(b, "Awake"); }
        }

        /// <summary>Finds a method by name, private or public, as the engine does for its messages.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name + args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            try { m?.Invoke(b, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        internal static void Advance(Coroutine c)
        {
            try { if (!c.routine.MoveNext()) { c.done = true; return; } }
            catch (Exception e) { Fail(e); c.done = true; return; }
            c.resumeFrame = Time.frameCount + 1;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + e.StackTrace?.Split('\n').FirstOrDefault());
        }

        static void EndOfFrame()
        {
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject g)
                {
                    foreach (var t in g.transform.Subtree().ToList()) { t.gameObject.destroyed = true; foreach (var c in t.gameObject.components) c.destroyed = true; }
                    if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
                }
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
                else o.destroyed = true;
            }
            destroyQueue.Clear();
        }
    }
}
