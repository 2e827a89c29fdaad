// Stand-in for the Unity engine (UnityEngine): time, input, prefs, random numbers, logging, the
// application and device, resources, scenes, attributes and the UI input field. Only what the
// game's scripts call; the state the host sets or reads back is kept in plain static members.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime, unscaledDeltaTime;
        public static double timeAsDouble, realtimeAsDouble;

        public static float time => (float)timeAsDouble;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));

        /// <summary>The upper end left out.</summary>
        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);
    }

    public enum LogType
    {
        Log = 3
    }

    public static class Debug
    {
        /// <summary>Every message logged, in order.</summary>
        public static readonly List<string> logged = new List<string>();

        public static void Log(object message) => logged.Add(message?.ToString());

        public static void LogError(object message) => logged.Add(message?.ToString());
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> openedURLs = new List<string>();
        public static readonly List<string> screenshots = new List<string>();
        public static bool quitRequested;

        public static bool isEditor => false;

        private static string dataPath;

        /// <summary>The app's data folder, which is always there on a device: made on first use.</summary>
        public static string persistentDataPath =>
            dataPath ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-stand-in-" + Environment.ProcessId)).FullName;

        public static void OpenURL(string url) => openedURLs.Add(url);

        public static void Quit() => quitRequested = true;

        private static readonly List<string> capturing = new List<string>();

        /// <summary>Writes a blank placeholder image in place of the frame, under persistentDataPath,
        /// when the next frame starts: the engine writes the file after the call has returned.</summary>
        public static void CaptureScreenshot(string filename) => capturing.Add(filename);

        internal static void WriteScreenshots()
        {
            foreach (string filename in capturing)
            {
                string path = Path.Combine(persistentDataPath, filename);
                File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                screenshots.Add(path);
            }
            capturing.Clear();
        }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            openedURLs.Clear();
            screenshots.Clear();
            capturing.Clear();
            quitRequested = false;
            SystemInfo.deviceModel = "Stand-in device";
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in device";
    }

    public class TextAsset : Object
    {
        public readonly byte[] bytes;

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }

        public TextAsset(byte[] bytes) => this.bytes = bytes;

        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered, else a text file from a Resources folder shipped
        /// beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Host.prefabs.TryGetValue(path, out Object prefab))
                return prefab as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) == typeof(TextAsset) && File.Exists(file))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } as T;
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int activeBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeBuildIndex };

        /// <summary>Takes effect at the end of the frame: every object not kept on load is destroyed.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SocialPlatforms
{
}
