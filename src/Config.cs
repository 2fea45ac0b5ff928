using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Keplerth;

/// <summary>
/// Shared state of the running game: data and save folders, the settings kept in PlayerPrefs, the
/// language texts, the scene's managers, layer masks and the world's clocks.
/// </summary>
public static class Config
{
    static Config()
    {
        // The data tables read their files through filepath, so this is set before the first one.
        Newtonsoft.Json.JsonConvert.DefaultSettings = DataBase.DBBase.JsonSettings;
    }

    #region Version

    /// <summary>
    /// Save and map-generation version of this build; saves and structure areas remember the
    /// version they were made with (anything above 11 stores the character apart from the world).
    /// </summary>
    public const int Version = 12;

    /// <summary>The name shown for each version, indexed by version; mods name the one they fit.</summary>
    public static readonly string[] VersionName =
    {
        "1.0.0", "1.0.1", "1.0.2", "1.0.3", "1.0.4", "1.0.5", "1.0.6",
        "1.0.7", "1.0.8", "1.0.9", "1.0.10", "1.0.11", "1.0.12"
    };

    #endregion

    #region Files and folders

    /// <summary>The folder of the shipped data files (Config/&lt;Table&gt;.json, Language, Structure.txt).</summary>
    public static string filepath
    {
        get { return Application.streamingAssetsPath + "/"; }
    }

    /// <summary>One sub folder per world, named by the world's key.</summary>
    public static string MapDataFilePath
    {
        get { return Application.persistentDataPath + "/MapData/"; }
    }

    /// <summary>One sub folder per character, named by the character's key.</summary>
    public static string CharacterDataFilePath
    {
        get { return Application.persistentDataPath + "/CharacterData/"; }
    }

    /// <summary>Data that belongs to no world or character: key bindings, mods, achievements.</summary>
    public static string GlobalFilePath
    {
        get { return Application.persistentDataPath + "/Global/"; }
    }

    /// <summary>
    /// What a multiplayer client keeps of the world it joins: the current world's folder inside the
    /// current character's folder (Data.LoadFromMultiplayerFile reads there).
    /// </summary>
    public static string MultiplayerFilePath
    {
        get { return CharacterDataFilePath + PlayerStates.CurrentState().Key + "/" + WorldStates.CurrentState().Key; }
    }

    public const string MapDataFileName = "mapData";
    public const string PlayerDataFileName = "playerData";
    public const string CharacterDataFileName = "characterData";
    public const string ItemsDataFileName = "itemsData";
    public const string BuffDataFileName = "buffData";
    public const string PortalDataFileName = "portalData";
    public const string SpacePortalDataFileName = "spacePortalData";
    public const string DropItemsDataFileName = "dropItemsData";
    public const string PlayerSpaceDropItemsDataFileName = "playerSpaceDropItemsData";
    public const string DungeonDataFileName = "dungeonData";
    public const string DNADataFileName = "dnaData";
    public const string AchievementDataFileName = "achievements";
    public const string AchievementData2FileName = "achievementDatas";
    public const string WorldClueDataFileName = "worldClues";
    public const string KeybindingDataFileName = "keyBindings";
    public const string ActiveModsListFileName = "activeMods";
    /// <summary>Data.Save writes here first and reads it back before it replaces the real file.</summary>
    public const string TempFileName = "temp";
    /// <summary>The character's own floors, under its folder.</summary>
    public const string PlayerSpaceDirName = "playerSpace";

    /// <summary>The lines of a file, empty lines left out; no lines when there is no file.</summary>
    public static ArrayList LoadFile(string path)
    {
        if (!File.Exists(path))
        {
            return new ArrayList();
        }
        return SplitLines(File.ReadAllText(path, Encoding.UTF8));
    }

    /// <summary>
    /// The lines of a shipped file, read through WWW as on a phone, where the streaming assets sit
    /// inside the package.
    /// </summary>
    public static ArrayList LoadFileInPhone(string path, string name)
    {
        var www = new WWW(path + name);
        while (!www.isDone) { }
        ArrayList lines = SplitLines(www.text);
        www.Dispose();
        return lines;
    }

    /// <summary>Adds one line to the file, making the folder and file when they are missing.</summary>
    public static void CreateFile(string path, string name, string info)
    {
        Directory.CreateDirectory(path);
        File.AppendAllText(path + name, info + "\n", Encoding.UTF8);
    }

    public static void DeleteFile(string path, string name)
    {
        File.Delete(path + name);
    }

