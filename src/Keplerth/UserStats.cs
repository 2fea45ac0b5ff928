/*
 * Mirrors configuration achievements of type 2 or 3 onto Steam achievements and stats. Init builds
 * SteamAchievementDict and one SteamStat per distinct stat name, then requests Steam's current
 * values, which OnUserStatsReceived copies in. Save pushes global counts that reached their
 * targets or exceed the cached stat; SetSteamAchievement unlocks a single entry. Both commit with
 * StoreStats.
 */
using ProtoBuf;
using Steamworks;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Steam names and target for one configuration achievement; isDone caches the unlocked flag so
    /// each unlock is sent only once.
    /// </summary>
    public class SteamAchievement
    {
        public string name;
        public string statName;
        public int targetCount;
        public bool isDone;
        public bool isStat;
    }

    /// <summary>
    /// Last known value of a Steam stat, so Save sends only increases.
    /// </summary>
    public class SteamStat
    {
        public int curCount;
    }

    public class UserStats : MonoBehaviour
    {
        /// <summary>
        /// Keyed by configuration achievement id.
        /// </summary>
        public static Dictionary<int, SteamAchievement> SteamAchievementDict;
        /// <summary>
        /// Keyed by stat name; several achievements may share one entry.
        /// </summary>
        public static Dictionary<string, SteamStat> SteamStatDict;

        protected static Callback<UserStatsReceived_t> UserStatsReceived_t;
        protected static Callback<UserAchievementStored_t> UserAchievementStored_t;
        protected static Callback<UserStatsStored_t> UserStatsStored_t;

        public static void Init()
        {
            SteamAchievementDict = new Dictionary<int, SteamAchievement>();
            SteamStatDict = new Dictionary<string, SteamStat>();
            foreach (var d in DataBase.ConfigAchievement.Table)
            {
                if (d.Value.AchievementType != 2 && d.Value.AchievementType != 3) { continue; }
                // A stat name of "0" marks an entry with no progress stat, so no SteamStat is
                // created for it.
                bool isStat = d.Value.SteamStatAPI != "0";
                SteamAchievementDict[d.Key] = new SteamAchievement
                {
                    name = d.Value.SteamAPI,
                    statName = d.Value.SteamStatAPI,
                    targetCount = d.Value.TargetCount,
                    isStat = isStat,
                };
                if (isStat && !SteamStatDict.ContainsKey(d.Value.SteamStatAPI))
                {
                    SteamStatDict[d.Value.SteamStatAPI] = new SteamStat();
                }
            }

            // Without a running Steam client no callback is registered and the dictionaries keep
            // their default values.
            if (SteamManager.Initialized && SteamAPI.IsSteamRunning())
            {
                UserStatsReceived_t = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
                UserAchievementStored_t = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
                UserStatsStored_t = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

                SteamUserStats.RequestCurrentStats();
            }
        }

        /// <summary>
        /// Once Steam returns the user's stats, fills isDone and the stat values for every entry.
        /// </summary>
        private static void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            foreach (var d in SteamAchievementDict)
            {
                if (d.Value.isStat)
                {
                    SteamUserStats.GetStat(d.Value.name, out SteamStatDict[d.Value.statName].curCount);
                }
                SteamUserStats.GetAchievement(d.Value.name, out d.Value.isDone);
            }
        }
        private static void OnUserAchievementStored(UserAchievementStored_t pCallback)
        {
        }
        private static void OnUserStatsStored(UserStatsStored_t pCallback)
        {
        }

        public static void SetSteamAchievement(int id)
        {
            // Only type 2 or 3 ids are in the dictionary, so other ids are ignored. StoreStats is
            // called only when the flag actually changes.
            if (!SteamManager.Initialized || !SteamAPI.IsSteamRunning()) return;
            if (!SteamAchievementDict.ContainsKey(id)) return;

            if (!SteamAchievementDict[id].isDone && SteamUserStats.SetAchievement(SteamAchievementDict[id].name))
            {
                SteamAchievementDict[id].isDone = true;
                SteamUserStats.StoreStats();
            }
        }

        public static void Save()
        {
            if (!SteamManager.Initialized || !SteamAPI.IsSteamRunning()) return;
            foreach (var d in SteamAchievementDict)
            {
                // count is the sum of global counts over the entry's targets, cast to int; entries
                // with no progress are skipped.
                int count = (int)Achievement.GetAchievementCount(DataBase.ConfigAchievement.@get(d.Key));
                if (count == 0) continue;
                // For example, a target of 10 and a count of 12 unlocks once. A stat shared by
                // several entries only ever rises, ending at the largest count among them.
                if (count >= SteamAchievementDict[d.Key].targetCount && !SteamAchievementDict[d.Key].isDone && SteamUserStats.SetAchievement(SteamAchievementDict[d.Key].name))
                {
                    SteamAchievementDict[d.Key].isDone = true;
                }
                if (d.Value.isStat && count > SteamStatDict[d.Value.statName].curCount && SteamUserStats.SetStat(d.Value.statName, count))
                {
                    SteamStatDict[d.Value.statName].curCount = count;
                }
            }
            // A single StoreStats call commits all the changes made in the loop.
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Protobuf-serialisable list of mod ids, written as field number 1.
    /// </summary>
    [ProtoContract]
    public class ActiveMods
    {
        [ProtoMember(1)]
        public List<ulong> Ids = new List<ulong>();
    }
}
