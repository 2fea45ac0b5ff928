// Stand-in for Mirror's NetworkClient and ClientScene: the client side of this process and its spawn handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    /// <summary>Makes a client's copy of an object the server spawned (with the game's spawn data and floor).</summary>
    public delegate GameObject SpawnDelegate(Vector3 position, Guid assetId, byte[] customData, int floorIndex);

    public delegate void UnSpawnDelegate(GameObject spawned);

    public static class NetworkClient
    {
        enum ConnectState { None, Connecting, Connected, Disconnected }

        static ConnectState connectState = ConnectState.None;

        /// <summary>Connecting or connected.</summary>
        public static bool active
        {
            get { return connectState == ConnectState.Connecting || connectState == ConnectState.Connected; }
        }

        public static bool isConnected
        {
            get { return connectState == ConnectState.Connected; }
        }

        /// <summary>This client's connection to the server while active.</summary>
        internal static NetworkConnection connection { get; private set; }

        internal static void StartConnecting()
        {
            connection = new NetworkConnection(NetworkConnection.LocalConnectionId);
            connectState = ConnectState.Connecting;
        }

        internal static void SetConnected()
        {
            connectState = ConnectState.Connected;
        }

        internal static void SetDisconnected()
        {
            connectState = ConnectState.Disconnected;
        }

        /// <summary>Leaves the server and destroys this client's copies of the network objects.</summary>
        internal static void Shutdown()
        {
            connectState = ConnectState.Disconnected;
            ClientScene.Shutdown();
            if (NetworkServer.active)
            {
                NetworkServer.RemoveLocalConnection();
            }
            connection = null;
        }
    }

    public static class ClientScene
    {
        static readonly Dictionary<Guid, SpawnDelegate> spawnHandlers = new Dictionary<Guid, SpawnDelegate>();
        static readonly Dictionary<Guid, UnSpawnDelegate> unspawnHandlers = new Dictionary<Guid, UnSpawnDelegate>();

        /// <summary>This client's player object.</summary>
        public static NetworkIdentity localPlayer { get; internal set; }

        internal static bool ready;

        /// <summary>
        /// The handlers make and remove a client's copies of remote spawns. A host's client uses the
        /// server's objects, so in this process they are kept but not called. Shutdown clears them.
        /// </summary>
        public static void RegisterSpawnHandler(Guid assetId, SpawnDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
        {
            if (assetId == Guid.Empty)
            {
                Debug.LogError("Can not Register SpawnHandler for empty Guid");
                return;
            }
            if (spawnHandler == null || unspawnHandler == null)
            {
                Debug.LogError("RegisterSpawnHandler custom spawn function null for " + assetId);
                return;
            }
            spawnHandlers[assetId] = spawnHandler;
            unspawnHandlers[assetId] = unspawnHandler;
        }

        /// <summary>Tells the server this client is ready for objects.</summary>
        internal static void Ready()
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return;
            }
            ready = true;
            NetworkServer.SetClientReady(NetworkServer.localConnection);
        }

        internal static void Shutdown()
        {
            spawnHandlers.Clear();
            unspawnHandlers.Clear();
            ready = false;
            if (NetworkServer.active)
            {
                // the server still runs these objects; only the client lets go of them
                foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
                {
                    if (identity != null)
                    {
                        identity.StopClient();
                    }
                }
            }
            else
            {
                DestroyAllClientObjects();
            }
            localPlayer = null;
        }

        /// <summary>The client drops every network object: destroyed, and the spawned table emptied.</summary>
        internal static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
            {
                if (identity == null)
                {
                    continue;
                }
                identity.StopClient();
                UnityEngine.Object.Destroy(identity.gameObject);
            }
            NetworkIdentity.spawned.Clear();
        }
    }
}
