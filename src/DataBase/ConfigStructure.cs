/*
 * Loads structure records from ConfigStructure.json into the static Table, keyed by int, and
 * exposes each field through a property and a static getX helper that resolves the key with get. A
 * backing field at int.MaxValue or null counts as unset, and the property then returns the static
 * Default. OverrideData merges the set fields from another record, and initData must fill Table
 * before any lookup.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigStructure : DBBase {
		public static Dictionary<int, ConfigStructure> Table = new Dictionary<int, ConfigStructure>();
		public static short DataCount = 0;
		public static string DefaultName = "Structure-100";
		public static int DefaultChance = 1000;
		/// <summary>
		/// DefaultStructureId is one shared array {13}, and DefaultMonsterList and
		/// DefaultAppearChance are shared arrays {0}. Every record without its own array returns
		/// the same instance.
		/// </summary>
		public static int[] DefaultStructureId = new int[]{13};
		public static int DefaultChestChance = 1000;
		public static int DefaultChestItemListId = 3;
		public static int[] DefaultMonsterList = new int[1];
		public static int[] DefaultAppearChance = new int[1];

		/// <summary>
		/// When the key is absent, the message is printed and the first entry is returned. Lookups
		/// therefore fail only when Table is empty, where First throws.
		/// </summary>
		public static ConfigStructure get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigStructure not contains key:{key}");
				return Table.Values.First();
			}
			return Table[key];
		}
		
    	public static string getName (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Name;
			}
			return DefaultName;
    	}

    	public static int getChance (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Chance;
			}
			return DefaultChance;
    	}

    	public static int[] getStructureId (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.StructureId;
			}
			return DefaultStructureId;
    	}

    	public static int getChestChance (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.ChestChance;
			}
			return DefaultChestChance;
    	}

    	public static int getChestItemListId (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.ChestItemListId;
			}
			return DefaultChestItemListId;
    	}

    	public static int[] getMonsterList (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.MonsterList;
			}
			return DefaultMonsterList;
    	}

    	public static int[] getAppearChance (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.AppearChance;
			}
			return DefaultAppearChance;
    	}

		public static void initData() {
			// Clears and then replaces Table, so references to the old dictionary see it empty.
			Table.Clear();
			// isDone is polled in a loop, so the read blocks.
			var www = new WWW($"{Config.filepath}Config/ConfigStructure.json");
			while (!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigStructure>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigStructure");
		}

		public int BaseDataID = int.MaxValue;
			
		/// <summary>
		/// For these ints, int.MaxValue means unset, so an unset chance reads as DefaultChance,
		/// which is 1000.
		/// </summary>
		protected int chance = int.MaxValue; 		
		protected int chestChance = int.MaxValue; 		
		protected int chestItemListId = int.MaxValue; 		
		protected string name; 		
		protected int[] structureId; 		
		protected int[] monsterList; 		
		protected int[] appearChance; 		
		public ConfigStructure(){}
		
		/// <summary>
		/// Copies the set fields from data into a new, fully unset record.
		/// </summary>
		public ConfigStructure(ConfigStructure data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// Skips unset fields in data. For example, data with only chestChance 500 sets this
		/// record's chestChance to 500 and leaves name and the arrays untouched. Arrays are
		/// assigned by reference.
		/// </summary>
		public void OverrideData(ConfigStructure data) {
			if (data.name != null)
			{
				name = data.name;
			}
			if (data.chance != int.MaxValue)
			{
				chance = data.chance;
			}
			if (data.structureId != null)
			{
				structureId = data.structureId;
			}
			if (data.chestChance != int.MaxValue)
			{
				chestChance = data.chestChance;
			}
			if (data.chestItemListId != int.MaxValue)
			{
				chestItemListId = data.chestItemListId;
			}
			if (data.monsterList != null)
			{
				monsterList = data.monsterList;
			}
			if (data.appearChance != null)
			{
				appearChance = data.appearChance;
			}		
		}
		
		/// <summary>
		/// Returns DataCount, not Table.Count.
		/// </summary>
		public static int Count => DataCount;

		/// <summary>
		/// 建筑名
		/// </summary>
		public string Name
		{
			get => name ?? DefaultName;
			set => name = value;
		}
		/// <summary>
		/// 概率 [出现概率]
		/// </summary>
		public int Chance
		{
			get => chance == int.MaxValue ? DefaultChance : chance;
			set => chance = value;
		}
		/// <summary>
		/// 出现的小建筑 [小建筑ID列表]
		/// </summary>
		public int[] StructureId
		{
			get => structureId ?? DefaultStructureId;
			set => structureId = value;
		}
		/// <summary>
		/// 出现宝箱概率
		/// </summary>
		public int ChestChance
		{
			get => chestChance == int.MaxValue ? DefaultChestChance : chestChance;
			set => chestChance = value;
		}
		/// <summary>
		/// 宝箱物品。小建筑遗迹必填
		/// </summary>
		public int ChestItemListId
		{
			get => chestItemListId == int.MaxValue ? DefaultChestItemListId : chestItemListId;
			set => chestItemListId = value;
		}
		/// <summary>
		/// 器械特有 [器械概要名]
		/// </summary>
		public int[] MonsterList
		{
			get => monsterList ?? DefaultMonsterList;
			set => monsterList = value;
		}
		/// <summary>
		/// 器械上场顺序 [器械上场配置ID]
		/// </summary>
		public int[] AppearChance
		{
			get => appearChance ?? DefaultAppearChance;
			set => appearChance = value;
		}
		/// <summary>
		/// Shows the backing fields, not the properties, so an unset chance prints 2147483647
		/// instead of 1000.
		/// </summary>
		public string ToString()
		{
			return $"{{ name = {name} chance = {chance} structureId = {listDesc(structureId)} chestChance = {chestChance} chestItemListId = {chestItemListId} monsterList = {listDesc(monsterList)} appearChance = {listDesc(appearChance)} }}";
		}
	}
}
