// The stand-in engine's own host surface (not a Unity API): the host steps frames, builds the scene that
// Application.LoadLevel names, and resets everything between tests. Objects made while `building` is set
// stay outside the scene (prefabs) until Instantiate copies them in, or Spawn puts a built scene in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static bool building;
        public static Action<string> sceneBuilder;
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        /// <summary>The keys the host holds down; Input.GetKey answers from these.</summary>
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string pendingLevel;
        internal static int frame;

        /// <summary>The scene's root objects, for the host to find objects by path.</summary>
        public static IEnumerable<GameObject> Roots() => InScene().Where(g => g.transform.parent == null);

        internal static IEnumerable<GameObject> InScene() => objects.Where(g => g.InScene).ToList();

        static IEnumerable<MonoBehaviour> Live() => InScene().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed && b.enabled).ToList();

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, end of frame, destroys, a level load.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; b.Message("Start"); }
            foreach (var b in Live().Where(b => b.started)) b.Message("Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.target != null && i.target.gameObject.activeInHierarchy) i.target.Message(i.method);
            }
            Resume(false);
            Resume(true);
            foreach (var o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (var g in objects.Where(g => g.InScene && g.transform.parent == null && !g.persistent).ToList()) Remove(g);
                sceneBuilder?.Invoke(level);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
                if (!c.done && (c.stopped || c.Ready(endOfFrame))) c.Step();
            routines.RemoveAll(c => c.done);
        }

        /// <summary>Puts a scene built outside the scene in, waking its scripts as a loaded scene does.</summary>
        public static void Spawn(GameObject root)
        {
            root.inScene = true;
            if (root.activeInHierarchy) Enable(root);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToList()) Remove(g);
            objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); resources.Clear();
            pendingLevel = null;
            Time.time = 0;
            PlayerPrefs.values.Clear();
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; b.Message("Awake"); }
            if (b.enabled && !b.destroyed) b.Message("OnEnable");
        }

        internal static void Enable(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            foreach (var c in g.transform.children.ToList()) if (c.gameObject.activeSelf) Enable(c.gameObject);
        }

        internal static void Disable(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList()) b.Message("OnDisable");
            foreach (var c in g.transform.children.ToList()) if (c.gameObject.activeSelf) Disable(c.gameObject);
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && c.gameObject.InScene) { if (b.enabled) b.Message("OnDisable"); b.Message("OnDestroy"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            if (g.InScene && g.activeInHierarchy) Disable(g);
            Destroyed(g);
            g.transform.parent = null;
        }

        static void Destroyed(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken && g.InScene).ToList()) b.Message("OnDestroy");
            foreach (var c in g.transform.children.ToList()) Destroyed(c.gameObject);
            foreach (var c in g.components) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        /// <summary>Runs script code; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static bool Run(Action action)
        {
            try { action(); return true; }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(3)));
                return false;
            }
        }
    }
}
