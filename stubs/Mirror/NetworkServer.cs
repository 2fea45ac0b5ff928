// Stand-in for Mirror's NetworkServer: the server side of this process (a host), its connections and the spawned objects.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static bool active { get; private set; }

        /// <summary>The host's own client, connected in-process; null unless hosting.</summary>
        internal static NetworkConnection localConnection { get; private set; }

        /// <summary>Remote clients. Nothing listens on a real socket here, so none ever join.</summary>
        internal static readonly Dictionary<int, NetworkConnection> connections = new Dictionary<int, NetworkConnection>();

        internal static int maxConnections;

        internal static IEnumerable<NetworkConnection> AllConnections()
        {
            foreach (NetworkConnection conn in connections.Values)
            {
                yield return conn;
            }
            if (localConnection != null)
            {
                yield return localConnection;
            }
        }

        internal static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            // Only sets the flag, unlike Mirror's Listen, which also starts the transport's
            // server; no transport is started here.
            active = true;
        }

        internal static NetworkConnection AddLocalConnection()
        {
            // Replaces any earlier local connection without a check, whereas Mirror logs an error
            // and keeps the existing one.
            localConnection = new NetworkConnection(NetworkConnection.LocalConnectionId);
            return localConnection;
        }

        internal static void RemoveLocalConnection()
        {
            if (localConnection == null)
            {
                return;
            }
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
            {
                if (identity != null)
                {
                    identity.RemoveObserver(localConnection);
                }
            }
            localConnection.isReady = false;
            localConnection = null;
        }

        /// <summary>Stops serving; with no client left in this process the spawned objects go too.</summary>
        internal static void Shutdown()
        {
            active = false;
            RemoveLocalConnection();
            connections.Clear();
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
            {
                if (identity != null)
                {
                    identity.StopServer();
                }
            }
            if (!NetworkClient.active)
            {
                ClientScene.DestroyAllClientObjects();
            }
            NetworkIdentity.ResetNextNetworkId();
        }

        /// <summary>A ready connection observes the spawned objects that let it (OnCheckObserver).</summary>
        internal static void SetClientReady(NetworkConnection conn)
        {
            conn.isReady = true;
            if (conn.identity == null)
            {
                return;
            }
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
            {
                if (identity != null && identity.isServer && identity.gameObject.activeSelf && identity.OnCheckObserver(conn))
                {
                    identity.AddObserver(conn);
                }
            }
        }

        /// <summary>
        /// Makes the object a network object: a netId, an entry in NetworkIdentity.spawned, the owner
        /// (null: the server), OnStartServer, and its first observers.
        /// </summary>
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (ownerConnection != null)
            {
                identity.SetClientOwner(ownerConnection);
            }
            identity.StartServer();
            identity.RebuildObservers(true);
        }

        /// <summary>Unspawns the object and destroys it.</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null)
            {
                Debug.Log("NetworkServer DestroyObject is null");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogWarning("NetworkServer.Destroy: " + obj + " has no NetworkIdentity");
                return;
            }
            DestroyObject(identity, true);
        }

        internal static void DestroyObject(NetworkIdentity identity, bool destroyServerObject)
        {
            foreach (NetworkConnection conn in AllConnections())
            {
                if (conn.identity == identity)
                {
                    conn.identity = null;
                }
            }
            // Unlike Mirror, no destroy message is sent to the observers; the object only leaves
            // the spawned table through ResetState and, when destroyServerObject is set, is
            // destroyed.
            GameObject go = identity.gameObject;
            identity.ResetState();
            if (destroyServerObject)
            {
                Object.Destroy(go);
            }
        }

        /// <summary>
        /// Makes player the connection's player object: owned by it, the host's local player when
        /// conn is the host's connection, and spawned.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            NetworkIdentity identity = player == null ? null : player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogWarning("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            if (conn.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists");
                return false;
            }
            conn.identity = identity;
            identity.SetClientOwner(conn);
            if (conn == localConnection)
            {
                ClientScene.localPlayer = identity;
            }
            SetClientReady(conn);
            Spawn(player, conn);
            return true;
        }

        /// <summary>Destroys a departing connection's player object and the objects it owns.</summary>
        internal static void DestroyPlayerForConnection(NetworkConnection conn)
        {
            foreach (NetworkIdentity owned in new List<NetworkIdentity>(conn.clientOwnedObjects))
            {
                if (owned != null && owned.isServer)
                {
                    DestroyObject(owned, true);
                }
            }
            conn.clientOwnedObjects.Clear();
            if (conn.identity != null)
            {
                DestroyObject(conn.identity, true);
            }
        }
    }
}
