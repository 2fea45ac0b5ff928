using System;
using System.IO;
using Keplerth;
using Mirror;
using Start;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A fresh start for each test: the data folders point at a temporary folder (the shipped StreamingAssets
    /// copied into it), the engine is reset and the start boots the first scene. Run typed lines with Type.
    /// </summary>
    public abstract class StartFixture : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Output = new StringWriter();

        protected StartFixture()
        {
            CopyTree(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Path.Combine(Dir, "StreamingAssets"));
            Application.streamingAssetsPath = Path.Combine(Dir, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(Dir, "data");
            // The same draws each run (a world made without a seed draws its seed), so that a test sees the same world every time.
            UnityEngine.Random.InitState(2);
            Restart();
        }

        /// <summary>What a new run of the program starts from: the engine, the loaded mods and the font, not the files.</summary>
        protected void Restart()
        {
            EngineLoop.Reset();
            Input.ResetAll();
            Workshop.isLoaded = false;
            Program.Boot();
            ResourceConfig.resourceConfig.LoadFont();
        }

        protected void Type(params string[] lines)
        {
            var commands = new Commands(Output);
            foreach (string line in lines)
            {
                commands.Run(line);
            }
        }

        protected static string Screen(string path = null) => Commands.Print(path);

        protected static T Get<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();

        public void Dispose()
        {
            if (NetworkManager.singleton != null)
            {
                NetworkManager.singleton.StopHost();
            }
            KNetworkManager.isMultiple = false;
            KNetworkManager.ResetManager();
            EngineLoop.Reset();
            Application.persistentDataPath = null;
            Application.streamingAssetsPath = null;
            Config.SelectLanguage = LanguageType.English;
            Config.ResetLanguage(null);
            Workshop.SubscripteMods.Clear();
            Workshop.isLoaded = false;
            Directory.Delete(Dir, true);
        }

        private static void CopyTree(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dir.Replace(from, to));
            }
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, file.Replace(from, to));
            }
        }
    }
}
