// Stand-in for the Unity engine's loop, time, input, scenes and debug output: not the engine, only
// the members that src/, the example and the tests use. The host (the example) runs each frame
// through Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's entry: runs frames as the engine's loop would.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyQueue = new HashSet<GameObject>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// One frame at 60 a second: input edges, Start on new behaviours, the trigger pass, Update,
        /// then the end-of-frame removals and scene load.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60;
            Input.NextFrame();
            var behaviours = ActiveBehaviours();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                Application.isPlaying = true;
                behaviour.Call("Start");
            }
            if (Time.deltaTime > 0)
            {
                TriggerPass();
            }
            foreach (var behaviour in behaviours.Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            EndOfFrame();
        }

        /// <summary>What the editor does when it draws gizmos: OnDrawGizmos on each active behaviour.</summary>
        public static void DrawGizmos()
        {
            foreach (var behaviour in ActiveBehaviours())
            {
                behaviour.Call("OnDrawGizmos");
            }
        }

        /// <summary>Empties the scene and sets time, input and scene state back as at start.</summary>
        public static void Reset()
        {
            SceneManager.Reset();
            destroyQueue.UnionWith(objects);
            RemoveDestroyed();
            touching.Clear();
            Time.timeScale = 1;
            Application.isPlaying = false;
            Input.Reset();
        }

        static List<MonoBehaviour> ActiveBehaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static List<BoxCollider2D> Colliders() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// Pairs that overlap with at least one trigger: Enter on the first frame, Stay after, sent to
        /// each side's object and its parents.
        /// </summary>
        static void TriggerPass()
        {
            var colliders = Colliders();
            var now = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in now)
            {
                var message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                a.SendMessageUpwards(message, b);
                b.SendMessageUpwards(message, a);
            }
            touching = new HashSet<(BoxCollider2D, BoxCollider2D)>(now);
        }

        static void EndOfFrame()
        {
            RemoveDestroyed();
            if (SceneManager.pending != null)
            {
                destroyQueue.UnionWith(objects);
                RemoveDestroyed();
                SceneManager.FinishLoad();
            }
        }

        static void RemoveDestroyed()
        {
            foreach (var gone in objects.Where(o => destroyQueue.Any(root => IsUnder(o.transform, root))).ToList())
            {
                gone.destroyed = true;
                objects.Remove(gone);
            }
            destroyQueue.Clear();
        }

        static bool IsUnder(Transform transform, GameObject root)
        {
            for (; !ReferenceEquals(transform, null); transform = transform.parent)
            {
                if (ReferenceEquals(transform.gameObject, root))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Space, F, J, Escape, Alpha0, Alpha1, Alpha2, Alpha3, Alpha8, Alpha9 }

    /// <summary>
    /// Keyboard and gamepad: the host holds and releases keys by the engine's key names and may set
    /// an axis. A key that went down or up since the last frame counts on the next, even if it went
    /// back since.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> device = new HashSet<string>();
        static readonly HashSet<string> downs = new HashSet<string>();
        static readonly HashSet<string> ups = new HashSet<string>();
        static HashSet<string> held = new HashSet<string>();
        static HashSet<string> wentDown = new HashSet<string>();
        static HashSet<string> wentUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetKey(string key, bool down)
        {
            if (down ? device.Add(key) : device.Remove(key))
            {
                (down ? downs : ups).Add(key);
            }
        }

        public static void SetAxis(string axis, float value) => axes[axis] = value;

        internal static void NextFrame()
        {
            held = new HashSet<string>(device);
            wentDown = new HashSet<string>(downs);
            wentUp = new HashSet<string>(ups);
            downs.Clear();
            ups.Clear();
        }

        internal static void Reset()
        {
            device.Clear();
            axes.Clear();
            downs.Clear();
            ups.Clear();
            NextFrame();
        }

        public static bool GetKeyDown(string key) => wentDown.Contains(key);
        public static bool GetKeyUp(string key) => wentUp.Contains(key);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));

        static string Name(KeyCode key) => key.ToString().StartsWith("Alpha") ? key.ToString().Substring(5) : key.ToString().ToLower();

        /// <summary>Horizontal: right/d minus left/a; Jump: space or joystick button 0; others as the host set them.</summary>
        public static float GetAxis(string axis)
        {
            switch (axis)
            {
                case "Horizontal": return Held("right", "d") - Held("left", "a");
                case "Jump": return Held("space", "joystick button 0");
                default: return axes.TryGetValue(axis, out var value) ? value : 0;
            }
        }

        static float Held(params string[] keys) => keys.Any(held.Contains) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>A text renderer: each line is written with its colour to standard output.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"gizmo line {from} -> {to} {color}");
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>True once a frame has started the scene's behaviours; before that, the scene is as the editor shows it.</summary>
        public static bool isPlaying { get; internal set; }

        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    /// <summary>
    /// A load happens at the end of the frame: the scene's objects are destroyed, the new scene
    /// becomes active and sceneLoaded lets the host build its objects.
    /// </summary>
    public static class SceneManager
    {
        static Scene active;
        internal static Scene? pending;

        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => pending = new Scene { buildIndex = sceneBuildIndex, name = "Scene " + sceneBuildIndex };

        /// <summary>The stand-in has no build settings, so a scene loaded by name has build index -1.</summary>
        public static void LoadScene(string sceneName) => pending = new Scene { buildIndex = -1, name = sceneName };

        internal static void FinishLoad()
        {
            active = pending.Value;
            pending = null;
            sceneLoaded?.Invoke(active);
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }
    }
}
