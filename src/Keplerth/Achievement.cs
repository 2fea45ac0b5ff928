/*
 * Keeps the game's action counters and the unlock state built on them, all in static dictionaries
 * keyed by (action type, target id). SetAchievement adds to both a global tally (Achievements,
 * saved with SaveToGlobal) and a per-map tally (SelfAchievements, saved with SaveToMap), and for
 * most types also rolls nonzero ids into the id-0 total. Tasks are chained configuration entries:
 * InitConfigData must run before LoadData, because InitCurTasks walks from CurTaskIdList's seed
 * ids through the NextIds of finished tasks to rebuild the open list. Finished achievements of
 * configuration type 2 or 3, and found world clues, are kept as id-to-read flags that stay false
 * until read.
 */
using System;
using System.Collections.Generic;
using DataBase;
using UnityEngine;

namespace Keplerth
{
    public class Achievement
    {
        /// <summary>
        /// Global counters shared across maps, keyed by (int)AchievementType and target id; for
        /// most types id 0 holds the running total of all ids.
        /// </summary>
        public static Dictionary<KeyValuePair<int,long>, ulong> Achievements = new Dictionary<KeyValuePair<int, long>, ulong>();
        /// <summary>
        /// Same keys as Achievements, but loaded and saved with the current map, so task progress
        /// in CheckTaskDone is per world.
        /// </summary>
        public static Dictionary<KeyValuePair<int,long>, ulong> SelfAchievements = new Dictionary<KeyValuePair<int, long>, ulong>();
        /// <summary>
        /// Clue id mapped to a read flag: false when added, true after ReadWorldClue.
        /// </summary>
        public static Dictionary<int, bool> WorldClueDatas = new Dictionary<int, bool>();
        /// <summary>
        /// Finished achievement ids mapped to read flags; the presence of a key alone marks the
        /// entry finished in GetAchievementDataList.
        /// </summary>
        public static Dictionary<int, bool> AchievementDatas = new Dictionary<int, bool>();
        public static KeyValuePair<int,long> tempKey = new KeyValuePair<int, long>();
        
        // 初始化目标数据
        private static LinkedList<int> CurTaskIdList;
        /// <summary>
        /// Seeds the open-task list with ids 1 and 801. InitCurTasks consumes this list, so this
        /// must run before LoadData or CurTaskIdList is still null there.
        /// </summary>
        public static void InitConfigData()
        {
            CurTaskIdList = new LinkedList<int>();
            CurTaskIdList.AddLast(1);
            CurTaskIdList.AddLast(801);
        }

