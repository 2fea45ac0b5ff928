// Stand-in for the Unity engine's Resources: no asset files ship, so art loads as a blank placeholder named after its path; prefabs come from Register.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> Registered = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<(string, Type), Object> Placeholders = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// Puts an asset (typically a prefab GameObject the start builds in code) at a Resources path; Load and
        /// LoadAll return it before any placeholder. Several assets may share a path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            string key = Normalize(path);
            List<Object> list;
            if (!Registered.TryGetValue(key, out list))
            {
                list = new List<Object>();
                Registered[key] = list;
            }
            list.Add(asset);
        }

        /// <summary>Without a type only registered assets are found (the type of a placeholder is unknown).</summary>
        public static Object Load(string path)
        {
            return Find(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Find(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object[] LoadAll(string path)
        {
            return FindAll(path, typeof(Object)).ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return FindAll(path, systemTypeInstance).ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = FindAll(path, typeof(T)).Cast<T>().ToList();
            if (found.Count == 0)
            {
                T placeholder = (T)Placeholder(path, typeof(T));
                if (placeholder != null)
                {
                    found.Add(placeholder);
                }
            }
            return found.ToArray();
        }

        /// <summary>Drops placeholders that have been destroyed, so a later Load makes a fresh one.</summary>
        public static void UnloadUnusedAssets()
        {
            foreach (var key in Placeholders.Where(p => p.Value == null).Select(p => p.Key).ToList())
            {
                Placeholders.Remove(key);
            }
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        private static Object Find(string path, Type type)
        {
            List<Object> list;
            return Registered.TryGetValue(Normalize(path), out list) ? list.FirstOrDefault(o => o != null && type.IsInstanceOfType(o)) : null;
        }

        /// <summary>Registered assets of the type at the path (a file or a folder), then those in folders below it.</summary>
        private static IEnumerable<Object> FindAll(string path, Type type)
        {
            string key = Normalize(path);
            string prefix = key.Length == 0 ? string.Empty : key + "/";
            return Registered
                .Where(p => p.Key == key || p.Key.StartsWith(prefix, StringComparison.Ordinal))
                .OrderBy(p => p.Key == key ? 0 : 1)
                .SelectMany(p => p.Value)
                .Where(o => o != null && type.IsInstanceOfType(o));
        }

        /// <summary>
        /// The same blank object for each path and type, named after the last path segment. GameObjects and
        /// components get none: a missing prefab is null, as in Unity.
        /// </summary>
        private static Object Placeholder(string path, Type type)
        {
            if (type == null || type.IsAbstract || type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            string key = Normalize(path);
            Object asset;
            if (Placeholders.TryGetValue((key, type), out asset) && asset != null)
            {
                return asset;
            }
            asset = (Object)Activator.CreateInstance(type, true);
            int slash = key.LastIndexOf('/');
            asset.name = slash >= 0 ? key.Substring(slash + 1) : key;
            Placeholders[(key, type)] = asset;
            return asset;
        }
    }
}
