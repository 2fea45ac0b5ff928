/*
 * Runs the save cycle and provides the file helpers that subsystems use to store and read data.
 * SaveBaseData flips IsSaveToBackup on each call and passes it to each subsystem, so successive
 * saves alternate between a main file and a backup file whose name ends in "2". The LoadFrom
 * helpers fall back to the other slot when the chosen one cannot be read. Autosave runs on a
 * repeating timer started in Start; quitting cancels that timer, saves once more and removes the
 * player object. Save writes through a temporary file and reads it back before touching the real
 * path, and Load turns any failure into default(T).
 */
using Mirror;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Keplerth
{
    public class Data : MonoBehaviour
    {
        /// <summary>
        /// Delay and interval, in seconds, of the repeating autosave started in Start.
        /// </summary>
        public static int SaveTimingSecs = 180;

        /// <summary>
        /// Slot used by the last save: true means the "2" backup files, false the main files. It
        /// starts false, so the first save goes to the backup slot.
        /// </summary>
        public static bool IsSaveToBackup = false;

        private void Awake()
        {

        }

        /// <summary>
        /// The first autosave runs SaveTimingSecs after Start and then repeats every
        /// SaveTimingSecs, calling InvokeSaveData by name.
        /// </summary>
        private void Start()
        {
            // 存档
            InvokeRepeating("InvokeSaveData", SaveTimingSecs, SaveTimingSecs);
        }

        private void ClearData()
        {
            return;
        }

        [Obsolete]
        private void OnApplicationQuit()
        {
            Application.CancelQuit();
            KNetworkManager.StopNetwork();
            OnCloseScene();
            Steamworks.SteamAPI.Shutdown();
            Application.Quit();
        }

        /// <summary>
        /// Counts this session in LogTimes and saves before the player object is destroyed.
        /// </summary>
        public void OnCloseScene()
        {
            Debug.Log("OnCloseScene()  关闭场景");
            Config.PlayerCharacter.GetComponent<SliderControler>().BreakSleep();
            Config.MonsterSpawn.Actives.QuitGame();
            PlayerStates.CurrentState().LogTimes++;
            SaveData();

            // In multiplayer the player object is removed through Mirror's NetworkServer.Destroy
            // so the removal is networked; otherwise a plain Unity Destroy is used.
            if (KNetworkManager.IsMultiple())
            {
                NetworkServer.Destroy(Config.PlayerObj);
            }
            else
            {
                Destroy(Config.PlayerObj);
            }
        }

        public void SaveData()
        {
            // CancelInvoke stops the repeating autosave, so no timed saves run after this call
            // until InvokeRepeating is started again.
            CancelInvoke();

            SaveBaseData();
            Structure.SaveToFile();
        }

        /// <summary>
        /// 较为频繁的进度多备份点存档调用接口
        /// </summary>
        public void InvokeSaveData()
        {
            // Runs the same saves as SaveData but leaves the timer running, then clears the
            // structure cache.
            SaveBaseData();
            Structure.SaveToFile();
            Structure.ClearCache();
        }

        /// <summary>
        /// 普通存档接口
        /// </summary>
        public static void SaveBaseData()
        {
            // A multiplayer client that is not also the server saves through SaveMutipleData,
            // which skips world and dungeon data.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                SaveMutipleData();
                return;
            }
            // The flag is flipped before any subsystem saves, so every file in one save lands in
            // the same slot. Example: starting from false, the first save writes the "2" files and
            // the next writes the main ones.
            IsSaveToBackup = !IsSaveToBackup;

            WorldStates.CurrentState().SaveData(IsSaveToBackup);
            PlayerStates.CurrentState().SaveData(IsSaveToBackup);
            CharacterCreator.Save(Config.PlayerCharacter, PlayerStates.CurrentState().Key, IsSaveToBackup);

            ItemsDatas.SaveData(IsSaveToBackup);
            Config.DropItems.SaveData(IsSaveToBackup);

            Config.PlayerCharacter.BuffCtrl.SaveData(IsSaveToBackup);

            Config.PortalManager.SaveData(IsSaveToBackup);
            Config.DungeonManager.SaveData(IsSaveToBackup);
            // MiniMapManagerScript.SaveData takes no slot flag, so its data does not alternate
            // between slots.
            Config.MiniMapManagerScript.SaveData();

            Achievement.SaveData(IsSaveToBackup);
            DNAManager.SaveData(IsSaveToBackup);
        }

        /// <summary>
        /// 多人模式存档接口
        /// </summary>
        public static void SaveMutipleData()
        {
            // Returns without saving, and without flipping the slot, until the networked scene has
            // loaded.
            if (!KNetworkManager.LoadedScene)
            {
                return;
            }
            IsSaveToBackup = !IsSaveToBackup;

            PlayerStates.CurrentState().SaveData(IsSaveToBackup);
            CharacterCreator.Save(Config.PlayerCharacter, PlayerStates.CurrentState().Key, IsSaveToBackup);

            ItemsDatas.SaveData(IsSaveToBackup);
            // The null-conditional call skips the drop save when Config.DropItems is null.
            Config.DropItems?.SaveData(IsSaveToBackup);

            Config.PlayerCharacter.BuffCtrl.SaveData(IsSaveToBackup);

            Config.PortalManager.SaveData(IsSaveToBackup);
            Config.MiniMapManagerScript.SaveData();

            Achievement.SaveData(IsSaveToBackup);
            DNAManager.SaveData(IsSaveToBackup);
        }

        /// <summary>
        /// 加载存档接口
        /// </summary>
        public static void LoadData()
        {
            // Subsystems load here without a slot argument. Achievement's configuration is
            // initialised before its saved data is read.
            ItemsDatas.LoadData();
            Config.DropItems.LoadData();
            Achievement.InitConfigData();
            Achievement.LoadData();

            Config.PortalManager.LoadData();
            Config.DungeonManager.LoadData();

            Config.MiniMapManagerScript.LoadData();
        }

        public static void CheckIsLoadFromBackup()
        {
        }


        /// <summary>
        /// 上楼
        /// </summary>
        public void ChangeFloor()
        {
        }

        /// <summary>
        /// 存入角色数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="data">数据</param>
        /// <param name="isCreateBackUp">是否备份</param>
        public static void SaveToCharacter<T>(string fileName, T data, bool isCreateBackUp)
        {
            // Builds CharacterDataFilePath + character key + "/" + fileName, adding "2" for the
            // backup slot.
            string key = PlayerStates.CurrentState().Key;
            if (isCreateBackUp)
            {
                Save(data, Config.CharacterDataFilePath + key + "/" + fileName + "2");
            }
            else
            {
                Save(data, Config.CharacterDataFilePath + key + "/" + fileName);
            }
        }

        /// <summary>
        /// 存入世界数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="data">数据</param>
        /// <param name="isCreateBackUp">是否备份</param>
        public static void SaveToMap<T>(string fileName, T data, bool isCreateBackUp)
        {
            string key = WorldStates.CurrentState().Key;
            if (isCreateBackUp)
            {
                Save(data, Config.MapDataFilePath + key + "/" + fileName + "2");
            }
            else
            {
                Save(data, Config.MapDataFilePath + key + "/" + fileName);
            }
        }

        /// <summary>
        /// 存入多人模式数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="data">数据</param>
        public static void SaveToMultiplayerFile<T>(string fileName, T data)
        {
            // Stores the file in a subfolder named by the world index inside the character folder,
            // always in the main slot. Example: world index 3 and file "items" give key/3/items.
            SaveToCharacter(string.Format("{0}/{1}", WorldStates.CurrentState().Index, fileName), data, false);
        }

        public static void SaveToGlobal<T>(string fileName, T data)
        {
            string path = Config.GlobalFilePath + fileName;
            Save(data, path);
        }

        /// <summary>
        /// 读取角色数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="isLoadFromBackup">是否备份</param>
        public static T LoadFromCharacter<T>(string key, string fileName, bool isLoadFromBackup = false)
        {
            // Tries the requested slot first and switches to the other slot if that read returns
            // null. Load runs again for the chosen path, and the result is default(T) when both
            // slots fail.
            string path;
            if (isLoadFromBackup)
            {
                path = Config.CharacterDataFilePath + key + "/" + fileName + "2";
            }
            else
            {
                path = Config.CharacterDataFilePath + key + "/" + fileName;
            }

            if (Load<T>(path) == null)
            {
                isLoadFromBackup = !isLoadFromBackup;
                if (isLoadFromBackup)
                {
                    path = Config.CharacterDataFilePath + key + "/" + fileName + "2";
                }
                else
                {
                    path = Config.CharacterDataFilePath + key + "/" + fileName;
                }
            }

            return Load<T>(path);
        }

        public static T LoadFromCharacter<T>(string fileName)
        {
            // Uses the current character key and the slot that its state marks for loading.
            return LoadFromCharacter<T>(PlayerStates.CurrentState().Key, fileName, PlayerStates.CurrentState().IsLoadFromBackup);
        }

        /// <summary>
        /// 读取世界数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="isLoadFromBackup">是否备份</param>
        public static T LoadFromMap<T>(string key, string fileName, bool isLoadFromBackup = false)
        {
            string path;
            if (isLoadFromBackup)
            {
                path = Config.MapDataFilePath + key + "/" + fileName + "2";
            }
            else
            {
                path = Config.MapDataFilePath + key + "/" + fileName;
            }

            // A failed first read is logged before the other slot is tried. Unlike
            // LoadFromCharacter, a successful value is reused rather than read a second time.
            var data = Load<T>(path);

            if (data == null)
            {
                Debug.LogError("存档损坏 key：" + key);
                Debug.LogError("存档损坏 fileName：" + fileName);

                isLoadFromBackup = !isLoadFromBackup;
                if (isLoadFromBackup)
                {
                    path = Config.MapDataFilePath + key + "/" + fileName + "2";
                }
                else
                {
                    path = Config.MapDataFilePath + key + "/" + fileName;
                }

                data = Load<T>(path);
            }

            return data;
        }

        public static T LoadFromMap<T>(string fileName, bool isLoadFromBackup)
        {
            return LoadFromMap<T>(WorldStates.CurrentState().Key, fileName, isLoadFromBackup);
        }

        /// <summary>
        /// 读取多人模式数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static T LoadFromMultiplayerFile<T>(string fileName)
        {
            string key = WorldStates.CurrentState().Key;
            // Reads key + "/" + fileName inside the current character's folder, with key taken
            // from the world's Key, trying the main slot first.
            return LoadFromCharacter<T>(PlayerStates.CurrentState().Key, key + "/" + fileName);
        }


        public static T LoadFromGlobal<T>(string fileName)
        {
            // Global files have no backup slot, so a failed read returns default(T).
            return Load<T>(Config.GlobalFilePath + fileName);
        }

        /// <summary>
        /// Saves in three steps: serialize to a temporary file in the target directory, deserialize
        /// that file back, then serialize the deserialized copy to path. A failure in any step is
        /// logged and ends the save; a failure in the first two leaves the existing file at path
        /// unchanged.
        /// </summary>
        public static void Save<T>(T data, string path)
        {
            string filePath = Path.GetDirectoryName(path);
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            string tempFilePath = filePath + "/" + Config.TempFileName; 
            FileMode fileMode = FileMode.OpenOrCreate;
            if (File.Exists(tempFilePath))
            {
                fileMode = FileMode.Open;
            }

            try
            {
                using (FileStream fs = new FileStream(tempFilePath, fileMode, FileAccess.Write))
                {
                    // Open and OpenOrCreate both keep the old contents, so the stream is truncated
                    // first; otherwise a shorter save would be followed by leftover bytes from the
                    // previous write.
                    fs.SetLength(0);
                    Serializer.Serialize(fs, data);
                    fs.Close();
                    
                    try
                    {
                        //如果读取失败说明写入的文件有损坏。 不会写入到真正的位置。保护了真正的文件
                        using (FileStream fs1 = new FileStream(tempFilePath, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            var loaddata = Serializer.Deserialize<T>(fs1);
                            fs1.Close();

                            fileMode = FileMode.OpenOrCreate;
                            if (File.Exists(path))
                            {
                                fileMode = FileMode.Open;
                            }

                            try
                            {
                                using (FileStream fs2 = new FileStream(path, fileMode, FileAccess.Write))
                                {
                                    // The real file is truncated in the same way before it is
                                    // overwritten.
                                    fs2.SetLength(0);
                                    Serializer.Serialize(fs2, loaddata);
                                    fs2.Close();
                                }
                            }catch(Exception ex)
                            {
                                Debug.LogError("存入正式的数据有误" + tempFilePath);
                                return;
                            }
                        }
                    }catch(Exception ex)
                    {
                        Debug.LogError("读取临时数据有误" + tempFilePath);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("临时存入的数据有误" + tempFilePath);
            }
        }

        /// <summary>
        /// Any exception while opening or deserializing returns default(T), which the slot-fallback
        /// loaders treat as a failed slot.
        /// </summary>
        public static T Load<T>(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    var data = Serializer.Deserialize<T>(fs);
                    fs.Close();
                    return data;
                }
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }
    }
}
