/*
 * Protobuf-net contract for a saved dropped item: X and Y position, floor index and a time value
 * in seconds, tagged 1 to 4.
 */
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    [ProtoContract]
    public class DropItemData
    {
        /// <summary>
        /// 位置
        /// </summary>
        [ProtoMember(1)]
        public float PosX { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        [ProtoMember(2)]
        public float PosY { get; set; }

        [ProtoMember(3)]
        public int FloorIndex { get; set; }

        [ProtoMember(4)]
        public int TimeSecs { get; set; }
    }
}
