// Stand-in for Mirror's NetworkConnection: one end of a client-server link, with its player object.
using System.Collections.Generic;

namespace Mirror
{
    public class NetworkConnection
    {
        /// <summary>Mirror's id for the host's own in-process connection.</summary>
        internal const int LocalConnectionId = 0;

        public readonly int connectionId;

        /// <summary>The player object added for this connection, or null.</summary>
        public NetworkIdentity identity { get; internal set; }

        /// <summary>Ready connections receive spawns and observe objects.</summary>
        internal bool isReady;

        /// <summary>Objects this connection has authority over.</summary>
        internal readonly HashSet<NetworkIdentity> clientOwnedObjects = new HashSet<NetworkIdentity>();

        internal NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }

        public override string ToString()
        {
            return "connection(" + connectionId + ")";
        }
    }
}
