/*
 * Static registry of saved worlds, one directory per world under Config.MapDataFilePath.
 * DoLoadStates rescans those directories, loads each one through LoadData, runs FixOldVersion on
 * every loaded world and refills States keyed by WorldState.Index. LoadStates returns that map
 * sorted by SaveTime, oldest first. NewState claims a free directory and saves a new world,
 * DeleteState removes one, and CurSelectIndex chooses which world CurrentState returns.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Keplerth
{
      public class WorldStates 
    {
        /// <summary>
        /// NewState sets this to the new world's index; other callers assign it to select a world.
        /// </summary>
        public static int CurSelectIndex { get; set; } = 0;
        public static Dictionary<int, WorldState> States { get; set; } = new Dictionary<int, WorldState>();
        /// <summary>
        /// Full directory paths from the last scan; its count can exceed States.Count when some
        /// worlds fail to load.
        /// </summary>
        private static List<string> keyList = new List<string>();
        

        public static void Init()
        {
            DoLoadStates();
        }

        public static int GetStatesCount()
        {
            return keyList.Count;
        }

        /// <summary>
        /// Never returns null: a missing key yields a new unsaved world with Index 0 and WorldTicks
        /// 0, and SaveData refuses to write such a world.
        /// </summary>
        public static WorldState GetState(int key)
        {

            States.TryGetValue(key, out WorldState ret);
            if (ret == null)
            {
                UnityEngine.Debug.Log("地图信息错误，临时创建新的地图信息 key：" + key);
                ret = new WorldState();
            }
            return ret;

        }

        public static WorldState CurrentState()
        {
            return GetState(CurSelectIndex);
        }


        /// <summary>
        /// A copy is valid when it loaded and has nonzero WorldTicks; if only one copy is valid it
        /// is returned, and if neither is valid the result is null. If both are valid, the copy
        /// with more WorldTicks wins and a tie goes to the backup, which is the opposite tie rule
        /// from PlayerStates.LoadData.
        /// </summary>
        public static WorldState LoadData(string key)
        {
            WorldState ret = Data.LoadFromMap<WorldState>(key, Config.MapDataFileName, false);
            WorldState retBackup = Data.LoadFromMap<WorldState>(key, Config.MapDataFileName, true);
            if (ret == null || ret.WorldTicks == 0)
            {
                UnityEngine.Debug.Log("地图 1号档损坏 key:" + key);
                if (retBackup == null || retBackup.WorldTicks == 0)
                {
                    UnityEngine.Debug.Log("地图 且2号档损坏key:" + key);


                    return null;
                }
                else
                {
                    retBackup.IsLoadFromBackup = true;
                    return retBackup;
                }
            }


            if (retBackup == null || retBackup.WorldTicks == 0)
            {
                UnityEngine.Debug.Log("地图 2号档损坏key:" + key);
                if (ret == null || ret.WorldTicks == 0)
                {
                    UnityEngine.Debug.Log("地图 且1号档损坏key:" + key);

                    return null;
                }
                else
                {
                    ret.IsLoadFromBackup = false;
                    return ret;
                }

            }
            
            // Example: primary 500 ticks and backup 499 returns the primary; 500 and 500 returns
            // the backup.
            if(ret.WorldTicks > retBackup.WorldTicks)
            {
                ret.IsLoadFromBackup = false;

                return ret;
            }
            else
            {
                retBackup.IsLoadFromBackup = true;

                return retBackup;
            }
        }

        public static List<KeyValuePair<int, WorldState>> LoadStates()
        {
            DoLoadStates();

            var DicSort = new List<KeyValuePair<int, WorldState>>(States);
            DicSort.Sort(delegate (KeyValuePair<int, WorldState> s1, KeyValuePair<int, WorldState> s2) {
                return s1.Value.SaveTime.Ticks >= s2.Value.SaveTime.Ticks ? 1 : -1;
            });

            return DicSort;
        }


        //读取所有已经保存的状态信息
        private static void DoLoadStates()
        {
            keyList = new List<string>(Directory.GetDirectories(Config.MapDataFilePath));
            States.Clear();
            for (int i = 0; i < keyList.Count; i++)
            {
                // The load key is the last '/'-separated segment of the directory path, i.e. the
                // directory's own name.
                string[] s = keyList[i].Split('/');
                WorldState newState = LoadData(s[s.Length - 1]);
                
                if(newState != null)
                {
                    //这里需要修复一下旧存档结构到新存档结构，版本做一下兼容
                    //目前不会立刻涉及到旧存档的升级，只有用户选择时才会更新存档结构
                    newState.FixOldVersion(); 
                    // Runs on every successful load and may copy files and rewrite map files; its
                    // exceptions leave Init and LoadStates. Dictionary.Add then throws if two
                    // worlds share an Index.
                    States.Add(newState.Index, newState);
                }
            }
        }

        /// <summary>
        /// Uses the current tick count, truncated to int and made non-negative, as the directory
        /// name. If that name is taken, the loop repeats with a newer DateTime.Now until a free
        /// name appears, then creates the directory. If anything throws, it instead counts up from
        /// 0 to the first free name and uses tick 0 for both times.
        /// </summary>
        public static WorldState NewState(string seed, string name, int difficult)
        {

            DateTime ret;
            try
            {
                int index=0;
                string path;
                while (true)
                {
                    ret = DateTime.Now;
                    index = Mathf.Abs((int)(ret.Ticks));
                    path = Config.MapDataFilePath + index.ToString();
                    if (Directory.Exists(path) == false)
                    {
                        break;
                    }
                }
                Directory.CreateDirectory(path);
                
                CurSelectIndex = index;
            }
            catch (Exception)
            {
                int truetime = 0;
                while (true)
                {
                    if (Directory.Exists(Config.MapDataFilePath + truetime) == false)
                    {
                        Directory.CreateDirectory(Config.MapDataFilePath + truetime);
                        break;
                    }
                    truetime++;
                }
                CurSelectIndex = truetime;
                ret = new DateTime(0);
            }
            // HasCreatedPlayer is set to true so FixOldVersion skips this world. WorldTicks starts
            // at 1 so that SaveData writes it and LoadData does not treat it as damaged.
            WorldState state = new WorldState(CurSelectIndex);
            States.Add(CurSelectIndex, state);
            state.PlayTime = ret;
            state.SaveTime = ret;
            state.Version = Config.Version;
            state.Seed = seed;
            state.MapName = name;
            state.DifficultyLevel = difficult;
            state.HasCreatedPlayer = true;
            state.SetSeedHashCode(Utility.GetHashCodeMono300(seed));
            state.WorldTicks = 1;

            state.SaveData(false);
            
            return state;

        }

        

        public static void DeleteState()
        {
            DeleteState(CurSelectIndex);
        }

        /// <summary>
        /// Recursively deletes the world directory if it exists, rescans keyList and removes the
        /// entry; CurSelectIndex is left as it was.
        /// </summary>
        public static void DeleteState(int index)
        {
            string path = Config.MapDataFilePath + index;
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            keyList = new List<string>(Directory.GetDirectories(Config.MapDataFilePath));
            States.Remove(index);

        }
    }
}
