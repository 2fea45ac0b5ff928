/*
 * Declares protobuf-net contracts for map and creature state. TileMessage carries one tile's
 * values, and OneTileData holds a saved tile with the same fields plus its animals and structure
 * data. AnimalData describes a creature on the map, and SelfAnimalData holds a pet's own values.
 * Fields are matched by their ProtoMember tag numbers, so each tag must keep its meaning for saved
 * data and messages to read back; members without a tag are not serialized.
 */
using Mirror;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;
using Keplerth;
using Newtonsoft.Json;

namespace Keplerth
{
    /// <summary>
    /// Carries one tile's values; tags 1 to 12 match the same fields in OneTileData.
    /// </summary>
    [ProtoContract]
    public class TileMessage
    {
        [ProtoMember(1)]
        public int X { get; set; }
        [ProtoMember(2)]
        public int Y { get; set; }
        [ProtoMember(3)]
        public int Terrain { get; set; }
        [ProtoMember(4)]
        public int Floor { get; set; }
        [ProtoMember(5)]
        public int Placement { get; set; }
        [ProtoMember(6)]
        public int FurnitureDirector { get; set; }
        [ProtoMember(7)]
        public int IsPlayerChange { get; set; }
        [ProtoMember(8)]
        public int ChestId { get; set; }

        [ProtoMember(9)]
        public long DisableTime { get; set; }

        [ProtoMember(10)]
        public long GrowTime { get; set; }

        [ProtoMember(11)]
        public int Default1 { get; set; }

        [ProtoMember(12)]
        public int Default2 { get; set; }
    }

    [ProtoContract]
    public class OneTileData
    {
        /// <summary>
        /// Tagged 16 even though it is declared first; the tag number, not the declaration order,
        /// identifies the field.
        /// </summary>
        [ProtoMember(16)]
        public int Version;

        [ProtoMember(1)]
        public int X { get; set; }
        [ProtoMember(2)]
        public int Y { get; set; }
        [ProtoMember(3)]
        public int Terrain { get; set; }
        [ProtoMember(4)]
        public int Floor { get; set; }
        [ProtoMember(5)]
        public int Placement { get; set; }
        [ProtoMember(6)]
        public int FurnitureDirector { get; set; }
        [ProtoMember(7)]
        public int IsPlayerChange { get; set; }
        [ProtoMember(8)]
        public int ChestId { get; set; }
        [ProtoMember(9)]
        public long DisableTime { get; set; }
        [ProtoMember(10)]
        public long GrowTime { get; set; }
        [ProtoMember(11)]
        public int Default1 { get; set; }
        [ProtoMember(12)]
        public int Default2 { get; set; }


        /// <summary>
        /// Serialized through this private field, which starts as an empty list rather than null.
        /// </summary>
        [ProtoMember(13)]
        private List<AnimalData> animals = new List<AnimalData>();

        [ProtoMember(19)]
        public int UsingChestConnId { get; set; } = int.MaxValue;

        //是否可以替换系统生成的结构
        public bool IsCanCover = true;

        public List<AnimalData> Animals
        {
            get
            {
                return animals;
            }
            set
            {
                animals = value;
            }
        }

        /// <summary>
        /// 由于结构是存到读档之前生成的 所以需要再存一个结构 保证读档前加载的是读档数据而不是当前数据
        /// </summary>
        [ProtoMember(14)]
        public int IsPlacement { get; set; }

        [ProtoMember(15)]
        public int StructureId { get; set; }

        [ProtoMember(17)]
        public int HideSurvey { get; set; }

        /// <summary>
        /// 存到了小地图管理器里 所以要知道是否存在
        /// </summary>
        [ProtoMember(18)]
        public bool HasMiniMapId { get; set; }
    }

    [ProtoContract]
    public class SelfAnimalData
    {
        /// <summary>
        /// 如果是水生和陆地动物 是creatureId
        /// </summary>
        [ProtoMember(1)]
        public int OnwerId { get; set; }

        [ProtoMember(3)]
        public int CurHp { get; set; }

        /// <summary>
        /// Not serialized; it is read from the pet base configuration for PetBaseDataId on every
        /// access.
        /// </summary>
        public int MaxHp
        {
            get
            {
                return DataBase.ConfigPetBase.get(PetBaseDataId).Hp;
            }
        }

        [ProtoMember(4)]
        public int MaxHunger { get; set; }

        [ProtoMember(5)]
        public int CurHunger { get; set; }

        [ProtoMember(6)]
        public int ActionType { get; set; }

        [ProtoMember(7)]
        public int Kidney { get; set; }

