// Stand-in for Mirror's NetworkWriter: little-endian binary packing with Mirror's varint and zigzag forms.
using System;
using System.Buffers.Binary;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public class NetworkWriter
    {
        /// <summary>Strings longer than this many UTF-8 bytes are refused, as in Mirror.</summary>
        public const int MaxStringLength = 1024 * 32;

        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);

        byte[] buffer = new byte[64];
        int position;

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public byte[] ToArray()
        {
            byte[] data = new byte[position];
            Buffer.BlockCopy(buffer, 0, data, 0, position);
            return data;
        }

        void EnsureCapacity(int extra)
        {
            int needed = position + extra;
            if (needed > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(needed, buffer.Length * 2));
            }
        }

        public void WriteByte(byte value)
        {
            EnsureCapacity(1);
            buffer[position++] = value;
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            EnsureCapacity(count);
            Buffer.BlockCopy(data, offset, buffer, position, count);
            position += count;
        }

        public void WriteBoolean(bool value)
        {
            WriteByte((byte)(value ? 1 : 0));
        }

        public void WriteInt16(short value)
        {
            EnsureCapacity(2);
            BinaryPrimitives.WriteInt16LittleEndian(buffer.AsSpan(position), value);
            position += 2;
        }

        public void WriteUInt16(ushort value)
        {
            EnsureCapacity(2);
            BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(position), value);
            position += 2;
        }

        public void WriteSingle(float value)
        {
            EnsureCapacity(4);
            BinaryPrimitives.WriteSingleLittleEndian(buffer.AsSpan(position), value);
            position += 4;
        }

        /// <summary>Zigzag, so small negative numbers stay short: -1 → 1, 1 → 2.</summary>
        public void WritePackedInt32(int value)
        {
            WritePackedUInt32((uint)((value << 1) ^ (value >> 31)));
        }

        public void WritePackedUInt32(uint value)
        {
            WritePackedUInt64(value);
        }

        public void WritePackedInt64(long value)
        {
            WritePackedUInt64((ulong)((value << 1) ^ (value >> 63)));
        }

        /// <summary>
        /// Mirror's varint: 0-240 in one byte, up to 2287 in two, up to 67823 in three
        /// (marker 249), otherwise a marker 250-255 followed by 3 to 8 little-endian bytes.
        /// </summary>
        public void WritePackedUInt64(ulong value)
        {
            if (value <= 240)
            {
                WriteByte((byte)value);
                return;
            }
            if (value <= 2287)
            {
                WriteByte((byte)(((value - 240) >> 8) + 241));
                WriteByte((byte)((value - 240) & 0xFF));
                return;
            }
            if (value <= 67823)
            {
                WriteByte(249);
                WriteByte((byte)((value - 2288) >> 8));
                WriteByte((byte)((value - 2288) & 0xFF));
                return;
            }
            int bytes = value <= 0xFFFFFFUL ? 3
                : value <= 0xFFFFFFFFUL ? 4
                : value <= 0xFFFFFFFFFFUL ? 5
                : value <= 0xFFFFFFFFFFFFUL ? 6
                : value <= 0xFFFFFFFFFFFFFFUL ? 7 : 8;
            WriteByte((byte)(247 + bytes));
            for (int i = 0; i < bytes; i++)
            {
                WriteByte((byte)(value >> (8 * i)));
            }
        }

        /// <summary>Size + 1 as ushort (0 means null), then the UTF-8 bytes.</summary>
        public void WriteString(string value)
        {
            if (value == null)
            {
                WriteUInt16(0);
                return;
            }
            byte[] data = encoding.GetBytes(value);
            if (data.Length >= MaxStringLength)
            {
                throw new IndexOutOfRangeException("NetworkWriter.WriteString - Value too long: " + data.Length + " bytes. Limit: " + MaxStringLength + " bytes");
            }
            WriteUInt16((ushort)(data.Length + 1));
            WriteBytes(data, 0, data.Length);
        }

        /// <summary>Packed count + 1 (0 means null), then the bytes.</summary>
        public void WriteBytesAndSize(byte[] value)
        {
            if (value == null)
            {
                WritePackedUInt32(0u);
                return;
            }
            WritePackedUInt32(checked((uint)value.Length + 1u));
            WriteBytes(value, 0, value.Length);
        }

        public void WriteVector2(Vector2 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
        }

        public void WriteVector3(Vector3 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
            WriteSingle(value.z);
        }

        public void WriteVector3Int(Vector3Int value)
        {
            WritePackedInt32(value.x);
            WritePackedInt32(value.y);
            WritePackedInt32(value.z);
        }

        /// <summary>By netId; 0 stands for null or an unspawned object.</summary>
        public void WriteNetworkIdentity(NetworkIdentity value)
        {
            if (value == null)
            {
                WritePackedUInt32(0);
                return;
            }
            WritePackedUInt32(value.netId);
        }
    }
}
