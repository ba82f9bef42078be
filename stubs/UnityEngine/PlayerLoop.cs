// Stand-in for the Unity engine: the player loop that builds a scene and runs it frame by frame on game
// time, and the engine's static services. PlayerLoop's public members are the start's, not the engine's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Where the plain renderer and speaker print, a line an event.
        public static TextWriter output = Console.Out;
        public static bool hasQuit;

        internal static int frame;
        internal static bool building;
        internal static string sceneToLoad;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> toDestroy = new List<Object>();

        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static GameObject[] rootObjects => roots.Select(root => root.gameObject).ToArray();

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Starts afresh at game time 0 with the given scene.
        public static void Boot(string scene)
        {
            frame = 0;
            hasQuit = false;
            Input.down = Input.held = Input.up = false;
            Load(scene);
        }

        // The button's state for the next frames; a change shows as Down or Up for one frame.
        public static void Mouse(bool pressed, Vector3 position)
        {
            Input.down = pressed && !Input.held;
            Input.up = !pressed && Input.held;
            Input.held = pressed;
            Input.mousePosition = position;
        }

        public static void Frame()
        {
            frame++;
            // One started during this frame resumes on the next.
            var waiting = coroutines.ToArray();
            foreach (var script in Scripts().Where(script => !script.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var script in Scripts().Where(script => script.started))
            {
                if (script && script.gameObject.activeInHierarchy) Send(script, "Update");
            }
            foreach (var coroutine in waiting)
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
                else if (!(coroutine.routine.Current is AsyncOperation operation) || operation.isDone) Resume(coroutine.owner, coroutine.routine);
            }
            foreach (var component in objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray()))
            {
                Safe(component.Tick);
            }
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            if (sceneToLoad != null) Load(sceneToLoad);
            Input.down = Input.up = false;
        }

        static MonoBehaviour[] Scripts()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.awoken).ToArray();
        }

        // Every object goes (OnDestroy runs), then the scene's builder makes it again; Awake follows in creation order.
        static void Load(string scene)
        {
            sceneToLoad = null;
            foreach (var root in roots.ToArray()) DestroyNow(root.gameObject);
            building = true;
            try
            {
                scenes[scene]();
            }
            finally
            {
                building = false;
            }
            foreach (var obj in objects.ToArray().Where(o => o.activeInHierarchy))
            {
                foreach (var component in obj.components.ToArray()) Awake(component);
            }
            Print("scene " + scene + " loaded");
        }

        internal static void Awake(Component component)
        {
            if (!(component is MonoBehaviour script) || script.awoken) return;
            script.awoken = true;
            Send(script, "Awake");
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                // The object's scripts first, its children after.
                foreach (var component in gameObject.components.ToArray()) DestroyNow(component);
                foreach (var child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
                var parent = gameObject.transform.parent;
                (parent ? parent.children : roots).Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour script && script.awoken) Send(script, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            coroutines.Add((owner, routine));
            Resume(owner, routine);
            return new Coroutine();
        }

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool running = false;
            Safe(() => running = routine.MoveNext());
            if (!running) coroutines.Remove((owner, routine));
        }

        // Calls a message (Awake, Start, an animation event...) as the engine does: private ones of base classes too.
        internal static void Send(MonoBehaviour script, string message)
        {
            var type = script.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null) Safe(() => method.Invoke(script, null));
        }

        // An exception is printed as an error and the frame goes on.
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception);
            }
        }

        internal static void Print(string line)
        {
            output.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + line);
        }
    }

    public static class Time
    {
        // Fixed frames of 1/30 s.
        public static float deltaTime => 1f / 30;
        public static float time => PlayerLoop.frame / 30f;
    }

    public static class Input
    {
        internal static bool down;
        internal static bool held;
        internal static bool up;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked; these three calls give false for buttons 1 and 2, which Unity
        /// reports.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            PlayerLoop.Print("log: " + message);
        }

        public static void LogError(object message)
        {
            PlayerLoop.Print("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            // Only the type name and message are printed, without the stack trace Unity logs.
            LogError(exception.GetType().Name + ": " + exception.Message);
        }
    }

    // Kept in a small file, a key=value a line, so a later launch reads what an earlier one saved.
    public static class PlayerPrefs
    {
        // The start's setting.
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // The file is rewritten on every SetInt, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            var prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, prefs.Select(pref => pref.Key + "=" + pref.Value));
        }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return File.ReadAllLines(path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only a flag and a printed line: nothing stops, and Frame still runs if called, where
            // Unity ends the player.
            PlayerLoop.hasQuit = true;
            PlayerLoop.Print("quit");
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame.
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.Assertions
{
    // TextsDatas imports this namespace and calls nothing in it.
    public static class Assert
    {
    }
}
