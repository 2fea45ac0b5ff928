using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// The game's transport: it carries the network manager's connections over one of two
    /// transports, Telepathy (TCP, joining by IP address) or FizzySteamyMirror (Steam P2P, joining
    /// a friend or a room id). The start menu picks one before a host or client starts, and every
    /// connection started afterwards goes through it.
    /// </summary>
    public class KMultiplexTransport : MonoBehaviour
    {
        public static TransportType TransportType = TransportType.TelepathyTransport;
    }
}
