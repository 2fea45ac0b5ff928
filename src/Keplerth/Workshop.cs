/*
 * Discovers mods, loads their assets and merges their configs at startup. The first Workshop to
 * wake stays across scenes and reads the saved active-mod list. It then builds SubscripteMods from
 * local folders under StreamingAssets/Mods, plus installed Workshop items when Steam reports
 * subscriptions through an asynchronous UGC query. Both paths then load data and DLLs for each
 * active mod and initialise a fixed set of config tables. AddItemToConfig merges mod config
 * entries into base tables by reflection, and WorkshopMod holds one mod's folder, About info,
 * textures, sounds and language lines.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using DataBase;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;

namespace Keplerth
{
    public class Workshop : MonoBehaviour
    {
        /// <summary>
        /// Static guard: only the first Workshop to wake loads mods, and later instances skip that
        /// work in Awake.
        /// </summary>
        public static bool isLoaded = false;

        /// <summary>
        /// Every discovered mod, keyed by PublishedFileId. DoLoadLocalMods rebuilds it and InitMods
        /// extends it, but only ids also listed in ActiveMods are loaded.
        /// </summary>
        public static Dictionary<ulong, WorkshopMod> SubscripteMods = new Dictionary<ulong, WorkshopMod>();
        /// <summary>
        /// Kept in a field so the Steam call result stays alive until OnSteamUGCQueryCompleted
        /// runs.
        /// </summary>
        protected Steamworks.CallResult<SteamUGCQueryCompleted_t> SteamUGCQueryCompleted_t;
        /// <summary>
        /// The getter creates an empty ActiveMods when none exists, so callers get a list instead
        /// of null. The order of the list sets the order in which mods load and override each
        /// other.
        /// </summary>
        public static List<ulong> ActiveMods
        {
            get
            {
                if (activeMods == null){
                    activeMods = new ActiveMods();
                }
                return activeMods.Ids;
            }
            set
            {
                activeMods.Ids = value;
            }
        }

        private static ActiveMods activeMods;

        public void LoadActiveMods()
        {
            // Replaces any empty list the getter may have created with the list saved in global
            // data.
            activeMods = Data.LoadFromGlobal<ActiveMods>(Config.ActiveModsListFileName);
        }

        public static void SaveActiveMods()
        {
            Data.SaveToGlobal(Config.ActiveModsListFileName, activeMods);
        }

        /// <summary>
        /// Runs the whole load once per process. DontDestroyOnLoad keeps this object across scene
        /// loads, so the pending Steam callback still has a target.
        /// </summary>
        private void Awake()
        {
            if (!isLoaded)
            {
                isLoaded = true;

                DontDestroyOnLoad(this);

                LoadActiveMods();

                GetModsInfo();
            }
        }
        /// <summary>
        /// Runs initData on a fixed set of config tables, after mod DLLs are loaded, on both load
        /// paths.
        /// </summary>
        public static void InitConfig()
        {
            ConfigModel.initData();
            ConfigHair.initData();
            ConfigHairTextureInfo.initData();
            ConfigArmour.initData();
            ConfigCreature.initData();
            ConfigCharacterisic.initData();
            ConfigAnimalBodyTextureInfo.initData();
            ConfigMonsterBodyTextureInfo.initData();
            ConfigHumanBodyTextureInfo.initData();
        }


        /// <summary>
        /// Picks where mods come from. If the Steam client is not running, there are no
        /// subscriptions, or a Steamworks call throws, only local folders are loaded, and that
        /// happens immediately. Otherwise one details query is sent for all subscribed items, and
        /// loading continues in OnSteamUGCQueryCompleted once Steam reports the result.
        /// </summary>
        void GetModsInfo()
        {
            if (!Steamworks.SteamAPI.IsSteamRunning())
            {
                LoadLocalMods();
                return;
            }

            try
            {
                SteamUGCQueryCompleted_t = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryCompleted);
                uint unNumSubscribedItems = SteamUGC.GetNumSubscribedItems();

                if (unNumSubscribedItems == 0)
                {
                    LoadLocalMods();
                }
                else
                {
                    // The subscribed ids fill an array sized by the count, and a single details
                    // request covers all of them.
                    Steamworks.PublishedFileId_t[] PublishedFileId = new Steamworks.PublishedFileId_t[unNumSubscribedItems];
                    SteamUGC.GetSubscribedItems(PublishedFileId, unNumSubscribedItems);

                    UGCQueryHandle_t handleUGC = SteamUGC.CreateQueryUGCDetailsRequest(PublishedFileId, unNumSubscribedItems);
                    SteamAPICall_t callUGC = SteamUGC.SendQueryUGCRequest(handleUGC);
                    // Binding the call handle to the CallResult routes its completion to
                    // OnSteamUGCQueryCompleted.
                    SteamUGCQueryCompleted_t.Set(callUGC);
                }
            }
            catch (Exception)
            {
                LoadLocalMods();
                return;
            }
        }

        /// <summary>
        /// Synchronous local-only load, in the same order as the Steam path: find mods, load
        /// assets, load DLLs, then initialise configs.
        /// </summary>
        void LoadLocalMods()
        {
            DoLoadLocalMods();
            LoadModsData();
            LoadModsDll();
            InitConfig();
        }

        /// <summary>
        /// Rebuilds SubscripteMods from each subfolder of StreamingAssets/Mods. Folders without a
        /// readable About.json are skipped. When two folders declare the same PublishedFileId, the
        /// first in directory order is kept and the second is logged as an error.
        /// </summary>
        static void DoLoadLocalMods()
        {
            SubscripteMods.Clear();
            string[] ModPaths = Directory.GetDirectories(Application.streamingAssetsPath + "/Mods");
            for (int i = 0; i < ModPaths.Length; i++)
            {
                // The last folder name of the path becomes BaseDir.
                string[] dirs = ModPaths[i].Split('\\', '/');
                // Passing the folder name as baseDir makes this mod's texture and sound keys start
                // with that name and a slash.
                var item = new WorkshopMod(ModPaths[i], dirs[dirs.Length - 1]);
                if (item.ModAboutInfo != null)
                {
                    var key = item.ModAboutInfo.PublishedFileId;
                    if (!SubscripteMods.ContainsKey(key))
                    {
                        SubscripteMods.Add(key, item);
                    }
                    else
                    {
                        Debug.LogError("Mod Dir:" + ModPaths[i] + " can't load.  Has Same PublishedFileId: " + key);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the Steam query completes: local mods are gathered first, installed Workshop
        /// items are added, then data, DLLs and configs load in that order.
        /// </summary>
        void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
        {
            #region init
            InitMods(pCallback);
            #endregion

            #region load data
            LoadModsData();
            #endregion

            #region load code
            LoadModsDll();
            InitConfig();
            #endregion
        }

        /// <summary>
        /// Loads DLLs in ActiveMods order and skips ids that match no discovered mod. LoadModsData,
        /// LoadModsLanguage and LoadModsConfig follow the same pattern.
        /// </summary>
        void LoadModsDll()
        {
            foreach (var pItemId in ActiveMods)
            {
                if (SubscripteMods.ContainsKey(pItemId))
                {
                    LoadDll.LoadModDll(SubscripteMods[pItemId]);
                }
            }
        }

        void LoadModsData()
        {
            foreach (var pItemId in ActiveMods)
            {
                if (SubscripteMods.ContainsKey(pItemId))
                {
                    SubscripteMods[pItemId].LoadData();
                }
            }
        }

        public static void LoadModsLanguage()
        {
            foreach (var pItemId in ActiveMods)
            {
                if (SubscripteMods.ContainsKey(pItemId))
                {
                    SubscripteMods[pItemId].LoadLanguage();
                }
            }
        }

        /// <summary>
        /// Merges the config file named name from each active mod into table, in ActiveMods order.
        /// When several mods set the same key, the later mod's values are applied last. A mod whose
        /// file is missing or fails to parse adds nothing.
        /// </summary>
        public static void LoadModsConfig<T>(Dictionary<int, T> table, string name)
        {
            foreach (var pItemId in ActiveMods)
            {
                if (SubscripteMods.ContainsKey(pItemId))
                {
                    Dictionary<int, T> modConfigs = SubscripteMods[pItemId].LoadConfig<T>(name);
                    if (modConfigs != null)
                    {
                        AddItemToConfig(table, modConfigs);
                    }
                }
            }
        }

        /// <summary>
        /// T needs a BaseDataID field and a constructor that takes a T. An OverrideData method
        /// taking a T is optional: if GetMethod finds none, ?. skips the call. A BaseDataID of
        /// int.MaxValue means the entry has no base.
        /// </summary>
        public static void AddItemToConfig<T>(Dictionary<int, T> table, Dictionary<int, T> modConfigs)
        {
            Type t = typeof(T);

            foreach (var item in modConfigs)
            {
                // Existing key with a known base, e.g. mod entry 5 with BaseDataID 3: table[5] is
                // first overridden with a copy of table[3] and then with the mod's own values.
                // Without a usable base, only the second override runs.
                if (table.ContainsKey(item.Key))
                {
                    int BaseDataID = (int)t.GetField("BaseDataID")?.GetValue(item.Value);
                    if (BaseDataID != int.MaxValue && table.ContainsKey(BaseDataID))
                    {
                        T baseData = (T)Activator.CreateInstance(t, new object[] { table[BaseDataID] });
                        t.GetMethod("OverrideData")?.Invoke(table[item.Key], new object[] { baseData });
                    }
                    t.GetMethod("OverrideData")?.Invoke(table[item.Key], new object[] { item.Value });
                }
                else
                {
                    // New key, e.g. 7 with BaseDataID 3: the table gains a copy of table[3] under
                    // key 7, and the mod's values then override that copy. With no usable base,
                    // the mod's object is stored as it is.
                    int BaseDataID = (int)t.GetField("BaseDataID")?.GetValue(item.Value);
                    if (BaseDataID != int.MaxValue && table.ContainsKey(BaseDataID))
                    {
                        table.Add(item.Key, (T)Activator.CreateInstance(t, new object[] { table[BaseDataID] }));
                        t.GetMethod("OverrideData")?.Invoke(table[item.Key], new object[] { item.Value });
                    }
                    else
                    {
                        table.Add(item.Key, item.Value);
                    }
                }
            }
        }


        /// <summary>
        /// Local mods are gathered first, so a local folder whose PublishedFileId matches a
        /// subscribed item takes precedence over the Workshop copy.
        /// </summary>
        private void InitMods(SteamUGCQueryCompleted_t pCallback)
        {
            DoLoadLocalMods();

            SteamUGCDetails_t pDetails;
            uint i;
            for (i = 0; i < pCallback.m_unNumResultsReturned; i++)
            {
                // Results that can't be read, or whose preview URL can't be read, are skipped.
                bool ret = SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out pDetails);

                if (ret)
                {

                    uint state = SteamUGC.GetItemState(pDetails.m_nPublishedFileId);
                    string previewImg;
                    ret = SteamUGC.GetQueryUGCPreviewURL(pCallback.m_handle, i, out previewImg, 1024);

                    if (ret)
                    {
                        // Installed is tested first, so an item that is installed but also needs
                        // an update is still loaded now. An installed item is added only if its
                        // install folder exists and its id is not already present.
                        if ((state & (uint)EItemState.k_EItemStateInstalled) == (uint)EItemState.k_EItemStateInstalled)
                        {
                            if (ret)
                            {
                                ulong a;
                                string folder;
                                uint b;

                                ret = SteamUGC.GetItemInstallInfo(pDetails.m_nPublishedFileId, out a, out folder, 1024, out b);

                                if (ret && Directory.Exists(folder) && !SubscripteMods.ContainsKey(pDetails.m_nPublishedFileId.m_PublishedFileId))
                                {
                                    SubscripteMods.Add(pDetails.m_nPublishedFileId.m_PublishedFileId, new WorkshopMod(folder, pDetails, previewImg));
                                }
                            }
                        }
                        else if ((state & (uint)EItemState.k_EItemStateDownloading) == (uint)EItemState.k_EItemStateDownloading)
                        {
                            // A downloading item only has its downloaded and total byte counts
                            // logged; it is not added in this session.
                            ulong bd, bt;
                            SteamUGC.GetItemDownloadInfo(pDetails.m_nPublishedFileId, out bd, out bt);
                            Debug.Log("Mod is downloading: " + pDetails.m_nPublishedFileId);
                            Debug.Log("bd: " + bd + "  bt: " + bt);
                        }
                        else if ((state & (uint)EItemState.k_EItemStateNeedsUpdate) == (uint)EItemState.k_EItemStateNeedsUpdate)
                        {
                            // An item that needs an update gets a download request and is not
                            // added in this session.
                            SteamUGC.DownloadItem(pDetails.m_nPublishedFileId, false);
                            Debug.Log("Mod NeedsUpdate: " + pDetails.m_nPublishedFileId);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Contents of a mod's About.json. For local mods, PublishedFileId is the key in
    /// SubscripteMods.
    /// </summary>
    public class ModAboutInfo
    {
        public ulong PublishedFileId;
        public string ModName;
        public string Author;
        public string Url;
        public string TargetVersion;
        public string Description;
    }

    /// <summary>
    /// Pivot stays at (0, 0) until TextureInfos.json sets it. GetSprite passes it to Sprite.Create,
    /// which reads it relative to the sprite's rect.
    /// </summary>
    public class TextureInfo
    {
        public Vector2 Pivot;
        public Texture2D Texture;
        public TextureInfo(Texture2D t)
        {
            this.Texture = t;
        }
    }

    /// <summary>
    /// One mod: its folder, About data and loaded assets. Construction reads only the About data;
    /// textures, sounds and language lines load in LoadData.
    /// </summary>
    public class WorkshopMod
    {
        /// <summary>
        /// Prefix for texture and sound keys: empty for Workshop items, and the folder name plus a
        /// slash for local mods.
        /// </summary>
        public string BaseDir = "";

        public string ModPath;
        public ModAboutInfo ModAboutInfo;
        public Sprite PreviewSprite;

        public Dictionary<string, TextureInfo> Textures;
        public Dictionary<string, AudioClip> Audios;
        public ArrayList Language;

        public SteamUGCDetails_t Detail;
        public string PreviewImgUrl;

        public bool IsLoaclMod = false;
        
        /// <summary>
        /// Workshop item: keeps the Steam details and preview URL, with no key prefix.
        /// </summary>
        public WorkshopMod(string path, SteamUGCDetails_t detail, string previewImgUrl)
        {
            IsLoaclMod = false;
            Detail = detail;
            PreviewImgUrl = previewImgUrl;
            Init(path);
        }

        /// <summary>
        /// Local mod: a null baseDir leaves BaseDir empty.
        /// </summary>
        public WorkshopMod(string path, string baseDir = null)
        {
            IsLoaclMod = true;
            if (baseDir != null)
            {
                BaseDir = baseDir + "/";
            }
            Init(path);
        }

        void Init(string path)
        {
            ModPath = path;
            Textures = new Dictionary<string, TextureInfo>();
            Audios = new Dictionary<string, AudioClip>();
            Language = new ArrayList();
            LoadAboutInfo();
        }

        public void LoadAboutInfo()
        {
            LoadAbout();
        }

        public void LoadData()
        {
            LoadLanguage();
            LoadTextures();
            LoadAudio();
        }

        /// <summary>
        /// Returns the first fileName.json found in any Configs folder under the mod, parsed as an
        /// id-to-entry map. A parse error returns null at once without trying later folders, and no
        /// matching file also gives null.
        /// </summary>
        public Dictionary<int, T> LoadConfig<T>(string fileName)
        {
            string [] floderPaths = Directory.GetDirectories(ModPath + "/", "Configs", SearchOption.AllDirectories);
            foreach (var pFloderPath in floderPaths)
            {
                string filePath = pFloderPath + "/" + fileName + ".json";
                if (!File.Exists(filePath))
                {
                    continue;
                }
                else
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<Dictionary<int, T>>(File.ReadAllText(filePath));
                    }
                    catch (Exception)
                    {
                        Debug.LogError("File data error: " + filePath);
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads every About folder under the mod, so a later folder's About.json or Preview.png
        /// replaces an earlier one. A parse error leaves ModAboutInfo as it was, which may still be
        /// null.
        /// </summary>
        public void LoadAbout()
        {
            string[] dicsPath = Directory.GetDirectories(ModPath + "/", "About", SearchOption.AllDirectories);

            foreach (var item in dicsPath)
            {
                string filePath = item + "/About.json";
                if (File.Exists(filePath))
                {
                    try
                    {
                        ModAboutInfo = JsonConvert.DeserializeObject<ModAboutInfo>(File.ReadAllText(filePath));
                    }
                    catch (Exception)
                    {
                        Debug.LogError("File data error: " + filePath);
                    }
                }

                string prevPath = item + "/Preview.png";
                if (File.Exists(prevPath))
                {
                    Texture2D tex2d = ReadTextureData(prevPath);
                    Rect rect = new Rect(0, 0, tex2d.width, tex2d.height);
                    // A zero pivot puts the preview's origin at its bottom-left corner.
                    PreviewSprite = Sprite.Create(tex2d, rect, Vector2.zero);
                }
            }
        }

        /// <summary>
        /// Keys are paths relative to ModPath, with forward slashes, no .png and a BaseDir prefix.
        /// For ModPath ".../Mods/MyMod" and file ".../Mods/MyMod/Textures/a/b.png" the key is
        /// "Textures/a/b", or "MyMod/Textures/a/b" for a local mod in folder MyMod.
        /// </summary>
        public void LoadTextures()
        {
             Textures.Clear();
            string[] dicsPath = Directory.GetDirectories(ModPath + "/", "Textures", SearchOption.AllDirectories);
            foreach (var item in dicsPath)
            {
                var pngFiles = Directory.GetFiles(item, "*.png", SearchOption.AllDirectories);
                for (int i = 0; i < pngFiles.Length; i++)
                {
                    string pngFile = GetPngFileName(pngFiles[i]);
                    Texture2D texture2D = ReadTextureData(pngFiles[i]);
                    Textures.Add(BaseDir + pngFile, new TextureInfo(texture2D));
                }

                // TextureInfos.json maps a texture key, written without BaseDir, to a two-number
                // pivot; entries of any other length are ignored.
                string infoPath = item + "/TextureInfos.json";
                if (File.Exists(infoPath))
                {
                    Dictionary<string, float[]> infos;

                    try
                    {
                        infos = JsonConvert.DeserializeObject<Dictionary<string, float[]>>(File.ReadAllText(infoPath));
                    }
                    catch (Exception)
                    {
                        Debug.LogError("File data error: " + infoPath);
                        // break leaves the loop over Textures folders, so folders after the bad
                        // file get no textures or pivots.
                        break;
                    }
                    foreach (var item2 in infos)
                    {
                        if (item2.Value.Length == 2)
                        {
                            // Keys are looked up with BaseDir, matching how texture keys are stored.
                            if (Textures.ContainsKey(BaseDir + item2.Key))
                            {
                                Textures[BaseDir + item2.Key].Pivot = new Vector2(item2.Value[0], item2.Value[1]);
                            }
                            else if (item2.Key.EndsWith("/"))
                            {
                                // A key ending in "/" names a folder relative to ModPath, such as
                                // "Textures/units/". The pivot then applies to every
                                // already-loaded png directly inside that folder, but not to files
                                // in its subfolders.
                                string[] childTexturePngs = Directory.GetFiles(ModPath + "/" + item2.Key, "*.png", SearchOption.TopDirectoryOnly);
                                foreach (var childTex in childTexturePngs)
                                {
                                    string texName = BaseDir + GetPngFileName(childTex);
                                    if (Textures.ContainsKey(texName))
                                    {
                                        Textures[texName].Pivot = new Vector2(item2.Value[0], item2.Value[1]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private string GetPngFileName(string tFile)
        {
           // Cutting ModPath.Length + 1 characters removes the mod path and the separator that
           // follows it.
           return tFile.Substring(ModPath.Length + 1).Replace("\\", "/").Replace(".png","");
        }

        /// <summary>
        /// Loads the first ModLanguage.txt that has content and at least two columns in its first
        /// line, then stops. A file failing either test moves the search on to the next Language
        /// folder.
        /// </summary>
        public void LoadLanguage()
        {
            string[] dicsPath = Directory.GetDirectories(ModPath + "/", "Language", SearchOption.AllDirectories);

            foreach (var item in dicsPath)
            {
                string file = item + "/ModLanguage.txt";
                if (File.Exists(file))
                {
                    Language.Clear();
                    Language = Config.LoadFile(file);
                    if (Language.Count != 0)
                    {
                        // The first line is a header whose columns, split by ┋, name the
                        // languages.
                        List<string> tls = new List<string>(((string)Language[0]).Split('┋'));
                        if (tls.Count >= 2)
                        {
                            int Num = 1;
                            // Column 1 is used by default and when SelectLanguage is 0. Otherwise
                            // the first header column containing the selected language code is
                            // used; if the code index is out of range or no column matches,
                            // "english" is looked up instead, with column 1 as the last fallback.
                            // Column 0 is never picked. E.g. header "x┋english┋french" with code
                            // "french" gives column 2.
                            if (Config.SelectLanguage > (int)0)
                            {
                                string stramLang = "english";
                                if (Config.LanguageCodes.Count > (int)Config.SelectLanguage)
                                {
                                    stramLang = Config.LanguageCodes[(int)Config.SelectLanguage];
                                }

                                Predicate<string> tstr = delegate (string a) {
                                    return a.Contains(stramLang);
                                };
                                Num = tls.FindIndex(tstr);
                                if (Num <= 0)
                                {
                                    stramLang = "english";
                                    tstr = delegate (string a) {
                                        return a.Contains(stramLang);
                                    };
                                    Num = tls.FindIndex(tstr);

                                    if (Num <= 0)
                                    {
                                        Num = 1;
                                    }
                                }
                            }
                            Config.LoadCurSelectLanguage(Language, Num);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same key scheme as textures, with .wav stripped, reading from every Sounds
        /// folder under the mod.
        /// </summary>
        public void LoadAudio()
        {
            Audios.Clear();
            string[] dicsPath = Directory.GetDirectories(ModPath + "/", "Sounds", SearchOption.AllDirectories);
            foreach (var item in dicsPath)
            {
                var sounds = Directory.GetFiles(item, "*.wav", SearchOption.AllDirectories);
                for (int i = 0; i < sounds.Length; i++)
                {
                    var fileName = sounds[i].Substring(ModPath.Length + 1).Replace("\\", "/").Replace(".wav", "");
                    // Spinning on isDone blocks the caller until the file has been read, so each
                    // clip is complete before it is stored.
                    WWW audioWww = new WWW(sounds[i]);
                    while (!audioWww.isDone) ;
                    Audios.Add(BaseDir + fileName, audioWww.GetAudioClip(true, false));
                    audioWww.Dispose();
                }
            }
        }

        public void LoadAnimation()
        {
        }

        /// <summary>
        /// Returns null when the file is missing. LoadImage resizes the 1×1 texture to the image.
        /// The result is compressed, given mipmaps and made unreadable on the CPU, so its pixels
        /// can't be read back later.
        /// </summary>
        public static Texture2D ReadTextureData(string filePath)
        {
            Texture2D tt = null;
            if (File.Exists(filePath))
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                tt = new Texture2D(1, 1, TextureFormat.Alpha8, true);
                tt.LoadImage(bytes);
                tt.Compress(true);
                tt.name = filePath;
                tt.filterMode = FilterMode.Bilinear;
                tt.anisoLevel = 2;
                tt.Apply(updateMipmaps: true, makeNoLongerReadable: true);
            }

            return tt;
        }

        /// <summary>
        /// Builds a new sprite on each call from the stored texture, using its pivot, 100 pixels
        /// per unit and a full-rect mesh. An unknown key gives null.
        /// </summary>
        public Sprite GetSprite(string filePath)
        {
            if (Textures.ContainsKey(filePath))
            {
                TextureInfo textureInfo = Textures[filePath];
                Rect rect = new Rect(0, 0, textureInfo.Texture.width, textureInfo.Texture.height);
                return Sprite.Create(textureInfo.Texture, rect, Textures[filePath].Pivot, 100f, 1, SpriteMeshType.FullRect);
            }
            return null;
        }

        /// <summary>
        /// Keys include BaseDir; an unknown key gives null, as in GetAudioClip.
        /// </summary>
        public Texture2D GetTexture2D(string filePath)
        {
            if (Textures.ContainsKey(filePath))
            {
                return Textures[filePath].Texture;
            }
            return null;
        }

        public AudioClip GetAudioClip(string filePath)
        {
            if (Audios.ContainsKey(filePath))
            {
                return Audios[filePath];
            }
            return null;
        }
    }
}
