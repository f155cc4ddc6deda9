// Stands in for the Unity engine: time, touch and key input, screen, platform, stored settings,
// quality and render settings, the log and the scene manager, as the host sets them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return (float)Engine.time; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly List<Touch> nextTouches = new List<Touch>();
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Length; } }
        public static Vector3 acceleration { get; internal set; }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        internal static void BeginFrame()
        {
            touches = nextTouches.ToArray();
            nextTouches.Clear();
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
        }

        internal static void EndFrame()
        {
            touches = new Touch[0];
            keys.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; internal set; } = "";

        /// <summary>
        /// Only sets a flag on the host, unlike a Unity player, which closes the application.
        /// </summary>
        public static void Quit()
        {
            UnityStandIn.Host.QuitRequested = true;
        }

        /// <summary>
        /// Records the address on the host and opens nothing, unlike Unity, which hands it to the
        /// operating system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            UnityStandIn.Host.OpenedUrls.Add(url);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        /// <summary>
        /// Does nothing here: values live only in the in-memory dictionary and are lost with the
        /// process, unlike Unity, which writes them to disk.
        /// </summary>
        public static void Save()
        {
        }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            UnityStandIn.Host.Logs.Add(message?.ToString());
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            UnityStandIn.Host.Logs.Add(message?.ToString());
            Console.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}
