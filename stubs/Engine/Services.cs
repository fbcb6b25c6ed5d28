// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Cursor, Application, Debug,
// PlayerPrefs (kept in memory, written to a file on Save), Resources (assets the host registered),
// QualitySettings, SystemInfo, Physics (box colliders under a ray along z), Caching, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Release = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool GetKeyDown(KeyCode k) { return s_Down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return s_Up.Contains(k); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }

        /// <summary>
        /// Each pending key counts as held for exactly one frame: it is down this frame, and up and
        /// no longer held the next frame. Unity instead follows the real key state across any
        /// number of frames.
        /// </summary>
        internal static void BeginFrame()
        {
            s_Up = s_Release;
            s_Held.ExceptWith(s_Release);
            s_Down = new HashSet<KeyCode>(s_Pending);
            s_Held.UnionWith(s_Pending);
            s_Release = new HashSet<KeyCode>(s_Pending);
            s_Pending.Clear();
        }
        internal static void Reset()
        {
            s_Pending.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Release.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        internal static void Reset() { width = 1280; height = 720; }
        static Screen() { Reset(); }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>The texture last given to SetCursor (null for the system cursor).</summary>
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
        internal static void Reset() { visible = true; current = null; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback s_LogCallback;
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always true here, while Unity gives false in edit mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
        public static void Quit() { EngineHost.Quit(); }
        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

        internal static void Log(string message, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Console.Error.WriteLine(type + ": " + message);
            s_LogCallback?.Invoke(message, stack, type);
            logMessageReceived?.Invoke(message, stack, type);
        }
        internal static void Reset() { s_LogCallback = null; logMessageReceived = null; platform = RuntimePlatform.LinuxPlayer; loadedLevelName = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message + "", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message + "", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message + "", "", LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
    }

    public static class PlayerPrefs
    {
        internal static string s_Path = "PlayerPrefs.json";
        internal static bool s_Loaded;
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store s_Store = new Store();

        static Store Data
        {
            get
            {
                if (!s_Loaded)
                {
                    s_Loaded = true;
                    s_Store = s_Path != null && File.Exists(s_Path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(s_Path)) : new Store();
                }
                return s_Store;
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
        public static void Save()
        {
            if (s_Path != null) File.WriteAllText(s_Path, JsonConvert.SerializeObject(Data));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.s_Resources.TryGetValue(path, out Object o) && o ? o : null; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// Nothing is unloaded; registered assets stay in the table, unlike Unity, which frees
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class QualitySettings
    {
        public static string[] names { get; set; }
        static int s_Level;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        internal static void Reset() { names = new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; s_Level = names.Length - 1; }
        static QualitySettings() { Reset(); }
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize { get; set; }
        public static int systemMemorySize { get; set; }
        public static string deviceModel { get; set; }
        public static string graphicsDeviceVendor { get; set; }
        public static int graphicsDeviceVendorID { get; set; }
        public static string graphicsDeviceName { get; set; }
        public static int graphicsDeviceID { get; set; }
        public static string graphicsDeviceVersion { get; set; }
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; }
        public static int maxTextureSize { get; set; }
        internal static void Reset()
        {
            graphicsMemorySize = 1024; systemMemorySize = 8192; deviceModel = "Engine stand-in";
            graphicsDeviceVendor = "none"; graphicsDeviceVendorID = 0; graphicsDeviceName = "none"; graphicsDeviceID = 0;
            graphicsDeviceVersion = "none"; graphicsDeviceType = Rendering.GraphicsDeviceType.Null; maxTextureSize = 8192;
        }
        static SystemInfo() { Reset(); }
    }

    public static class Physics
    {
        // A ray finds the live colliders whose world box holds the ray's x and y (the scripts cast along z).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            // The ray's direction is ignored, so every hit lies straight along z from the origin,
            // unlike Unity, which follows the ray's direction.
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled)
                .Where(c => { Bounds b = c.bounds; return ray.origin.x >= b.min.x && ray.origin.x <= b.max.x && ray.origin.y >= b.min.y && ray.origin.y <= b.max.y; })
                .Select(c => new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, c.bounds.center.z), distance = Mathf.Abs(c.bounds.center.z - ray.origin.z) })
                .Where(h => h.distance <= maxDistance).OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }

    public static class Caching
    {
        /// <summary>
        /// These answers are fixed: nothing is ever cached and clearing always reports success,
        /// while Unity checks and empties a real cache.
        /// </summary>
        public static bool IsVersionCached(string url, Hash128 hash) { return false; }
        public static bool CleanCache() { return true; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLCore = 17 }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
