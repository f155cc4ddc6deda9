// Stands in for the Unity engine: the few calls a host (the example or a test) uses to play the
// engine's part: start afresh, step frames, set the input, screen and platform, name the scenes,
// and read what the game asked of the phone and the application.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Host
    {
        internal static AndroidJavaObject activity;

        /// <summary>Scene names in build order; a scene's build index is its place here.</summary>
        public static List<string> SceneNames { get; } = new List<string>();
        /// <summary>What a scene holds, built in code when that scene opens.</summary>
        public static Dictionary<string, Action> SceneBuilders { get; } = new Dictionary<string, Action>();
        /// <summary>Each call made on the Android activity: method and arguments.</summary>
        public static List<(string Method, object[] Args)> ActivityCalls { get; } = new List<(string, object[])>();
        public static List<string> Toasts { get; } = new List<string>();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static List<string> Logs { get; } = new List<string>();
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions the scripts threw from engine callbacks, logged as Unity does.</summary>
        public static List<Exception> Exceptions
        {
            get { return Engine.exceptions; }
        }

        /// <summary>
        /// A fresh engine: no objects, empty PlayerPrefs, the given persistentDataPath, a 1920 x 1080
        /// screen, not Android, no scenes.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            Engine.Clear();
            PlayerPrefs.values.Clear();
            Input.nextTouches.Clear();
            Input.nextKeys.Clear();
            Input.acceleration = Vector3.zero;
            Screen.width = 1920;
            Screen.height = 1080;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.persistentDataPath = persistentDataPath;
            QualitySettings.shadows = ShadowQuality.All;
            AudioListener.volume = 1;
            RenderSettings.ambientIntensity = 1;
            SceneManager.active = new Scene { name = "", buildIndex = -1 };
            SceneNames.Clear();
            SceneBuilders.Clear();
            ActivityCalls.Clear();
            Toasts.Clear();
            OpenedUrls.Clear();
            Logs.Clear();
            QuitRequested = false;
            activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", null);
        }

        /// <summary>Runs frames: Starts, FixedUpdate, Update, due invokes, coroutines, a scene load.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static float DeltaTime
        {
            get { return Engine.deltaTime; }
            set { Engine.deltaTime = value; }
        }

        /// <summary>Touches that the next frame sees.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.nextTouches.Clear();
            Input.nextTouches.AddRange(touches);
        }

        /// <summary>A key that goes down in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.nextKeys.Add(key);
        }

        public static void SetAcceleration(Vector3 acceleration)
        {
            Input.acceleration = acceleration;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        /// <summary>Makes the named scene the active one and runs its builder, if it has one.</summary>
        public static void OpenScene(string name)
        {
            SceneManager.active = new Scene { name = name, buildIndex = SceneNames.IndexOf(name) };
            if (SceneBuilders.TryGetValue(name, out Action build))
            {
                build();
            }
        }
    }
}
