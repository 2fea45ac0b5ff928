/*
 * Protobuf-net contract for a character snapshot: force, equipment, health, hunger, current,
 * relive and death positions, appearance part ids, difficulty, name and money. The ProtoMember
 * numbers are the field tags written to the wire, so they identify fields regardless of
 * declaration order. Changing or reusing a tag breaks reading data written earlier.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    [ProtoContract]
    public class CharacterState
    {
        [ProtoMember(2)]
        public int Force;
        [ProtoMember(3)]
        public int WeaponId; //如果类型是弓箭则装弓，如果是弩则装置箭
        [ProtoMember(4)] public int ArmourId;
        [ProtoMember(5)] public int MaxHp;
        [ProtoMember(6)] public int Hp;
        [ProtoMember(7)] public int MaxHunger;
        [ProtoMember(8)] public int Hunger;
        [ProtoMember(9)] public int CreatureId;
        [ProtoMember(10)] public int CurFloor;
        [ProtoMember(11)] public float CurPosX;
        [ProtoMember(12)] public float CurPosY;
        [ProtoMember(13)] public int ReliveFloor;
        [ProtoMember(14)] public float RelivePosX;
        [ProtoMember(15)] public float RelivePosY;
        [ProtoMember(16)] public int DeadFloor;
        [ProtoMember(17)] public float DeadPosX;
        [ProtoMember(18)] public float DeadPosY;
        [ProtoMember(19)] public int[] PartIds;
        [ProtoMember(20)] public int Sex;
        [ProtoMember(21)] public int ReliveBedX;
        [ProtoMember(22)] public int ReliveBedY;
        [ProtoMember(23)] public int DifficultyLevel;
        [ProtoMember(24)] public List<DeadData> DeadDatas;

        // Some could argue since it's already dictionary at play selection list
        // there is no need to name it here, but to avoid complexity besides
        // it's the easiest solution for Transfers between scenes.
        [ProtoMember(1)] public string Name = "";

        /// <summary>
        /// Only this field carries a tag, so serialization reads and writes money directly and
        /// deserializing never runs the Money setter or its UI refresh.
        /// </summary>
        [ProtoMember(25)] public int money;
        public int Money
        {
            get {
                    return money;
                }
            set
                {
                  // Every assignment through Money refreshes the state bar, so StateBarUI.This
                  // must exist. The plating pool's money text is updated only while the
                  // bag-and-plating UI is open.
                  money = value;
                  //UI显示货币更新
                  StateBarUI.This.UpdateMoneyInfo();
                  if (MouseManager.UiState == UIState.BagAndPlatingUIOpen)
                  {
                    PlatingPool.This.HasMoneyCount.text = money.ToString();
                  }

                }
        }

        /// <summary>
        /// 拷贝和位置和死亡有关的属性信息
        /// 在包裹栏打开时，打开窗口之前不会更新角色状态信息，导致玩家死亡时，不能获得信息
        /// </summary>
        /// <param name="source"></param>
        public void CopyPos(CharacterState source)
        {
            // Copies current, relive and death positions, including bed coordinates, while leaving
            // stats, equipment and name untouched.
            CurFloor = source.CurFloor;
            CurPosX = source.CurPosX;
            CurPosY = source.CurPosY;

            ReliveFloor = source.ReliveFloor;
            RelivePosX = source.RelivePosX;
            RelivePosY = source.RelivePosY;
            ReliveBedX = source.ReliveBedX;
            ReliveBedY = source.ReliveBedY;

            DeadFloor = source.DeadFloor;
            DeadPosX = source.DeadPosX;
            DeadPosY = source.DeadPosY;

            // DeadDatas is a List, so this copies the reference, and both states then share one
            // list.
            DeadDatas = source.DeadDatas;
        }
    }
}
