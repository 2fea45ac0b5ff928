// The engine's part of the first scenes: the logo, the start menu (StartGame) and the loading screen (LoadingScene),
// built in code as the scene files would make them: the game's scripts on objects named and nested as the scripts
// find them, inspector fields set, each button wired to the handler the scene calls. No game logic lives here.
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Holds the code-built scenes: Register ties each scene name to the method that builds it, and
    /// the small helpers below give every control the same child layout, so later lookups by name
    /// find what the builders made. Program.Boot calls Register once and then loads Logo, so this
    /// is the first scene built.
    /// </summary>
    public static class StartScenes
    {
        /// <summary>
        /// SceneManager.LoadScene in Program.Boot uses this same constant, so the name loaded and
        /// the name registered can't drift apart.
        /// </summary>
        public const string Logo = "Logo";

        /// <summary>Seconds the logo animation plays before its LogoEnd event.</summary>
        public const float LogoSeconds = 2f;

        /// <summary>
        /// Each name is tied to its builder, which runs when that scene loads. "StartGame" and
        /// "LoadingScene" appear only as literals here, so any LoadScene call for them must use
        /// exactly this spelling or no builder will match.
        /// </summary>
        public static void Register()
        {
            SceneManager.RegisterSceneBuilder(Logo, BuildLogo);
            SceneManager.RegisterSceneBuilder("StartGame", BuildStartGame);
            SceneManager.RegisterSceneBuilder("LoadingScene", BuildLoading);
        }

        // ---- small UI builders ----

        internal static Text Label(Transform parent, string name, string text = "")
        {
            // The text defaults to empty, so callers that pass no text get a blank label. The
            // game's scripts fill such labels later through the fields they are assigned to.
            var t = Kit.Add<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>A button with an Image and a "Text" label child; the handler is the one the scene's OnClick calls.</summary>
        internal static Button Btn(Transform parent, string name, UnityAction handler)
        {
            // Every button shares one shape: an Image, a child label named "Text", and the Button
            // that Kit.Click returns.
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            // The child must be named exactly "Text", because LabelOf looks it up by that name.
            Label(go.transform, "Text");
            // A null handler gives a bare Button with no listener, so the caller can wire its own
            // listeners. BuildMods does this for the Workshop and Back buttons.
            return handler != null ? Kit.Click(go, handler) : go.AddComponent<Button>();
        }

        /// <summary>
        /// Works for anything built by Btn or Tgl, because both make a direct child named "Text".
        /// It takes any Component, so a Button, a Toggle or a Transform can be passed in. If the
        /// control has no such child, Find returns null and the GetComponent call throws.
        /// </summary>
        internal static Text LabelOf(Component c) => c.transform.Find("Text").GetComponent<Text>();

        /// <summary>
        /// Same layout as Btn, with an Image and a "Text" child, so LabelOf also reads toggle
        /// labels. With no group the toggle works on its own, as the music and sound toggles do.
        /// </summary>
        internal static Toggle Tgl(Transform parent, string name, ToggleGroup group = null)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            Label(go.transform, "Text");
            var t = go.AddComponent<Toggle>();
            t.group = group;
            return t;
        }

        /// <summary>
        /// The "Placeholder" child is read back with Find("Placeholder") by the character and world
        /// creators. Renaming it here breaks those lookups.
        /// </summary>
        internal static InputField Field(Transform parent, string name)
        {
            var f = Kit.Add<InputField>(parent, name);
            Label(f.transform, "Placeholder");
            return f;
        }

        /// <summary>
        /// Callers set the range: 0–1 for volume and the loading bar, and 50–150 for the UI scale.
        /// </summary>
        internal static Slider Sld(Transform parent, string name, float min, float max)
        {
            var s = Kit.Add<Slider>(parent, name);
            s.minValue = min;
            s.maxValue = max;
            return s;
        }

        internal static Dropdown Drop(Transform parent, string name)
        {
            var d = Kit.Add<Dropdown>(parent, name);
            // The "Label" child becomes the caption. BuildSettings later reads captionText back as
            // EscUI's ResolutionText.
            d.captionText = Label(d.transform, "Label");
            return d;
        }

        /// <summary>
        /// Panels start inactive unless told otherwise, so each screen and sub-screen is hidden
        /// until SystemUI or its own script shows it. SettingBg is the one caller that passes true.
        /// </summary>
        internal static GameObject Panel(string name, Transform parent, bool active = false)
        {
            var go = Kit.Ui(name, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Each scene's root canvas. BuildSettings expects a CanvasScaler on its parent
        /// (ControlCanvas), so that parent has to come from this method.
        /// </summary>
        internal static GameObject Canvas(string name)
        {
            var go = Kit.Ui(name);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            return go;
        }

        // ---- the logo ----

        /// <summary>Stands in for the logo's animation: its LogoEnd event fires when the clip ends.</summary>
        public class LogoAnimation : MonoBehaviour
        {
            /// <summary>
            /// Defaults to LogoSeconds (2 s). The played time adds up Time.deltaTime each frame, so
            /// at Program.FrameTime of 0.02 s the event fires after about 100 frames. Float
            /// rounding may make it one frame more.
            /// </summary>
            public float Length = LogoSeconds;
            private float played;

            private void Update()
            {
                played += Time.deltaTime;
                // The component disables itself before it calls LogoEnd, so the event fires only
                // once even if played keeps growing.
                if (played >= Length && enabled)
                {
                    enabled = false;
                    // StartLogo must sit on the same object. BuildLogo adds both components to the
                    // Logo node.
                    GetComponent<StartLogo>().LogoEnd();
                }
            }
        }

        private static void BuildLogo()
        {
            // The logo scene is a canvas with a single Logo node carrying its Image, Animator,
            // StartLogo, and the LogoAnimation timer that ends it.
            var canvas = Canvas("Canvas");
            var logo = Kit.Ui("Logo", canvas.transform);
            logo.AddComponent<Image>();
            logo.AddComponent<Animator>();
            logo.AddComponent<StartLogo>();
            logo.AddComponent<LogoAnimation>();
        }

        // ---- the loading screen ----

        private static void BuildLoading()
        {
            // LoadingUI sits under the canvas. Its text starts as ".", its bar runs 0–1, and its
            // animation list is an empty array rather than null.
            var canvas = Canvas("Canvas");
            var ui = Kit.Add<LoadingUI>(canvas.transform, "LoadingUI");
            ui.LoadingText = Label(ui.transform, "LoadingText", ".").gameObject;
            ui.LoadingBar = Sld(ui.transform, "LoadingBar", 0f, 1f).gameObject;
            ui.animations = new Texture2D[0];
        }

        // ---- the start menu ----

        private static void BuildStartGame()
        {
            // The scene's first objects: the mods (their texts and tables go under the menu's), the sound player
            // with the menu's setup, then the kept nodes.
            new GameObject("Workshop").AddComponent<Workshop>();
            // The object name InitStartSence and SoundsPublic's sceenName "InStart" are kept
            // exactly as written, since the game's scripts may look them up by these strings.
            var init = new GameObject("InitStartSence");
            var sounds = init.AddComponent<SoundsPublic>();
            sounds.sceenName = "InStart";
            Kit.Fill(sounds, ("StartUIMusic", 2));
            var initScript = init.AddComponent<InitStartSence>();
            // InitStartSence gets the kept-node templates from StartPrefabs. StartPrefabs.Make
            // must already have run, which Program.Boot does before the first scene loads.
            initScript.CreatureList = StartPrefabs.CreatureList;
            initScript.DropItems = StartPrefabs.DropItems;
            // Kit.Path with a null parent builds the Nodes root with its SoundNode and OtherNode
            // children at the scene's top level, outside the canvas.
            Kit.Path(null, "Nodes/SoundNode");
            Kit.Path(null, "Nodes/OtherNode");
            // Built before the canvas. On later loads of this scene, BuildNetworkManager returns
            // early and leaves the existing manager in place.
            BuildNetworkManager();

            var canvas = Canvas("Canvas");
            var ct = canvas.transform;
            // SystemUI sits on its own root object, not under the canvas. Every screen builder
            // below stores its panels and inputs into this one object.
            var system = new GameObject("SystemUI").AddComponent<SystemUI>();

            // Start screen
            var start = Kit.Add<StartUI_Start>(ct, "StartUi");
            // The single-player button is built non-interactable. It is also handed to
            // InitStartSence as startUiNode.
            var single = Btn(start.transform, "SinglePlayer", system.SinglePlayerOnClick);
            single.interactable = false;
            start.SingerPlayer = LabelOf(single);
            // SystemUI keeps the MultiPlayer button's GameObject, so its label is read through the
            // transform instead.
            system.MultiPlayer = Btn(start.transform, "MultiPlayer", system.MultiPlayerOnClick).gameObject;
            start.MultiPlayer = LabelOf(system.MultiPlayer.transform);
            // The Workshop button is built with no handler. BuildMods wires it to hide the menu
            // and show the mods screen.
            var workshop = Btn(start.transform, "Workshop", null);
            start.Workshop = LabelOf(workshop);
            start.Setting = LabelOf(Btn(start.transform, "Setting", system.SettingsOnClick));
            start.Exit = LabelOf(Btn(start.transform, "Exit", system.ExitOnClick));
            start.Version = Label(start.transform, "Version");
            system.StartUi = start.gameObject;
            initScript.startUiNode = single;

            // The order matters for only two steps: the settings panel must exist before
            // InitStartSence gets it as escUiNode, and BuildMods needs the start menu and its
            // Workshop button made above.
            BuildCharacterScreens(ct, system);
            BuildMapScreens(ct, system);
            BuildMultiplayerScreens(ct, system);
            system.EscUI = BuildSettings(ct, system);
            initScript.escUiNode = system.EscUI;
            BuildMods(ct, start.gameObject, workshop);
        }

        /// <summary>The network manager lives in the start scene and stays (Mirror keeps its singleton across loads).</summary>
        private static void BuildNetworkManager()
        {
            // When the start scene is rebuilt and a manager already exists, nothing is built. The
            // spawn prefabs are therefore assigned only on the first build.
            if (NetworkManager.singleton != null)
            {
                return;
            }
            var go = new GameObject("NetworkManager");
            go.AddComponent<KMultiplexTransport>();
            go.AddComponent<Keplerth.SteamNetworking>();
            var manager = go.AddComponent<KNetworkManager>();
            // The player prefab is GamePrefabs.Player, which StartPrefabs.Make gave a Messages
            // component.
            manager.playerPrefab = StartPrefabs.NetworkPlayer;
            var spawn = go.AddComponent<KSpawnManager>();
            // Gives the spawn manager the monster, humanoid, drop-item and both energy-ball
            // prefabs that clients are asked to spawn.
            StartPrefabs.SetSpawnPrefabs(spawn);
        }

        private static void BuildCharacterScreens(Transform ct, SystemUI system)
        {
            // Character saves
            var read = Panel("ReadCharSavesUi", ct).AddComponent<StartUI_ReadSaves>();
            // Marks this screen as the character-save list. The screen's sprites below,
            // StartUI/Single and StartUI/Multi, are loaded from Resources.
            read.IsReadCharSaves = true;
            var rt = read.transform;
            // The normal button row is built with Kit.Ui rather than Panel, so it starts visible.
            // The delete confirmation below starts hidden.
            var normal = Kit.Ui("CharSavesNormal", rt).transform;
            read.ReadSavesCreatButton = LabelOf(Btn(normal, "CreateChar", system.ReadSavesCreatCharOnClick));
            read.ReadSavesBack = LabelOf(Btn(normal, "Back", system.ReadSavesBackOnClick));
            // This one Start button serves three roles: its label goes to the screen,
            // CharSelectList uses it as NextButton, and SystemUI keeps it as StartGame.
            var next = Btn(normal, "Start", system.NextToMapSelectOnClick);
            read.ReadSavesStart = LabelOf(next);
            read.ReadSavesDelete = LabelOf(Btn(normal, "Delete", system.CharDeleteOnClick));
            var delete = Panel("CharSavesDelete", rt).transform;
            read.DeleteText = Label(delete, "DeleteText");
            read.DeleteYes = LabelOf(Btn(delete, "Yes", system.CharDeleteYesOnClick));
            read.DeleteNo = LabelOf(Btn(delete, "No", system.CharDeleteNoOnClick));
            read.ReadSavesTitleText = Label(rt, "Title");
            read.Image = Kit.Add<Image>(rt, "Image");
            read.SingleImage = Resources.Load<Sprite>("StartUI/Single");
            read.MutiImage = Resources.Load<Sprite>("StartUI/Multi");
            // Kit.Path builds the Scroll/Viewport/CharSelectList chain and returns its last node.
            // The ToggleGroup and the list script go there, and SystemUI keeps the same node as
            // CharSlectList.
            var list = Kit.Path(rt, "Scroll/Viewport/CharSelectList");
            list.AddComponent<ToggleGroup>();
            var charList = list.AddComponent<CharSelectList>();
            charList.SelectCharButton = StartPrefabs.CharItem;
            charList.NextButton = next;
            system.ReadCharSavesUi = read.gameObject;
            system.CharSavesNormal = normal.gameObject;
            system.CharSavesDelete = delete.gameObject;
            system.CharSlectList = list;
            system.StartGame = next.gameObject;

            // Create a character
            var create = Panel("CreatCharUi", ct).AddComponent<StartUI_CreatChar>();
            var c = create.transform;
            create.SystemUIScript = system;
            create.NameInput = Field(c, "NameInput");
            // The edited text is discarded. Every keystroke simply reruns CheckName on the
            // creator.
            create.NameInput.onValueChanged.AddPersistentListener(_ => create.CheckName());
            // The name hint is the Placeholder label that Field made inside the input.
            create.NameHint = create.NameInput.transform.Find("Placeholder").GetComponent<Text>();
            create.CreatTitleText = Label(c, "Title");
            Btn(c, "Randomize", create.RandomizeCharOnClick);
            create.RaceTitle = Label(c, "RaceTitle");
            create.RaceText = Label(c, "Race").gameObject;
            Btn(c, "RacePrev", create.SwitchDecCreatureId);
            Btn(c, "RaceNext", create.SwitchAddCreatureId);
            create.SexTitle = Label(c, "SexTitle");
            create.SexText = Label(c, "Sex").gameObject;
            Btn(c, "SexSwitch", create.SwitchSex);
            create.BodyTitle = Label(c, "BodyTitle");
            create.BodyText = Label(c, "Body").gameObject;
            Btn(c, "BodyPrev", create.SwitchDecBodyId);
            Btn(c, "BodyNext", create.SwitchAddBodyId);
            create.HairTitle = Label(c, "HairTitle");
            create.HairText = Label(c, "Hair").gameObject;
            Btn(c, "HairPrev", create.SwitchDecHairTypeId);
            Btn(c, "HairNext", create.SwitchAddHairTypeId);
            create.ColorTitle = Label(c, "ColorTitle");
            create.ColorText = Label(c, "Color").gameObject;
            Btn(c, "ColorPrev", create.SwitchDecHairId);
            Btn(c, "ColorNext", create.SwitchAddHairId);
            Btn(c, "TurnLeft", create.ModelTurnLeftOnClick);
            Btn(c, "TurnRight", create.ModelTurnRightOnClick);
            create.CharacterisicTitle = Label(c, "CharacterisicTitle");
            create.CharacterisicText = Label(c, "Characterisic");
            var model = Kit.Ui("Model", c).transform;
            create.CharBody = Kit.Ui("Body", model);
            create.CharHair = Kit.Ui("Hair", model);
            create.CharArmor = Kit.Ui("Armor", model);
            // Makes an Image child named after its node plus the index. For example,
            // Part(CharBody, 3) gives "Body3" under Body, and Part(CharArmor, 1) gives "Armor1".
            GameObject Part(GameObject node, int i) => Kit.Add<Image>(node.transform, node.name + i).gameObject;
            create.CharBody1 = Part(create.CharBody, 1);
            create.CharBody2 = Part(create.CharBody, 2);
            create.CharBody3 = Part(create.CharBody, 3);
            create.CharBody4 = Part(create.CharBody, 4);
            create.CharHair1 = Part(create.CharHair, 1);
            create.CharHair2 = Part(create.CharHair, 2);
            create.CharHair3 = Part(create.CharHair, 3);
            create.CharHair4 = Part(create.CharHair, 4);
            create.Armor1 = Part(create.CharArmor, 1);
            create.Armor2 = Part(create.CharArmor, 2);
            create.Armor3 = Part(create.CharArmor, 3);
            create.Armor4 = Part(create.CharArmor, 4);
            var difficulty = Kit.Ui("Difficulty", c);
            var group = difficulty.AddComponent<ToggleGroup>();
            Toggle[] levels = new Toggle[3];
            string[] names = { "Casual", "Classic", "Hardcore" };
            // Each difficulty gets index i + 1, so Casual is 1, Classic is 2 and Hardcore is 3.
            // All three are marked IsChar and point back to the character creator.
            for (int i = 0; i < 3; i++)
            {
                levels[i] = Tgl(difficulty.transform, names[i], group);
                var d = levels[i].gameObject.AddComponent<DifficultToggle>();
                d.index = i + 1;
                d.IsChar = true;
                d.CharCreatorScript = create;
                levels[i].onValueChanged.AddPersistentListener(d.ToggleOnClick);
            }
            create.DifficultText1 = LabelOf(levels[0]);
            create.DifficultText2 = LabelOf(levels[1]);
            create.DifficultText3 = LabelOf(levels[2]);
            // ClassicToggle is levels[1], the toggle with index 2.
            create.ClassicToggle = levels[1];
            create.DifficultInfo = Label(c, "DifficultInfo");
            create.NextButtonObj = Btn(c, "Next", create.CreateCharOnClick);
            create.NextButton = LabelOf(create.NextButtonObj);
            create.BackButton = LabelOf(Btn(c, "Back", system.CreateCharCancelOnClick));
            create.SeedPlaceholder = Label(c, "SeedPlaceholder");
            system.CreatCharUi = create.gameObject;
            system.CreatCharScript = create;
        }

        private static void BuildMapScreens(Transform ct, SystemUI system)
        {
            // World saves
            var maps = Panel("ReadMapsUi", ct);
            var mt = maps.transform;
            var normal = Kit.Ui("MapSavesNormal", mt).transform;
            Btn(normal, "CreateMap", system.ReadMapsCreatMapOnClick);
            Btn(normal, "Back", system.ReadMapsBackOnClick);
            // The Start button is kept so MapSelectList can use it as StartButton. The world
            // screen's other buttons are wired but not stored.
            var start = Btn(normal, "Start", system.SelectMapOnClick);
            Btn(normal, "Delete", system.MapDeleteOnClick);
            var delete = Panel("MapSavesDelete", mt).transform;
            Btn(delete, "Yes", system.MapDeleteYesOnClick);
            Btn(delete, "No", system.MapDeleteNoOnClick);
            var listNode = Kit.Path(mt, "Scroll/Viewport/MapSelectList");
            listNode.AddComponent<ToggleGroup>();
            var list = maps.AddComponent<MapSelectList>();
            list.SelectMapButton = StartPrefabs.MapItem;
            list.MapSelectListNode = listNode;
            list.StartButton = start;
            system.ReadMapsUi = maps;
            system.MapSavesNormal = normal.gameObject;
            system.MapSavesDelete = delete.gameObject;

            // Create a world
            var creator = Panel("CreatMapUi", ct).AddComponent<MapCreator>();
            var c = creator.transform;
            creator.SystemUIScript = system;
            creator.TitleText = Label(c, "Title");
            creator.Name = Field(c, "Name");
            creator.Name.onValueChanged.AddPersistentListener(_ => creator.CheckName());
            creator.MapNamePlaceholderText = creator.Name.transform.Find("Placeholder").GetComponent<Text>();
            creator.SeedField = Field(c, "Seed");
            creator.MapSeedPlaceholderText = creator.SeedField.transform.Find("Placeholder").GetComponent<Text>();
            Btn(c, "RandomSeed", creator.RandomSeedOnClick);
            var group = Kit.Ui("Difficulty", c).AddComponent<ToggleGroup>();
            // Builds one difficulty toggle in the shared group, with IsChar false so
            // DifficultToggle reports to the map creator. It returns the toggle's GameObject for
            // the Easy, Basic and Expert fields, numbered 1 to 3.
            GameObject Level(string name, int index)
            {
                var t = Tgl(group.transform, name, group);
                var d = t.gameObject.AddComponent<DifficultToggle>();
                d.index = index;
                d.IsChar = false;
                d.MapCreatorScript = creator;
                t.onValueChanged.AddPersistentListener(d.ToggleOnClick);
                return t.gameObject;
            }
            creator.EasyBtn = Level("Easy", 1);
            creator.BasicBtn = Level("Basic", 2);
            creator.ExpertBtn = Level("Expert", 3);
            creator.EasyBtnText = LabelOf(creator.EasyBtn.transform);
            creator.BasicBtnText = LabelOf(creator.BasicBtn.transform);
            creator.ExpertBtnText = LabelOf(creator.ExpertBtn.transform);
            creator.DifficulyInfo = Label(c, "DifficultyInfo");
            creator.CreateBtn = Btn(c, "Create", creator.CreateMapOnClick);
            creator.CreateBtnText = LabelOf(creator.CreateBtn);
            creator.BackBtnText = LabelOf(Btn(c, "Back", creator.CreateMapBackOnClick));
            system.CreatMapUi = creator.gameObject;
        }

        private static void BuildMultiplayerScreens(Transform ct, SystemUI system)
        {
            // The multiplayer root is added with Kit.Add, so it stays active. Each sub-screen
            // below is a hidden Panel that SystemUI switches.
            var multi = Kit.Add<StartUI_MultiPlayerUI>(ct, "MultiPlayerUi");
            var m = multi.transform;

            var select = Panel("SelectMutiTypeUi", m).transform;
            multi.TitleText = Label(select, "Title");
            multi.IPBtnText = LabelOf(Btn(select, "JoinWithIP", system.JoinWithIPOnClick));
            multi.JoinSteamBtnText = LabelOf(Btn(select, "JoinWithSteam", system.JoinWithSteamOnClick));
            multi.HostBtnText = LabelOf(Btn(select, "Host", system.JoinWithLocalHostOnClick));
            // The room-ID button gets its caption set here. The other button labels start empty
            // and are filled through the fields they are stored in.
            LabelOf(Btn(select, "JoinWithRoomID", system.JoinWithRoomIDOnClick)).text = "Room ID";
            multi.BackBtnText = LabelOf(Btn(select, "Back", system.SelectMutiTypeBackOnClick));
            system.SelectMutiTypeUi = select.gameObject;

            var ip = Panel("JoinWithIPUi", m).transform;
            multi.IPTitle = Label(ip, "Title");
            // Joining by IP takes two hidden steps inside one panel. Step 1 asks for the address
            // and step 2 for the port, and SystemUI holds both steps and both inputs.
            var step1 = Panel("Step1", ip).transform;
            multi.IPEnterIP = Label(step1, "EnterIP");
            system.IpInputField = Field(step1, "IpInput");
            multi.IPNext = LabelOf(Btn(step1, "Next", system.JoinWithIP_Step1Next));
            multi.IPBack1 = LabelOf(Btn(step1, "Back", system.JoinWithIP_Step1Back));
            var step2 = Panel("Step2", ip).transform;
            multi.IPEnterPort = Label(step2, "EnterPort");
            system.PortInputField = Field(step2, "PortInput");
            multi.IPConnect = LabelOf(Btn(step2, "Connect", system.JoinWithIP_Step2Next));
            multi.IPBack2 = LabelOf(Btn(step2, "Back", system.JoinWithIP_Step2Back));
            system.JoinWithIPUi = ip.gameObject;
            system.JoinWithIP_Step1 = step1.gameObject;
            system.JoinWithIP_Step2 = step2.gameObject;

            var host = Panel("JoinWithLocalHostUi", m).transform;
            multi.HostTitle = Label(host, "Title");
            multi.HostConfirm = LabelOf(Btn(host, "Confirm", system.LocalHostConfirmOnClick));
            multi.HostBack = LabelOf(Btn(host, "Back", system.LocalHostBackOnClick));
            system.JoinWithLocalHostUi = host.gameObject;

            var room = Panel("JoinWithRoomIDUi", m).transform;
            system.RoomIDInputField = Field(room, "RoomIDInput");
            Btn(room, "Next", system.JoinWithRoomIDNext);
            Btn(room, "Back", system.JoinWithRoomIDBack);
            system.JoinWithRoomIDUi = room.gameObject;

            // Waiting screen. Its Target label is stored on SystemUI rather than on
            // WaitingForConnectUI.
            var wait = Panel("WaitingForConnectUi", m).AddComponent<WaitingForConnectUI>();
            wait.ConnectingTitle = Label(wait.transform, "Title");
            wait.ConnectingText = Label(wait.transform, "Connecting");
            wait.ConnectingTextWait = Label(wait.transform, "Wait");
            system.ConnectingTargetText = Label(wait.transform, "Target");
            wait.ConnectingCancel = LabelOf(Btn(wait.transform, "Cancel", system.CancelConnecting));
            system.WaitingForConnectUi = wait.gameObject;

            var failed = Panel("ConnectFailedUi", m).AddComponent<ConnectFailedUI>();
            failed.ConnectFaildTitle = Label(failed.transform, "Title");
            failed.ConnectFaild = Label(failed.transform, "Message");
            failed.ConnectFaildOK = LabelOf(Btn(failed.transform, "OK", system.ConnectFailedOKOnClick));
            system.ConnectFailedUi = failed.gameObject;
        }

        /// <summary>The settings panel (EscUI) with its key bindings and font screens.</summary>
        internal static EscUI BuildSettings(Transform ct, SystemUI system)
        {
            // The settings panel starts hidden. EscUI_Text on the same object only holds the
            // labels whose text is set from the game's text tables.
            var esc = Panel("EscUI", ct).AddComponent<EscUI>();
            var text = esc.gameObject.AddComponent<EscUI_Text>();
            var e = esc.transform;
            var escBg = Kit.Ui("EscBg", e).transform;
            esc.EscBg = escBg.gameObject;
            text.ContiuneGameText = LabelOf(Btn(escBg, "Continue", esc.ContinueGameOnClick));
            text.SettingText = LabelOf(Btn(escBg, "Setting", esc.EscSetting));
            text.SaveToMainText = LabelOf(Btn(escBg, "SaveToMain", esc.EscSaveToMain));
            text.SaveAndExitText = LabelOf(Btn(escBg, "SaveAndExit", esc.EscSaveExit));

            // SettingBg is built active, so it shows as soon as its EscUI parent is shown. EscBg,
            // with the continue and save buttons, also stays active.
            var s = Panel("SettingBg", e, true).transform;
            esc.SettingBg = s.gameObject;
            text.StartUISettings = Label(s, "Title");
            text.LanguageName = Label(s, "LanguageName");
            var language = Drop(s, "Language");
            esc.Language = language.gameObject;
            // Both dropdowns get a UILanguageDropDown whose BG is the dropdown itself. Only the
            // resolution dropdown also gets UIResolutionSetDropdown, which receives its value
            // changes.
            esc.LanguageNode = language.gameObject.AddComponent<UILanguageDropDown>();
            esc.LanguageNode.BG = language.gameObject;
            text.ResolutionName = Label(s, "ResolutionName");
            var resolution = Drop(s, "Resolution");
            esc.Resolution = resolution.gameObject;
            esc.ResolutionNode = resolution.gameObject.AddComponent<UILanguageDropDown>();
            esc.ResolutionNode.BG = resolution.gameObject;
            var resolutions = resolution.gameObject.AddComponent<UIResolutionSetDropdown>();
            resolutions.mDropdown = resolution;
            resolution.onValueChanged.AddPersistentListener(resolutions.OnClick);
            esc.ResolutionText = resolution.captionText;
            esc.ResolutionArrow = Kit.Ui("Arrow", resolution.transform);
            text.FullScreenName = Label(s, "FullScreenName");
            esc.FullScreenText = LabelOf(Btn(s, "FullScreen", esc.FullScreenSettingOnClick));
            text.QualityName = Label(s, "QualityName");
            Btn(s, "QualityLeft", esc.SwichQualityLeft);
            esc.QualityText = Label(s, "Quality");
            Btn(s, "QualityRight", esc.SwichQualityRight);
            text.UIScaleName = Label(s, "UIScaleName");
            // The UI scale slider runs 50 to 150, and each change goes to EscUI.
            esc.UiScaleSlider = Sld(s, "UiScale", 50, 150);
            esc.UiScaleSlider.onValueChanged.AddPersistentListener(esc.SetUiScaleSillderChanged);
            esc.UiScaleValue = Label(s, "UiScaleValue");
            text.MusicName = Label(s, "MusicName");
            esc.MusicEnable = Tgl(s, "MusicEnable");
            // Sound starts switched on. The toggle and the slider both call the same handler, so
            // either one makes EscUI re-read both values.
            esc.MusicEnable.isOn = true;
            esc.MusicEnable.onValueChanged.AddPersistentListener(esc.BgMusicChanged);
            esc.MusicSlider = Sld(s, "Music", 0, 1);
            esc.MusicSlider.onValueChanged.AddPersistentListener(esc.BgMusicChanged);
            esc.MusicValue = Label(s, "MusicValue");
            text.SoundEffectName = Label(s, "SoundEffectName");
            esc.SoundEffectEnable = Tgl(s, "SoundEffectEnable");
            esc.SoundEffectEnable.isOn = true;
            esc.SoundEffectEnable.onValueChanged.AddPersistentListener(esc.SoundEffectChanged);
            esc.SoundEffectSlider = Sld(s, "SoundEffect", 0, 1);
            esc.SoundEffectSlider.onValueChanged.AddPersistentListener(esc.SoundEffectChanged);
            esc.SoundEffectValue = Label(s, "SoundEffectValue");
            text.KeyBindingName = Label(s, "KeyBindingName");
            text.KeyBindingText = LabelOf(Btn(s, "KeyBindings", esc.OnClickKeyBindings));
            text.FontName = Label(s, "FontName");
            esc.TxtFont = LabelOf(Btn(s, "Font", esc.OnClickFontFamily));
            text.InGameGuidanceName = Label(s, "InGameGuidanceName");
            esc.InGameGuidanceText = LabelOf(Btn(s, "InGameGuidance", esc.OnClickInGameGuidance));
            // When a SystemUI is given, OK and Cancel go through it. When BuildSettings is called
            // with a null system, they fall back to EscUI's own handlers.
            text.OKButton = LabelOf(Btn(s, "OK", system != null ? system.SettingOK : esc.OkButtonOnClick));
            text.CancelButton = LabelOf(Btn(s, "Cancel", system != null ? system.SettingCancel : esc.CancelButtonOnClick));
            // Reads the CanvasScaler off the parent, which must be a canvas from Canvas(). Any
            // other parent would give a null entry here.
            esc.ControlCanvas = new[] { ct.GetComponent<CanvasScaler>() };

            // Key bindings
            var keys = Panel("KeyBindingsUI", e).AddComponent<KeyBindings>();
            var k = keys.transform;
            keys.SettingUI = esc.SettingBg;
            keys.KeyBindingItemPrefeb = StartPrefabs.KeyBindingItem;
            keys.BoundaryPrefeb = StartPrefabs.KeyBindingBoundary;
            keys.ScrollContent = Kit.Path(k, "Scroll/Viewport/Content");
            keys.TxtTitle = Label(k, "Title");
            keys.TxtAction = Label(k, "Action");
            keys.TxtPrimary = Label(k, "Primary");
            keys.TxtSecondary = Label(k, "Secondary");
            // Back, Apply, Reset, Select and Delete are each stored both as a GameObject or Button
            // and as their label, so KeyBindings can show, hide and retitle each one.
            keys.Back = Btn(k, "Back", keys.OnClickBack).gameObject;
            keys.TxtBack = LabelOf(keys.Back.transform);
            keys.BtnApply = Btn(k, "Apply", keys.OnClickApply);
            keys.Apply = keys.BtnApply.gameObject;
            keys.TxtApply = LabelOf(keys.BtnApply);
            keys.BtnReset = Btn(k, "Reset", keys.OnClickReset);
            keys.Reset = keys.BtnReset.gameObject;
            keys.TxtReset = LabelOf(keys.BtnReset);
            keys.Select = Btn(k, "Select", keys.OnClickSelect).gameObject;
            keys.TxtSelect = LabelOf(keys.Select.transform);
            keys.Delete = Btn(k, "Delete", keys.OnClickDelete).gameObject;
            keys.TxtDelete = LabelOf(keys.Delete.transform);
            keys.SelectTip = Kit.Ui("SelectTip", k);
            keys.TxtSelectTip = Label(keys.SelectTip.transform, "Text");
            // The conflict dialog starts hidden. It shows the old and new keys between three text
            // pieces and has an OK button.
            var conflict = Panel("Conflict", k).transform;
            keys.Conflict = conflict.gameObject;
            keys.ConflictIcon = Kit.Add<Image>(conflict, "Icon");
            keys.TxtConflict1 = Label(conflict, "Text1");
            keys.TxtConflictOld = Label(conflict, "Old");
            keys.TxtConflict2 = Label(conflict, "Text2");
            keys.TxtConflictNew = Label(conflict, "New");
            keys.TxtConflict3 = Label(conflict, "Text3");
            keys.TxtConflictOk = LabelOf(Btn(conflict, "OK", keys.OnConflictOk));
            esc.KeyBindingsUI = keys.gameObject;

            // Fonts
            var fonts = Panel("FontFamilyBg", e).AddComponent<FontFamilyUI>();
            var f = fonts.transform;
            fonts.TitleBg = Kit.Ui("TitleBg", f);
            fonts.TxtTitle = Label(fonts.TitleBg.transform, "Title");
            fonts.blackBg = Kit.Ui("BlackBg", f);
            fonts.FontFamilyItemPrefeb = StartPrefabs.FontFamilyItem;
            fonts.FontListContent = Kit.Path(f, "Scroll/Viewport/Content");
            fonts.BoldSelect = Btn(f, "BoldSelect", fonts.OnClickBold).gameObject;
            fonts.TxtBoldSelect = LabelOf(fonts.BoldSelect.transform);
            fonts.BoldUnselect = Btn(f, "BoldUnselect", fonts.OnClickBold).gameObject;
            fonts.TxtBoldUnselect = LabelOf(fonts.BoldUnselect.transform);
            fonts.BtnApply = Btn(f, "Apply", fonts.OnClickApply);
            fonts.TxtApply = LabelOf(fonts.BtnApply);
            // The font screen's Back button calls OnEsc, the same handler it presumably uses for
            // the escape key.
            fonts.TxtBack = LabelOf(Btn(f, "Back", fonts.OnEsc));
            esc.FontFamilyBg = fonts.gameObject;
            return esc;
        }

        /// <summary>The workshop (mods) screen: the menu's Workshop button shows it, its Back button hides it.</summary>
        private static void BuildMods(Transform ct, GameObject startUi, Button open)
        {
            // The mods screen starts hidden and is opened only by the menu's Workshop button.
            var mods = Panel("ModManager", ct);
            var manager = mods.AddComponent<ModManager>();
            var m = mods.transform;
            // The mod entry template is a hidden child panel. Its preview, name, type and enable
            // toggle are set before Kit.Fill runs on it.
            var template = Panel("FunctionModItemTemplate", m).AddComponent<ModFunctionItem>();
            template.gameObject.AddComponent<Image>();
            Kit.Click(template.gameObject, template.onButtonClick);
            template.PreviewImg = Kit.Add<Image>(template.transform, "Preview");
            template.ButtonName = Label(template.transform, "Name");
            template.TypeImage = Kit.Add<Image>(template.transform, "Type");
            template.toggle = Tgl(template.transform, "Enable");
            template.toggle.onValueChanged.AddPersistentListener(template.ClickEnableMod);
            Kit.Fill(template);
            manager.FunctionModItemTemplate = template;
            manager.FunctionModsContent = Kit.Path(m, "FunctionMods/Viewport/Content").transform;
            manager.SelectBtn = Btn(m, "Select", manager.OnClickSelect).gameObject;
            manager.FunctionModsWorkshopPageButton = Btn(m, "WorkshopPage", manager.OnClickWorkShopPage);
            manager.LanguageWorkshopPageButton = Btn(m, "LanguageWorkshopPage", manager.OnClickWorkShopPage);
            Kit.Fill(manager);
            // Back is built without a handler and then given two listeners that run in order: hide
            // the mods screen, then show the start menu.
            var back = Btn(m, "Back", null);
            back.onClick.AddPersistentListener(() => mods.SetActive(false));
            back.onClick.AddPersistentListener(() => startUi.SetActive(true));
            // The Workshop button does the reverse: hide the start menu, then show the mods
            // screen.
            open.onClick.AddPersistentListener(() => startUi.SetActive(false));
            open.onClick.AddPersistentListener(() => mods.SetActive(true));
        }
    }
}
