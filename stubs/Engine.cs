// Stand-in for Unity's player loop (UnityEngine): loads a scene built in code and steps it frame by frame
// in simulated time, never sleeping. Also Time, Input, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool loading = true;
        internal static long frame;
        static readonly Queue<Vector2> touches = new Queue<Vector2>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool quit;

        // A new play session: an empty scene, time at zero, PlayerPrefs read back from their file.
        public static void NewScene()
        {
            objects = new List<GameObject>();
            destroyQueue.Clear();
            touches.Clear();
            keys.Clear();
            loading = true;
            quit = false;
            frame = 0;
            Time.Reset();
            Input.touch = null;
            Input.keysDown.Clear();
            Application.targetFrameRate = -1;
            PlayerPrefs.Load();
            Firebase.Analytics.FirebaseAnalytics.events.Clear();
            Social.reports.Clear();
            Social.localUser.authenticated = false;
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            // As a new play session reloads the scripts: their static collections start empty.
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Stubs")).SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(MonoBehaviour))))
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    object value = field.GetValue(null);
                    if (value is System.Collections.IList list && !list.IsFixedSize) list.Clear();
                    else if (value is System.Collections.IDictionary dictionary) dictionary.Clear();
                }
        }

        // A prefab is an asset, not a scene object: it is only copied by Instantiate.
        public static T Prefab<T>(T root) where T : Component
        {
            foreach (Transform t in Tree(root.transform)) objects.Remove(t.gameObject);
            return root;
        }

        // Loading ends: Awake and OnEnable on each active object, now that all exist and are wired.
        public static void Play()
        {
            loading = false;
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy || !objects.Contains(go)) return;
                if (c is MonoBehaviour m) Wake(m);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                m.Send("Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy) m.Send("OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform t in Tree(go.transform))
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static IEnumerable<Transform> Tree(Transform root)
        {
            yield return root;
            foreach (Transform child in root.children.ToList())
                foreach (Transform t in Tree(child)) yield return t;
        }

        internal static IEnumerable<T> Active<T>() where T : Component =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        public static void Touch(Vector2 screenPosition) => touches.Enqueue(screenPosition);
        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void Step()
        {
            frame++;
            Time.Advance(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            Input.keysDown = new HashSet<KeyCode>(keys);
            keys.Clear();
            if (Input.touch?.phase == TouchPhase.Began) Input.touch = new Touch { position = Input.touch.Value.position, phase = TouchPhase.Ended };
            else if (touches.Count > 0)
            {
                Input.touch = new Touch { position = touches.Dequeue(), phase = TouchPhase.Began };
                Physics2D.MouseDown(Camera.main.ScreenToWorldPoint(Input.touch.Value.position));
            }
            else Input.touch = null;

            var behaviours = Active<MonoBehaviour>();
            foreach (MonoBehaviour m in behaviours)
                if (m.enabled && !m.started && m.gameObject.activeInHierarchy)
                {
                    m.started = true;
                    m.Send("Start");
                }
            Physics2D.Simulate();
            foreach (MonoBehaviour m in Active<MonoBehaviour>())
                if (m.enabled && m.started && m.gameObject.activeInHierarchy) m.Send("Update");
            foreach (MonoBehaviour m in Active<MonoBehaviour>())
            {
                m.coroutines.RemoveAll(c => c.done);
                foreach (Coroutine c in m.coroutines.ToList())
                    if (!c.done && c.Ready && m.gameObject.activeInHierarchy) c.Advance();
            }
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go)
                {
                    Deactivate(go);
                    go.transform.SetParent(null, false);
                    foreach (Transform t in Tree(go.transform)) objects.Remove(t.gameObject);
                }
            }
            destroyQueue.Clear();
        }

        public static void Run(float seconds)
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            for (int i = (int)Math.Round(seconds * fps); i > 0 && !quit; i--) Step();
        }

        internal static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Time
    {
        internal static double scaledTime, realtime;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub; in Unity it defaults to 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)scaledTime;
        public static float unscaledTime => (float)realtime;
        /// <summary>
        /// Advances by the simulated frame time, not by wall-clock time as Unity's does.
        /// </summary>
        public static float realtimeSinceStartup => (float)realtime;

        internal static void Reset()
        {
            scaledTime = realtime = 0;
            timeScale = 1;
            deltaTime = unscaledDeltaTime = 0;
        }

        internal static void Advance(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            realtime += frameTime;
            scaledTime += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }
    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch? touch;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// At most one touch in this stub, unlike Unity, which reports every finger on screen.
        /// </summary>
        public static int touchCount => touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => touch.Value;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Always false in this stub, and mousePosition is always zero, whereas Unity reports the
        /// real mouse.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only sets Engine.quit, which stops Run and the example's loop; Unity closes the player
        /// instead.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }

    // Saved to a file outside the repo, read back at the next start; PLAYERPREFS_FILE points elsewhere.
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "ballsgame", "playerprefs.txt");
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Load()
        {
            values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        /// <summary>
        /// Writes the whole file on every Set; Unity keeps changes in memory until PlayerPrefs.Save
        /// or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }
}
