/*
 * Drives the Mirror network session: on startup it loads game tables and buffs, registers spawn
 * handlers before hosting or joining, opens a Steam lobby for hosts, and picks the world slot for
 * the client. On the server it tracks player objects in AllPlayersOnServer and unbinds a leaving
 * player's horse and pet. It also offers helpers that filter a player's observers by floor and
 * distance. Static flags shared with other code gate entry to the game: once PlayerReady and
 * MapReady are both true, Update loads the game scene through LoadingScene once per session, and
 * ResetManager clears the flags on disconnect.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;
using Steamworks;

namespace Keplerth
{
    public class KNetworkManager : NetworkManager
    {
        /// <summary>
        /// Strict upper bound, in world units, on the distance NearPlayers accepts; a player 49.9
        /// away is near, one exactly 50 away is not.
        /// </summary>
        public static int NearRange = 50;
        /// <summary>
        /// PlayerReady and MapReady are read together by Update, which starts loading the game
        /// scene only when both are true.
        /// </summary>
        public static bool PlayerReady = false;
        public static bool MapReady = false;
        public static int DifficultyLevel = 0;
        /// <summary>
        /// Latch set by Update once the game scene load has begun, so the load is triggered once
        /// per session; ResetManager clears it.
        /// </summary>
        public static bool LoadedScene = false;
        /// <summary>
        /// Server-side list of player objects, filled in OnServerAddPlayer without duplicates,
        /// pruned in OnServerDisconnect and emptied by ResetManager.
        /// </summary>
        public static List<GameObject> AllPlayersOnServer = new List<GameObject>();
        public static bool isMultiple { get; set; } = false;
        public static int FloorIndex = 0;
        public static bool IsMultiple()
        { return isMultiple; }

        #region 客户端
        /// <summary>
        /// Loads table data and buffs before base.Start, so they exist before Mirror's own startup
        /// runs.
        /// </summary>
        public override void Start()
        {
            Init.InitTableData();
            BuffControl.InitBuff();
            base.Start();
        }

        /// <summary>
        /// Queries Steam only when it is running, and logs the connection, queue and remote-address
        /// fields of the P2P session with SteamNetworking.ServerUserId.
        /// </summary>
        public void TestP2P()
        {
            P2PSessionState_t State;
            if (SteamAPI.IsSteamRunning())
            {
                var ConnectToID = SteamNetworking.ServerUserId;
                Steamworks.SteamNetworking.GetP2PSessionState(SteamNetworking.ServerUserId, out State);
                Debug.Log($"{State.m_bConnectionActive}__{State.m_bConnecting}__{State.m_eP2PSessionError}__{State.m_nBytesQueuedForSend}__{State.m_nPacketsQueuedForSend}__{State.m_nRemoteIP}__{State.m_nRemotePort}");
            }
        }

        /// <summary>
        /// A pure client (no active server) keeps its world under the reserved key int.MaxValue and
        /// creates that WorldState the first time; a host selects the world chosen in
        /// SystemUI.WorldIndex instead.
        /// </summary>
        public override void OnStartClient()
        {
            PlayerStates.CurSelectIndex = SystemUI.CharIndex;
            if (!NetworkServer.active)
            {
                if (!WorldStates.States.ContainsKey(int.MaxValue))
                {
                    WorldState ws = new WorldState(int.MaxValue);
                    WorldStates.States.Add(ws.Index, ws);
                }
                WorldStates.CurSelectIndex = WorldStates.States[int.MaxValue].Index;
            }
            else
            {
                WorldStates.CurSelectIndex = SystemUI.WorldIndex;
            }
            base.OnStartClient();
        }
        /// <summary>
        /// 載區域後，非LoadingCanvas的場景(StartMenu, Lobby, GameScene)
        /// 遊戲場景：玩家自己離開游戲，去StartMenu ( --ResetManager-- isMultiple設為false )
        /// </summary>
        public override void OnClientDisconnect(NetworkConnection conn)
        {
            // On the start menu a disconnect means the join failed, so SystemUI is told; if the
            // SystemUI object is missing, nothing is reported.
            if (SceneManager.GetActiveScene().name == "StartGame")
            {
                var ui = GameObject.Find("SystemUI");
                if (ui != null) ui.GetComponent<SystemUI>().ConnectFailed();
            }
            else if (SceneManager.GetActiveScene().name == "GameScene")
            {
                //为防止进入遊戲后的快速離開後再進入，此處需等待載入完場景，才可能存檔
                var lc = GameObject.Find("LoadingCanvas");
                // Saving is skipped while LoadingCanvas is active, so data is written only once
                // the game scene has finished loading.
                if (lc == null || !lc.activeInHierarchy)
                {
                    Data.SaveMutipleData();
                }
            }
            // Clearing the ready flags here lets Update load the game scene again on the next
            // connection.
            ResetManager();
            base.OnClientDisconnect(conn);
        }

        /// <summary>
        /// 斷線：解除坐騎、寵物、關閉聯機
        /// </summary>
        public override void OnServerDisconnect(NetworkConnection conn)
        {
            // identity is null when the connection never got a player, and then there is nothing
            // to unbind or remove.
            NetworkIdentity identity = conn.identity;
            if (identity != null)
            {
                var cs = identity.GetComponent<CreatureSync>();
                if (cs != null)
                {
                    // A net id of 0 means no horse is bound; the unbind command is still sent when
                    // the horse is no longer in the spawned table.
                    if (cs.horseNetId != 0)
                    {
                        NetworkIdentity h;
                        if (NetworkIdentity.spawned.TryGetValue(cs.horseNetId, out h))
                        {
                            // A mount on a floor other than Config.FloorIndex first snaps to its
                            // network goal position and is then unbound.
                            if (h.FloorIndex != Config.FloorIndex)
                            {
                                h.GetComponent<NetworkTransform>().ApplyGoalPosition();
                            }
                        }
                        Config.Messages.CmdUnbindHorse(identity.netId, cs.horseNetId);
                    }
                    // The pet gets the same handling as the horse: it snaps if it is on another
                    // floor, then it is unbound.
                    if (cs.petNetId != 0)
                    {
                        NetworkIdentity p;
                        if (NetworkIdentity.spawned.TryGetValue(cs.petNetId, out p))
                        {
                            if (p.FloorIndex != Config.FloorIndex)
                            {
                                p.GetComponent<NetworkTransform>().ApplyGoalPosition();
                            }
                        }
                        Config.Messages.CmdUnbindPet(identity.netId, cs.petNetId);
                    }
                }
                AllPlayersOnServer.Remove(identity.gameObject);
            }
            base.OnServerDisconnect(conn);
        }

        static void LoadGameScene()
        {
            Config.LoadName = "GameScene";
            SceneManager.LoadScene("LoadingScene");
        }

        public static uint LocalPlayerId()
        {
            return Config.PlayerObj.GetComponent<NetworkIdentity>().netId;
        }

        /// <summary>
        /// Single-player treats every behaviour as local and returns true; in multiplayer only the
        /// behaviour on the locally owned player returns true.
        /// </summary>
        public static bool IsLocalPlayer(NetworkBehaviour nb)
        {
            if (IsMultiple())
            {
                if (nb.isLocalPlayer)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        #endregion 客户端

        #region 服务器&客户端

        //啟動邏輯：start主機創建房間或客戶端加入房間時，註冊spawn
        public override void StartHost()
        {
            // Spawn handlers are registered before the host starts, so client-side spawns of these
            // prefabs resolve; this needs KSpawnManager.This to be set already.
            KSpawnManager.This.RegisterCreatureSpawn();
            KSpawnManager.This.RegisterDropItemSpawn();
            KSpawnManager.This.RegisterSeldaRioBallSpawn();
            base.StartHost();
            if (HostSetting.SteamMultiplayer == SteamMultiplayerType.Enable)
            {
                // Creates a public Steam lobby with room for up to 10 members, after hosting has
                // started.
                SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 10);
            }
            else
            {
                Debug.Log("禁用steam");
            }
        }
        public override void StartClient()
        {
            KSpawnManager.This.RegisterCreatureSpawn();
            KSpawnManager.This.RegisterDropItemSpawn();
            KSpawnManager.This.RegisterSeldaRioBallSpawn();
            base.StartClient();
        }

        public static void StopNetwork()
        {
            // Does nothing in single-player. A host stops both server and client, a pure client
            // stops only its client, and both then leave the Steam lobby.
            if (IsMultiple())
            {
                if (NetworkServer.active)
                {
                    singleton.StopHost();
                }
                else
                {
                    singleton.StopClient();
                }
                SteamMatchmaking.LeaveLobby(new CSteamID(SteamNetworking.LobbyId));
            }
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            // Runs after base.OnStopClient and quits the active monster set only when both
            // Config.MonsterSpawn and its Actives exist.
            if (Config.MonsterSpawn != null && Config.MonsterSpawn.Actives != null)
            {
                Config.MonsterSpawn.Actives.QuitGame();
            }
            //玩家退出所有的生物管理
            Messages.CreatureFloorNodes.Clear();
            Messages.Creatures.Clear();
            // Walks the children from last to first, so each index stays valid even if the child
            // list shrinks during the loop.
            for (int i = MonsterSpawn.This.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = MonsterSpawn.This.transform.GetChild(i);
                if (child != null)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        #endregion

        #region 角色相关
        /// <summary>
        /// Keeps the source player's observers that are on the local Config.FloorIndex and closer
        /// than NearRange; the source's own connection passes too if it observes itself. The
        /// default source is Config.Messages.connectionToClient.
        /// </summary>
        public static List<NetworkConnection> NearPlayers(NetworkConnection source = null)
        {
            if (source == null)
            {
                source = Config.Messages.connectionToClient;
            }
            List<NetworkConnection> ncs = new List<NetworkConnection>();
            foreach (var kvp in source.identity.observers)
            {
                var enemy = kvp.Value.identity.gameObject;
                float dis = Vector3.Distance(enemy.transform.position, source.identity.transform.position);
                // Example: with NearRange 50, an observer on the local floor 30 units away is
                // kept, while one 60 away, or one on another floor, is dropped.
                if (enemy.GetComponent<PlayerSync>().CurFloor == Config.FloorIndex && dis < NearRange)
                {
                    ncs.Add(kvp.Value);
                }
            }
            return ncs;
        }

        //Server onlyFunc
        public static List<NetworkConnection> OtherPlayers(NetworkConnection source = null)
        {
            if (source == null)
            {
                source = Config.Messages.connectionToClient;
            }
            List<NetworkConnection> ncs = new List<NetworkConnection>();
            foreach (var kvp in source.identity.observers)
            {
                if (kvp.Value.connectionId != source.connectionId)
                {
                    ncs.Add(kvp.Value);
                }
            }
            return ncs;
        }

        //Server onlyFunc 獲取自己所在地图楼層其他玩家的所有連接
        public static List<NetworkConnection> SameFloorOtherPlayers(NetworkConnection source = null)
        {
            if (source == null)
            {
                source = Config.Messages.connectionToClient;
            }
            List<NetworkConnection> ncs = new List<NetworkConnection>();
            // Unlike NearPlayers, this compares against the source player's own CurFloor, not
            // Config.FloorIndex, and it ignores distance.
            int mapid = source.identity.GetComponent<PlayerSync>().CurFloor;
            foreach (var kvp in source.identity.observers)
            {
                if (kvp.Value.connectionId != source.connectionId
                    && kvp.Value.identity.GetComponent<PlayerSync>().CurFloor == mapid)
                {
                    ncs.Add(kvp.Value);
                }
            }
            return ncs;
        }

        /// <summary>
        /// Called on the server when a client adds a new player with NetworkClient.AddPlayer.
        /// <para>The default implementation for this function creates a new player object from the playerPrefab.</para>
        /// 客戶端連線进入服務器onStartServer→异步onConnected→本函數
        /// </summary>
        /// <param name="conn">Connection from client.</param>
        /// <param name="extraMessage">Extra message object passed from NetworkClient.AddPlayer.</param>
        [System.Obsolete]
        public override void OnServerAddPlayer(NetworkConnection conn, AddPlayerMessage extraMessage)
        {
            if (LogFilter.Debug) Debug.Log("NetworkManager.OnServerAddPlayer");

            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }

            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }

            // A connection may own only one player; a second request is logged and ignored.
            if (conn.identity != null)
            {
                Debug.LogError("There is already a player for this connections.");
                return;
            }

            GameObject player = CreatePlayer();

            // add player to the GameObject set for this account
            NetworkServer.AddPlayerForConnection(conn, player);

            if (!AllPlayersOnServer.Contains(player))
            {
                AllPlayersOnServer.Add(player);
            }
        }

        /// <summary>
        /// Instantiates playerPrefab at the transform from GetStartPosition, or with the prefab's
        /// own position and rotation when there is none.
        /// </summary>
        GameObject CreatePlayer()
        {
            Transform startPos = GetStartPosition();
            GameObject player = startPos != null
                ? Instantiate(playerPrefab, startPos.position, startPos.rotation)
                : Instantiate(playerPrefab);
            // In single-player IsLocalPlayer always returns true, so there FloorIndex always takes
            // the new player's floor.
            if (IsLocalPlayer(player.GetComponent<Messages>()))
            {
                KNetworkManager.FloorIndex = player.GetComponent<Character>().CurFloor;
            }

            return player;
        }

        //聯機加載：檢查地圖創建和玩家創建是否都已完成並且未加載游戲畫面，然後進入遊戲場景
        void Update()
        {
            // LoadedScene is set before LoadGameScene, so later frames cannot start a second load.
            if (!LoadedScene)
            {
                if (PlayerReady && MapReady)
                {
                    LoadedScene = true;
                    LoadGameScene();
                }
            }
        }

        // 退出增加非單例影響考慮
        public static void ResetManager()
        {
            // Returns the manager to its pre-connection state, so the next session waits for both
            // ready flags again.
            MapReady = false;
            PlayerReady = false;
            LoadedScene = false;
            AllPlayersOnServer.Clear();
        }
        #endregion

        public static int GetPlayersCount()
        {
            return PlayerSync.GetPlayersCount();
        }
    }
}