    private static ArrayList SplitLines(string text)
    {
        var lines = new ArrayList();
        foreach (string line in text.Split('\n'))
        {
            string one = line.TrimEnd('\r');
            if (one.Length > 0)
            {
                lines.Add(one);
            }
        }
        return lines;
    }

    #endregion

    #region Settings (PlayerPrefs)

    public static bool SoundEffectEnable = true;
    public static float SoundEffectVolume = 0.65f;
    public static bool BgSoundEnable = true;
    public static float bgSoundVolume = 0.65f;

    public static float BgSoundVolume
    {
        get { return bgSoundVolume; }
        set { bgSoundVolume = value; }
    }

    /// <summary>UI size in percent (the settings slider's value); 100 at 1080 pixels high.</summary>
    public static int UiScale = 100;
    public static bool IsInGameGuidanceOn = true;
    public static LanguageType SelectLanguage = LanguageType.English;

    /// <summary>Reads the settings that SoundsPublic, EscUI and Achievement store, then the texts.</summary>
    public static void SavedDataInit()
    {
        SoundEffectVolume = PlayerPrefs.GetFloat("SoundEffectVolume", 0.65f);
        BgSoundVolume = PlayerPrefs.GetFloat("BgSoundVolume", 0.65f);
        UiScale = PlayerPrefs.GetInt("UiScale", 100);
        IsInGameGuidanceOn = PlayerPrefs.GetInt("InGameGuidance", 1) == 1;
        LoadDefaultLang();
    }

    #endregion

    #region Language

    /// <summary>
    /// The shipped texts: lines of cells split by '┋'. Line 0 holds the language codes and line 1
    /// the language names, both in LanguageType order after the key column; every other line is a
    /// key and its text in each language.
    /// </summary>
    public static string DefaultLanguagePath
    {
        get { return Application.streamingAssetsPath + "/Language/Language.txt"; }
    }

    /// <summary>Language codes of the default file, indexed by LanguageType.</summary>
    public static List<string> LanguageCodes = new List<string>();
    /// <summary>Language names of the default file, indexed by LanguageType.</summary>
    public static List<string> LanguageNames = new List<string>();
    /// <summary>Key to text in the selected language.</summary>
    public static Dictionary<string, string> DictLang = new Dictionary<string, string>();

    /// <summary>The language file in use: the default one or a language mod's.</summary>
    private static string languagePath;

