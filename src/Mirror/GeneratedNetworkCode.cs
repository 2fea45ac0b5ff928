/*
 * Converts the BossVState, EnergyBallInfo and AnimalData structs to and from Mirror's
 * NetworkWriter and NetworkReader byte streams. Each struct has a writer and a reader that handle
 * the same fields in the same order. Nothing on the wire marks where a field starts, so the two
 * must stay in step. The uint and int arrays inside BossVState go through shared helpers that
 * write a packed length before the elements. Reading those arrays checks the declared length
 * against the bytes left before allocating. SelfAnimalData writes no bytes and reads back as an
 * empty instance.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Keplerth;

namespace Mirror
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// A null array is written as length -1 and an empty one as 0, so the reader can tell them
        /// apart. For example, {5, 300} is written as length 2, then 5, then 300, each as a packed
        /// value.
        /// </summary>
        public static void _WriteArrayUInt32_None(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.WritePackedInt32(-1);
                return;
            }
            int length = value.Length;
            writer.WritePackedInt32(length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32(value[i]);
            }
        }

        /// <summary>
        /// Uses the same length-prefix layout as the uint version, with packed signed elements, so
        /// negative values round-trip.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.WritePackedInt32(-1);
                return;
            }
            int length = value.Length;
            writer.WritePackedInt32(length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.WritePackedInt32(value[i]);
            }
        }

        /// <summary>
        /// The four arrays are written one after another, each with its own length prefix.
        /// Reordering any line here without changing _ReadBossVState_None in the same way shifts
        /// every later field.
        /// </summary>
        public static void _WriteBossVState_None(NetworkWriter writer, Keplerth.BossVState value)
        {
            writer.WriteBoolean(value.IsCreate);
            writer.WritePackedInt32(value.RoomState);
            writer.WritePackedInt64(value.StartWorldTicks);
            _WriteArrayUInt32_None(writer, value.ColumnObjNetIdList);
            _WriteArrayInt32_None(writer, value.ColumnEnergyList);
            _WriteArrayInt32_None(writer, value.ColumnIsAlive);
            _WriteArrayUInt32_None(writer, value.BallObjNetIdList);
        }

        /// <summary>
        /// Stops a corrupt or hostile length from allocating a huge array before any element is
        /// read. For example, a length of 1000 with 10 bytes left throws at once.
        /// </summary>
        private static void CheckArrayLength(NetworkReader reader, int length)
        {
            // every packed element takes at least one byte
            if (length > reader.Length - reader.Position)
            {
                throw new EndOfStreamException("Array length " + length + " exceeds remaining data in " + reader);
            }
        }

        public static uint[] _ReadArrayUInt32_None(NetworkReader reader)
        {
            int length = reader.ReadPackedInt32();
            // Any negative length is read as null, not only the -1 the writer emits.
            if (length < 0)
            {
                return null;
            }

            // The check has to run before the array is allocated, because its purpose is to reject
            // the length first.
            CheckArrayLength(reader, length);
            uint[] value = new uint[length];

            for (int i = 0; i < length; i++)
            {
                value[i] = reader.ReadPackedUInt32();
            }
            return value;
        }

        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            int length = reader.ReadPackedInt32();
            if (length < 0)
            {
                return null;
            }

            CheckArrayLength(reader, length);
            int[] value = new int[length];

            for (int i = 0; i < length; i++)
            {
                value[i] = reader.ReadPackedInt32();
            }
            return value;
        }

        public static Keplerth.BossVState _ReadBossVState_None(NetworkReader reader)
        {
            // An object initializer assigns in the order it is written, so the reads here happen
            // in the same order as the writes in _WriteBossVState_None.
            return new Keplerth.BossVState
            {
                IsCreate = reader.ReadBoolean(),
                RoomState = reader.ReadPackedInt32(),
                StartWorldTicks = reader.ReadPackedInt64(),
                ColumnObjNetIdList = _ReadArrayUInt32_None(reader),
                ColumnEnergyList = _ReadArrayInt32_None(reader),
                ColumnIsAlive = _ReadArrayInt32_None(reader),
                BallObjNetIdList = _ReadArrayUInt32_None(reader)
            };
        }

        /// <summary>
        /// The field order must match _ReadEnergyBallInfo_None, because the reader assigns each
        /// value by its position in the stream.
        /// </summary>
        public static void _WriteEnergyBallInfo_None(NetworkWriter writer, Keplerth.EnergyBallInfo value)
        {
            writer.WritePackedUInt32(value.BallNetId);
            writer.WritePackedInt32(value.SkillIndex);
            writer.WriteVector2(value.TargetPos);
            writer.WritePackedUInt32(value.TargetColumnNetId);
            writer.WriteVector3Int(value.ControlCenterPos);
        }

        public static Keplerth.EnergyBallInfo _ReadEnergyBallInfo_None(NetworkReader reader)
        {
            return new Keplerth.EnergyBallInfo
            {
                BallNetId = reader.ReadPackedUInt32(),
                SkillIndex = reader.ReadPackedInt32(),
                TargetPos = reader.ReadVector2(),
                TargetColumnNetId = reader.ReadPackedUInt32(),
                ControlCenterPos = reader.ReadVector3Int()
            };
        }

        /// <summary>
        /// Writes no bytes, so the reader consumes none and the fields after it stay aligned.
        /// </summary>
        public static void _WriteSelfAnimalData_None(NetworkWriter writer, Keplerth.SelfAnimalData value)
        {
        }

        public static void _WriteAnimalData_None(NetworkWriter writer, Keplerth.AnimalData value)
        {
            writer.WritePackedInt32(value.Version);
            writer.WritePackedInt32(value.OnwerType);
            // This call writes nothing, so HorseId comes right after OnwerType on the wire.
            _WriteSelfAnimalData_None(writer, value.SelfAnimalData);
            writer.WritePackedInt32(value.HorseId);
            writer.WritePackedInt32(value.PetId);
            writer.WritePackedInt32(value.DataFloor);
            writer.WritePackedInt32(value.MissionIndex);
            writer.WritePackedInt32(value.MissionListId);
            writer.WritePackedInt32(value.MissionId);
            // LifeTime is written with WriteSingle, not a packed call, and ReadSingle must read it
            // back at the same position.
            writer.WriteSingle(value.LifeTime);
            writer.WritePackedInt32(value.MissionCreatedDay);
        }

        public static Keplerth.SelfAnimalData _ReadSelfAnimalData_None(NetworkReader reader)
        {
            // Returns a default instance without reading from the stream, which mirrors the empty
            // writer.
            return new Keplerth.SelfAnimalData
            {
            };
        }

        public static Keplerth.AnimalData _ReadAnimalData_None(NetworkReader reader)
        {
            return new Keplerth.AnimalData
            {
                Version = reader.ReadPackedInt32(),
                OnwerType = reader.ReadPackedInt32(),
                SelfAnimalData = _ReadSelfAnimalData_None(reader),
                HorseId = reader.ReadPackedInt32(),
                PetId = reader.ReadPackedInt32(),
                DataFloor = reader.ReadPackedInt32(),
                MissionIndex = reader.ReadPackedInt32(),
                MissionListId = reader.ReadPackedInt32(),
                MissionId = reader.ReadPackedInt32(),
                LifeTime = reader.ReadSingle(),
                MissionCreatedDay = reader.ReadPackedInt32()
            };
        }
    }
}
