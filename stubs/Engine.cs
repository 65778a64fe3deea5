// Stand-in for the game engine (UnityEngine), which can't be had here: the world, the frame loop,
// time, level loading, input and the screen. StandIn holds the calls that only the host (the start
// program in play/, or a test) makes; everything else is the engine's own surface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        public const float FrameLength = 0.02f;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<string> clicks = new List<string>();
        internal static readonly Dictionary<int, float> slides = new Dictionary<int, float>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? pendingLevel;
        internal static int sliderCount;

        /// <summary>Builds scene N: the start's part, as the editor's scenes would be.</summary>
        public static Action<int> SceneBuilder;
        public static string DataPath = ".";
        public static bool QuitRequested { get; internal set; }
        /// <summary>What the last frame's OnGUI drew, in order.</summary>
        public static List<GuiEntry> Drawn { get; private set; } = new List<GuiEntry>();
        /// <summary>Icons drawn by OnDrawGizmos, with their positions.</summary>
        public static readonly List<(string icon, Vector3 position)> Icons = new List<(string, Vector3)>();
        /// <summary>Error lines written to the console: missing receivers and exceptions.</summary>
        public static readonly List<string> Log = new List<string>();
        public static IEnumerable<GameObject> Roots => live.Where(g => g.transform.parent == null).ToList();

        /// <summary>An empty world at time 0, with nothing held and the default screen.</summary>
        public static void Reset()
        {
            live.Clear(); destroyQueue.Clear(); clicks.Clear(); slides.Clear(); Icons.Clear(); Log.Clear();
            Drawn = new List<GuiEntry>();
            pendingLevel = null;
            QuitRequested = false;
            Time.time = 0;
            Time.deltaTime = FrameLength;
            Application.loadedLevel = 0;
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear();
            Screen.width = 1024;
            Screen.height = 768;
            QualitySettings.antiAliasing = 0;
        }

        /// <summary>Removes every root that DontDestroyOnLoad did not keep, then builds scene N.</summary>
        public static void LoadLevelNow(int level)
        {
            foreach (GameObject root in Roots.Where(r => !r.kept)) DestroyNow(root);
            Application.loadedLevel = level;
            SceneBuilder(level);
            AwakeAll(AllBehaviours());
        }

        /// <summary>Takes the object and all below it out of the world, so it runs only as the
        /// original that Instantiate copies.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.Tree())
            {
                t.gameObject.prefab = true;
                live.Remove(t.gameObject);
            }
        }

        public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }
        /// <summary>The next frame's button, toolbar item or grid item with this text is clicked.</summary>
        public static void Click(string text) => clicks.Add(text);
        /// <summary>The next frame's slider number N (counted from 0 in drawing order) moves to value.</summary>
        public static void Slide(int number, float value) => slides[number] = value;

        /// <summary>The editor's part: OnDrawGizmos on every live behaviour.</summary>
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour b in AllBehaviours()) Call(b, "OnDrawGizmos");
        }

        /// <summary>One frame of FrameLength seconds.</summary>
        public static void Frame()
        {
            AwakeAll(AllBehaviours());
            Time.deltaTime = FrameLength;
            Time.time += FrameLength;
            List<MonoBehaviour> all = AllBehaviours();
            foreach (MonoBehaviour b in all.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in all) Call(b, "FixedUpdate");
            Physics.Step(FrameLength);
            foreach (MonoBehaviour b in all) Call(b, "Update");
            var drawn = new List<GuiEntry>();
            GUI.drawn = drawn;
            sliderCount = 0;
            foreach (MonoBehaviour b in all)
            {
                GUI.color = Color.white;
                Call(b, "OnGUI");
            }
            Drawn = drawn;
            clicks.Clear();
            slides.Clear();
            foreach (AudioSource a in live.SelectMany(g => g.components).OfType<AudioSource>()) a.Advance(FrameLength);
            Input.down.Clear();
            Input.up.Clear();
            foreach (Object o in destroyQueue) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingLevel is int level)
            {
                pendingLevel = null;
                LoadLevelNow(level);
            }
        }

        static List<MonoBehaviour> AllBehaviours() => live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void AwakeAll(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.Tree())
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    live.Remove(t.gameObject);
                }
                go.transform.SetParentLocal(null);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Calls the behaviour's method of that name, with no argument or the one given. Returns
        /// false when it has none. An exception is written as an error line, as the engine does.
        /// </summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Error($"{type.Name}.{name}: {e.InnerException.GetType().Name}: {e.InnerException.Message}"
                    + e.InnerException.StackTrace?.Split('\n').FirstOrDefault());
            }
            return true;
        }

        internal static void Error(string line)
        {
            Log.Add(line);
            Console.Error.WriteLine(line);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string dataPath => StandIn.DataPath;
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(int level) => StandIn.pendingLevel = level;
        public static void Quit() => StandIn.QuitRequested = true;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => new Vector3(Screen.width / 2, Screen.height / 2, 0);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static bool showCursor { get; set; } = true;
        public static Resolution[] resolutions => new[] { (800, 600), (1024, 768), (1280, 720), (1920, 1080) }
            .Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    /// <summary>The keys that the scripts list, in their order.</summary>
    public enum KeyCode
    {
        Backspace, Delete, Tab, Return, Pause, Escape, Space, Keypad0, Keypad1, Keypad2, Keypad3, Keypad4,
        Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus,
        KeypadPlus, KeypadEnter, KeypadEquals, UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End,
        PageUp, PageDown, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, Alpha0, Alpha1,
        Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Quote, Comma, Minus, Period, Slash,
        Semicolon, LeftBracket, Backslash, RightBracket, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R,
        S, T, U, V, W, X, Y, Z, Numlock, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl,
        RightAlt, LeftAlt, LeftApple, LeftWindows, RightApple, RightWindows, Print, Menu, Mouse0, Mouse1, Mouse2,
        Mouse3, Mouse4, Mouse5, Mouse6, SysReq, Equals, BackQuote
    }
}
