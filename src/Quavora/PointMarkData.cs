/*
 * Protobuf contract for a named map point: an int Color, Name, floor, position and Index, under
 * tags 1 to 6.
 */
using ProtoBuf;
using System;
using Keplerth;

namespace Quavora
{
    [ProtoContract]
    public struct PointMarkData
    {
        [ProtoMember(1)]
        public int Color { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public int Floor { get; set; }
        [ProtoMember(4)]
        public float X { get; set; }
        [ProtoMember(5)]
        public float Y { get; set; }
        [ProtoMember(6)]
        public int Index { get; set; }

        /// <summary>
        /// Returns Name when it is non-empty; otherwise returns the localized text for key
        /// "UIMiniMap9", a space and Index, so Index 3 gives that text followed by " 3".
        /// </summary>
        public string GetDisplayName()
        {
            if (Name != null && Name.Length > 0)
            {
                return Name;
            }
           return Config.GetLangText("UIMiniMap9") +" "+ Index;
        }
    }
}
