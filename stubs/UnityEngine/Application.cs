// Stand-in for the Unity engine's Application: data folders that a setting can move, quit requests and OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Environment variable that moves <see cref="persistentDataPath"/>.</summary>
        public const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";
        /// <summary>Environment variable that moves <see cref="streamingAssetsPath"/>.</summary>
        public const string StreamingAssetsPathVariable = "GAME_STREAMING_ASSETS_PATH";

        private static string persistentOverride;
        private static string streamingOverride;

        /// <summary>
        /// Folder for saves and PlayerPrefs. Order: the value set here (null resets it), then
        /// GAME_PERSISTENT_DATA_PATH, then "Game" under the user's local app data (or the working folder).
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(persistentOverride))
                {
                    return persistentOverride;
                }
                string fromEnv = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (!string.IsNullOrEmpty(fromEnv))
                {
                    return fromEnv;
                }
                string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(local))
                {
                    local = Directory.GetCurrentDirectory();
                }
                return Path.Combine(local, "Game");
            }
            set { persistentOverride = value; }
        }

        /// <summary>
        /// Folder of the shipped data files. Order: the value set here (null resets it), then
        /// GAME_STREAMING_ASSETS_PATH, then "StreamingAssets" beside the running program.
        /// </summary>
        public static string streamingAssetsPath
        {
            get
            {
                if (!string.IsNullOrEmpty(streamingOverride))
                {
                    return streamingOverride;
                }
                string fromEnv = Environment.GetEnvironmentVariable(StreamingAssetsPathVariable);
                if (!string.IsNullOrEmpty(fromEnv))
                {
                    return fromEnv;
                }
                return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
            set { streamingOverride = value; }
        }

        /// <summary>
        /// True after <see cref="Quit"/> until <see cref="CancelQuit"/>. The frame loop reads it at the end of a
        /// frame, sends OnApplicationQuit once and stops if it is still set afterwards.
        /// </summary>
        public static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void CancelQuit()
        {
            QuitRequested = false;
        }

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }
    }
}
