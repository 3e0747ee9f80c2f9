// Stand-in for the Unity engine, which is not rebuilt here: the screen, time, input, settings and
// stored preferences of the player, kept in memory for the run. The Host class sets what the
// device would report.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float unscaledDeltaTime { get; internal set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions { get; internal set; } = new Resolution[0];

        /// <summary>
        /// The display's own size, which SetResolution does not change.
        /// </summary>
        public static Resolution currentResolution { get; internal set; } = new Resolution { width = 1920, height = 1080 };

        internal static Resolution? s_requested;

        /// <summary>
        /// Takes effect when the current frame ends: until then width and height report the old
        /// size.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_requested = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> s_ints = new Dictionary<string, int>();

        public static bool HasKey(string key) => s_ints.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => s_ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => s_ints[key] = value;
        public static void DeleteAll() => s_ints.Clear();

        /// <summary>
        /// Values live in memory for the run, so there is nothing to write.
        /// </summary>
        public static void Save()
        {
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input
    {
        public static bool anyKeyDown { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
