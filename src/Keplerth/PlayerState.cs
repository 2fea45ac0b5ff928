/*
 * Stores a character's saved values, such as money, play time and the bag id counter, and writes
 * them to the character save; the Money setter refreshes the money displays on every change.
 */
using ProtoBuf;
using System;
using UnityEngine;


namespace Keplerth
{
    /// <summary>
    /// 玩家数值数据
    /// </summary>
    [ProtoContract]
    public class PlayerState
    {
		/// <summary>
		/// Has no ProtoMember tag, so it is not saved.
		/// </summary>
		public bool IsLoadFromBackup;

        [ProtoMember(1)]
        public DateTime PlayTime;
        [ProtoMember(2)]
        public DateTime SaveTime;
        [ProtoMember(3)]
        public int Index;
        [ProtoMember(4)]
        public double InGameTime;
        [ProtoMember(5)]
        public int Version;
        [ProtoMember(6)]
        public bool IsDead;
        [ProtoMember(7)]
        public bool IsCreated;
        [ProtoMember(8)]
        public int money;
        [ProtoMember(9)]
        public long LogTimes;
        /// <summary>
        /// Starts at BaseBagCount so that generated bag ids fall above the base bag range;
        /// GetNewBagId pre-increments it.
        /// </summary>
        [ProtoMember(10)]
        public int BagCount = WorldState.BaseBagCount;
        [ProtoMember(11)]
        public long PlayerTicks;          //决定随机数的种子

        public int Money
        {
            get
            {
                return money;
            }
            set
            {
                money = value;
                StateBarUI.This.UpdateMoneyInfo();
                if (MouseManager.UiState == UIState.BagAndPlatingUIOpen)
                {
                    PlatingPool.This.HasMoneyCount.text = money.ToString();
                }
            }
        }

        public string Key
        {
            get
            {
                return Index.ToString();
            }
        }


        public PlayerState(int i)
        {
            Index = i;
        }

        public PlayerState()
        {

        }
        /// <summary>
        /// 保存数据
        /// </summary>
        public void SaveData(bool isCreateBackUp = false)
        {
            try
            {
                // Adds the minutes since the last save and then restamps the time; a save 30
                // minutes after the last one adds 30.
                InGameTime += (DateTime.Now - SaveTime).TotalMinutes;
                SaveTime = DateTime.Now;
            }
            catch (Exception)
            {
                InGameTime = 0;
                SaveTime = new DateTime(0);
                Debug.LogError("无法获取系统时间");
            }
           
            // If the time update failed, or no time has accumulated, InGameTime is 0 and the save
            // is skipped after logging.
            if(InGameTime == 0)
            {
				Debug.LogError("存档损坏");
                return;
            }
            Data.SaveToCharacter(Config.PlayerDataFileName, this, isCreateBackUp);
        }
    }
}
