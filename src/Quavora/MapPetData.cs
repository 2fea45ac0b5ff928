/*
 * Protobuf contract for a pet's map position X, Y, its floor and Id, under tags 1 to 4.
 */
using ProtoBuf;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct MapPetData
    {
        [ProtoMember(1)]
        public float X { get; set; }
        [ProtoMember(2)]
        public float Y { get; set; }
        [ProtoMember(3)]
        public int Floor { get; set; }
        [ProtoMember(4)]
        public int Id { get; set; }
    }
}
