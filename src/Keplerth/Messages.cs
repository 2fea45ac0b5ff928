/*
 * Runs the networked side of a Mirror player object: Commands execute on the server, TargetRpcs
 * reach one client, ClientRpcs reach every client. Static dictionaries hold server-side state for
 * each boss room, keyed by tile position: the room state with its column and ball net ids, plus
 * the list of registered energy balls. Clients find live objects through NetworkIdentity.spawned
 * and retry with coroutines until late-spawned objects appear. Chest Commands use
 * Config.ChestHistory as the set of open chest ids and send bag contents to other players on the
 * same floor. Bag contents move as protobuf byte arrays through Serialize and Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Quavora;
using Random = System.Random;

namespace Keplerth
{
    public partial class Messages : NetworkBehaviour
    {
        /// <summary>
        /// Net ids of every Messages object that exists in this process; Start adds each id and
        /// OnDestroy removes it.
        /// </summary>
        public static List<uint> PlayerConnIds = new List<uint>();
        /// <summary>
        /// Server-side state for each boss room, keyed by the room's tile position; most room
        /// Commands index it directly, so a key missing from it throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<Vector3Int, BossVState> BossVDic = new Dictionary<Vector3Int, BossVState>();
        /// <summary>
        /// Energy balls registered for each room; a room's list is created with its first ball and
        /// dropped once its last ball is deleted.
        /// </summary>
        public static Dictionary<Vector3Int, List<EnergyBallInfo>> AllEnergyBallInfo = new Dictionary<Vector3Int, List<EnergyBallInfo>>();

        private static int CreatureIndex = 0;
        public static GameObject Parent;

        public static Dictionary<int, GameObject> CreatureFloorNodes = new Dictionary<int, GameObject>();
        public static Dictionary<float, GameObject> Creatures = new Dictionary<float, GameObject>();

        public static List<int> WorkbenchFoundryLockedIds = new List<int>();
        
        private static int msgIndex;

        #region Core

        /// <summary>
        /// Runs only on the owning client: binds the global Config references, asks the server for
        /// the map seed, and, when this process also runs a multiplayer server, starts
        /// UpdateWorldTicks at once and repeats it every 5 seconds.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            InitPlayer();
            CmdRequestMapSeed();
            if (KNetworkManager.IsMultiple() && NetworkServer.active)
            {
                InvokeRepeating(nameof(UpdateWorldTicks), 0, 5f);
            }
        }

        private void Start()
        {
            // The player object survives scene loads, so its entry in PlayerConnIds stays until
            // the object is destroyed.
            DontDestroyOnLoad(gameObject);
            PlayerConnIds.Add(GetComponent<NetworkIdentity>().netId);
        }

        private void OnDestroy()
        {
            PlayerConnIds.Remove(GetComponent<NetworkIdentity>().netId);
        }
        
        /// <summary>
        /// Publishes this local player's object, Character and Messages through Config; later code
        /// reaches the local connection through Config.Messages.
        /// </summary>
        private void InitPlayer()
        {
            Config.PlayerObj = gameObject;
            Config.PlayerCharacter = GetComponent<Character>();
            Config.Messages = this;
            KNetworkManager.PlayerReady = true;
        }

        /// <summary>
        /// Called after the game scene is ready, to start creature spawning and then the message
        /// heartbeat.
        /// </summary>
        public void AfterGameSecneInit()
        {
            InitCreatureSpawn();
            InitMsgHeartBeat();
        }
        #endregion
        

        #region FileUtil

        /// <summary>
        /// 将 byte[] 转换为数据
        /// </summary>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] date)
        {
            // Reads a protobuf-net message of type T from the whole byte array; it is the inverse
            // of Serialize and is used for chest bag data.
            var stream = new MemoryStream(date);
            var data = ProtoBuf.Serializer.Deserialize<T>(stream);
            return data;
        }

        /// <summary>
        /// 将数据转换为 byte[]
        /// </summary>
        /// <returns></returns>
        public static byte[] Serialize<T>(T data)
        {
            // Writes data into a growable memory stream and returns the bytes written, ready to
            // pass as a byte[] RPC argument.
            MemoryStream stream = new MemoryStream();
            ProtoBuf.Serializer.Serialize(stream, data);
            return stream.ToArray();
        }

        #endregion
        
        #region BossV
        [Command(requiresAuthority = false)]
        public void UserCode_CmdSendChatMsg1()
        {
            // Asks each entry in Config.Others to run TargetSendChatMsg1 on its own client
            // connection, logging each entry on the way.
            Debug.Log("CmdSendChatMsg1");
            foreach (var pChar in Config.Others)
            {
                Debug.Log(pChar.Value);
                Debug.Log(pChar.Value.netIdentity.connectionToClient);
                TargetSendChatMsg1(pChar.Value.netIdentity.connectionToClient);
            }
        }
        
        [Command(requiresAuthority = false)]
        public void UserCode_CmdInitOneBossDoor(Vector3Int key)
        {
            // Returns the server's stored state for one room to the client that asked; the client
            // rebuilds its copy in TargetGetBossVState.
            BossVState serverBossVState = BossVDic[key];
            TargetGetBossVState(connectionToClient, key, serverBossVState);
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdServerRegisterColumn(Vector3Int key, uint netId, int index)
        {
            // Records the net id of a spawned column in its slot, then stores the state back under
            // the same key.
            var curState = BossVDic[key];
            curState.ColumnObjNetIdList[index] = netId;
            BossVDic[key] = curState;
        }

        [TargetRpc]
        public void UserCode_TargetCreateColumn(NetworkConnection target, int x, int y)
        {
            // Lets the server make one client build the columns at tile (x, y).
            CreateColumns(x, y);
        }
        #endregion
        
        #region 第二关决战tb
        [TargetRpc]
        public void UserCode_TargetGetBossVState(NetworkConnection target, Vector3Int key, BossVState serverBossVState)
        {
            BossVControlCenter BossVControlCenterScript;
            // The control center comes from the first extra module of the placement on the room
            // tile; roomKey is then set to the key so later messages for this room pass their
            // roomKey checks.
            BossVControlCenter BossVControlCenterScript0 = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            BossVControlCenter BossVControlCenterScript1 = BossVControlCenterScript0; // one V_Object per room tile
            if (BossVControlCenterScript0.roomKey == key)
            {
                BossVControlCenterScript = BossVControlCenterScript0;
            }
            else
            {
                BossVControlCenterScript = BossVControlCenterScript1;
            }
            BossVControlCenterScript.roomKey = key; // 很关键！
            // Clears all three column slots before rebinding, so TryInitTime waits for columns
            // bound from this state and not for ones left over from before.
            BossVControlCenterScript.ColumnObjList[0] = null;
            BossVControlCenterScript.ColumnObjList[1] = null;
            BossVControlCenterScript.ColumnObjList[2] = null;
            for (int i = 0; i < serverBossVState.ColumnObjNetIdList.Length; i++)
            {
                NetworkIdentity identity;
                // A column may not be spawned on this client yet; in that case a coroutine keeps
                // retrying until its net id appears.
                if (NetworkIdentity.spawned.TryGetValue(serverBossVState.ColumnObjNetIdList[i], out identity))
                {
                    BindAndSetColumn(serverBossVState, BossVControlCenterScript, i, identity);
                }
                else
                {
                    // 中途更新一个柱子的名字
                    Debug.Log("啊哦 , column : "+key + "_" + i+ "id 没查找到");
                    StartCoroutine(
                        TryFindColumn(BossVControlCenterScript, serverBossVState, i,
                            serverBossVState.ColumnObjNetIdList[i]));
                }
            }

            // Picks the restore path from RoomState: 0 and 3 refresh the balls and start phase 0
            // or phase 2 straight away, while 1 and 2 rebuild timing from the start ticks; any
            // other value, such as the -3 set at fight end, does nothing here.
            switch (serverBossVState.RoomState)
            {
                case 0:
                    UpdateAllEnergyBall();
                    BossVControlCenterScript.StartFight0(true);
                    break;
                case 1: // 准备开始
                case 2: // 战斗中
                    InitFightBaseTime(serverBossVState, BossVControlCenterScript);
                    Debug.Log("恢复，currentTicks = " + Config.WorldTicks + ", 二阶段准备开始ticks为 "+serverBossVState.StartWorldTicks);
                    break;
                case 3: // 这个阶段已经完成
                    UpdateAllEnergyBall();
                    BossVControlCenterScript.StartFight2(true);
                    break;
            }
        }

        /// <summary>
        /// Turns the world ticks passed since StartWorldTicks into seconds, at 50 ticks per second,
        /// and uses that to resume the animation and ball timers where the server's fight is.
        /// </summary>
        private static void InitFightBaseTime(BossVState serverBossVState, BossVControlCenter BossVControlCenterScript)
        {
            BossVControlCenterScript.StartFightTicks = serverBossVState.StartWorldTicks;
            var moveTimeTick = (Config.WorldTicks - serverBossVState.StartWorldTicks) / 50f;
            switch (serverBossVState.RoomState)
            {
                case 1: //场景已经进入加载，，，500 tick = 10s
                    Debug.Log("处于准备开战状态");
                    // The elapsed seconds divided by 3 become the Animator's normalized time; for
                    // example 250 ticks gives 5 s and an offset of about 1.67.
                    var startTimeOffset = moveTimeTick / 3f;
                    BossVControlCenterScript.transform.GetComponent<Animator>()
                        .Play("V_Object_Start", 0, startTimeOffset);
                    break;
                case 2:
                    Debug.Log("处于开战状态");
                    BossVControlCenterScript.transform.GetComponent<Animator>().Play("V_Object_Fightanim");
                    for (int i = 0; i < BossVControlCenterScript.EnergyBallHoleList.Length; i++)
                    {
                        EnergyBallHole curEnergyBallHoleScript = BossVControlCenterScript.EnergyBallHoleList[i]
                            .GetComponent<EnergyBallHole>();
                        // The first 3 seconds of the fight are taken off, and each hole i has its
                        // own phase of 0.3 + 0.4·i seconds and a 5-second cycle.
                        float timeSub = moveTimeTick - 3;
                        // Example with 10 s elapsed, so timeSub is 7: hole 1 has phase 0.7, (7 −
                        // 0.7) % 5 = 1.3, and its timer becomes 5 − 1.3 − 0.1 = 3.6; with 3.2 s
                        // elapsed, hole 0 gets timeSub 0.2, below 0.3, and keeps 0.2.
                        if (timeSub < (0.3f + 0.4f * i))
                        {
                            curEnergyBallHoleScript.curNextBallTime = timeSub;
                        }
                        else
                        {
                            curEnergyBallHoleScript.curNextBallTime =
                                5 - ((timeSub - (0.3f + 0.4f * i)) % 5f) - 0.1f; // 最后一个数为不得不加误差
                        }
                    }

                    BossVControlCenterScript.StartFight2(true);
                    break;
            }
        }

        /// <summary>
        /// 绑定能量球和柱子
        /// </summary>
        /// <param name="BossVControlCenterScript"></param>
        /// <param name="identity"></param>
        private static void BindAndSetEnergyBall(BossVControlCenter BossVControlCenterScript, NetworkIdentity identity)
        {
            // Adds the ball to the control center's list and points the ball's EnergyBall
            // component back at that control center.
            BossVControlCenterScript.EnergyBallList.Add(identity.gameObject);
            var energyBall = identity.GetComponent<Character>()
                .ExBodyModels.GetComponent<EnergyBall>();
            energyBall.ControlCenter = BossVControlCenterScript;
        }

        private static void BindAndSetColumn(BossVState serverBossVState, BossVControlCenter BossVControlCenterScript,
            int i, NetworkIdentity identity)
        {
            // Puts the column in slot i, links it to the control center, and then loads energy and
            // alive state from the server's arrays; ColumnIsAlive uses 1 for alive, and any other
            // value loads the dead sprite.
            BossVControlCenterScript.ColumnObjList[i] = identity.gameObject;
            var energyColumn =
                identity.GetComponent<Character>()
                    .ExBodyModels.GetComponent<EnergyColumn>();
            energyColumn.ControlCenterScript = BossVControlCenterScript;
            
            energyColumn.Index = i;
            energyColumn.ColumnInit();
            energyColumn.SetEnergy(serverBossVState.ColumnEnergyList[i]);
            energyColumn.IsAlive = serverBossVState.ColumnIsAlive[i] == 1;
            if (!energyColumn.IsAlive)
            {
                energyColumn.LoadDieSpr();
            }
        }
        /// <summary>
        /// 用于第一阶段大房子查找柱子
        /// </summary>
        public IEnumerator TryFindColumn(BossVControlCenter BossVControlCenterScript, BossVState serverBossVState,int i, uint NetId)
        {
            // Polls every 0.1 s by starting a fresh coroutine on each miss, with no retry limit,
            // until the column's net id is spawned on this client.
            yield return new WaitForSeconds(0.1f);
            Debug.Log("尝试重新查找柱子");
            NetworkIdentity identity;
            if (NetworkIdentity.spawned.TryGetValue(NetId, out identity))
            {
                BindAndSetColumn(serverBossVState, BossVControlCenterScript, i, identity);
                Debug.Log("查找成功");
            }
            else
            {
                Debug.Log("查找失败，准备再次尝试");
                StartCoroutine(
                    TryFindColumn(BossVControlCenterScript, serverBossVState, i, NetId));
            }
        }

        /// <summary>
        /// 用于尝试查找能量球
        /// </summary>
        public IEnumerator TryFindEnergyBall(BossVControlCenter BossVControlCenterScript, uint NetId)
        {
            // Same polling as TryFindColumn, but for an energy ball and every 0.05 s.
            yield return new WaitForSeconds(0.05f);
            Debug.Log("尝试重新查找能量球");
            NetworkIdentity identity;
            if (NetworkIdentity.spawned.TryGetValue(NetId, out identity))
            {
                BindAndSetEnergyBall(BossVControlCenterScript,identity);
                Debug.Log("查找成功");
            }
            else
            {
                Debug.Log("查找失败，准备再次尝试");
                StartCoroutine(TryFindEnergyBall(BossVControlCenterScript, NetId));
            }
        }

        /// <summary>
        /// Waits until all three column slots are bound and only then applies the fight timing,
        /// since the phase-2 path drives the bound columns.
        /// </summary>
        public IEnumerator TryInitTime(BossVState serverBossVState, BossVControlCenter BossVControlCenterScript)
        {
            yield return new WaitForSeconds(0.05f);
            if (BossVControlCenterScript.ColumnObjList[0]!=null && BossVControlCenterScript.ColumnObjList[1]!=null && BossVControlCenterScript.ColumnObjList[2]!=null)
            {
                InitFightBaseTime(serverBossVState,BossVControlCenterScript);
            }
            else
            {
                StartCoroutine(TryInitTime(serverBossVState, BossVControlCenterScript));
            }
        }
        
        
        [Command(requiresAuthority = false)]
        public void UserCode_CmdServerSetColumnEnergy(Vector3Int key, int index, int energy)
        {
            // Stores the new energy for one column, then echoes it only to the requesting client's
            // connection.
            BossVState serverBossVState = BossVDic[key];
            serverBossVState.ColumnEnergyList[index] = energy;
            
            TargetUpdateColumnEnergy(connectionToClient, key, index, energy);
            BossVDic[key] = serverBossVState;
            
        }

        [TargetRpc]
        public void UserCode_TargetUpdateColumnEnergy(NetworkConnection target, Vector3Int key, int index, int energy)
        {
            // Applied only when the control center on that tile is bound to this room key;
            // otherwise the update is dropped.
            var thisBcs = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            if (key == thisBcs.roomKey)
                thisBcs.ColumnObjList[index].GetComponent<Character>().ExBodyModels
                    .GetComponent<EnergyColumn>().SetEnergy(energy);
        }


        [Command(requiresAuthority = false)]
        public void UserCode_CmdActiveBossVBattle(Vector3Int key, long startFightTicks)
        {
            // Sets RoomState to 1 with the requester's start ticks and broadcasts that state, so
            // every client times the start animation from the same tick.
            BossVState serverBossVState = BossVDic[key];
            serverBossVState.StartWorldTicks = startFightTicks;
            serverBossVState.RoomState = 1;
            RpcActiveBossV(key, serverBossVState);
        }

        [ClientRpc]
        public void UserCode_RpcActiveBossV(Vector3Int key, BossVState serverBossVState)
        {
            // Applies the timing at once and again through TryInitTime after all columns are
            // bound.
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            if (key == BossVControlCenterScript.roomKey)
            {
                InitFightBaseTime(serverBossVState,BossVControlCenterScript);
                StartCoroutine(TryInitTime(serverBossVState, BossVControlCenterScript));
            }
        }
        
        [Command(requiresAuthority = false)]
        public void UserCode_CmdServerRegisterBall(Vector3Int key, uint netId, int skillIndex, uint targetNetId, Vector2 targetPos)
        {
            // Builds the ball's record from the Command arguments and adds it to the room's list,
            // creating the list on the first ball.
            var oneBall = new EnergyBallInfo
            {
                BallNetId = netId,
                SkillIndex = skillIndex,
                TargetColumnNetId = targetNetId,
                TargetPos = targetPos
            };
            if (!AllEnergyBallInfo.ContainsKey(key))
            {
                AllEnergyBallInfo.Add(key, new List<EnergyBallInfo> {oneBall});
            }
            else
            {
                AllEnergyBallInfo[key].Add(oneBall);
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdServerDeleteBall(uint netId)
        {
            // Takes a snapshot of the keys, removes the first record with this ball net id, and
            // stops searching after the first room that held it; a room whose list becomes empty
            // is then removed from the dictionary.
            var keys = AllEnergyBallInfo.Keys.ToArray();
            var pos = new List<Vector3Int>();
            foreach (var key in keys)
            {
                var index = AllEnergyBallInfo[key].FindIndex(info => info.BallNetId == netId);
                if (index > -1)
                {
                    AllEnergyBallInfo[key].RemoveAt(index);
                    if (AllEnergyBallInfo[key].Count == 0)
                    {
                        pos.Add(key);
                    }
                    break;
                }
            }
            foreach (var place in pos)
                AllEnergyBallInfo.Remove(place);
        }
        
        [TargetRpc]
        public void UserCode_TargetBindEnergyBall(NetworkConnection target, EnergyBallInfo oneBall)
        {
            // The control center is found from the ball record's ControlCenterPos, and binding
            // falls back to polling when the ball is not yet spawned here.
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(oneBall.ControlCenterPos.x, oneBall.ControlCenterPos.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            NetworkIdentity identity;
            if (NetworkIdentity.spawned.TryGetValue(oneBall.BallNetId, out identity))
            {
                BindAndSetEnergyBall(BossVControlCenterScript,identity);
            }
            else
            {
                StartCoroutine(TryFindEnergyBall(BossVControlCenterScript, oneBall.BallNetId));
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdColumnNormalSkill(Vector3Int key, int columnIndex,int skillInex)
        {
            // Relays a column's normal skill to every client, so each one plays SkillCast on its
            // own copy.
            RpcColumnNormalSkill(key,columnIndex,skillInex);
        }
        
        [ClientRpc]
        public void UserCode_RpcColumnNormalSkill(Vector3Int key, int columnIndex,int skillInex)
        {
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            var Column =
                BossVControlCenterScript
                    .ColumnObjList[columnIndex]
                    .GetComponent<Character>()
                    .ExBodyModels
                    .GetComponent<EnergyColumn>();
            

            Column.SkillCast(skillInex);
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdCastSuperSkill(Vector3Int key, int columnIndex, short greenSkillSeed)
        {
            // The server applies the seed and starts the super skill on its own control center
            // without a roomKey check, and sends the same seed to the requester so both run from
            // an equal GreenSkillSeed.
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            var Column =
                BossVControlCenterScript
                    .ColumnObjList[columnIndex]
                    .GetComponent<Character>()
                    .ExBodyModels
                    .GetComponent<EnergyColumn>();
            TargetCastSuperSkill(connectionToClient, key,columnIndex,greenSkillSeed);
            BossVControlCenterScript.GreenSkillSeed = greenSkillSeed;
            BossVControlCenterScript.BeganSuperSkill(columnIndex);
        }
        [TargetRpc]
        public void UserCode_TargetCastSuperSkill(NetworkConnection target, Vector3Int key, int columnIndex, short greenSkillSeed)
        {
            // The requesting client applies the skill only when its control center is bound to
            // this room key.
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            if (key == BossVControlCenterScript.roomKey)
            {
                var Column =
                    BossVControlCenterScript
                        .ColumnObjList[columnIndex]
                        .GetComponent<Character>()
                        .ExBodyModels
                        .GetComponent<EnergyColumn>();
                BossVControlCenterScript.GreenSkillSeed = greenSkillSeed;
                BossVControlCenterScript.BeganSuperSkill(columnIndex);
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdSetServerColumnIsAlive(Vector3Int key, int columnIndex,int isAlive)
        {
            // Writes the flag into the stored ColumnIsAlive array and updates the server's column
            // only when the tile's control center matches the key; 1 means alive.
            var BossVControlCenterScript = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            var serverBossVState = BossVDic[key];
            
            serverBossVState.ColumnIsAlive[columnIndex] = isAlive;
            if (key == BossVControlCenterScript.roomKey)
            {
                BossVControlCenterScript
                    .ColumnObjList[columnIndex]
                    .GetComponent<Character>().
                    ExBodyModels.GetComponent<EnergyColumn>().IsAlive = isAlive == 1;
            }
            
        }
        
        [Command(requiresAuthority = false)]
        public void UserCode_CmdTryDeleteFight(Vector3Int key,Vector2 centerPos)
        {
            // Asks the room's control center to delete itself, then removes its columns and balls
            // from the active monsters.
            BossVControlCenter BossVControlCenterScript0 = Config.TiledMap.GetPlacementGameObject(key.x, key.y).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            BossVControlCenter BossVControlCenterScript1 = BossVControlCenterScript0; // one V_Object per room tile
            if (BossVControlCenterScript0.roomKey == key)
            {
                BossVControlCenterScript0.TryDelete();
            }
            else
            {
                BossVControlCenterScript1.TryDelete();
            }
            
            DeleteColumnAndBall(key);
        }

        /// <summary>
        /// Deletes the columns first, then refreshes BallObjNetIdList from AllEnergyBallInfo before
        /// deleting the balls, so the second loop reads the current ball ids; ids that are no
        /// longer spawned are only logged.
        /// </summary>
        private void DeleteColumnAndBall(Vector3Int key)
        {
            // 删除所有柱子
            foreach (var netId in BossVDic[key].ColumnObjNetIdList)
            {
                NetworkIdentity identity;
                if (NetworkIdentity.spawned.TryGetValue(netId, out identity))
                {
                    var actor = identity.GetComponent<Character>();
                    Config.MonsterSpawn.Actives.DeleteByLocal(actor);
                }
                else
                {
                    Debug.LogError("结束战斗删除所有，通过NetId找不到对应柱子");
                }
            }
            GetBallObjNetIdList(key);
            
            foreach (var netId in BossVDic[key].BallObjNetIdList)
            {
                NetworkIdentity identity;
                if (NetworkIdentity.spawned.TryGetValue(netId, out identity))
                {
                    var actor = identity.GetComponent<Character>();
                    Config.MonsterSpawn.Actives.DeleteByLocal(actor);
                }
                else
                {
                    Debug.LogError("结束战斗删除所有，通过NetId找不到对应能量球");
                }
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdChangeRoomState(Vector3Int key,int roomState)
        {
            // Overwrites only the room state number and stores the state back.
            var serverBossVState = BossVDic[key];
            serverBossVState.RoomState = roomState;
            BossVDic[key] = serverBossVState;
        }
        [Command(requiresAuthority = false)]
        public void UserCode_CmdFightEnd(Vector3Int key)
        {
            // RoomState -3 marks a finished fight, so a repeated CmdFightEnd returns early;
            // otherwise the server runs FightEndMethod and tells every client to do the same.
            var serverBossVState = BossVDic[key];
            if (serverBossVState.RoomState == -3)
                return;
            serverBossVState.RoomState = -3;
            FightEndMethod(key);
            RpcFightEnd(key);
        }

        [ClientRpc]
        public void UserCode_RpcFightEnd(Vector3Int key)
        {
            // Each client shows a lightning effect 1.75 units above the room tile, then runs
            // FightEndMethod.
            var tilePos = MapExtends.ToV2(key);
            EffectFactory.LightningDown1(tilePos+new Vector2(0,1.75f));
            FightEndMethod(key);
        }

        public void GetBallObjNetIdList(Vector3Int key)
        {
            // Copies the ball net ids registered for the room into the stored state, which gives
            // an empty array when the room has no balls.
            var serverBossVState = BossVDic[key];

            var ballNetId = new List<uint>();
            if (AllEnergyBallInfo.ContainsKey(key) && AllEnergyBallInfo[key].Count > 0)
            {
                foreach (var oneBall in AllEnergyBallInfo[key])
                {
                    ballNetId.Add(oneBall.BallNetId);
                }
            }
            serverBossVState.BallObjNetIdList = ballNetId.ToArray();

            BossVDic[key] = serverBossVState;
        }
        #endregion

        #region Chat

        [Command(requiresAuthority = false)]
        public void UserCode_CmdSendChatMsg(string charName, string msg, int msgType)
        {
            // The server relays a chat line to every client.
            RpcReciveChatMsg(charName, msg, msgType);
        }

        [ClientRpc]
        public void UserCode_RpcReciveChatMsg(string charName, string msg, int msgType)
        {
            // Runs through Config.DoUIAction and stamps the message with the receiving client's
            // own WorldTicks.
            Config.DoUIAction(() =>
            {
                Message.MessageScript.ReceiveNewMsg(charName, msg, Config.WorldTicks, msgType);
            });
        }

        #endregion

        #region Map


        [Command(requiresAuthority = false)]
        public void UserCode_CmdOpenChest(int floor, int x, int y)
        {
            // Nothing happens without bag data; after that the chest id is added to ChestHistory,
            // so a chest already in it gets no reply until CmdCloseChest removes it.
            var data = Config.TiledMap.GetBagData(x, y, floor);
            if (data != null)
            {
                var chestId = Config.TiledMap.GetPlacementTile(x, y, floor).ChestId;
                if (!Config.ChestHistory.Contains(chestId))
                {
                    Config.ChestHistory.Add(chestId);
                    TargetOpenChestData(connectionToClient, floor, x, y,chestId, data.Data);
                }
            }
        }

        [TargetRpc]
        public void UserCode_TargetOpenChestData(NetworkConnection target, int floor, int x, int y, int chestId, byte[] data)
        {
            // Stores the bag and the tile's chest id locally before opening the bag UI for that
            // tile.
            SetBagData(chestId, Messages.Deserialize<ItemDatas>(data));
            SetTileChestId(floor, x, y, chestId);
            Config.DoUIAction(() =>
            {
                BaseBag.MutipleLastOpenBag.InitBag(floor, x, y, chestId, 0);
            });
        }

        private static void SetTileChestId(int floor, int x, int y, int chestId)
        {
            // Null and Tile.Empty tiles are left unchanged.
            var tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            if (tile != null && tile != Tile.Empty)
            {
                tile.ChestId = chestId;
            }
        }


        [Command(requiresAuthority = false)]
        public void UserCode_CmdCloseChest(int floor, int x, int y, int chestId, byte[] data)
        {
            // Accepts a close only for a chest in ChestHistory; it stores the bag after
            // ReSetMoveData and passes the new contents on to other players.
            if (Config.ChestHistory.Contains(chestId))
            {
                Config.ChestHistory.Remove(chestId);
                var bagData = Deserialize<ItemDatas>(data);
                bagData.ReSetMoveData();
                SetBagData(chestId, bagData);
                SendChestData(floor,x,y,data, Config.TiledMap.GetOneTileData(x, y, floor));
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdUpdateChest(int floor, int x, int y, int chestId, byte[] data)
        {
            // Stores and forwards the bag contents with no ChestHistory check.
            SetBagData(chestId, Deserialize<ItemDatas>(data));
            SendChestData(floor,x,y,data, Config.TiledMap.GetOneTileData(x, y, floor));
        }

        public void SendChestData(int floor, int x, int y, byte[] data, OneTileData tileData)
        {
            // Only placements whose type needs an image change are processed; the server refreshes
            // its own image when it is on that floor, then sends the data to other players.
            if (TilePlacement.IsNeedChangeImage((TileType)DataBase.ConfigPlacement.getType(tileData.Placement)))
            {
                if (Config.FloorIndex == floor)
                {
                    Config.TiledMap.GetPlacementGameObject(x, y)?.GetComponent<ChangeImage>()
                        .DoSetChangeImage(tileData.ChestId);
                }

                SendChestDataToOthers(floor,x,y,data, tileData.ChestId);
            }
        }

        public void SendChestDataToOthers(int floor, int x, int y, byte[] data, int chestId)
        {
            // Players come from SameFloorOtherPlayers for the local player's connection, and the
            // connection that sent the current Command is skipped.
            var pCharacters = KNetworkManager.SameFloorOtherPlayers(Config.Messages.connectionToClient);
            foreach (var pCharacter in pCharacters)
            {
                if(pCharacter.connectionId == connectionToClient.connectionId) continue;
                TargetGetChestData(pCharacter, floor,x,y,chestId, data);
            }
        }

        [TargetRpc]
        public void UserCode_TargetChestInUsing(NetworkConnection target, int floor, int x, int y)
        {
            // Sets the chest image at (x, y) to state 3 when the object exists on this client.
            var go = Config.TiledMap.GetPlacementGameObject(x, y);
            if (go != null)
            {
                go.GetComponent<ChangeImage>().DoSetChangeImage(3);
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdGetDataForAppearance(int floor, int x, int y)
        {
            // Replies with the placement's name and the tile data, but only when a tile exists
            // there.
            var tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            if (tile != null)
            {
                TargetGetDataForAppearance(connectionToClient, floor, x, y, DataBase.ConfigPlacement.getName(tile.PlacementId), Structure.GetOneTileData(x, y, floor));
            }
        }


        [Command(requiresAuthority = false)]
        public void UserCode_CmdGetShopTableData(int floor, int x, int y, int placementId)
        {
            // Sends the bag stored under the tile's chest id on that floor, serialized with
            // protobuf.
            var chestId = Config.TiledMap.GetPlacementTile(x, y, floor).ChestId;
            TargetGetShopTableData(connectionToClient, floor, x, y, placementId, Messages.Serialize(ItemsDatas.Bag(chestId, floor)));
        }
        
        [Command(requiresAuthority = false)]
        public void UserCode_CmdNewChest(int floor, int x, int y, int placementId)
        {
            // A chest id of 0 counts as unassigned, so a new id is generated; an empty bag is
            // created when none is stored for the id.
            var tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            if (tile == null || tile == Tile.Empty) return;
            if (tile.ChestId == 0)
            {
                tile.ChestId = Config.GenChestId();
            }

            // 初始化箱子内容
            ItemDatas bagData;
            if (!Config.BagsData.TryGetValue(tile.ChestId, out bagData))
            {
                bagData = new ItemDatas();
                Config.BagsData[tile.ChestId] = bagData;
            }

            TargetNewChest(connectionToClient, floor, x, y, placementId, tile.ChestId);
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdDropChestItems(int x, int y, int floor,Vector3 pos)
        {
            // The drop is handled entirely on the server by ChestUtils.
            ChestUtils.DropChestItem(x, y, floor, pos);
        }

        [TargetRpc]
        public void UserCode_TargetNewChest(NetworkConnection target, int floor, int x, int y, int placementId, int chestId)
        {
            // After the server creates the chest, the client refreshes the image and starts the
            // normal open round trip through CmdOpenChest.
            Config.TiledMap.GetPlacementGameObject(x, y)?.GetComponent<ChangeImage>().DoSetChangeImage();
            CmdOpenChest(floor, x, y);
        }

        [TargetRpc]
        public void UserCode_TargetGetChestData(NetworkConnection target, int floor, int x, int y, int chestId, byte[] data)
        {
            // Stores the forwarded contents and chest id, then refreshes the chest image.
            SetBagData(chestId, Messages.Deserialize<ItemDatas>(data));
            SetTileChestId(floor, x, y, chestId);
            Config.TiledMap.GetPlacementGameObject(x, y)?.GetComponent<ChangeImage>().DoSetChangeImage();
        }

        private static void SetBagData(int chestId, ItemDatas bagData)
        {
            // Chest ids below 2 are only logged and not stored; any other id inserts or replaces
            // its entry in the world bag data.
            var bagsData = ItemsDatas.WorldItemData.BagsData;
            // bagId < 2意味着chestId小于2，可能有问题
            if (chestId < 2)
            {
                //发送错误地箱子内容   
                Debug.Log("发送了错误的箱子信息");
                return;
            }

            if (bagsData.ContainsKey(chestId))
            {
                bagsData[chestId] = bagData;
            }
            else
            {
                bagsData.Add(chestId, bagData);
            }
        }

        [Command(requiresAuthority = false)]
        public void UserCode_CmdGetNearbyChests(int floor, float x, float y, int radius)
        {
            // Computes nearby chests on the server and returns them together with the query
            // center.
            TargetGetNearbyChests(connectionToClient, floor, ChestUtils.GetNearbyChests(x,y,floor,radius), x, y);
        }

        #endregion
        
    }
}
