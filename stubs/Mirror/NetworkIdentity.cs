// Stand-in for Mirror's NetworkIdentity: an object's network id, owner, observers and client/server state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        /// <summary>Every spawned object by netId; the server and the host's client share it.</summary>
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        static uint nextNetworkId = 1;

        /// <summary>The floor (map layer) the object is on; the game's visibility rules compare it with the players' floors.</summary>
        public int FloorIndex;

        /// <summary>Bytes sent with the spawn, handed to the client's spawn handler.</summary>
        public byte[] CustomData;

        [SerializeField]
        string m_AssetId;

        // Runtime state: not copied by Instantiate in Unity.
        [NonSerialized] uint m_NetId;
        [NonSerialized] bool serverSpawned;
        [NonSerialized] bool clientStarted;
        [NonSerialized] bool localPlayerStarted;
        [NonSerialized] NetworkConnection m_ConnectionToClient;
        [NonSerialized] Dictionary<int, NetworkConnection> m_Observers;

        public uint netId
        {
            get { return m_NetId; }
        }

        /// <summary>
        /// The prefab's id for spawn handlers. Made on first use and kept in a serialized field,
        /// so copies made with Instantiate afterwards share it.
        /// </summary>
        public Guid assetId
        {
            get
            {
                if (string.IsNullOrEmpty(m_AssetId))
                {
                    m_AssetId = Guid.NewGuid().ToString("N");
                }
                return Guid.Parse(m_AssetId);
            }
        }

        public bool isServer
        {
            get { return serverSpawned && NetworkServer.active; }
        }

        public bool isClient
        {
            get { return clientStarted && NetworkClient.active; }
        }

        public bool isLocalPlayer
        {
            get { return ClientScene.localPlayer == this; }
        }

        /// <summary>True on the client that owns the object: here, the host when its connection owns it.</summary>
        public bool hasAuthority
        {
            get
            {
                return isClient && m_ConnectionToClient != null
                    && m_ConnectionToClient == NetworkServer.localConnection;
            }
        }

        /// <summary>The owner's connection, on the server; null when nobody owns the object.</summary>
        public NetworkConnection connectionToClient
        {
            get { return m_ConnectionToClient; }
        }

        /// <summary>The connection to the server, on the owning client.</summary>
        public NetworkConnection connectionToServer
        {
            get { return hasAuthority ? NetworkClient.connection : null; }
        }

        /// <summary>Connections that see this object, by connectionId; null unless spawned on the server.</summary>
        public Dictionary<int, NetworkConnection> observers
        {
            get { return m_Observers; }
        }

        internal NetworkBehaviour[] NetworkBehaviours
        {
            get { return GetComponents<NetworkBehaviour>(); }
        }

        /// <summary>Calls each script; an exception is reported as the engine does and the rest still run.</summary>
        static void Each(NetworkBehaviour[] comps, Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour comp in comps)
            {
                try
                {
                    call(comp);
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
            }
        }

        #region server

        internal void SetClientOwner(NetworkConnection conn)
        {
            if (m_ConnectionToClient != null && conn != m_ConnectionToClient)
            {
                Debug.LogError("Object " + this + " netId=" + netId + " already has an owner. Use RemoveClientAuthority() first");
                return;
            }
            m_ConnectionToClient = conn;
            if (conn != null)
            {
                conn.clientOwnedObjects.Add(this);
            }
        }

        /// <summary>Gives the object a netId and enters it in the spawned table; runs OnStartServer.</summary>
        internal void StartServer()
        {
            if (m_NetId != 0)
            {
                return;
            }
            m_NetId = nextNetworkId++;
            serverSpawned = true;
            m_Observers = new Dictionary<int, NetworkConnection>();
            spawned[m_NetId] = this;
            Each(NetworkBehaviours, comp => comp.OnStartServer());
        }

        internal static void ResetNextNetworkId()
        {
            nextNetworkId = 1;
        }

        /// <summary>The server side lets go of the object (server stopped); the client side is kept.</summary>
        internal void StopServer()
        {
            serverSpawned = false;
            if (m_ConnectionToClient != null)
            {
                m_ConnectionToClient.clientOwnedObjects.Remove(this);
            }
            m_ConnectionToClient = null;
            m_Observers = null;
        }

        internal bool OnCheckObserver(NetworkConnection conn)
        {
            foreach (NetworkBehaviour comp in NetworkBehaviours)
            {
                try
                {
                    if (!comp.OnCheckObserver(conn))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
            }
            return true;
        }

        internal void AddObserver(NetworkConnection conn)
        {
            if (m_Observers == null || m_Observers.ContainsKey(conn.connectionId))
            {
                return;
            }
            m_Observers[conn.connectionId] = conn;
            if (conn == NetworkServer.localConnection)
            {
                OnHostClientSpawn();
            }
        }

        internal void RemoveObserver(NetworkConnection conn)
        {
            if (m_Observers != null)
            {
                m_Observers.Remove(conn.connectionId);
            }
        }

        /// <summary>
        /// Asks the visibility components (OnRebuildObservers) who sees this object now. Without such
        /// a component everyone ready sees it. The owner always sees what it owns.
        /// </summary>
        public void RebuildObservers(bool initialize)
        {
            if (m_Observers == null)
            {
                return;
            }
            HashSet<NetworkConnection> newObservers = new HashSet<NetworkConnection>();
            bool result = false;
            foreach (NetworkBehaviour comp in NetworkBehaviours)
            {
                try
                {
                    result |= comp.OnRebuildObservers(newObservers, initialize);
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
            }

            if (!result)
            {
                if (initialize)
                {
                    foreach (NetworkConnection conn in NetworkServer.AllConnections())
                    {
                        if (conn.isReady)
                        {
                            AddObserver(conn);
                        }
                    }
                }
                return;
            }

            if (m_ConnectionToClient != null && m_ConnectionToClient.isReady)
            {
                newObservers.Add(m_ConnectionToClient);
            }
            newObservers.Remove(null);

            foreach (NetworkConnection conn in new List<NetworkConnection>(m_Observers.Values))
            {
                if (!newObservers.Contains(conn))
                {
                    RemoveObserver(conn);
                }
            }
            foreach (NetworkConnection conn in newObservers)
            {
                if (conn.isReady)
                {
                    AddObserver(conn);
                }
            }
        }

        /// <summary>
        /// Hands the object to a client: only an object without owner. The server object keeps
        /// running where it is; the owner's client now drives it (hasAuthority).
        /// </summary>
        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("AssignClientAuthority can only be called on the server for spawned objects.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead.");
                return false;
            }
            if (m_ConnectionToClient != null && conn != m_ConnectionToClient)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first.");
                return false;
            }
            SetClientOwner(conn);
            return true;
        }

        public void RemoveClientAuthority()
        {
            if (!isServer)
            {
                Debug.LogError("RemoveClientAuthority can only be called on the server for spawned objects.");
                return;
            }
            if (m_ConnectionToClient != null && m_ConnectionToClient.identity == this)
            {
                Debug.LogError("RemoveClientAuthority cannot remove authority for a player object");
                return;
            }
            if (m_ConnectionToClient != null)
            {
                m_ConnectionToClient.clientOwnedObjects.Remove(this);
                m_ConnectionToClient = null;
            }
        }

        #endregion

        #region client

        /// <summary>The host's own client sees the object: OnStartClient once, OnStartLocalPlayer for its player.</summary>
        internal void OnHostClientSpawn()
        {
            if (!NetworkClient.active)
            {
                return;
            }
            if (!clientStarted)
            {
                clientStarted = true;
                Each(NetworkBehaviours, comp => comp.OnStartClient());
            }
            if (ClientScene.localPlayer == this && !localPlayerStarted)
            {
                localPlayerStarted = true;
                Each(NetworkBehaviours, comp => comp.OnStartLocalPlayer());
            }
        }

        /// <summary>The client lets go of the object.</summary>
        internal void StopClient()
        {
            clientStarted = false;
            localPlayerStarted = false;
        }

        #endregion

        /// <summary>
        /// Forgets the netId and all network state, so a pooled object can be spawned again as a
        /// new one. It leaves the spawned table if it is still there.
        /// </summary>
        public void ResetNetId()
        {
            ResetState();
        }

        internal void ResetState()
        {
            if (m_NetId != 0 && spawned.TryGetValue(m_NetId, out NetworkIdentity found) && (object)found == this)
            {
                spawned.Remove(m_NetId);
            }
            StopServer();
            m_NetId = 0;
            clientStarted = false;
            localPlayerStarted = false;
            if ((object)ClientScene.localPlayer == this)
            {
                ClientScene.localPlayer = null;
            }
        }

        /// <summary>Destroying a spawned object on the server unspawns it, as in Mirror.</summary>
        void OnDestroy()
        {
            if (serverSpawned && NetworkServer.active)
            {
                NetworkServer.DestroyObject(this, false);
            }
            else
            {
                ResetState();
            }
        }
    }
}
