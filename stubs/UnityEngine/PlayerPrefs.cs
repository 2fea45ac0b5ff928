// Stand-in for the Unity engine's PlayerPrefs: typed key/value settings kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps these values in a platform store, such as the registry on Windows or a plist on
    /// macOS, and also offers Save and DeleteAll. This stub keeps a JSON file under
    /// persistentDataPath and has neither of those methods.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object Gate = new object();
        private static Store store;
        private static string loadedFrom;

        /// <summary>The file the values live in; it follows Application.persistentDataPath.</summary>
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        /// <summary>Loads the file on first use and again whenever persistentDataPath points elsewhere.</summary>
        private static Store Current()
        {
            string path = FilePath;
            if (store == null || loadedFrom != path)
            {
                store = new Store();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    try
                    {
                        Store read = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                        if (read != null)
                        {
                            store.Ints = read.Ints ?? store.Ints;
                            store.Floats = read.Floats ?? store.Floats;
                            store.Strings = read.Strings ?? store.Strings;
                        }
                    }
                    catch (Exception e) when (e is JsonException || e is IOException)
                    {
                        Console.WriteLine("PlayerPrefs: could not read " + path + ": " + e.Message);
                    }
                }
            }
            return store;
        }

        /// <summary>Every change is written straight away, so nothing is lost without a Save or a clean quit.</summary>
        private static void Write()
        {
            Store s = Current();
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>A key holds one type at a time, as in Unity: setting it as another type replaces it.</summary>
        private static void Forget(Store s, string key)
        {
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (Gate)
            {
                int value;
                return Current().Ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (Gate)
            {
                Store s = Current();
                Forget(s, key);
                s.Ints[key] = value;
                Write();
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (Gate)
            {
                float value;
                return Current().Floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (Gate)
            {
                Store s = Current();
                Forget(s, key);
                s.Floats[key] = value;
                Write();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (Gate)
            {
                string value;
                return Current().Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Gate)
            {
                Store s = Current();
                Forget(s, key);
                s.Strings[key] = value ?? string.Empty;
                Write();
            }
        }

        public static bool HasKey(string key)
        {
            lock (Gate)
            {
                Store s = Current();
                return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (Gate)
            {
                Forget(Current(), key);
                Write();
            }
        }
    }
}