        // 达成指定成就
        public static void SetAchievement(long id, AchievementType type, int count)
        {
            KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>((int)type, id);
            if (Achievements.ContainsKey(tempKey))
                Achievements[tempKey] += (uint)count;
            else
                Achievements.Add(tempKey, (uint)count);
            
            if (SelfAchievements.ContainsKey(tempKey))
                SelfAchievements[tempKey] += (uint)count;
            else
                SelfAchievements.Add(tempKey, (uint)count);

            // Nonzero ids also feed the id-0 total for the type, except FindTerrian, GoingToFloor
            // and DungeonPortal, which keep per-id counts only. For example, SetAchievement(5,
            // type, 2) adds 2 under (type,5) and 2 under (type,0) in both dictionaries; the
            // recursive call stops because its id is 0.
            if(id != 0 && type != AchievementType.FindTerrian && type != AchievementType.GoingToFloor && type != AchievementType.DungeonPortal)
                SetAchievement(0, type, count);
        }
        public static void SetAchievement(AchievementType type, int count)
        {
            SetAchievement(0, type, count);
        }
        // 获取指定成就
        public static ulong GetAchievement(long id, AchievementType type)
        {
            // A missing key reads as 0 rather than throwing.
            KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>((int)type, id);
            if (Achievements.ContainsKey(tempKey))
                return Achievements[tempKey];
            return 0;
        }
        // 获取指定自身成就
        public static ulong GetSelfAchievement(long id, AchievementType type)
        {
            KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>((int)type, id);
            if (SelfAchievements.ContainsKey(tempKey))
                return SelfAchievements[tempKey];
            return 0;
        }
        /// <summary>
        /// Sums the global counts of every target id in the configuration entry under its action
        /// type; UserStats.Save compares this sum with the Steam targets.
        /// </summary>
        public static ulong GetAchievementCount(ConfigAchievement data)
        {
            ulong count = 0;
            foreach (int id in data.TargetIds)
            {
                count += GetAchievement(id, (AchievementType)data.ActionType);
            }
            return count;
        }
        // 获取总成就
        public static ulong GetAchievement(AchievementType type)
        {
            return GetAchievement(0, type);
        }
        // 保存成就数据
        public static void SaveData(bool isCreateBackUp = false)
        {
            // An empty dictionary is logged and not written, so an empty in-memory state never
            // overwrites the saved file. The same guard applies to clues and map counters below.
            if (Achievements.Count == 0)
            {
                UnityEngine.Debug.LogError("Achievements 数据损坏 不存档");
            }
            else
            {
                Keplerth.Data.SaveToGlobal(Config.AchievementDataFileName, Achievements);
            }

            if (WorldClueDatas.Count == 0)
            {
                UnityEngine.Debug.LogError("WorldClueDatas 数据损坏 不存档");
            }
            else
            {
                Keplerth.Data.SaveToGlobal(Config.WorldClueDataFileName, WorldClueDatas);
            }

            // Finished-achievement flags are skipped when empty, without a log.
            if (AchievementDatas.Count != 0)
            {
                Keplerth.Data.SaveToGlobal(Config.AchievementData2FileName, AchievementDatas);
            }

            if (SelfAchievements.Count == 0)
            {
                UnityEngine.Debug.LogError("SelfAchievements 数据损坏 不存档");
            }
            else
            {
                // Per-map counters go to the map save, and isCreateBackUp is passed only here.
                Keplerth.Data.SaveToMap(Config.AchievementDataFileName, SelfAchievements, isCreateBackUp);
            }

            // Pushes the global counts to Steam after the local files are written.
            UserStats.Save();
        }

        // 加载成就数据
        public static void LoadData()
        {
            // Each load falls back to a new empty dictionary when the loader returns null.
            Achievements = Keplerth.Data.LoadFromGlobal<Dictionary<KeyValuePair<int, long>, ulong>>(Keplerth.Config.AchievementDataFileName);
            if (Achievements == null) Achievements = new Dictionary<KeyValuePair<int, long>, ulong>();
            WorldClueDatas = Keplerth.Data.LoadFromGlobal<Dictionary<int, bool>>(Keplerth.Config.WorldClueDataFileName);
            if (WorldClueDatas == null) WorldClueDatas = new Dictionary<int, bool>();
            AchievementDatas = Keplerth.Data.LoadFromGlobal<Dictionary<int, bool>>(Keplerth.Config.AchievementData2FileName);
            if (AchievementDatas == null) AchievementDatas = new Dictionary<int, bool>();
            // Map counters come from the backup copy when the current world state says it was
            // loaded from backup.
            SelfAchievements = Keplerth.Data.LoadFromMap<Dictionary<KeyValuePair<int, long>, ulong>>(Keplerth.Config.AchievementDataFileName, WorldStates.CurrentState().IsLoadFromBackup);
            if (SelfAchievements == null) SelfAchievements = new Dictionary<KeyValuePair<int, long>, ulong>();

            // Worlds of version 7 or lower that have no (GatherItem, 8003) map count get one
            // added. Through SetAchievement this also lands in the global tally and in the
            // GatherItem id-0 total.
            if(WorldStates.CurrentState().GetVersion() <= 7 && GetSelfAchievement(8003, AchievementType.GatherItem) <= 0)
            {
                SetAchievement(8003, AchievementType.GatherItem, 1);
            }

            // Must run after SelfAchievements is loaded, since task completion is judged on the
            // map counters.
            InitCurTasks();
        }

