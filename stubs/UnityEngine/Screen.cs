// Stand-in for the Unity engine's Screen and Resolution: window size and full-screen state that SetResolution changes (default 1920x1080 full screen),
// kept in PlayerPrefs as the engine keeps them between runs.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private static Resolution monitor = new Resolution { width = 1920, height = 1080 };

        private const string WidthKey = "Screen.width";
        private const string HeightKey = "Screen.height";
        private const string FullScreenKey = "Screen.fullScreen";

        /// <summary>Window size in pixels: the last one set, in this run or an earlier one.</summary>
        public static int width => PlayerPrefs.GetInt(WidthKey, 1920);
        public static int height => PlayerPrefs.GetInt(HeightKey, 1080);
        public static bool fullScreen => PlayerPrefs.GetInt(FullScreenKey, 1) == 1;

        /// <summary>The display's own mode (not the window's).</summary>
        public static Resolution currentResolution
        {
            get { return monitor; }
        }

        /// <summary>The common 16:9, 16:10 and 4:3 modes that fit the display, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[,] modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }, { 1920, 1200 }, { 2560, 1440 }, { 3840, 2160 } };
                var list = new System.Collections.Generic.List<Resolution>();
                for (int i = 0; i < modes.GetLength(0); i++)
                {
                    if (modes[i, 0] <= monitor.width && modes[i, 1] <= monitor.height)
                    {
                        list.Add(new Resolution { width = modes[i, 0], height = modes[i, 1] });
                    }
                }
                return list.ToArray();
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "Screen size must be positive: " + width + "x" + height);
            }
            PlayerPrefs.SetInt(WidthKey, width);
            PlayerPrefs.SetInt(HeightKey, height);
            PlayerPrefs.SetInt(FullScreenKey, fullscreen ? 1 : 0);
        }

        /// <summary>Sets the display mode that currentResolution reports and resolutions fit (for the start or tests).</summary>
        public static void SetDisplay(int width, int height)
        {
            monitor = new Resolution { width = width, height = height };
        }
    }
}
