// Stand-in for the Unity player's runtime services: Application (an Android phone, scene loading
// handed to the host), Time (driven by the host's frame loop), Screen, Input (set by the host),
// PlayerPrefs (a file under persistentDataPath), Debug (printed), and the attributes and enums the
// game's scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host drives these imitations of the player's services. It advances Time each frame and
    /// presses keys and fingers through Input. AsyncOperation.TickAll turns each async load whose
    /// activation is allowed into a LoadLevel request. PlayerPrefs keeps type-tagged values in a
    /// text file that is rewritten on every change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string text) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WP8Player, MetroPlayerARM }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }
    public enum KeyCode { None, Escape, Space, Return, Menu, Backspace }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>The host sets the device language.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The data folder the host sets (./data or GAME_DATA).</summary>
        public static string persistentDataPath { get; set; } = "data";
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string loadedLevelName { get { return Engine.LoadedLevel; } }
        public static bool isLoadingLevel { get { return Engine.PendingLevel != null; } }
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(string name)
        {
            Debug.Log("[scene] loading " + name);
            Engine.PendingLevel = name;
        }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation(name);
            AsyncOperation.pending.Add(op);
            return op;
        }
        public static void OpenURL(string url) { Console.WriteLine("[app] open URL " + url); }
        public static void Quit() { Console.WriteLine("[app] quit"); Quitting = true; }
        /// <summary>Set once the game asked to quit; the host ends.</summary>
        public static bool Quitting { get; set; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        private readonly string level;
        private bool requested;
        public AsyncOperation(string level) { this.level = level; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// Gives a fixed 1 or 0.9 rather than Unity's real load progress, and isDone turns true as
        /// soon as the load is handed on rather than when it finishes.
        /// </summary>
        public float progress { get { return allowSceneActivation ? 1f : 0.9f; } }
        public bool isDone { get { return requested; } }
        /// <summary>At the end of a frame, a load whose activation is allowed is handed on.</summary>
        internal static void TickAll()
        {
            foreach (var op in pending.Where(o => o.allowSceneActivation).ToArray())
            {
                pending.Remove(op);
                op.requested = true;
                Application.LoadLevel(op.level);
            }
        }
    }

    public static class Time
    {
        private static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Sums the frame times instead of reading the clock, unlike Unity. In the same way,
        /// timeSinceLevelLoad and fixedTime just mirror time, and timeSinceLevelLoad is not reset
        /// on a scene load.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
        internal static bool inFixed;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * scale;
            time += deltaTime;
        }
        internal static void Reset() { scale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static int pressedFrame = -1;
        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (pressedFrame != Time.frameCount + 1) pressed.Clear();
            pressedFrame = Time.frameCount + 1;
            pressed.Add(key);
        }
        public static bool GetKeyDown(KeyCode key) { return pressedFrame == Time.frameCount && pressed.Contains(key); }
        /// <summary>
        /// True only on the frame the key was pressed, unlike Unity, where GetKey stays true while
        /// the key is held. GetKeyUp, GetMouseButtonDown and touchCount always give false or zero
        /// here.
        /// </summary>
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static Vector3 acceleration { get; set; }
        public static int touchCount { get { return 0; } }
        private static readonly bool[] held = new bool[3];
        /// <summary>The host holds or lets go of a mouse button (a finger on the screen).</summary>
        public static void HoldMouseButton(int b, bool down) { held[b] = down; }
        public static bool GetMouseButtonDown(int b) { return false; }
        public static bool GetMouseButton(int b) { return held[b]; }
        public static Vector3 mousePosition { get; set; }
        /// <summary>A new start of the game: no key pressed, no finger down.</summary>
        internal static void Reset() { pressed.Clear(); pressedFrame = -1; System.Array.Clear(held, 0, held.Length); acceleration = mousePosition = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var tab = line.IndexOf('\t');
                            if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }
        private static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 'n' ? '\n' : s[i] == 't' ? '\t' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        private static void Put(string key, string tagged) { Values[key] = tagged; Save(); }
        private static string Get(string key, char tag)
        {
            return Values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == tag ? v.Substring(1) : null;
        }

        /// <summary>
        /// Every set rewrites the file at once, whereas Unity writes preferences on Save or when
        /// the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Put(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put(key, "s" + value); }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>A new start of the player reads the data folder afresh.</summary>
        internal static void Unload() { values = null; }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); Engine.Errors.Add(message?.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception ex) { LogError(ex.ToString()); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name)
        {
            int i = layers.IndexOf(name);
            // An unknown name is added as a new layer here, unlike Unity, which gives -1.
            if (i < 0) { i = layers.Count; layers.Add(name); }
            return i;
        }
        public static string LayerToName(int layer) { return layer < layers.Count ? layers[layer] : ""; }
        public static int GetMask(params string[] names) { return names.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Always false, since this stub draws no button, whereas in Unity it gives true when the
        /// button is clicked.
        /// </summary>
        public static bool Button(Rect r, string text) { return false; }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
}
