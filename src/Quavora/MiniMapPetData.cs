/*
 * Protobuf contract for a pet entry on the minimap: position, floor, Name, Id, MarkType, the float
 * timers DisableTicks and BeDyingTime, and a long WorldTick, under tags 1 to 9.
 */
using ProtoBuf;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct MiniMapPetData
    {
        [ProtoMember(1)]
        public float DisableTicks { get; set; }
        [ProtoMember(2)]
        public float X { get; set; }
        [ProtoMember(3)]
        public float Y { get; set; }
        [ProtoMember(4)]
        public int Floor { get; set; }
        [ProtoMember(5)]
        public string Name { get; set; }
        [ProtoMember(6)]
        public int Id { get; set; }
        [ProtoMember(7)]
        public float BeDyingTime { get; set; }
        [ProtoMember(8)]
        public long WorldTick { get; set; }
        [ProtoMember(9)]
        public int MarkType { get; set; }
    }
}
