/*
 * Protobuf contract holding a waypoint's active flag and its X, Y position under tags 1 to 3.
 */
using ProtoBuf;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct WaypointData
    {
        [ProtoMember(1)]
        public bool IsActive { get; set; }
        [ProtoMember(2)]
        public float X { get; set; }
        [ProtoMember(3)]
        public float Y { get; set; }
    }
}
