/*
 * Drives the start menu with typed lines (click, type, slide, choose, key, wait) and checks the
 * result through Screen dumps, components and the saved data. Most tests first wait 110 frames so
 * the logo scene gives way to StartGame. Restart boots again in the same temporary folder, so
 * settings, saves and mod choices written before it must come back after it. Screen text has the
 * form "path [Component, off] 'label'", which the assertions match as substrings.
 */
using System.IO;
using System.Linq;
using Keplerth;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start-menu jobs, run through the start's scenes, the frame loop and typed lines.</summary>
    public class StartMenuTests : StartFixture
    {
        /// <summary>
        /// Object paths the lines address; each ends in a slash so a child's name is appended
        /// straight after it.
        /// </summary>
        const string Chars = "Canvas/ReadCharSavesUi/";
        const string Create = "Canvas/CreatCharUi/";
        const string Maps = "Canvas/ReadMapsUi/";
        const string NewMap = "Canvas/CreatMapUi/";
        const string Set = "Canvas/EscUI/SettingBg/";
        const string Keys = "Canvas/EscUI/KeyBindingsUI/";
        const string Multi = "Canvas/MultiPlayerUi/";

        /// <summary>
        /// Creates a character with the default looks and difficulty; the character list must
        /// already be showing.
        /// </summary>
        void NewCharacter(string name)
        {
            Type("click " + Chars + "CharSavesNormal/CreateChar", "type " + Create + "NameInput " + name, "click " + Create + "Next");
        }

        [Fact]
        public void TheLogoLeadsToTheMenuInTheSelectedLanguage()
        {
            // The preference is set before Restart so that the boot picks the language up.
            PlayerPrefs.SetInt("ModLanguage", (int)LanguageType.Chinese);
            Restart();
            Assert.Equal("Logo", SceneManager.GetActiveScene().name);

            Type("wait 110");

            Assert.Equal("StartGame", SceneManager.GetActiveScene().name);
            Assert.Contains("Canvas/StartUi/SinglePlayer [Button] '单人游戏'", Screen());
        }

        [Fact]
        public void SettingsAreKeptAndApplyAfterARestartAndCancelLeavesThem()
        {
            const string row = Keys + "Scroll/Viewport/Content/MoveUp/BtnPrimary";
            Type("wait 110", "click Canvas/StartUi/Setting", "slide " + Set + "Music 0.3", "slide " + Set + "UiScale 120",
                "choose " + Set + "Language Simplified Chinese", "click " + Set + "Font",
                "click Canvas/EscUI/FontFamilyBg/Scroll/Viewport/Content/FontFamilyItem(Clone)[1]", "click Canvas/EscUI/FontFamilyBg/Apply",
                "click Canvas/EscUI/FontFamilyBg/Back", "click " + Set + "KeyBindings", "click " + row, "click " + row, "key I",
                "click " + Keys + "Apply", "click " + Keys + "Back", "click " + Set + "OK");

            // Restart keeps the folder and the preferences, so only what OK stored can explain the
            // values checked below.
            Restart();
            Type("wait 110");
            Assert.Contains("'单人游戏'", Screen("Canvas/StartUi"));
            // A UiScale of 120 shows as a scale factor of 1.2.
            Assert.Equal(1.2f, Get<CanvasScaler>("Canvas").scaleFactor, 3);
            Type("click Canvas/StartUi/Setting");
            Assert.Equal(0.3f, Get<Slider>(Set + "Music").value, 3);
            Assert.Contains("'Pixel'", Screen(Set + "Font"));
            KeyBindings.GetKeyCode(KeyBindingType.MoveUp, out KeyCode up, out _);
            Assert.Equal(KeyCode.I, up);
            Assert.True(File.Exists(Config.GlobalFilePath + Config.KeybindingDataFileName));

            // Cancel after new values must leave the stored volume and UI scale as OK saved them.
            Type("slide " + Set + "Music 0.9", "slide " + Set + "UiScale 60", "click " + Set + "Cancel");
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("BgSoundVolume"), 3);
            Assert.Equal(120, PlayerPrefs.GetInt("UiScale"));
            // Returns the key bindings to their defaults through the menu.
            Type("click Canvas/StartUi/Setting", "click " + Set + "KeyBindings", "click " + Keys + "Reset", "click " + Keys + "Apply");
        }

        [Fact]
        public void TheChosenFontReachesTheLabelsAtOnceAndAfterARestart()
        {
            Type("wait 110", "click Canvas/StartUi/Setting");
            // The label is fetched before the font is picked, so the next assertion shows the
            // existing label changing in place.
            var label = Get<Text>(Set + "OK/Text");
            Assert.Equal("Arial", label.font.name);

            Type("click " + Set + "Font", "click Canvas/EscUI/FontFamilyBg/Scroll/Viewport/Content/FontFamilyItem(Clone)[1]");
            // Picking a font item alone, before Apply, already changes the labels.
            Assert.Equal("Pixel", label.font.name);
            Type("click Canvas/EscUI/FontFamilyBg/Apply", "click Canvas/EscUI/FontFamilyBg/Back", "click " + Set + "OK");
            Restart();
            Type("wait 110");
            Assert.Equal("Pixel", Get<Text>("Canvas/StartUi/Setting/Text").font.name);
        }

        [Fact]
        public void AWindowedSizeIsKeptAfterARestart()
        {
            // FullScreen is switched off before a windowed size of 1280 × 720 is chosen.
            Type("wait 110", "click Canvas/StartUi/Setting", "click " + Set + "FullScreen", "choose " + Set + "Resolution 1280 X 720",
                "click " + Set + "OK");
            Restart();
            Type("wait 110", "click Canvas/StartUi/Setting");

            Assert.Contains(Set + "FullScreen [Button] 'Off'", Screen(Set + "FullScreen"));
            Assert.Contains("'1280 X 720'", Screen(Set + "Resolution"));
            // 720 / 1080 = 0.667, the window's height over 1080.
            Assert.Equal(720 / 1080f, Get<CanvasScaler>("Canvas").scaleFactor, 3);
        }

        [Fact]
        public void ACharacterIsCreatedListedAndDeleted()
        {
            // The Hardcore choice shows as 'Hard' in the character list.
            Type("wait 110", "click Canvas/StartUi/SinglePlayer", "click " + Chars + "CharSavesNormal/CreateChar",
                "type " + Create + "NameInput Ada", "click " + Create + "SexSwitch", "click " + Create + "BodyNext",
                "click " + Create + "Difficulty/Hardcore", "click " + Create + "Next");

            string list = Screen(Chars);
            Assert.Contains("SelectCharButton(Clone)/Name 'Ada'", list);
            Assert.Contains("SelectCharButton(Clone)/Difficult 'Hard'", list);
            Type("click " + Chars + "CharSavesNormal/Delete", "click " + Chars + "CharSavesDelete/Yes");
            Assert.DoesNotContain("Ada", Screen(Chars));
            // Deleting empties PlayerStates as well, not only the list.
            Assert.Empty(PlayerStates.AllState());
        }

        [Fact]
        public void AnEmptyNameIsRefused()
        {
            // The second line types an empty name over "Ada"; Next must then stay off and nothing
            // be saved.
            Type("wait 110", "click Canvas/StartUi/SinglePlayer", "click " + Chars + "CharSavesNormal/CreateChar",
                "type " + Create + "NameInput Ada", "type " + Create + "NameInput", "click " + Create + "Next");

            Assert.Contains(Create + "Next [Button, off]", Screen(Create + "Next"));
            Assert.Empty(PlayerStates.AllState());
        }

        [Fact]
        public void AWorldIsMadeFromItsSeedListedAndDeleted()
        {
            Type("wait 110", "click Canvas/StartUi/SinglePlayer");
            NewCharacter("Ada");
            Type("click " + Chars + "CharSavesNormal/Start");
            // A and B share seed 12345 and C uses 999, so the same-seed pair and the different
            // pair can be compared.
            foreach (var (name, seed) in new[] { ("A", "12345"), ("B", "12345"), ("C", "999") })
            {
                Type("click " + Maps + "MapSavesNormal/CreateMap", "type " + NewMap + "Name " + name, "type " + NewMap + "Seed " + seed,
                    "click " + NewMap + "Create");
            }

            Assert.Contains("/MapSeed 'Seed:12345'", Screen(Maps));
            Assert.Equal(Surface("A"), Surface("B"));
            Assert.NotEqual(Surface("A"), Surface("C"));
            // Delete acts on the selected world; the assertions expect C, the last one made, to
            // go, leaving two states.
            Type("click " + Maps + "MapSavesNormal/Delete", "click " + Maps + "MapSavesDelete/Yes");
            Assert.DoesNotContain("'C'", Screen(Maps));
            Assert.Equal(2, WorldStates.LoadStates().Count);
        }

        /// <summary>The biomes of a stretch of the world's surface, as the map's generator for floor 0 makes them.</summary>
        static uint[] Surface(string world)
        {
            // Selects the named world, then works on a clone of floor 0's map creator taken from
            // the TiledMap prefab and initialises the clone for floor 0.
            WorldStates.CurSelectIndex = WorldStates.States.Values.First(w => w.MapName == world).Index;
            var floors = Start.GamePrefabs.TiledMap.GetComponent<TiledMapCreate>();
            var map = (TiledCreateMap)floors.createMap[floors.GetCurType(0)].Clone();
            map.Init(0);
            // Samples a 20 × 20 grid: x = (i % 20) × 10 and y = (i / 20) × 10, so i = 21 gives
            // (10, 10) and i = 399 gives (190, 190).
            return Enumerable.Range(0, 400).Select(i => map.GetEcological(i % 20 * 10, i / 20 * 10)).ToArray();
        }

        void StartAWorld()
        {
            // The character list must be showing; the lines end by starting the new world A.
            NewCharacter("Ada");
            Type("click " + Chars + "CharSavesNormal/Start", "click " + Maps + "MapSavesNormal/CreateMap", "type " + NewMap + "Name A",
                "click " + NewMap + "Create", "click " + Maps + "MapSavesNormal/Start");
        }

        [Fact]
        public void StartingAWorldGoesThroughTheLoadingScreenToTheGame()
        {
            Type("wait 110", "click Canvas/StartUi/SinglePlayer");
            StartAWorld();

            // Right after Start the loading scene is active, and 60 frames later the game scene.
            Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
            Type("wait 60");
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AHostGameStartsAndEntersTheWorld()
        {
            Type("wait 110", "click Canvas/StartUi/MultiPlayer", "click " + Multi + "SelectMutiTypeUi/Host");
            StartAWorld();
            Type("wait 60");

            // A host is both server and client, and the only player on the server is the local
            // one.
            Assert.True(NetworkServer.active && NetworkClient.active);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.Same(Config.PlayerObj, KNetworkManager.AllPlayersOnServer.Single());
        }

        [Fact]
        public void AMissingSaveIsLeftOutOfTheList()
        {
            Type("wait 110", "click Canvas/StartUi/SinglePlayer");
            NewCharacter("Ada");
            // Removes the save files behind the entry while the list still holds it.
            foreach (string file in Directory.GetFiles(Config.CharacterDataFilePath, "*", SearchOption.AllDirectories))
            {
                File.Delete(file);
            }

            Type("click " + Chars + "CharSavesNormal/Back", "click Canvas/StartUi/SinglePlayer");

            Assert.DoesNotContain("Ada", Screen(Chars));
            // With the only entry gone, no character is selectable and Start stays off.
            Assert.Contains(Chars + "CharSavesNormal/Start [Button, off]", Screen(Chars));
        }

        [Fact]
        public void ModsAreListedTurnedOnAndOffAndTheActiveListIsKept()
        {
            const string mod = "Canvas/ModManager/FunctionMods/Viewport/Content/FunctionModItemTemplate(Clone)";
            Type("wait 110", "click Canvas/StartUi/Workshop");
            Assert.Contains(mod + "/Name 'Sample Mod'", Screen("Canvas/ModManager"));

            Type("click " + mod + "/Enable");
            // The fixture's Restart clears Workshop.isLoaded, so the mods load again and the
            // enabled mod shows in the Exit label.
            Restart();
            Type("wait 110");
            Assert.Contains("Exit [Button] 'Quit (Sample Mod)'", Screen("Canvas/StartUi"));
            Type("click Canvas/StartUi/Workshop");
            Assert.Contains(mod + "/Enable [Toggle on]", Screen("Canvas/ModManager"));

            Type("click " + mod + "/Enable");
            Restart();
            Type("wait 110");
            Assert.Contains("Exit [Button] 'Exit'", Screen("Canvas/StartUi"));
        }

        [Fact]
        public void JoiningWhereNobodyListensEndsInTheConnectFailedScreen()
        {
            Type("wait 110", "click Canvas/StartUi/MultiPlayer", "click " + Multi + "SelectMutiTypeUi/JoinWithSteam",
                "click " + Multi + "SelectMutiTypeUi/JoinWithIP");
            NewCharacter("Ada");
            // Aims at port 7777 on the loopback address; two frames later the failure screen is
            // expected.
            Type("click " + Chars + "CharSavesNormal/Start", "type " + Multi + "JoinWithIPUi/Step1/IpInput 127.0.0.1",
                "click " + Multi + "JoinWithIPUi/Step1/Next", "type " + Multi + "JoinWithIPUi/Step2/PortInput 7777",
                "click " + Multi + "JoinWithIPUi/Step2/Connect", "wait 2");

            Assert.Contains(Multi + "ConnectFailedUi/Title 'Join by IP'", Screen(Multi + "ConnectFailedUi"));
            // OK on the failure screen leads back to the start menu.
            Type("click " + Multi + "ConnectFailedUi/OK");
            Assert.Contains("Canvas/StartUi/MultiPlayer", Screen());
        }
    }
}
