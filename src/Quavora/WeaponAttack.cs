/*
 * Holds the numbers for one attack, such as damage against creatures, trees, walls and buildings,
 * knockback, explosion and critical values. Traps build one and set only the field they need,
 * leaving the rest at 0.
 */
using System;

using UnityEngine;
using Keplerth;


namespace Quavora
{
    /// <summary>
    /// Marked for both .NET serialization and protobuf-net. The numbers in the ProtoMember tags are
    /// what protobuf-net writes, so changing them stops data written with the earlier tags from
    /// reading back correctly.
    /// </summary>
    [Serializable]
    [ProtoBuf.ProtoContractAttribute]
     public class WeaponAttack
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int ToCreatual;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int ToTree;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int ToWall;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int ToBuild;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int KnockBack;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public int DestroyLevel;
        [ProtoBuf.ProtoMemberAttribute(7)]
        public float Speed;
        [ProtoBuf.ProtoMemberAttribute(8)]
        public float Range;
        [ProtoBuf.ProtoMemberAttribute(9)]
        public int ExploedDamage;
        [ProtoBuf.ProtoMemberAttribute(10)]
        public int ExploedType;
        [ProtoBuf.ProtoMemberAttribute(11)]
        public int AttackType;
        [ProtoBuf.ProtoMemberAttribute(12)]
        public float CriticalChance;
        [ProtoBuf.ProtoMemberAttribute(13)]
        public float CriticalDamage;
        [ProtoBuf.ProtoMemberAttribute(14)]
        public int ReboundDamage;

     

        /// <summary>
        /// Has no ProtoMember tag, so protobuf-net leaves it out, while [Serializable]
        /// serialization still includes it.
        /// </summary>
        public long AttackWorldTick;
    }
}
