/*
 * Converts a Unity Vector3 to and from protobuf bytes by copying its x, y and z into this tagged
 * wrapper and passing it through the Messages helper.
 */
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    //  ActionState 专用 Vector3 数据结构
    /// </summary>
    [ProtoContract]
    public class ActionStateSyncVector3
    {
        /// <summary>
        /// Tags 1 to 3 fix the wire layout, so renumbering them would misread bytes written
        /// earlier.
        /// </summary>
        [ProtoMember(1)]
        public float X;
        [ProtoMember(2)]
        public float Y;
        [ProtoMember(3)]
        public float Z;

        public static Vector3 Deserialize(byte[] data)
        {
            var v = Messages.Deserialize<ActionStateSyncVector3>(data);
            // The wrapper is unpacked into a new Vector3 value, so callers get a plain struct.
            return new Vector3(v.X, v.Y, v.Z);
        }

        public static byte[] Serialize(Vector3 v)
        {
            return Messages.Serialize(new ActionStateSyncVector3
            {
                X = v.x,
                Y = v.y,
                Z = v.z
            });
        }
    }
}
