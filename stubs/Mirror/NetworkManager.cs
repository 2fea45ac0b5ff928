// Stand-in for Mirror's NetworkManager: starts and stops host/server/client, adds the player and calls the game's network callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    /// <summary>The client's request for a player object (no extra data here).</summary>
    public class AddPlayerMessage
    {
    }

    public class NetworkManager : MonoBehaviour
    {
        enum Mode { Offline, ServerOnly, ClientOnly, Host }

        public static NetworkManager singleton;

        public GameObject playerPrefab;

        /// <summary>Prefabs a remote client could be asked to spawn; none joins in this process.</summary>
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        /// <summary>Where StartClient connects. Only a host in this process can be reached, so joining never succeeds.</summary>
        public string networkAddress = "localhost";

        public int maxConnections = 4;

        static readonly List<Transform> startPositions = new List<Transform>();
        static int startPositionIndex;

        /// <summary>Transport events for the client, delivered on the next LateUpdate as Mirror does.</summary>
        static readonly Queue<Action> clientEvents = new Queue<Action>();

        static Mode mode = Mode.Offline;

        public virtual void Awake()
        {
            InitializeSingleton();
        }

        public virtual void Start()
        {
        }

        /// <summary>Delivers what the client's transport reported since the last frame.</summary>
        public virtual void LateUpdate()
        {
            int count = clientEvents.Count;
            for (int i = 0; i < count && clientEvents.Count > 0; i++)
            {
                Action handle = clientEvents.Dequeue();
                handle();
            }
        }

        bool InitializeSingleton()
        {
            if (singleton != null && singleton == this)
            {
                return true;
            }
            if (singleton != null)
            {
                Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                Destroy(gameObject);
                return false;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
            return true;
        }

        #region start and stop

        void SetupServer()
        {
            InitializeSingleton();
            NetworkServer.Listen(maxConnections);
            OnStartServer();
        }

        public void StartServer()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("Server already started.");
                return;
            }
            mode = Mode.ServerOnly;
            SetupServer();
        }

        /// <summary>
        /// Server plus this process's own client: OnStartServer, OnStartClient and OnServerConnect
        /// now; on the next LateUpdate OnClientConnect, which makes the client ready and adds its
        /// player (OnServerAddPlayer).
        /// </summary>
        public virtual void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active)
            {
                Debug.LogWarning("Server or Client already started.");
                return;
            }
            mode = Mode.Host;
            SetupServer();
            NetworkClient.StartConnecting();
            OnStartClient();
            NetworkConnection conn = NetworkServer.AddLocalConnection();
            OnServerConnect(conn);
            clientEvents.Enqueue(HostClientConnected);
        }

        void HostClientConnected()
        {
            if (!NetworkClient.active || NetworkServer.localConnection == null)
            {
                return;
            }
            NetworkClient.SetConnected();
            OnClientConnect(NetworkClient.connection);
        }

        /// <summary>
        /// Joins networkAddress. No server outside this process can be reached, so on the next
        /// LateUpdate the attempt fails and OnClientDisconnect runs, as after a refused connection.
        /// </summary>
        public virtual void StartClient()
        {
            if (NetworkClient.active)
            {
                Debug.LogWarning("Client already started.");
                return;
            }
            mode = Mode.ClientOnly;
            InitializeSingleton();
            NetworkClient.StartConnecting();
            OnStartClient();
            clientEvents.Enqueue(ClientConnectFailed);
        }

        void ClientConnectFailed()
        {
            if (!NetworkClient.active)
            {
                return;
            }
            Debug.LogWarning("Client: failed to connect to " + networkAddress + ": no server is reachable");
            NetworkConnection conn = NetworkClient.connection;
            NetworkClient.SetDisconnected();
            OnClientDisconnect(conn);
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            try
            {
                OnStopServer();
            }
            finally
            {
                NetworkServer.Shutdown();
                mode = mode == Mode.Host ? Mode.ClientOnly : Mode.Offline;
            }
        }

        /// <summary>OnStopClient, then the client leaves and its network objects are destroyed.</summary>
        public void StopClient()
        {
            if (mode != Mode.ClientOnly && mode != Mode.Host)
            {
                return;
            }
            clientEvents.Clear();
            try
            {
                OnStopClient();
            }
            finally
            {
                NetworkClient.Shutdown();
                mode = mode == Mode.Host ? Mode.ServerOnly : Mode.Offline;
            }
        }

        #endregion

        #region players

        /// <summary>Places the scene's start points use for new players (Mirror's NetworkStartPosition).</summary>
        public static void RegisterStartPosition(Transform start)
        {
            startPositions.Add(start);
        }

        /// <summary>The registered start points in turn; null when there are none.</summary>
        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            if (startPositions.Count == 0)
            {
                return null;
            }
            startPositionIndex %= startPositions.Count;
            Transform start = startPositions[startPositionIndex];
            startPositionIndex = (startPositionIndex + 1) % startPositions.Count;
            return start;
        }

        void OnServerAddPlayerInternal(NetworkConnection conn)
        {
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
            if (conn.identity != null)
            {
                Debug.LogError("There is already a player for this connection.");
                return;
            }
            OnServerAddPlayer(conn, new AddPlayerMessage());
        }

        #endregion

        #region callbacks

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        /// <summary>Default: the connection's player and owned objects are destroyed.</summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayerForConnection(conn);
        }

        /// <summary>Default: a player from playerPrefab at the next start position.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, AddPlayerMessage extraMessage)
        {
            Transform start = GetStartPosition();
            GameObject player = start != null
                ? Instantiate(playerPrefab, start.position, start.rotation)
                : Instantiate(playerPrefab);
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }

        /// <summary>Default: the client becomes ready and asks the server for its player.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (!ClientScene.ready)
            {
                ClientScene.Ready();
            }
            if (ClientScene.localPlayer != null)
            {
                Debug.LogError("ClientScene.AddPlayer: a PlayerController was already added. Did you call AddPlayer twice?");
                return;
            }
            OnServerAddPlayerInternal(NetworkServer.localConnection);
        }

        /// <summary>Default: the client stops.</summary>
        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        #endregion
    }
}
