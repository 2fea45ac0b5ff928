/*
 * Protobuf-net contract for a caged creature: its creature id plus body, hair, weapon and armour
 * ids, tagged 1 to 5.
 */
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    [ProtoContract]
    public class CageData
    {
        [ProtoMember(1)]
        public int CreatureId { get; set; }

        [ProtoMember(2)]
        public int BodyId { get; set; }

        [ProtoMember(3)]
        public int HairId { get; set; }

        [ProtoMember(4)]
        public int WeaponId { get; set; }

        [ProtoMember(5)]
        public int ArmourId { get; set; }
    }
}
