// Stand-in for the Unity engine's SceneManager and Scene: scenes are built in code by builders that the start registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name => sceneName;
    }

    public class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        // Scene names (LoadScene) and AsyncOperations (LoadSceneAsync) waiting for the next frame.
        private static readonly List<object> pending = new List<object>();
        private static string activeSceneName = "";

        /// <summary>Registers the code that makes the objects of the named scene (the engine's part of loading it).</summary>
        public static void RegisterSceneBuilder(string name, Action build)
        {
            builders[name] = build ?? throw new ArgumentNullException(nameof(build));
        }

        public static Scene GetActiveScene() => new Scene { sceneName = activeSceneName };

        /// <summary>Loads at the start of the next frame: every root object not kept with DontDestroyOnLoad is destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName)
        {
            if (CheckBuilder(sceneName))
            {
                pending.Add(sceneName);
            }
        }

        /// <summary>Like LoadScene, but the load waits while allowSceneActivation is false; progress stays at 0.9 until then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!CheckBuilder(sceneName))
            {
                return null;
            }
            var op = new AsyncOperation { sceneName = sceneName, progress = 0.9f };
            pending.Add(op);
            return op;
        }

        private static bool CheckBuilder(string sceneName)
        {
            if (sceneName != null && builders.ContainsKey(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        /// <summary>Called by EngineLoop at the start of a frame; an async load still held back blocks the ones queued after it.</summary>
        internal static void ProcessPendingLoads()
        {
            while (pending.Count > 0)
            {
                var next = pending[0];
                if (next is AsyncOperation op && !op.allowSceneActivation)
                {
                    return;
                }
                pending.RemoveAt(0);
                string sceneName = next as string ?? ((AsyncOperation)next).sceneName;
                Load(sceneName);
                if (next is AsyncOperation done)
                {
                    done.progress = 1f;
                    done.isDone = true;
                }
            }
        }

        private static void Load(string sceneName)
        {
            EngineLoop.UnloadSceneObjects();
            activeSceneName = sceneName;
            try
            {
                EngineLoop.Build(builders[sceneName]);
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
        }

        internal static void ResetState()
        {
            pending.Clear();
            activeSceneName = "";
        }
    }
}