        /// <summary>
        /// Works through the previous list as a queue. A finished task is dropped and its nonzero
        /// NextIds are appended to the same queue, while an unfinished one is kept in the new
        /// CurTaskIdList. For example, from [1, 801], if task 1 is done with NextIds {2, 0}, the
        /// queue becomes [801, 2] and the result holds whichever of 801 and 2 are unfinished. Ids
        /// with no configuration entry are dropped.
        /// </summary>
        private static void InitCurTasks()
        {
            LinkedList<int> tempIdList = CurTaskIdList;
            CurTaskIdList = new LinkedList<int>();
            while(tempIdList.First!=null)
            {
                int id = tempIdList.First.Value;
                ConfigAchievement achievement = ConfigAchievement.@get(id);
                if (achievement != null)
                {
                    if (CheckTaskDone(achievement))
                    {
                        foreach (int nextId in achievement.NextIds)
                        {
                            if(nextId!=0) tempIdList.AddLast(nextId);
                        }
                    }
                    else
                    {
                        CurTaskIdList.AddLast(id);
                    }
                }
                tempIdList.RemoveFirst();
            }
        }

        public static LinkedList<int> GetCurTaskIdList()
        {
            return CurTaskIdList;
        }

        /// <summary>
        /// Adds the map counts of the task's target ids under its action type and returns true as
        /// soon as the running sum reaches TargetCount. For example, targets {3, 4} with counts 2
        /// and 5 and a TargetCount of 6 return true on id 4. With no present key the result is
        /// false, even for a TargetCount of 0.
        /// </summary>
        private static bool CheckTaskDone(ConfigAchievement task)
        {
            ulong taskCount = 0;
            foreach (int id in task.TargetIds)
            {
                KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>(task.ActionType, id);
                if (SelfAchievements.ContainsKey(tempKey))
                {
                    taskCount += SelfAchievements[tempKey];
                    if (taskCount >= (ulong)task.TargetCount)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CheckTaskDone, but summed over the global Achievements counters.
        /// </summary>
        private static bool CheckAchieventDone(ConfigAchievement achievement)
        {
            ulong achievementCount = 0;
            foreach (int id in achievement.TargetIds)
            {
                KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>(achievement.ActionType, id);
                if (Achievements.ContainsKey(tempKey))
                {
                    achievementCount += Achievements[tempKey];
                    if (achievementCount >= (ulong)achievement.TargetCount)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the guidance toggle in Config and in PlayerPrefs, and updates the live
        /// InGameGuidance only if an instance exists.
        /// </summary>
        public static void SetInGameGuidance(bool isOn)
        {
            Config.IsInGameGuidanceOn = isOn;
            PlayerPrefs.SetInt("InGameGuidance", isOn ? 1 : 0);
            if(InGameGuidance.instance)
            {
                InGameGuidance.instance.SetInGameGuidanceOn(isOn);
            }
        }

        /// <summary>
        /// Returns the first open task, in list order, whose map counters meet its target, or 0
        /// when none does. The list is not changed here; RemoveCurTask removes an id.
        /// </summary>
        public static int CheckCurTaskDone()
        { 
            for (LinkedListNode<int> id = CurTaskIdList.First; id != null; id = id.Next)
            {
                int taskId = id.Value;
                ConfigAchievement task = ConfigAchievement.@get(taskId);
                if (task != null && CheckTaskDone(task))
                    return taskId;
            }
            return 0;
        }

        /// <summary>
        /// Removes only the first node holding taskId, and does nothing if the id is absent.
        /// </summary>
        public static void RemoveCurTask(int taskId)
        {
            CurTaskIdList.Remove(taskId);
        }

        /// <summary>
        /// Appends only when the id is not already present, so this path adds no duplicates.
        /// </summary>
        public static void AddCurTask(int taskId)
        {
            if (!CurTaskIdList.Contains(taskId))
                CurTaskIdList.AddLast(taskId);
        }

        /// <summary>
        /// A new clue is stored unread, its tip is requested, and every placed world-clue tile
        /// refreshes its state, walking the tile list from the end.
        /// </summary>
        public static void AddWorldClue(int id)
        {
            if (!WorldClueDatas.ContainsKey(id))
            {
                WorldClueDatas[id] = false;
                WorldClueTip.instance.NeedTips(id);

                if (TilePlacement.Tiles.ContainsKey(TileType.WorldClue))
                {
                    for (int i = TilePlacement.Tiles[TileType.WorldClue].Count - 1; i >= 0; i--)
                    {
                        TilePlacement.Tiles[TileType.WorldClue][i].GetComponent<TilePlacement>().UpdateCluePlacementState();
                    }
                }
            }
            else
            {
                // Clue 13000 is the one id that is reset to unread and tipped again when it is
                // already known.
                if(id == 13000)
                {
                    WorldClueDatas[id] = false;
                    WorldClueTip.instance.NeedTips(id);
                }
            }
        }

        public static void ReadWorldClue(int id)
        {
            if (WorldClueDatas.ContainsKey(id))
            {
                WorldClueDatas[id] = true;
            }
        }

        /// <summary>
        /// Copies the clues into a list sorted by ascending id, because dictionary enumeration
        /// order is not defined.
        /// </summary>
        public static List<WorldClueData> GetWorldClueDataList()
        {
            List<WorldClueData> worldCLueDataList = new List<WorldClueData>();
            foreach(var wc in WorldClueDatas)
            {
                WorldClueData data = new WorldClueData { Id = wc.Key, IsRead = wc.Value };
                worldCLueDataList.Add(data);
            }
            worldCLueDataList.Sort((WorldClueData x, WorldClueData y) => { return x.Id.CompareTo(y.Id); });
            return worldCLueDataList;
        }

        /// <summary>
        /// True if any clue still has its read flag set to false.
        /// </summary>
        public static bool HasNewWorldClueUnread()
        {
            foreach (var wc in WorldClueDatas)
            {
                if (wc.Value == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Records every type 2 or 3 configuration achievement that is not yet recorded and whose
        /// global counters now reach its target. AddAchievementData then shows its tip and sets the
        /// Steam achievement.
        /// </summary>
        public static void CheckNewAchievementDone()
        {
            foreach (var achievement in DataBase.ConfigAchievement.Table)
            {
                if (achievement.Value.AchievementType != 2 && achievement.Value.AchievementType != 3) { continue; }
                if (!AchievementDatas.ContainsKey(achievement.Key) && CheckAchieventDone(achievement.Value))
                {
                    AddAchievementData(achievement.Key);
                }
            }
        }

        public static bool HasNewAchievementUnread()
        {
            foreach (var achievement in DataBase.ConfigAchievement.Table)
            {
                // Entries of other configuration types are never reported as unread.
                if (achievement.Value.AchievementType != 2 && achievement.Value.AchievementType != 3) { continue; }
                if (AchievementDatas.ContainsKey(achievement.Key) && AchievementDatas[achievement.Key] == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the list for display: type 2 entries always appear, type 3 entries only once
        /// finished. Unfinished entries get IsRead true, so only finished entries can show as
        /// unread.
        /// </summary>
        public static List<AchievementData> GetAchievementDataList()
        {
            List<AchievementData> achiementDataList = new List<AchievementData>();
            foreach (var achievement in DataBase.ConfigAchievement.Table)
            {
                if (achievement.Value.AchievementType != 2 && achievement.Value.AchievementType != 3) { continue; }
                AchievementData data = new AchievementData {
                    Id = achievement.Key,
                    AchievementType = achievement.Value.AchievementType,
                    IsFinish = AchievementDatas.ContainsKey(achievement.Key),
                    IsRead = true
                };
                if (data.IsFinish)
                {
                    data.IsRead = AchievementDatas[achievement.Key];
                }
                if (data.AchievementType == 2 || data.IsFinish)
                {
                    achiementDataList.Add(data);
                }
            }
            achiementDataList.Sort((AchievementData x, AchievementData y) => { return x.Id.CompareTo(y.Id); });
            return achiementDataList;
        }

        /// <summary>
        /// Adds an unread record once and ignores repeats, so the tip and the Steam call run at
        /// most once per id while it stays in AchievementDatas.
        /// </summary>
        public static void AddAchievementData(int id)
        {
            if (!AchievementDatas.ContainsKey(id))
            {
                AchievementDatas[id] = false;
                AchievementTip.instance.NeedTips(id);

                UserStats.SetSteamAchievement(id);
            }
        }

        public static void ReadAchievementData(int id)
        {
            if (AchievementDatas.ContainsKey(id))
            {
                AchievementDatas[id] = true;
            }
        }

        /// <summary>
        /// Clears the clues and writes the empty dictionary straight to the global file, without
        /// the empty check that SaveData applies.
        /// </summary>
        public static void ClearAllWorldClue()
        {
            WorldClueDatas.Clear();
            Data.SaveToGlobal<Dictionary<int, bool>>(Config.WorldClueDataFileName, WorldClueDatas);
        }

        /// <summary>
        /// Clears memory only; SaveData then refuses to write the empty Achievements and skips the
        /// empty AchievementDatas.
        /// </summary>
        public static void ClearAllAchievement()
        {
            Achievements.Clear();
            AchievementDatas.Clear();
        }

        /// <summary>
        /// Resets the task chain to id 1 alone, whereas InitConfigData also seeds 801.
        /// </summary>
        public static void ClearAllSelfAchievement()
        {
            SelfAchievements.Clear();
            CurTaskIdList.Clear();
            CurTaskIdList.AddLast(1);
        }

        /// <summary>
        /// A null source stands for the player character. The result is friendly when both sides
        /// share a Force, when the target's first FriendlyForce entry is -1, or when the source's
        /// Force appears in FriendlyForce before the first 0, which ends the list.
        /// </summary>
        public static bool CheckIsFriendly(Character source, Character target)
        {
            if (source == null)
            {
                source = Config.PlayerCharacter;
            }
            if (target.Force == source.Force)
            {
                return true;
            }
            if (target.FriendlyForce[0] == -1)
            {
                return true;
            }
            foreach (int force in target.FriendlyForce)
            {
                if (force == 0)
                {
                    break;
                }
                if (force == source.Force)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否吃齐所有肉食
        /// </summary>
        public static void CheckEatAllMeatAchievement()
        {
            // Counts the items of ItemType 5 that have a global EatFood count, then raises the
            // EatAllMeal total by the difference so that it equals that count. For example, 7
            // eaten kinds against a stored 5 adds 2; a stored value at or above the count adds
            // nothing.
            int foodType = 5;
            ulong itemCount = 0;
            foreach (var d in ConfigItem.Table)
            {
                if (d.Value.ItemType == foodType && GetAchievement(d.Key, AchievementType.EatFood)>0)
                    itemCount += 1;
            }

            ulong achievementCount = GetAchievement(0, AchievementType.EatAllMeal);
            if (achievementCount < itemCount)
                SetAchievement(0, AchievementType.EatAllMeal, (int)(itemCount - achievementCount));
        }

        /// <summary>
        /// 检查是否获取了所有灵芝buff
        /// </summary>
        public static void CheckGetAllMushroomBuffs()
        {
            // The key -14 in AchievementDatas ends the check once it has passed. Its negation, 14,
            // is matched against ActionType to find the configuration achievement to award.
            int achieventId = -14;
            if (AchievementDatas.ContainsKey(achieventId)) return;
            // Every buff in the list returned for 10009 must be active on the player; one missing
            // buff ends the check with nothing recorded.
            int[] linzhiBuffs = ConfigFood.getBuffRandomOne(10009);
            BuffControl buffCtrl = Config.PlayerCharacter.BuffCtrl;
            foreach (int buff in linzhiBuffs)
            {
                if (!buffCtrl.IsBuffExist(buff))
                {
                    return;
                }
            }
            AchievementDatas.Add(achieventId, true);
            // Only the first configuration entry with a matching ActionType is awarded.
            foreach (var d in ConfigAchievement.Table)
            {
                if (d.Value.ActionType == -achieventId)
                {
                    AddAchievementData(d.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// A success counts once and resets the KeepRepairFail id-0 counter to 0 in both
        /// dictionaries, so that counter holds the current run of failures. For example, fail,
        /// fail, succeed, fail leaves it at 1.
        /// </summary>
        public static void CheckRepairEquip(bool isSuccess)
        {
            if(isSuccess)
            {
                SetAchievement(AchievementType.RepairSuccess, 1);
                KeyValuePair<int, long> tempKey = new KeyValuePair<int, long>((int)AchievementType.KeepRepairFail, 0);
                SelfAchievements[tempKey] = 0;
                Achievements[tempKey] = 0;
            }
            else
            {
                SetAchievement(AchievementType.KeepRepairFail, 1);
            }
        }
    }

}
