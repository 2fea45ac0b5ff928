/*
 * Keeps the player's gene-card state: the unlocked card ids, several formulas and the index of the
 * active one, and a map of quick-item slots. A single static instance, This, is loaded from
 * character data, and every static method reads or writes it, so LoadData must run first. Adding
 * or removing a card in the active formula attaches or detaches its equip buff and the set buff
 * for the new count of that card type on the player's BuffControl. Switching formulas removes the
 * old formula's buffs before applying the new one's.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using System;

namespace Keplerth
{
    [ProtoContract]
    public class DNAFormulaData
    {
        [ProtoMember(1)]
        public string Name = "";
        [ProtoMember(2)]
        public Dictionary<ushort, uint> Formula = new Dictionary<ushort, uint>();     //盒子位置, 基因id
        [ProtoMember(3)]
        public Dictionary<ushort, uint> DNASet = new Dictionary<ushort, uint>();       //类型, 基因个数
    }
	[ProtoContract]
	public class DNAManager
	{
        /// <summary>
        /// Replaced wholesale by LoadData and not itself serialized.
        /// </summary>
        public static DNAManager This;
        [ProtoMember(1)]
        public List<DNAFormulaData> DNAFormulas = new List<DNAFormulaData>();
        [ProtoMember(2)]
        public List<uint> UnlockDNAs = new List<uint>();
        [ProtoMember(3)]
        public ushort CurFormulaIndex;      //当前使用的基因公式槽
        /// <summary>
        /// Maps a quick slot index to a card id. A missing key means the slot is empty, and
        /// SetQuickItem with 0 removes the key.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<ushort, uint> QuickItemDict = new Dictionary<ushort, uint>();

        /// <summary>
        /// Guarantees at least one formula and a valid active index. CurFormulaIndex is a ushort,
        /// so only the upper bound can fail. For example, with 2 formulas an index of 5 becomes 0.
        /// </summary>
        static void FixData()
        {
            if(This.DNAFormulas.Count == 0)
            {
                This.DNAFormulas.Add(new DNAFormulaData());
            }
            if (This.CurFormulaIndex >= This.DNAFormulas.Count || This.CurFormulaIndex < 0)
            {
                This.CurFormulaIndex = 0;
            }
        }

        #region 已解锁的基因单例管理工具
        public static bool IsUnlockDNA(uint id)
        {
            return This.UnlockDNAs.Contains(id);
        }

        /// <summary>
        /// Adding an id that is already unlocked does nothing. Otherwise it records the card
        /// achievement, then scans every card of the same type and returns at the first one still
        /// locked. The set achievement is recorded only when all cards of that type are unlocked.
        /// </summary>
        public static void UnlockDNA(uint id)
        {
            if (!This.UnlockDNAs.Contains(id))
            {
                This.UnlockDNAs.Add(id);
                Achievement.SetAchievement(id, AchievementType.ActiveDNAId, 1);
                int type = DataBase.ConfigCards.getType((int)id);
                foreach (var item in DataBase.ConfigCards.Table)
                {
                    if (item.Value.Type == type)
                    {
                        if (!IsUnlockDNA((uint)item.Key))
                            return;
                    }
                }
                Achievement.SetAchievement(type, AchievementType.ActiveDNASet, 1);
            }
        }
        #endregion

        #region 当前配方DNA管理工具
        public static void AddDNA(ushort index, uint id)
        {
            // Dictionary.Add throws if this box position is already occupied, and it does so
            // before any buff is attached.
            This.DNAFormulas[This.CurFormulaIndex].Formula.Add(index, id);
            int equipBuffId = DataBase.ConfigCards.getEquipBuffId((int)id);
            if (equipBuffId != 0)
            {
                Config.PlayerCharacter.BuffCtrl.AttachBuff(equipBuffId);
            }
            ushort type = (ushort)DataBase.ConfigCards.getType((int)id);
            Dictionary<ushort, uint> dict = This.DNAFormulas[This.CurFormulaIndex].DNASet;
            if (dict.ContainsKey(type))
            {
                ++dict[type];
            }
            else
            {
                dict.Add(type, 1);
            }
            int[] setBuffId = DataBase.ConfigCards.getSetBuffID((int)id);
            // The set-buff tier matches the new count minus one. For example, the second card of a
            // type gives a count of 2, which attaches setBuffId[1]. Earlier tiers stay attached,
            // so tiers build up. LongLength lets the uint index be compared without a cast, and
            // counts past the list attach nothing.
            uint setBuffIndex = dict[type] - 1;
            if (setBuffIndex < setBuffId.LongLength)
            {
                int buffId = setBuffId[setBuffIndex];
                if (buffId > 0)
                {
                    Config.PlayerCharacter.BuffCtrl.AttachBuff(buffId);
                }
            }
        }

        public static void DeleteDNA(ushort index, uint id)
        {
            // Mirrors AddDNA. After the decrement, the new count equals the index of the tier just
            // lost. For example, a count going from 2 to 1 detaches deleteBuffIds[1], the tier the
            // second card had added. A count of zero is kept in DNASet rather than removed.
            This.DNAFormulas[This.CurFormulaIndex].Formula.Remove(index);
            int deleteBuffId = DataBase.ConfigCards.getEquipBuffId((int)id);
            if (deleteBuffId != 0)
            {
                Config.PlayerCharacter.BuffCtrl.DetachBuff(deleteBuffId);
            }
            Dictionary<ushort, uint> dict = This.DNAFormulas[This.CurFormulaIndex].DNASet;
            ushort type = (ushort)DataBase.ConfigCards.getType((int)id);
            if (dict.ContainsKey(type))
            {
                --dict[type];
                uint val = dict[type];
                int[] deleteBuffIds = DataBase.ConfigCards.getSetBuffID((int)id);
                if (val < deleteBuffIds.LongLength)
                {
                    int deleteBuffId2 = deleteBuffIds[val];
                    if (deleteBuffId2 > 0)
                    {
                        Config.PlayerCharacter.BuffCtrl.DetachBuff(deleteBuffId2);
                    }
                }
            }
        }
        #endregion

        public static void UnlockAllDNA()
        {
            // Unlocks every card whose shape is nonzero, then refreshes the edit panel only if it
            // is open.
            foreach (var item in DataBase.ConfigCards.Table)
            {
                if (!This.UnlockDNAs.Contains((uint)item.Key) && DataBase.ConfigCards.getShape(item.Key) != 0)
                {
                    UnlockDNA((uint)item.Key);
                }
            }
            if (MouseManager.UiState == UIState.DNAEditUIOpen) {
                DNAEditUI.This.UpdateItemPanel();
            }
        }

        #region 核心槽管理工具
        public static void LoadData()
		{
            // After loading, cards whose unlock list is empty or starts with 0, and whose shape is
            // nonzero, are unlocked automatically. Formula buffs are not applied here.
            This = Data.LoadFromCharacter<DNAManager>(Config.DNADataFileName);
            FixData();
            foreach (var item in DataBase.ConfigCards.Table)
            {
                if (DataBase.ConfigCards.getUnlockId(item.Key).Length == 0 || DataBase.ConfigCards.getUnlockId(item.Key)[0] == 0)
                {
                    if (!This.UnlockDNAs.Contains((uint)item.Key) && DataBase.ConfigCards.getShape(item.Key) != 0)
                    {
                        UnlockDNA((uint)item.Key);
                    }
                }
            }
        }

		public static void SaveData(bool isCreateBackUp = false)
		{
			Data.SaveToCharacter(Config.DNADataFileName, This, isCreateBackUp);
		}


        /// <summary>
        /// Returns the index of the new empty formula without changing which formula is active.
        /// </summary>
        public static int AddFormula()
        {
            This.DNAFormulas.Add(new DNAFormulaData());
            return This.DNAFormulas.Count - 1;
        }

        public static void DeleteFormula(int index)
        {
            // When the active formula is deleted, its buffs are removed first. The index then
            // shifts down whenever index <= CurFormulaIndex. For example, with current 2 and index
            // 1 deleted, current becomes 1. With current 0 and index 0 deleted, the ushort wraps
            // to 65535, FixData resets it to 0 and adds an empty formula if none remain, and the
            // formula now at 0 is equipped.
            bool IsUsed = (index == This.CurFormulaIndex);
            if (IsUsed)
            {
                UnEquipFormula(This.CurFormulaIndex);
            }
            This.DNAFormulas.RemoveAt(index);
            if (This.CurFormulaIndex >= index)
                --This.CurFormulaIndex;
            FixData();
            if (IsUsed)
            {
                EquipFormula(This.CurFormulaIndex);
            }
        }

        public static string GetFormulaName(ushort index)
        {
            return This.DNAFormulas[index].Name;
        }

        public static void RenameFormulaName(ushort index, string name)
        {
            This.DNAFormulas[index].Name = name;
        }

        public static  void SelectFormula(ushort index)
		{
			// The old formula is unequipped while CurFormulaIndex still points at it, and only
			// then is the index changed.
			UnEquipFormula(This.CurFormulaIndex);
			This.CurFormulaIndex = index;
			EquipFormula(This.CurFormulaIndex);
        }

        /// <summary>
        /// 应用某个配方
        /// </summary>
		public static void EquipFormula(ushort index)
		{
            // Attaches each card's equip buff. Then, for each type with count n, it takes the
            // set-buff list of the first card of that type in the table and attaches tiers 0 to
            // n-1. For example, a count of 3 attaches tiers 0, 1 and 2, and zero entries are
            // skipped.
            KeyValuePair<ushort, uint>[] formulaDict = GetFormulaDict(index).ToArray();
            for (var i = 0; i < formulaDict.Length; ++i)
            {
                var item = formulaDict[i];
                int attachBuffId = DataBase.ConfigCards.getEquipBuffId((int)item.Value);
                if (attachBuffId != 0)
                {
                    Config.PlayerCharacter.BuffCtrl.AttachBuff(attachBuffId);
                }
            }
            KeyValuePair<ushort, uint>[] DNASet = GetDNASet(index).ToArray();
            for (var i = 0; i < DNASet.Length; ++i)
            {
                var item = DNASet[i];
                //遍历db来找对应类型的卡
                foreach (var item2 in DataBase.ConfigCards.Table)
                {
                    if (item2.Value.Type == item.Key)
                    {
                        int[] attachBuffIds = DataBase.ConfigCards.getSetBuffID(item2.Key);
                        for (int j = 0; j < item.Value; ++j)
                        {
                            if (attachBuffIds.Length > j && attachBuffIds[j] != 0)
                                Config.PlayerCharacter.BuffCtrl.AttachBuff(attachBuffIds[j]);
                        }
                        break;
                    }
                }
            }
        }

        public static void UnEquipFormula(ushort index)
        {
            // Exact mirror of EquipFormula, detaching the same equip and set-buff tiers.
            KeyValuePair<ushort, uint>[] formulaDict = GetFormulaDict(index).ToArray();
            for (var i = 0; i < formulaDict.Length; ++i)
            {
                var item = formulaDict[i];
                int deleteBuffId = DataBase.ConfigCards.getEquipBuffId((int)item.Value);
                if (deleteBuffId != 0)
                {
                    Config.PlayerCharacter.BuffCtrl.DetachBuff(deleteBuffId);
                }
            }
            KeyValuePair<ushort, uint>[] DNASet = GetDNASet(index).ToArray();
            for (var i = 0; i < DNASet.Length; ++i)
            {
                var item = DNASet[i];
                foreach (var item2 in DataBase.ConfigCards.Table)
                {
                    if (item2.Value.Type == item.Key)
                    {
                        int[] deleteBuffIds = DataBase.ConfigCards.getSetBuffID(item2.Key);
                        for (int j = 0; j < item.Value; ++j)
                        {
                            if (deleteBuffIds.Length > j && deleteBuffIds[j] != 0)
                                Config.PlayerCharacter.BuffCtrl.DetachBuff(deleteBuffIds[j]);
                        }
                        break;
                    }
                }
            }
        }

		public static Dictionary<ushort, uint> GetFormulaDict(ushort index)
		{
			return This.DNAFormulas[index].Formula;
        }

        public static Dictionary<ushort, uint> GetDNASet(ushort index)
        {
            return This.DNAFormulas[index].DNASet;
        }

        /// <summary>
        /// Returns the first position in the active formula that holds this card, or
        /// UInt16.MaxValue when the card is absent.
        /// </summary>
        public static ushort GetDNAIndexById(uint DNAId)
        {
            foreach (var item in This.DNAFormulas[This.CurFormulaIndex].Formula)
            {
                if (item.Value == DNAId)
                {
                    return item.Key;
                }
            }
            return UInt16.MaxValue;
        }
        #endregion



        internal static void ToggleUI()
        {
            // Opens the panel through the component on the configured object when it is inactive,
            // and closes it through the static DNAEditUI instance otherwise.
            GameObject dnaEditUI = Config.GlobalDataMgr.DNAEditUI;
            if (!dnaEditUI.activeSelf)
            {
                dnaEditUI.GetComponent<DNAEditUI>().OpenUI();
            }
            else
            {
                DNAEditUI.This.CloseUI();
            }
        }

        public static Dictionary<ushort, uint> GetQuickItemDict()
        {
            return This.QuickItemDict;
        }

        public static void DeleteQuickItem(ushort index)
        {
            This.QuickItemDict.Remove(index);
        }

        public static void RechangeQuickItem(ushort index1, ushort index2)
        {
            // A missing slot reads as 0, so swapping with an empty slot moves the card and deletes
            // the other slot's entry through SetQuickItem.
            if (!This.QuickItemDict.TryGetValue(index1, out uint cardId1))
            {
                cardId1 = 0;
            }
            if (!This.QuickItemDict.TryGetValue(index2, out uint cardId2))
            {
                cardId2 = 0;
            }
            SetQuickItem(index1, cardId2);
            SetQuickItem(index2, cardId1);
        }

        public static void SetQuickItem(ushort index, uint cardId)
        {
            if (cardId == 0)//目的是删除
            {
                DeleteQuickItem(index);
                return;
            }
            This.QuickItemDict[index] = cardId;
        }

        /// <summary>
        /// Returns the first slot holding the card, or UInt16.MaxValue when no slot does.
        /// </summary>
        public static ushort GetQuickItemIndex(uint cardId)
        {
            foreach (var item in This.QuickItemDict)
            {
                if (item.Value == cardId)
                {
                    return item.Key;
                }
            }
            return UInt16.MaxValue;
        }

        public static uint GetQuickItem(ushort index)
        {
            // Returns 0 for an empty slot, because TryGetValue leaves the out value at its
            // default.
            This.QuickItemDict.TryGetValue(index, out uint cardId);
            return cardId;
        }

        public static void CleanAllQuickItem()
        {
            This.QuickItemDict.Clear();
        }
    }
}
