/*
 * Holds one dungeon instance's placement for protobuf serialization: where it was entered from,
 * its floor, its spawn and exit points, the structure leading to the next floor, and its map. The
 * ProtoMember numbers identify each field in the encoded data, so renumbering one makes earlier
 * encoded data decode into the wrong field or not at all.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using ProtoBuf;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    #region 地下城数据

    /// <summary>
    /// 地下城数据
    /// </summary>
    [ProtoContract]
    public class DungeonData
    {
        //地下城实例索引
        [ProtoMember(1)] public int Index = 0;


        //进入地下城的坐标
        [ProtoMember(2)] public int EnterX;
        [ProtoMember(3)] public int EnterY;

        //进入地下城的表面楼层
        [ProtoMember(4)] public int EnterFloor;

        //地下城楼层
        [ProtoMember(5)]
        public int DungeonFloor;

        //出生点坐标
        [ProtoMember(6)]
        public int BornX;
        [ProtoMember(7)]
        public int BornY;

        //出口坐标
        [ProtoMember(8)]
        public int ExitX;
        [ProtoMember(9)]
        public int ExitY;

        //地下城内的传送到下一地下城楼层坐标
        [ProtoMember(10)]
        public int StructureX;
        [ProtoMember(11)]
        public int StructureY;

        //地下城内的传送到下一地下城楼层结构物ID
        [ProtoMember(12)]
        public int StructureId;

        //地图Id
        [ProtoMember(13)]
        public int MapId;
    }
    #endregion
}
