/*
 * Protobuf-net contract for one creature's saved data: spawn time, two coordinate pairs, a created
 * flag, appearance ids, armour id and an int-keyed item dictionary.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Keplerth
{
    [ProtoContract]
    public class AnimalDatap
    {
        public static int animalDataLegnth = 20;

        /// <summary>
        /// The stream identifies each member by its ProtoMember number, not its name or position in
        /// the class, so changing a number breaks reading data that is already saved.
        /// </summary>
        [ProtoMember(1)]
        public int BronTime { get; set; }
        [ProtoMember(2)]
        public int TransPosX { get; set; }
        [ProtoMember(3)]
        public int TransPosY { get; set; }
        [ProtoMember(4)]
        public int X { get; set; }
        [ProtoMember(5)]
        public int Y { get; set; }
        [ProtoMember(6)]
        public bool HasCreate { get; set; }
        [ProtoMember(7)]
        public int CreatureId { get; set; }
        [ProtoMember(8)]
        public int BodyId { get; set; }
        [ProtoMember(9)]
        public int HairId { get; set; }
        /// <summary>
        /// The inline initializer gives every new instance an empty dictionary.
        /// </summary>
        [ProtoMember(10)]
        public Dictionary<int, ItemData> items = new Dictionary<int, ItemData>();
        [ProtoMember(11)]
        public int ArmourId { get; set; }
    }
}
