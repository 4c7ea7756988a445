// Stand-in for the Unity engine's runtime: frames, input, scenes, resources, PlayerPrefs and the
// platform, with no rendering. Engine is for the host program alone (not Unity's API): it
// registers scenes and prefabs, runs frames, presses keys and sends OnApplicationPause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();

        internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

        internal static string s_pendingScene;

        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        private static readonly HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();

        private static List<GameObject> s_built;

        private static List<KeyValuePair<MonoBehaviour, IEnumerator>> s_routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        public static bool hasQuit { get; internal set; }

        public static void RegisterScene(string _name, Action _build)
        {
            s_scenes[_name] = _build;
        }

        public static void RegisterPrefab(string _path, Func<GameObject> _build)
        {
            Resources.s_prefabs[_path] = _build;
        }

        public static void RegisterAssets(string _path, Object[] _assets)
        {
            Resources.s_assets[_path] = _assets;
        }

        /// <summary>
        /// The objects with no parent, the scene's and DontDestroyOnLoad's, in the order they were made.
        /// </summary>
        public static List<GameObject> Roots
        {
            get { return s_objects.Where(o => o.transform.parent == null).ToList(); }
        }

        public static void PressKey(KeyCode _key)
        {
            s_keysPressed.Add(_key);
        }

        public static void ApplicationPause(bool _paused)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (Runs(behaviour))
                {
                    behaviour.Send("OnApplicationPause", _paused);
                }
            }
        }

        /// <summary>
        /// One frame: Start for new scripts, Update, the layout pass, coroutines, then a pending scene
        /// load. Returns whether a scene was loaded.
        /// </summary>
        public static bool Frame(float _deltaTime)
        {
            Time.deltaTime = _deltaTime;
            s_keysDown.UnionWith(s_keysPressed);
            s_keysPressed.Clear();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.m_started && Runs(behaviour))
                {
                    behaviour.m_started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.m_started && Runs(behaviour))
                {
                    behaviour.Send("Update");
                }
            }
            foreach (GameObject root in Roots)
            {
                Layout(root.transform);
            }
            List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = s_routines;
            s_routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
            // Each coroutine moves on one step per frame whatever it yielded, because Resume never
            // reads the yielded value; in Unity, a yield such as WaitForSeconds decides when the
            // routine goes on.
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in routines)
            {
                if (routine.Key && routine.Key.gameObject.activeInHierarchy)
                {
                    Resume(routine.Key, routine.Value);
                }
            }
            s_keysDown.Clear();
            if (s_pendingScene == null)
            {
                return false;
            }
            Action build = s_scenes[s_pendingScene];
            s_pendingScene = null;
            foreach (GameObject root in Roots.Where(r => !r.m_dontDestroy))
            {
                root.DestroyTree();
            }
            Build(() =>
            {
                build();
                return null;
            });
            return true;
        }

        /// <summary>
        /// Destroys every object and forgets all progress, for a fresh start.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject root in Roots)
            {
                root.DestroyTree();
            }
            s_routines.Clear();
            s_pendingScene = null;
            s_keysPressed.Clear();
            hasQuit = false;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        internal static void Register(GameObject _object)
        {
            s_objects.Add(_object);
            if (s_built != null)
            {
                _object.m_pending = true;
                s_built.Add(_object);
            }
        }

        /// <summary>
        /// Runs a scene's or prefab's build, then sends Awake and OnEnable to what it made.
        /// </summary>
        internal static GameObject Build(Func<GameObject> _build)
        {
            List<GameObject> outer = s_built;
            List<GameObject> built = s_built = new List<GameObject>();
            GameObject root;
            try
            {
                root = _build();
            }
            finally
            {
                s_built = outer;
            }
            built.ForEach(o => o.m_pending = false);
            foreach (GameObject builtObject in built)
            {
                foreach (MonoBehaviour behaviour in builtObject.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (builtObject.activeInHierarchy)
                    {
                        behaviour.Enable();
                    }
                }
            }
            return root;
        }

        internal static void Resume(MonoBehaviour _owner, IEnumerator _routine)
        {
            try
            {
                if (_routine.MoveNext())
                {
                    s_routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(_owner, _routine));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Runs(MonoBehaviour _behaviour)
        {
            return _behaviour && _behaviour.enabled && _behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Children first, so a group sees its children's sizes; then scroll views clamp their content.
        /// </summary>
        private static void Layout(Transform _transform)
        {
            if (!_transform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Transform child in _transform.m_children.ToArray())
            {
                Layout(child);
            }
            VerticalLayoutGroup group = _transform.gameObject.GetComponent<VerticalLayoutGroup>();
            if (group != null && group.enabled)
            {
                group.Arrange();
            }
            ScrollRect scrollRect = _transform.gameObject.GetComponent<ScrollRect>();
            if (scrollRect != null && scrollRect.content != null)
            {
                scrollRect.Clamp();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode _key)
        {
            return Engine.s_keysDown.Contains(_key);
        }
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            Console.WriteLine(_message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static string identifier
        {
            // In this stub the identifier is fixed, unlike Unity, which gives the bundle
            // identifier set for the build.
            get { return "com.example.wordgame"; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer in this stub, unlike Unity, which gives the platform the game is
            // running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void OpenURL(string _url)
        {
            // Only prints the link here; Unity hands it to the system to open.
            Console.WriteLine("OpenURL " + _url);
        }

        public static void Quit()
        {
            // Prints and sets Engine.hasQuit, so the process goes on until the host stops it;
            // Unity closes the player application.
            Console.WriteLine("Quit");
            Engine.hasQuit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A plain value with no effect here; in Unity it controls when the device screen dims.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// Only reached on Android, which this is not: there is no Java VM here.
    /// </summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject()
        {
            throw new NotSupportedException("No Java VM on this platform");
        }

        public T GetStatic<T>(string _field)
        {
            throw new NotSupportedException();
        }

        public T Call<T>(string _method, params object[] _args)
        {
            throw new NotSupportedException();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string _className)
        {
        }
    }

    /// <summary>
    /// Kept in a file in the working directory, written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string c_file = "PlayerPrefs.txt";

        private static Dictionary<string, object> s_values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    foreach (string line in File.Exists(c_file) ? File.ReadAllLines(c_file) : new string[0])
                    {
                        string[] parts = line.Split('\t', 3);
                        s_values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : parts[2];
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string _key, int _defaultValue = 0)
        {
            return Values.TryGetValue(_key, out object value) && value is int number ? number : _defaultValue;
        }

        public static string GetString(string _key, string _defaultValue = "")
        {
            return Values.TryGetValue(_key, out object value) && value is string text ? text : _defaultValue;
        }

        public static void SetInt(string _key, int _value)
        {
            Values[_key] = _value;
        }

        public static void SetString(string _key, string _value)
        {
            Values[_key] = _value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Only Save writes the file, and the Quit shown here never calls it, unlike Unity, which
        /// also saves PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(c_file, Values.Select(p => (p.Value is int ? "int" : "string") + "\t" + p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string _text)
        {
            text = _text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// Text assets are read from Resources/ beside the program; prefabs and sprite sets are the ones
    /// the host registered; any other art is a blank placeholder named after its file.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();

        internal static readonly Dictionary<string, Object[]> s_assets = new Dictionary<string, Object[]>();

        public static T Load<T>(string _path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                // The path gets .json appended and is read from disk on each call; a missing file
                // throws here, where Unity's Resources.Load gives null.
                return (T)(Object)new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".json")));
            }
            if (typeof(T) == typeof(GameObject))
            {
                return s_prefabs.TryGetValue(_path, out Func<GameObject> build) ? (T)(Object)new GameObject(Path.GetFileName(_path), build) : null;
            }
            // Never null: any path, even one with no asset behind it, gives a new object in this
            // stub, unlike Unity, which gives null.
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(_path);
            return asset;
        }

        public static T[] LoadAll<T>(string _path) where T : Object
        {
            return s_assets.TryGetValue(_path, out Object[] assets) ? assets.OfType<T>().ToArray() : new T[0];
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string _name)
        {
            if (!Engine.s_scenes.ContainsKey(_name))
            {
                // Throws in this stub; Unity logs an error for a scene that is not in the build
                // and loads nothing.
                throw new ArgumentException("Scene '" + _name + "' is not registered");
            }
            Engine.s_pendingScene = _name;
        }
    }
}
