/*
 * Protobuf-net contract for one saved world, stored under Config.MapDataFilePath in a directory
 * named by Index. Besides its saved fields it holds runtime-only values, IsLoadFromBackup and the
 * Multiple* fields. In multiplayer, when this process is not the server, the getters return those
 * runtime values or the shared Messages list instead of the saved ones. It also records village
 * spots by id, hands out increasing boss and dungeon indices and saves itself through
 * Data.SaveToMap. FixOldVersion moves character files out of old world saves into the matching
 * character directory.
 */
using Mirror;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Keplerth
{
    [ProtoContract]
    public class WorldState
    {

        /// <summary>
        /// Default value for BagCount on new instances.
        /// </summary>
        public static readonly int BaseBagCount = 1000;
        /// <summary>
        /// Not a ProtoMember, so it is never saved; WorldStates.LoadData sets it to show whether
        /// the backup copy was chosen.
        /// </summary>
        public bool IsLoadFromBackup = false;


        /// <summary>
        /// The stream identifies each member by its ProtoMember number, so renumbering members
        /// breaks existing saves.
        /// </summary>
        [ProtoMember(1)]
        public DateTime PlayTime;
        [ProtoMember(2)]
        public DateTime SaveTime;
        [ProtoMember(3)]
        public int Index;
        [ProtoMember(4)]
        public int BagCount = BaseBagCount;
        [ProtoMember(5)]
        public string Seed = "";
        /// <summary>
        /// Zero marks a world with no collected data: SaveData refuses to write it and
        /// WorldStates.LoadData treats such a copy as damaged. WorldStates.NewState starts it at 1.
        /// </summary>
        [ProtoMember(6)]
        public long WorldTicks;
        [ProtoMember(7)]
        public long LogTimes;
        [ProtoMember(8)]
        public bool IsCreated;
        [ProtoMember(9)]
        public bool ShowDeadMark; //是否显示死亡标记
        [ProtoMember(10)]
        public bool ShowHomeMark; //是否显示复活点标记
        /// <summary>
        /// Accumulated minutes; each SaveData call adds the wall-clock time that has passed since
        /// SaveTime.
        /// </summary>
        [ProtoMember(11)]
        public double InGameTime = 0;
        [ProtoMember(12)]
        public int Version;

        [ProtoMember(13)]
        public bool IsDead;
        /// <summary>
        /// Has no initializer, so it is null on a new instance until something assigns it.
        /// </summary>
        [ProtoMember(14)]
        public List<int> HelpInfoIds;
        [ProtoMember(15)]
        public List<int> ShowedHelpInfos = new List<int>();
        [ProtoMember(16)]
        public bool IsShowHelpInfo = true;

        /// <summary>
        /// Maps a village id to the spots recorded for it; SetVillage appends spots and GetVilliage
        /// removes the nearest one.
        /// </summary>
        [ProtoMember(17)]
        public Dictionary<int, List<VilliageData>> Villiages = new Dictionary<int, List<VilliageData>>();
        [ProtoMember(18)]
        public int CreatureIndex = 1;

        [ProtoMember(19)]
        public List<int> WorkbenchFoundryLockedIds = new List<int>();

        [ProtoMember(20)]
        public int money;
        [ProtoMember(21)]
        public int DeepestFloor;

        // 地图的种子独立出来
        [ProtoMember(22)]
        public int SeedHashCode;
        [ProtoMember(23)]
        public int BossVIndex;


        /// <summary>
        /// Saved as member 24 even though it is private; read and written through HasCreatedPlayer.
        /// </summary>
        [ProtoMember(24)]
        private bool hasCreatedPlayer = false;

        public string Key => Index.ToString();

        public bool HasCreatedPlayer
        {
            get
            {
                // Worlds with Version above 11 always report true whatever the stored flag says;
                // for example Version 12 with the flag false still returns true.
                return Version > 11 || hasCreatedPlayer;
            }
            set
            {
                this.hasCreatedPlayer = value;
            }
        }

        /// <summary>
        /// New worlds default to difficulty 2 unless NewState or FixOldVersion assigns another
        /// value.
        /// </summary>
        [ProtoMember(25)]
        private int difficultyLevel = 2;
        public int DifficultyLevel
        {
            get
            {
                return this.difficultyLevel;
            }
            set
            {
                this.difficultyLevel = value;
            }
        }
        [ProtoMember(26)]
        public string MapName;

        /// <summary>
        /// Runtime only, like MultipleSeedHash and MultipleVersion; GetSeed returns it on a
        /// multiplayer client.
        /// </summary>
        public string MultipleSeed = "";
        /// <summary>
        /// On a multiplayer client, meaning multiple mode without an active NetworkServer, returns
        /// MultipleSeedHash; a host or a single-player game gets the saved SeedHashCode.
        /// </summary>
        public int GetSeedHash()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return MultipleSeedHash;
            }
            else
            {
                return SeedHashCode;
            }
        }
        public string GetSeed()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return MultipleSeed;
            }
            else
            {
                return this.Seed;
            }
        }

        [ProtoMember(27)]
        public int DungeonIndex;
        public int MultipleSeedHash;
        public int MultipleVersion;
        /// <summary>
        /// Uses the same client-or-not rule as GetSeedHash to choose between MultipleVersion and
        /// the saved Version.
        /// </summary>
        public int GetVersion()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return MultipleVersion;
            }
            else
            {
                return this.Version;
            }
        }
        public void SetSeedHashCode(int value)
        {
            this.SeedHashCode = value;
        }

        /// <summary>
        /// Increments the counter on WorldStates.CurrentState(), which need not be this instance,
        /// and returns the new value; from 0 the first call returns 1. CreateNewDungeonIndex works
        /// the same way.
        /// </summary>
        public int CreateNewBossVIndex()
        {
            WorldStates.CurrentState().BossVIndex++;
            return WorldStates.CurrentState().BossVIndex;
        }
        public int CreateNewDungeonIndex()
        {
            WorldStates.CurrentState().DungeonIndex++;
            return WorldStates.CurrentState().DungeonIndex;
        }

        /// <summary>
        /// A multiplayer client reads the shared Messages list; everyone else reads this world's
        /// saved list.
        /// </summary>
        public List<int> GetWorkbenchFoundryLockedIds()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return Messages.WorkbenchFoundryLockedIds;
            }
            else
            {
                return this.WorkbenchFoundryLockedIds;
            }
        }

        /// <summary>
        /// Ignores an id already present in the list that GetWorkbenchFoundryLockedIds returns. In
        /// multiplayer, the server also adds the id to its saved list, every side adds it to
        /// Messages.WorkbenchFoundryLockedIds, and the command is sent unless isServerChanged is
        /// true. Offline, only the saved list changes.
        /// </summary>
        public void AddWorkbenchFoundryLockedIds(int id, bool isServerChanged = false)
        {
            if (this.GetWorkbenchFoundryLockedIds().Contains(id))
            {
                return;
            }
            if (KNetworkManager.IsMultiple())
            {
                if (NetworkServer.active)
                {
                    this.WorkbenchFoundryLockedIds.Add(id);
                }
                Messages.WorkbenchFoundryLockedIds.Add(id);
                if (!isServerChanged)
                {
                    Config.Messages.CmdAddWorkbenchFoundryLockedId(id);
                }
            }
            else
            {
                this.WorkbenchFoundryLockedIds.Add(id);
            }
        }

        public WorldState(int i)
        {
            this.Index = i;
        }
        /// <summary>
        /// Parameterless constructor, also used by WorldStates.GetState for its unsaved fallback
        /// world.
        /// </summary>
        public WorldState()
        {
        }


        /// <summary>
        /// Ignores floors at or above TiledMapCreate.MaxFloors. Otherwise it appends a spot stamped
        /// with this world's PlayTime, creating the dictionary or the id's list if either is null.
        /// Repeated calls with one id add further spots rather than replacing earlier ones.
        /// </summary>
        public void SetVillage(int vId, float x, float y, int floorIndex)
        {
            if (floorIndex >= TiledMapCreate.MaxFloors)
            {
                return;
            }
            VilliageData data = new VilliageData();
            data.X = x;
            data.Y = y;
            data.FloorIndex = floorIndex;
            data.PlayTime = PlayTime;
            if (Villiages == null)
            {
                Villiages = new Dictionary<int, List<VilliageData>>();
            }
            if (Villiages.ContainsKey(vId))
            {
                if (Villiages[vId] == null)
                {
                    Villiages[vId] = new List<VilliageData>();
                }
            }
            else
            {
                Villiages.Add(vId, new List<VilliageData>());
            }
            Villiages[vId].Add(data);
        }


        /// <summary>
        /// Returns and removes the spot nearest the player, so each spot is handed out once. It
        /// returns null for an unknown id, a null list or an empty list.
        /// </summary>
        public VilliageData GetVilliage(int villiageId)
        {
            VilliageData result = null;
            if (Villiages.ContainsKey(villiageId))
            {
                if (Villiages[villiageId] == null)
                {
                    return null;
                }

                Vector2 pos;
                pos = new Vector2();

                int mindis = int.MaxValue;
                // Requires Config.PlayerObj; converting the position to Vector2 drops z, so only x
                // and y count toward the distance.
                Vector3 pPos = Config.PlayerObj.transform.position;
                foreach (VilliageData vd in Villiages[villiageId])
                {
                    pos.x = vd.X;
                    pos.y = vd.Y;
                    // Distances are truncated to whole units, so between spots 3.2 and 3.9 away
                    // the one earlier in the list wins, because 3 is not less than 3.
                    int dis = (int)Vector2.Distance(pos, pPos);
                    if (dis < mindis)
                    {
                        mindis = dis;
                        result = vd;
                    }
                }
                if (result != null)
                {
                    Villiages[villiageId].Remove(result);
                }

            }
            return result;
        }


        /// <summary>
        /// Index int.MaxValue is never saved. Otherwise the minutes since SaveTime are added to
        /// InGameTime and SaveTime is set to now; for example, saved at 10:00 and saving again at
        /// 10:30 adds 30. If reading the clock throws, both values are reset to zero.
        /// </summary>
        public void SaveData(bool isCreateBackUp = false)
        {
            if (Index == int.MaxValue)
            {
                return;
            }
            try
            {
                this.InGameTime += (DateTime.Now - SaveTime).TotalMinutes;
                this.SaveTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                this.InGameTime = 0;
                this.SaveTime = new DateTime(0);
                UnityEngine.Debug.LogError("无法获取系统时间");
            }

            // The time fields have already been updated in memory when this check aborts the
            // write.
            if (WorldTicks == 0)
            {
                //没有收集到世界的数据不保存
                UnityEngine.Debug.LogError("存档损坏");
                return;
            }

            Data.SaveToMap(Config.MapDataFileName, this, isCreateBackUp);

        }
        /// <summary>
        /// 将老版本的数据结构转换到新的
        /// </summary>
        public void FixOldVersion()
        {
            // Nothing to migrate for worlds newer than version 11 or worlds already marked as
            // having a character.
            if (Version > 11 || HasCreatedPlayer)
            {
                return;
            }


            //版本兼容的 所以要做的事情 把角色的信息重新移动到切割出的角色部分
            //玩家目录的key和世界目录的key是相同的
            var cdir = Config.CharacterDataFilePath + Key;
            // If a character directory with this key already exists, nothing is migrated and the
            // flag stays as it is.
            if (Directory.Exists(cdir))
            {
                return;
            }
            // Sets the flag first, then builds a PlayerState with this world's index, times,
            // death, money and log fields, raises its InGameTime by 1 over the world's value and
            // writes it as the character's player file.
            HasCreatedPlayer = true;
            PlayerState _p = new PlayerState(Index);
            _p.PlayTime = PlayTime;
            _p.SaveTime = SaveTime;
            _p.InGameTime = InGameTime;
            _p.Version = Version;
            _p.IsDead = IsDead;
            _p.IsCreated = IsCreated;
            _p.money = money;
            _p.LogTimes = LogTimes;

            _p.InGameTime += 1;
            Data.Save(_p, Config.CharacterDataFilePath + _p.Key + "/" + Config.PlayerDataFileName);


            {

                // Copies a file and its '2'-suffixed copy from the world directory into the
                // character directory. File.Copy without overwrite throws if the target already
                // exists, and any exception leaves this method.
                string playerStateDir = Config.MapDataFilePath + Key + "/" + Config.CharacterDataFileName;
                string goalDir = cdir + "/" + Config.CharacterDataFileName;

                //先保存Character.json
                try
                {
                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);

                        // Loads the copied character info through the new PlayerState, moves its
                        // name and difficulty into this world and saves it again into the
                        // character directory.
                        CharacterState cs = CharacterCreator.LoadCharInfo(_p);

                        //这里原来的 character state的名字方式是不对的
                        this.MapName = cs.Name;
                        this.DifficultyLevel = cs.DifficultyLevel;


                        Data.Save(cs, Config.CharacterDataFilePath + _p.Key + "/" + Config.CharacterDataFileName);



                    }


                    // Appending the int 2 adds the character "2" to the file name, which names the
                    // second copy.
                    playerStateDir = Config.MapDataFilePath + Key + "/" + Config.CharacterDataFileName + 2;
                    goalDir = cdir + "/" + Config.CharacterDataFileName + 2;
                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            {

                // Same two-copy move for the items file.
                string playerStateDir = Config.MapDataFilePath + Key + "/" + Config.ItemsDataFileName;
                string goalDir = cdir + "/" + Config.ItemsDataFileName;

                //保存items.json
                try
                {
                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);
                    }

                    playerStateDir = Config.MapDataFilePath + Key + "/" + Config.ItemsDataFileName + 2;
                    goalDir = cdir + "/" + Config.ItemsDataFileName + 2;

                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            {

                // Same two-copy move for the buffs file.
                string playerStateDir = Config.MapDataFilePath + Key + "/" + Config.BuffDataFileName;
                string goalDir = cdir + "/" + Config.BuffDataFileName;

                //保存Buffs.json
                try
                {
                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);
                    }

                    playerStateDir = Config.MapDataFilePath + Key + "/" + Config.BuffDataFileName + 2;
                    goalDir = cdir + "/" + Config.BuffDataFileName + 2;

                    if (File.Exists(playerStateDir))
                    {
                        File.Copy(playerStateDir, goalDir);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            // Writes this world, now flagged and possibly renamed, to both the plain and the
            // '2'-suffixed map files, so later loads return early from this method.
            Data.Save(this, Config.MapDataFilePath + this.Key + "/" + Config.MapDataFileName);
            Data.Save(this, Config.MapDataFilePath + this.Key + "/" + Config.MapDataFileName +2 );

        }

    }



}