        [ProtoMember(8)]
        public int ChestId { get; set; }


        public int Speed
        {
            get
            {
                // Rounds up the configured horse speed multiplied by AddMoveSpeed, so an
                // AddMoveSpeed left at 0 gives a speed of 0.
                return Mathf.CeilToInt(DataBase.ConfigPetBase.get(PetBaseDataId).HorseSpeed * (AddMoveSpeed == 0 ? AddMoveSpeed : AddMoveSpeed));
            }
        }

        public int Defend
        {
            get
            {
                // Example: Defence 10 and AddDefend 1.25 give 12.5, which CeilToInt rounds up to
                // 13.
                return Mathf.CeilToInt(DataBase.ConfigPetBase.get(PetBaseDataId).Defence * AddDefend);
            }
        }

        public int Attack
        {
            get
            {
                // Applies the same rounding rule to the configured AttackCreature value and
                // AddAtk.
                return Mathf.CeilToInt(DataBase.ConfigPetBase.get(PetBaseDataId).AttackCreature * AddAtk);
            }
        }

        [ProtoMember(12)]
        public string Name { get; set; }

        [ProtoMember(13)]
        public float StandX { get; set; }

        [ProtoMember(14)]
        public float StandY { get; set; }

        [ProtoMember(15)]
        public float BeDyingTime { get; set; }

        [ProtoMember(16)]
        public float AddAtk { get; set; }
        [ProtoMember(17)]
        public float AddDefend { get; set; }
        [ProtoMember(18)]
        public float AddMoveSpeed { get; set; }

        /// <summary>
        /// Every derived stat above is looked up with this id.
        /// </summary>
        [ProtoMember(19)]
        public int PetBaseDataId { get; set; }
    }

    /// <summary>
    /// Saved state of one creature: position, appearance ids, timers, hunger, ownership and mission
    /// links.
    /// </summary>
    [ProtoContract]
    public class AnimalData
    {
        [ProtoMember(18)]
        public int Version;

        [ProtoMember(1)]
        public int BronTime { get; set; }

        [ProtoMember(2, IsPacked = false)]
        public int XTransPosX { get; set; }
        [ProtoMember(3, IsPacked = false)]
        public int XTransPosY { get; set; }

        [ProtoMember(4)]
        public int X { get; set; }
        [ProtoMember(5)]
        public int Y { get; set; }

        [ProtoMember(6)]
        public bool Default { get; set; }

        [ProtoMember(7)]
        public int CreatureId { get; set; }

        [ProtoMember(8)]
        public int BodyId { get; set; }
        [ProtoMember(9)]
        public int HairId { get; set; }
        [ProtoMember(10)]
        public int WeaponId { get; set; }
        [ProtoMember(11)]
        public int ArmourId { get; set; }

        [ProtoMember(12)]
        public float ProductSecs { get; set; }

        [ProtoMember(13)]
        public float GrowSecs { get; set; }

        [ProtoMember(14)]
        public float DisableTicks { get; set; }

        [ProtoMember(15)]
        public float TransPosX { get; set; }

        [ProtoMember(16)]
        public float TransPosY { get; set; }

        [ProtoMember(17)]
        public float Hunger { get; set; }

        /// <summary>
        /// Has no ProtoMember, so it is not part of the saved data.
        /// </summary>
        public bool HasCreate { get; set; }

        /// <summary>
        /// 玩家的宠物或奶牛=1 灭绝怪=2 无害怪=3 邪恶怪=4 射手=5 陷阱=6
        /// </summary>
        [ProtoMember(19)]
        public int OnwerType;

        /// <summary>
        /// 自定义的数据 后续会拆线
        /// </summary>
        [ProtoMember(20)]
        public SelfAnimalData SelfAnimalData;

        /// <summary>
        /// 马的时候必填
        /// </summary>
        [ProtoMember(21)]
        public int HorseId;

        /// <summary>
        /// 水生或者陆地的时候必填
        /// </summary>
        [ProtoMember(22)]
        public int PetId;

        [ProtoMember(23)]
        public int DataFloor;

        [ProtoMember(24)]
        public int MissionIndex;
        [ProtoMember(25)]
        public int MissionListId;
        [ProtoMember(26)]
        public int MissionId;

        [ProtoMember(27)]
        public float LifeTime; // 单位秒

        [ProtoMember(28)]
        public int MissionCreatedDay;

        /// <summary>
        /// Only OnwerType 1 counts as a player pet.
        /// </summary>
        public bool IsPlayerPet()
        {
            return OnwerType == 1;
        }
    }
}
