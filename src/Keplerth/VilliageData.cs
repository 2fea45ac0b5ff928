/*
 * Protobuf-net contract for a village record: position, floor index, a flag and a DateTime, tagged
 * 1 to 5.
 */
using Mirror;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using UnityEngine;

namespace Keplerth
{
    [ProtoContract]
    public class VilliageData
    {
        [ProtoMember(1)]
        public float X;
        [ProtoMember(2)]
        public float Y;
        [ProtoMember(3)]
        public int FloorIndex;
        [ProtoMember(4)]
        public bool HasDorped;
        [ProtoMember(5)]
        public DateTime PlayTime;
    }
}
