// The start: does the engine's part for the game's scripts (layers, scenes and prefabs built in code, the frame
// loop) and reads typed lines from standard input standing in for screen, mouse and keyboard (see Commands).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        /// <summary>Seconds per frame of the stand-in frame loop.</summary>
        public const float FrameTime = 0.02f;

        private static bool registered;

        public static int Main(string[] args)
        {
            Boot();
            var commands = new Commands(Console.Out);
            Console.WriteLine("Started. Type 'help' for the commands.");
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                commands.Run(line);
            }
            Application.Quit();
            EngineLoop.RunFrame(FrameTime);
            // The engine's quit ends the process, and the game's background threads (LocalServer's) with it.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// The engine's start: the project's layers, the scene builders, the prefab templates, the event system, then the first
        /// scene, loaded on the first frame, which runs here.
        /// </summary>
        public static void Boot()
        {
            if (!registered)
            {
                registered = true;
                NameLayers();
                // The project's script execution order: the keyboard's hotkeys before the panels that close on the same keys.
                EngineLoop.SetExecutionOrder(typeof(Quavora.KeyboardManager), -100);
                StartScenes.Register();
                GameScene.Register();
            }
            StartPrefabs.Make();
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            UnityEngine.Object.DontDestroyOnLoad(events);
            SceneManager.LoadScene(StartScenes.Logo);
            EngineLoop.RunFrame(FrameTime);
        }

        /// <summary>The layers of the project's settings, as the scripts name and number them.</summary>
        private static void NameLayers()
        {
            LayerMask.SetLayerName(8, "Monster");
            LayerMask.SetLayerName(9, "PlacementWalkBox");
            LayerMask.SetLayerName(11, "Wall");
            LayerMask.SetLayerName(12, "Placement");
            LayerMask.SetLayerName(13, "Player");
            LayerMask.SetLayerName(14, "Pet");
            LayerMask.SetLayerName(15, "PetRange");
            LayerMask.SetLayerName(16, "PetForceRange");
            LayerMask.SetLayerName(21, "MonsterRange");
            LayerMask.SetLayerName(23, "MonsterBody");
            LayerMask.SetLayerName(24, "HumanoidBody");
            LayerMask.SetLayerName(27, "FriendBody");
        }
    }
}