    /// <summary>The text of the key in the selected language, or the key itself when there is none.</summary>
    public static string GetLangText(string key)
    {
        // An emptied dictionary (a language change) is filled again on the next look-up.
        if (DictLang.Count == 0)
        {
            LoadLandDict();
        }
        string text;
        if (DictLang.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>Loads the default file in the language that PlayerPrefs "ModLanguage" holds.</summary>
    public static void LoadDefaultLang()
    {
        SelectLanguage = (LanguageType)PlayerPrefs.GetInt("ModLanguage", (int)LanguageType.English);
        ResetLanguage(DefaultLanguagePath);
        LoadLandDict();
    }

    /// <summary>Makes the file the language file in use; LoadLandDict reads it.</summary>
    public static void ResetLanguage(string fileName)
    {
        languagePath = fileName;
        DictLang.Clear();
    }

    /// <summary>
    /// Reads the language file in use into DictLang in the selected language, then the active mods'
    /// texts over it. Texts missing in that language are taken from the English column.
    /// </summary>
    public static void LoadLandDict()
    {
        ArrayList defaultLines = LoadFile(DefaultLanguagePath);
        LanguageCodes = HeadCells(defaultLines, 0);
        LanguageNames = HeadCells(defaultLines, 1);

        DictLang.Clear();
        ArrayList lines = LoadFile(languagePath ?? DefaultLanguagePath);
        if (lines.Count != 0)
        {
            List<string> heads = HeadCells(lines, 0);
            int english = FindLanguageColumn(heads, "english");
            int column = SelectedLanguageColumn(heads);
            if (english > 0 && english != column)
            {
                LoadCurSelectLanguage(lines, english);
            }
            LoadCurSelectLanguage(lines, column);
        }
        Workshop.LoadModsLanguage();
    }

    /// <summary>
    /// Puts one column of a language file (line 0 is its head) into DictLang, over what is there;
    /// empty cells leave the text that is there.
    /// </summary>
    public static void LoadCurSelectLanguage(ArrayList lines, int column)
    {
        for (int i = 1; i < lines.Count; i++)
        {
            string[] cells = ((string)lines[i]).Split('┋');
            string key = cells[0].Trim();
            if (key.Length == 0 || cells.Length <= column || cells[column].Length == 0)
            {
                continue;
            }
            DictLang[key] = cells[column];
        }
    }

    private static List<string> HeadCells(ArrayList lines, int index)
    {
        if (lines.Count <= index)
        {
            return new List<string>();
        }
        return new List<string>(((string)lines[index]).Split('┋'));
    }

    /// <summary>
    /// The column of the selected language in a file's head, found by its code as Workshop does for
    /// mods: English when the file lacks it, else the first text column.
    /// </summary>
    private static int SelectedLanguageColumn(List<string> heads)
    {
        if (SelectLanguage <= 0)
        {
            return 1;
        }
        string code = LanguageCodes.Count > (int)SelectLanguage ? LanguageCodes[(int)SelectLanguage] : "english";
        int column = FindLanguageColumn(heads, code);
        if (column <= 0)
        {
            column = FindLanguageColumn(heads, "english");
        }
        return column <= 0 ? 1 : column;
    }

    private static int FindLanguageColumn(List<string> heads, string code)
    {
        return heads.FindIndex(head => head.Contains(code));
    }

    #endregion

    #region Scene objects

    public static GameObject PlayerObj;
    public static Character PlayerCharacter;
    public static Messages Messages;
    public static GameObject TiledMapObj;
    public static TiledMap TiledMap;
    public static string LoadName = "StartGame";

    private static TiledMapCreate tiledMapCreate;
    private static GlobalDataManger globalDataMgr;
    private static BagInfo bagInfoScript;
    private static SoundsPublic soundsPublicScript;
    private static MiniMapManager miniMapManagerScript;
    private static MonsterSpawn monsterSpawn;
    private static MonsterActives monsterActives;
    private static MouseManager mouseManagerScript;
    private static DropItems dropItems;
    private static PortalManager portalManager;
    private static CraftInfo craftInfoScript;
    private static LightManager lightManagerScript;
    private static ParticleManager particleManagerScript;
    private static DungeonManager dungeonManager;
    private static Dialogue dialogueScript;
    private static Structure structure;
    private static ShowGetNewItemUI showGetNewItemUI;
    private static KeyboardManager keyboardManagerScript;
    private static WeaponPool weaponPoolScript;
    private static HelpInfomation helpInfomationScript;
    private static Data data;

    /// <summary>Takes the map object that Init made and the map classes on it.</summary>
    public static void SetTiledMap(GameObject tiledMapObj)
    {
        TiledMapObj = tiledMapObj;
        TiledMap = tiledMapObj.GetComponent<TiledMap>();
        tiledMapCreate = tiledMapObj.GetComponent<TiledMapCreate>();
    }

    /// <summary>
    /// The map generator. One generator table on the map object serves every version; callers
    /// name the version of the world or area they build for.
    /// </summary>
    public static TiledMapCreate GetTiledMapCreate(int version = Version)
    {
        return Scene(ref tiledMapCreate);
    }

    /// <summary>The floor shown; setting it switches floors (TiledMapCreate.FloorIndex).</summary>
    public static int FloorIndex
    {
        get { return GetTiledMapCreate().FloorIndex; }
        set { GetTiledMapCreate().FloorIndex = value; }
    }

    public static GlobalDataManger GlobalDataMgr
    {
        get { return Scene(ref globalDataMgr); }
        set { globalDataMgr = value; }
    }

    public static BagInfo BagInfoScript
    {
        get { return Scene(ref bagInfoScript); }
        set { bagInfoScript = value; }
    }

    public static SoundsPublic SoundsPublicScript
    {
        get { return Scene(ref soundsPublicScript); }
        set { soundsPublicScript = value; }
    }

    public static MiniMapManager MiniMapManagerScript
    {
        get { return Scene(ref miniMapManagerScript); }
        set { miniMapManagerScript = value; }
    }

    public static MonsterSpawn MonsterSpawn
    {
        get { return Scene(ref monsterSpawn); }
        set { monsterSpawn = value; }
    }

    public static MonsterActives MonsterActives
    {
        get { return Scene(ref monsterActives); }
        set { monsterActives = value; }
    }

    public static MouseManager MouseManagerScript
    {
        get { return Scene(ref mouseManagerScript); }
        set { mouseManagerScript = value; }
    }

    public static DropItems DropItems
    {
        get { return Scene(ref dropItems); }
        set { dropItems = value; }
    }

    public static PortalManager PortalManager
    {
        get { return Scene(ref portalManager); }
        set { portalManager = value; }
    }

    public static CraftInfo CraftInfoScript
    {
        get { return Scene(ref craftInfoScript); }
        set { craftInfoScript = value; }
    }

    public static LightManager LightManagerScript
    {
        get { return Scene(ref lightManagerScript); }
        set { lightManagerScript = value; }
    }

    public static ParticleManager ParticleManagerScript
    {
        get { return Scene(ref particleManagerScript); }
        set { particleManagerScript = value; }
    }

    public static DungeonManager DungeonManager
    {
        get { return Scene(ref dungeonManager); }
        set { dungeonManager = value; }
    }

    public static Dialogue DialogueScript
    {
        get { return Scene(ref dialogueScript); }
        set { dialogueScript = value; }
    }

    public static Structure Structure
    {
        get { return Scene(ref structure); }
        set { structure = value; }
    }

    public static ShowGetNewItemUI ShowGetNewItemUI
    {
        get { return Scene(ref showGetNewItemUI); }
        set { showGetNewItemUI = value; }
    }

    public static KeyboardManager KeyboardManagerScript
    {
        get { return Scene(ref keyboardManagerScript); }
        set { keyboardManagerScript = value; }
    }

    public static WeaponPool WeaponPoolScript
    {
        get { return Scene(ref weaponPoolScript); }
        set { weaponPoolScript = value; }
    }

    public static HelpInfomation HelpInfomationScript
    {
        get { return Scene(ref helpInfomationScript); }
        set { helpInfomationScript = value; }
    }

    public static Data Data
    {
        get { return Scene(ref data); }
        set { data = value; }
    }

    /// <summary>The small chest window's bag, when the scene has the game UI.</summary>
    public static ChestUI SmallChestUIScript
    {
        get
        {
            GlobalDataManger mgr = GlobalDataMgr;
            if (mgr == null || mgr.smallChestUI == null)
            {
                return null;
            }
            return mgr.smallChestUI.GetComponent<ChestUI>();
        }
    }

    /// <summary>The other players in the game, by net id (server side).</summary>
    public static Dictionary<uint, Character> Others
    {
        get
        {
            var others = new Dictionary<uint, Character>();
            foreach (GameObject player in KNetworkManager.AllPlayersOnServer)
            {
                if (player != null && player != PlayerObj)
                {
                    others[player.GetComponent<NetworkIdentity>().netId] = player.GetComponent<Character>();
                }
            }
            return others;
        }
    }

    /// <summary>Runs the UI part of a message where the scene has the game UI.</summary>
    public static void DoUIAction(Action action)
    {
        if (GlobalDataMgr != null)
        {
            action();
        }
    }

    /// <summary>
    /// The cached object while it lives (a destroyed one compares equal to null), otherwise the
    /// scene's object of that type, found again after a scene change.
    /// </summary>
    private static T Scene<T>(ref T cache) where T : Object
    {
        if ((Object)cache == null)
        {
            cache = FindInScene<T>();
        }
        return cache;
    }

    /// <summary>The first object of the type in the scene, also on objects that are hidden.</summary>
    private static T FindInScene<T>() where T : Object
    {
        T found = Object.FindObjectOfType<T>();
        if ((Object)found != null)
        {
            return found;
        }
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent == null)
            {
                found = FindInTree<T>(go.transform);
                if ((Object)found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    private static T FindInTree<T>(Transform node) where T : Object
    {
        T found = node.GetComponent<T>();
        if ((Object)found != null)
        {
            return found;
        }
        for (int i = 0; i < node.childCount; i++)
        {
            found = FindInTree<T>(node.GetChild(i));
            if ((Object)found != null)
            {
                return found;
            }
        }
        return null;
    }

    #endregion

    #region Game state

    public static bool IsCanUseKeyboard = true;
    public static bool IsCanUseMouseWheel = true;
    public static bool IsCanUseQuickKey = true;
    public static bool IsInFakeLoading;
    public static bool IsCreateStrutureCreature = true;
    public static bool IsCreateTempCreature = true;

    /// <summary>Game seconds since the scene began, advanced by LightManager.</summary>
    public static double GameTimeSeconds;

    /// <summary>The world's clock in fixed frames, kept in the world's save.</summary>
    public static long WorldTicks
    {
        get { return WorldStates.CurrentState().WorldTicks; }
        set { WorldStates.CurrentState().WorldTicks = value; }
    }

    /// <summary>The character's own clock, kept in its save; it runs its own floors.</summary>
    public static long PlayerTicks
    {
        get { return PlayerStates.CurrentState().PlayerTicks; }
        set { PlayerStates.CurrentState().PlayerTicks = value; }
    }

    /// <summary>Chests that a player has open (server side), so a second player waits.</summary>
    public static HashSet<int> ChestHistory = new HashSet<int>();

    /// <summary>The world's containers by id.</summary>
    public static Dictionary<int, ItemDatas> BagsData
    {
        get { return ItemsDatas.WorldItemData.BagsData; }
    }

    /// <summary>A new world container; returns its id.</summary>
    public static int GenChestId()
    {
        return ItemsDatas.WorldItemData.CreateNewItemsData();
    }

    /// <summary>The next creature's id in this world (AnimalData.BronTime).</summary>
    public static int GetCreatureIndex()
    {
        return WorldStates.CurrentState().CreatureIndex++;
    }

    /// <summary>Shared result buffer of Physics2D.OverlapCircleNonAlloc.</summary>
    public static Collider2D[] hitsList = new Collider2D[64];

    /// <summary>Resets the per-game state when the game scene starts; the map comes with SetTiledMap.</summary>
    public static void Init()
    {
        TiledMapObj = null;
        TiledMap = null;
        tiledMapCreate = null;
        IsInFakeLoading = false;
        IsCanUseKeyboard = true;
        IsCanUseMouseWheel = true;
        IsCanUseQuickKey = true;
        GameTimeSeconds = 0;
        ChestHistory.Clear();
    }

    #endregion

    #region Difficulty and world generation

    /// <summary>Creature hp factor by difficulty level 1..3 (index level - 1); level 2 is the base.</summary>
    public static readonly float[] DifficultHp = { 0.75f, 1f, 1.5f };
    /// <summary>Factor of the damage a player takes, by difficulty level 1..3.</summary>
    public static readonly float[] DifficultDamage = { 0.5f, 1f, 1.5f };
    /// <summary>Factor of the damage a player's pet takes, by difficulty level 1..3.</summary>
    public static readonly float[] DifficultPetDamage = { 0.5f, 1f, 1.25f };
    /// <summary>Extra creature hp per extra player (up to four) in a multiplayer game.</summary>
    public const float MultiplayerNormalHp = 0.5f;
    public const float MultiplayerBossHp = 0.75f;

    /// <summary>Ore veins drawn in one structure area, by map type (TiledMapCreate.GetCurType).</summary>
    public static readonly int[] RandomMineTimes = { 20, 24, 28, 32, 36, 40, 28, 32, 36 };
    /// <summary>Roads drawn in one structure area, by map type.</summary>
    public static readonly int[] RandomRoadTimes = { 3, 3, 2, 2, 2, 2, 2, 2, 2 };
    /// <summary>Random structures tried in one structure area, by map type.</summary>
    public static readonly int[] RandomStructureTimes = { 12, 12, 10, 10, 10, 10, 10, 10, 10 };
    /// <summary>Creatures placed in one structure area when it is made.</summary>
    public const int RandomAnimal = 20;

    #endregion

    #region Layers

    public static int PlayerMask
    {
        get { return LayerMask.GetMask("Player"); }
    }

    public static int MonsterMask
    {
        get { return LayerMask.GetMask("Monster"); }
    }

    public static int WallMask
    {
        get { return LayerMask.GetMask("Wall"); }
    }

    /// <summary>The walk boxes of placements (children of the placement objects).</summary>
    public static int PlacementWalkBoxMask
    {
        get { return LayerMask.GetMask("PlacementWalkBox"); }
    }

    public static int WallAndPlacementMask
    {
        get { return LayerMask.GetMask("Wall", "Placement"); }
    }

    public static int WallAndPlayerMask
    {
        get { return LayerMask.GetMask("Wall", "Player"); }
    }

    public static int AllCreature
    {
        get { return LayerMask.GetMask("Player", "Monster", "Pet"); }
    }

    /// <summary>A trap's beam stops at walls, placements and any creature.</summary>
    public static int TrapLaserMask
    {
        get { return LayerMask.GetMask("Wall", "Placement", "Player", "Monster", "Pet"); }
    }

    /// <summary>A player's beam stops at walls, placements and monsters.</summary>
    public static int PlayerLaserMask
    {
        get { return LayerMask.GetMask("Wall", "Placement", "Monster"); }
    }

    #endregion
}
