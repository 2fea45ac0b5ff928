/*
 * Static registry of player-character saves, one directory per character under
 * Config.CharacterDataFilePath, each named by an integer index. AllState rescans those
 * directories, loads each one through LoadData, refills States keyed by PlayerState.Index and
 * returns the entries sorted by SaveTime, oldest first. NewState claims a free directory and saves
 * a fresh state. DeleteState removes a directory and its entry. CurSelectIndex chooses which entry
 * CurrentState returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ProtoBuf;
using Keplerth;
using UnityEngine;

namespace Keplerth {

    public class PlayerStates
    {
        public static int CurSelectIndex { get; set; } = 0;
        public static Dictionary<int, PlayerState> States { get; set; } = new Dictionary<int, PlayerState>();
        /// <summary>
        /// Full directory paths from the last scan; GetStatesCount reports this count, which can
        /// exceed States.Count when some saves fail to load.
        /// </summary>
        private static List<string> keyList = new List<string>();

        public static void Init()
        {
            keyList = new List<string>(Directory.GetDirectories(Config.CharacterDataFilePath));
        }


        public static int GetStatesCount()
        {
            return keyList.Count;
        }
        /// <summary>
        /// Never returns null: a missing key yields a new, unsaved PlayerState with InGameTime
        /// raised by 1, which is logged but not added to States.
        /// </summary>
        public static PlayerState GetState(int key)
        {

            States.TryGetValue(key, out PlayerState ret);
            if (ret == null)
            {
                Debug.Log("角色信息错误，临时创建新的角色信息 key:" + key);
                ret = new PlayerState();
                ret.InGameTime += 1;
            }
            return ret;

        }

        public static PlayerState CurrentState()
        {
            return GetState(CurSelectIndex);
        }


        /// <summary>
        /// A copy is valid only if it loaded and its PlayTime is not DateTime.MinValue. If just one
        /// copy is valid it is returned, and if neither is valid the result is null. If both are
        /// valid, the one with the larger InGameTime wins and a tie goes to the primary.
        /// IsLoadFromBackup records which copy was taken.
        /// </summary>
        public static PlayerState LoadData(string key)
        {
            PlayerState ret = Data.LoadFromCharacter<PlayerState>(key, Config.PlayerDataFileName,false);
            PlayerState retBackup = Data.LoadFromCharacter<PlayerState>(key, Config.PlayerDataFileName, true);
            if (ret == null || ret.PlayTime == DateTime.MinValue)
            {
                Debug.Log("角色 1号档损坏 key:" + key);
                if (retBackup == null || retBackup.PlayTime == DateTime.MinValue)
                {
                    Debug.Log("角色 且2号档损坏 key:"  + key);
                    return null;
                }
                else
                {
                    retBackup.IsLoadFromBackup = true;
                    return retBackup;
                }
            }


            // Reached only when the primary copy is valid.
            if (retBackup == null || retBackup.PlayTime == DateTime.MinValue)
            {
                Debug.Log("角色 2号档损坏 key:" +key);
                if (ret == null || ret.PlayTime == DateTime.MinValue)
                {
                    Debug.Log("角色 且1号档损坏 key:" + key);
                    return null;
                }
                else
                {
                    ret.IsLoadFromBackup = false;
                    return ret;
                }

            }

            // Example: primary InGameTime 40 and backup 41 returns the backup; 41 and 41 returns
            // the primary.
            if(retBackup.InGameTime > ret.InGameTime)
            {
                retBackup.IsLoadFromBackup = true;
                return retBackup;
            }
            else
            {
                ret.IsLoadFromBackup = false;
                return ret;
            }
        }

        public static List<KeyValuePair<int,PlayerState>> AllState()
        {
            keyList = new List<string>(Directory.GetDirectories(Config.CharacterDataFilePath));
            States.Clear();
            for (int i =0; i < keyList.Count; i++)
            {
                // The load key is the last '/'-separated segment of the directory path, i.e. the
                // directory's own name.
                string[] s = keyList[i].Split('/');
                PlayerState newPlayerStateState = LoadData(s[s.Length - 1]);

                if (newPlayerStateState != null)
                {
                    // Dictionary.Add throws if two loaded states report the same Index.
                    States.Add(newPlayerStateState.Index, newPlayerStateState);
                }
            }
            var DicSort = new List<KeyValuePair<int, PlayerState>>(States);
            // Orders entries by SaveTime ticks, oldest first.
            DicSort.Sort(delegate (KeyValuePair<int, PlayerState> s1, KeyValuePair<int, PlayerState> s2) {
                return s1.Value.SaveTime.Ticks >= s2.Value.SaveTime.Ticks ? 1 : -1;
            });

            return DicSort;

        }



        /// <summary>
        /// Takes the directory index from the ticks of time, truncated to int and made
        /// non-negative. If that directory already exists, the loop retries with DateTime.Now until
        /// it finds a free name and creates the directory.
        /// </summary>
        public static PlayerState NewState(DateTime time)
        {
            DateTime ret;
            try
            {
                ret = time;
            }
            catch (Exception)
            {

                ret = new DateTime(0);
            }

            // Keeps the truncated ticks of the requested time as the starting point for the
            // fallback path, which counts upward from there until a name is free.
            int truetime = (int)ret.Ticks;
            
            try
            {
                int index;
                while (true)
                {
                    index = Mathf.Abs((int)(ret.Ticks));
                    string path = Config.CharacterDataFilePath + index.ToString();

                    if (Directory.Exists(path) == false)
                    {
                        Directory.CreateDirectory(path);
                        break;
                    }

                    ret = DateTime.Now;
                }

                CurSelectIndex = index;
            }
            catch (Exception)
            {
                while (true)
                {
                    string path = Config.CharacterDataFilePath + truetime;

                    if (Directory.Exists(path) == false)
                    {
                        Directory.CreateDirectory(path);
                        break;
                    }
                    truetime++;
                }
                CurSelectIndex = truetime;
            }
            // Registers the new state under the chosen index, stamps both times with ret and saves
            // it once through SaveData(false); Dictionary.Add throws if that index is already in
            // States.
            PlayerState state = new PlayerState(CurSelectIndex);
            States.Add(CurSelectIndex, state);
            state.PlayTime = ret;
            state.SaveTime = ret;
            state.InGameTime += 1;
            state.Version = Config.Version;

            state.SaveData(false);
            
            return state;

        }

        public static void DeleteState()
        {
            DeleteState(CurSelectIndex);
        }

        /// <summary>
        /// Recursively deletes the directory if it exists, rescans keyList and removes the entry;
        /// CurSelectIndex is left as it was.
        /// </summary>
        public static void DeleteState(int index)
        {
            string path = Config.CharacterDataFilePath + index;
            if (Directory.Exists(path))
            {
                Directory.Delete(path,true);
            }
            keyList = new List<string>(Directory.GetDirectories(Config.CharacterDataFilePath));
            States.Remove(index);

        }
    }

}
