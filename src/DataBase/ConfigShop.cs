/*
 * Loads shop entries from ConfigShop.json into the static Table, keyed by int, and then passes the
 * table to Workshop.LoadModsConfig. Each int field starts at int.MaxValue, meaning unset, and its
 * property returns the matching Default until a value is stored. Lookups go through get, so
 * callers must run initData first, and they receive the first entry when a key is missing.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigShop : DBBase {
		public static Dictionary<int, ConfigShop> Table = new Dictionary<int, ConfigShop>();
		public static short DataCount = 0;
		public static int DefaultFreshType = 33;
		public static int DefaultItemId = 1;
		public static int DefaultLevel = 1;
		public static int DefaultNumber = 1;
		public static int DefaultPrice = 0;
		public static int DefaultAppearChance = 0;

		/// <summary>
		/// A missing key is printed and answered with Table.Values.First(), so the caller gets
		/// another entry's data rather than an error.
		/// </summary>
		public static ConfigShop get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigShop not contains key:{key}");
				return Table.Values.First();
			}
			return Table[key];
		}
		
    	public static int getFreshType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.FreshType;
			}
			return DefaultFreshType;
    	}

    	public static int getItemId (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.ItemId;
			}
			return DefaultItemId;
    	}

    	public static int getLevel (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Level;
			}
			return DefaultLevel;
    	}

    	public static int getNumber (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Number;
			}
			return DefaultNumber;
    	}

    	public static int getPrice (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Price;
			}
			return DefaultPrice;
    	}

    	public static int getAppearChance (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.AppearChance;
			}
			return DefaultAppearChance;
    	}

		public static void initData() {
			// Clears the old dictionary before a new one replaces it, so anyone still holding the
			// old reference finds it empty.
			Table.Clear();
			// Blocks on isDone, which makes the load synchronous.
			var www = new WWW($"{Config.filepath}Config/ConfigShop.json");
			while (!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigShop>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigShop");
		}

		public int BaseDataID = int.MaxValue;
			
		/// <summary>
		/// Every field here is an int with the int.MaxValue sentinel, so a stored int.MaxValue
		/// reads back as the Default.
		/// </summary>
		protected int freshType = int.MaxValue; 		
		protected int itemId = int.MaxValue; 		
		protected int level = int.MaxValue; 		
		protected int number = int.MaxValue; 		
		protected int price = int.MaxValue; 		
		protected int appearChance = int.MaxValue; 		
		public ConfigShop(){}
		
		/// <summary>
		/// Builds an all-unset record, then copies the set fields of data into it.
		/// </summary>
		public ConfigShop(ConfigShop data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// A field that is set in data overwrites the one here, and an unset field leaves this
		/// record unchanged. For example, price 100 here and price unset in data keeps 100.
		/// </summary>
		public void OverrideData(ConfigShop data) {
			if (data.freshType != int.MaxValue)
			{
				freshType = data.freshType;
			}
			if (data.itemId != int.MaxValue)
			{
				itemId = data.itemId;
			}
			if (data.level != int.MaxValue)
			{
				level = data.level;
			}
			if (data.number != int.MaxValue)
			{
				number = data.number;
			}
			if (data.price != int.MaxValue)
			{
				price = data.price;
			}
			if (data.appearChance != int.MaxValue)
			{
				appearChance = data.appearChance;
			}		
		}
		
		/// <summary>
		/// Reads DataCount, not Table.Count.
		/// </summary>
		public static int Count => DataCount;

		/// <summary>
		/// 刷新类型;[1]轮换位;[2]首领位;[3]商店货架；[21]可以随即触发；[32]刷新后不消失
		/// </summary>
		public int FreshType
		{
			get => freshType == int.MaxValue ? DefaultFreshType : freshType;
			set => freshType = value;
		}
		/// <summary>
		/// 商品[商品]
		/// </summary>
		public int ItemId
		{
			get => itemId == int.MaxValue ? DefaultItemId : itemId;
			set => itemId = value;
		}
		/// <summary>
		/// 等级[等级]
		/// </summary>
		public int Level
		{
			get => level == int.MaxValue ? DefaultLevel : level;
			set => level = value;
		}
		/// <summary>
		/// 数量[数量]
		/// </summary>
		public int Number
		{
			get => number == int.MaxValue ? DefaultNumber : number;
			set => number = value;
		}
		/// <summary>
		/// 购入价格；此价格为白色物品的购入价格，通过品质类型来造成对应比例差价[物品价格]
		/// </summary>
		public int Price
		{
			get => price == int.MaxValue ? DefaultPrice : price;
			set => price = value;
		}
		/// <summary>
		/// 出现概率[出现概率]
		/// </summary>
		public int AppearChance
		{
			get => appearChance == int.MaxValue ? DefaultAppearChance : appearChance;
			set => appearChance = value;
		}
		/// <summary>
		/// Prints the raw fields, so unset values show 2147483647 rather than the Default that the
		/// properties return.
		/// </summary>
		public string ToString()
		{
			return $"{{ freshType = {freshType} itemId = {itemId} level = {level} number = {number} price = {price} appearChance = {appearChance} }}";
		}
	}
}
