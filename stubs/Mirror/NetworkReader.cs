// Stand-in for Mirror's NetworkReader: reads back what NetworkWriter packed, in the same forms.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public class NetworkReader
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);

        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] bytes)
        {
            // In this stub a null array becomes an empty buffer, so the first read throws
            // EndOfStreamException; Mirror's constructor rejects a null array with
            // ArgumentNullException.
            buffer = bytes ?? Array.Empty<byte>();
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public int Length
        {
            get { return buffer.Length; }
        }

        public override string ToString()
        {
            return "NetworkReader pos=" + position + " len=" + buffer.Length + " buffer=" + BitConverter.ToString(buffer);
        }

        ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || position + count > buffer.Length)
            {
                throw new EndOfStreamException("ReadBytes can't read " + count + " bytes because it would read past the end of the stream. " + this);
            }
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(buffer, position, count);
            position += count;
            return span;
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }

        public byte[] ReadBytes(int count)
        {
            return Take(count).ToArray();
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public short ReadInt16()
        {
            return BinaryPrimitives.ReadInt16LittleEndian(Take(2));
        }

        public ushort ReadUInt16()
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        }

        public float ReadSingle()
        {
            return BinaryPrimitives.ReadSingleLittleEndian(Take(4));
        }

        public int ReadPackedInt32()
        {
            uint data = ReadPackedUInt32();
            return (int)((data >> 1) ^ (uint)-(int)(data & 1));
        }

        public uint ReadPackedUInt32()
        {
            ulong value = ReadPackedUInt64();
            if (value > uint.MaxValue)
            {
                throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + value);
            }
            return (uint)value;
        }

        public long ReadPackedInt64()
        {
            ulong data = ReadPackedUInt64();
            return (long)(data >> 1) ^ -(long)(data & 1);
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
            {
                return a0;
            }
            byte a1 = ReadByte();
            if (a0 <= 248)
            {
                return 240 + ((a0 - 241UL) << 8) + a1;
            }
            byte a2 = ReadByte();
            if (a0 == 249)
            {
                return 2288 + ((ulong)a1 << 8) + a2;
            }
            // markers 250-255 carry 3-8 little-endian bytes; a1 and a2 are the first two
            int bytes = a0 - 247;
            ulong value = a1 | ((ulong)a2 << 8);
            for (int i = 2; i < bytes; i++)
            {
                value |= (ulong)ReadByte() << (8 * i);
            }
            return value;
        }

        public string ReadString()
        {
            ushort size = ReadUInt16();
            if (size == 0)
            {
                return null;
            }
            int realSize = size - 1;
            if (realSize >= NetworkWriter.MaxStringLength)
            {
                throw new EndOfStreamException("ReadString too long: " + realSize + ". Limit is: " + NetworkWriter.MaxStringLength);
            }
            return encoding.GetString(Take(realSize));
        }

        public byte[] ReadBytesAndSize()
        {
            uint count = ReadPackedUInt32();
            return count == 0 ? null : ReadBytes(checked((int)(count - 1u)));
        }

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            return new Vector2(x, y);
        }

        public Vector3 ReadVector3()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            float z = ReadSingle();
            return new Vector3(x, y, z);
        }

        public Vector3Int ReadVector3Int()
        {
            int x = ReadPackedInt32();
            int y = ReadPackedInt32();
            int z = ReadPackedInt32();
            return new Vector3Int(x, y, z);
        }

        /// <summary>Looks the netId up in the spawned table; null for 0 or an unknown id.</summary>
        public NetworkIdentity ReadNetworkIdentity()
        {
            uint netId = ReadPackedUInt32();
            if (netId == 0)
            {
                return null;
            }
            NetworkIdentity identity;
            if (NetworkIdentity.spawned.TryGetValue(netId, out identity))
            {
                return identity;
            }
            if (LogFilter.Debug)
            {
                Debug.Log("ReadNetworkIdentity netId:" + netId + " not found in spawned");
            }
            return null;
        }
    }
}
