/*
 * Protobuf contract for a placement on the minimap, storing integer cell coordinates, the floor
 * and PlacementId under tags 1 to 4.
 */
using ProtoBuf;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct MiniMapPlacementData
    {
        [ProtoMember(1)]
        public int PlacementX { get; set; }
        [ProtoMember(2)]
        public int PlacementY { get; set; }
        [ProtoMember(3)]
        public int Floor { get; set; }
        [ProtoMember(4)]
        public int PlacementId { get; set; }
    }
}
