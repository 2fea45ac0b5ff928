/*
 * Protobuf contract for a creature marker on the minimap: position, floor, Id, CreatureId and a
 * long WorldTicks value, under tags 1 to 6.
 */
using ProtoBuf;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct MiniMapCreatureData
    {
        [ProtoMember(1)]
        public float X { get; set; }
        [ProtoMember(2)]
        public float Y { get; set; }
        [ProtoMember(3)]
        public int Floor { get; set; }
        [ProtoMember(4)]
        public int Id { get; set; }
        [ProtoMember(5)]
        public int CreatureId { get; set; }
        [ProtoMember(6)]
        public long WorldTicks { get; set; }
    }
}
