/*
 * Holds five in-memory tables of configuration records, each loaded from a JSON file under
 * Config.filepath and then handed to Workshop.LoadModsConfig. Every class repeats one pattern: a
 * static Table keyed by int, a static get that falls back to the table's first record when a key
 * is missing, static per-field getters built on get, and instance properties over protected
 * backing fields. An unset field is marked by int.MaxValue for numbers or null for strings and
 * arrays, and each property turns that marker into the class's matching static Default value.
 * OverrideData merges one record onto another using the same markers, so it copies only the fields
 * the source actually set. initData must run before any lookup, because get needs a non-empty
 * table to fall back on.
 */
using System;
using System.Collections.Generic;

using Keplerth;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using System.Reflection.Emit;

namespace DataBase
{
	/// <summary>
	/// One record of the item table; each backing field starts at its unset marker, so a field
	/// missing from the JSON still reads as unset after loading.
	/// </summary>
	public class ConfigItem : DBBase
	{
		/// <summary>
		/// Public and outside the marker scheme: no property wraps it, OverrideData does not copy
		/// it and ToString does not print it.
		/// </summary>
		public int BaseDataID = int.MaxValue;
		protected string name;
		protected int type = int.MaxValue;
		protected int itemType = int.MaxValue;
		protected int maxCount = int.MaxValue;
		/// <summary>
		/// A float field uses the int marker too: int.MaxValue converts to 2147483648f here and in
		/// every comparison, so the equality tests in Price and OverrideData still match an
		/// untouched value.
		/// </summary>
		protected float price = int.MaxValue;
		protected int attTree = int.MaxValue;
		protected int attWall = int.MaxValue;
		protected int attBuild = int.MaxValue;
		protected int durability = int.MaxValue;
		protected int burnTime = int.MaxValue;
		protected string dropTexture;
		protected int placenmentId = int.MaxValue;
		protected int[] bbqResult;
		protected int[] smeltResult;
		protected int smeltConsume = int.MaxValue;
		protected string description;
		protected string getInfo;
		protected string functionDes;
		protected int[] usesInfo;
		protected string mouseLeft;
		protected string mouseRight;
		protected string keyboard;
		protected string keyboardInfo;
		/// <summary>
		/// Shared by every lookup; initData replaces this reference, so code holding the old
		/// dictionary keeps stale data after a reload.
		/// </summary>
		public static Dictionary<int, ConfigItem> Table = new Dictionary<int, ConfigItem>();

		/// <summary>
		/// Missing keys do not fail: the lookup logs the key and returns a real record instead, so
		/// callers always get an object when the table has data.
		/// </summary>
		public static ConfigItem get(int key)
		{
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigItem not contains key:" + key);
				// Example: get(999) with no entry 999 prints "ConfigItem not contains key:999" and
				// returns whichever record the dictionary enumerates first; on an empty table
				// First throws InvalidOperationException.
				return Table.Values.First();
			}
			return Table[key];
		}
		/// <summary>
		/// Every static getter below has this shape; the Default branch runs only when the table
		/// itself stores a null record, since get otherwise never returns null.
		/// </summary>
		public static string getName(int key)
		{
			// Name already substitutes DefaultName for an unset name, so this getter returns a
			// non-null string for any non-null record.
			var data = get(key);
			if (data != null) return data.Name;
			return DefaultName;
		}
		public static int getType(int key)
		{
			var data = get(key);
			if (data != null) return data.Type;
			return DefaultType;
		}
		public static int getItemType(int key)
		{
			var data = get(key);
			if (data != null) return data.ItemType;
			return DefaultItemType;
		}
		public static int getMaxCount(int key)
		{
			var data = get(key);
			if (data != null) return data.MaxCount;
			return DefaultMaxCount;
		}
		/// <summary>
		/// Example: a record whose JSON omits price keeps the 2147483648f marker, Price maps it to
		/// DefaultPrice, and this returns 0.
		/// </summary>
		public static float getPrice(int key)
		{
			var data = get(key);
			if (data != null) return data.Price;
			return DefaultPrice;
		}
		public static int getAttTree(int key)
		{
			var data = get(key);
			if (data != null) return data.AttTree;
			return DefaultAttTree;
		}
		public static int getAttWall(int key)
		{
			var data = get(key);
			if (data != null) return data.AttWall;
			return DefaultAttWall;
		}
		public static int getAttBuild(int key)
		{
			var data = get(key);
			if (data != null) return data.AttBuild;
			return DefaultAttBuild;
		}
		public static int getDurability(int key)
		{
			var data = get(key);
			if (data != null) return data.Durability;
			return DefaultDurability;
		}
		public static int getBurnTime(int key)
		{
			var data = get(key);
			if (data != null) return data.BurnTime;
			return DefaultBurnTime;
		}
		public static string getDropTexture(int key)
		{
			var data = get(key);
			if (data != null) return data.DropTexture;
			return DefaultDropTexture;
		}
		public static int getPlacenmentId(int key)
		{
			var data = get(key);
			if (data != null) return data.PlacenmentId;
			return DefaultPlacenmentId;
		}
		/// <summary>
		/// Returns the stored array itself, not a copy, so changes made by the caller show up in
		/// the table record.
		/// </summary>
		public static int[] getBbqResult(int key)
		{
			var data = get(key);
			if (data != null) return data.BbqResult;
			return DefaultBbqResult;
		}
		public static int[] getSmeltResult(int key)
		{
			var data = get(key);
			if (data != null) return data.SmeltResult;
			return DefaultSmeltResult;
		}
		public static int getSmeltConsume(int key)
		{
			var data = get(key);
			if (data != null) return data.SmeltConsume;
			return DefaultSmeltConsume;
		}
		public static string getDescription(int key)
		{
			var data = get(key);
			if (data != null) return data.Description;
			return DefaultDescription;
		}
		public static string getGetInfo(int key)
		{
			var data = get(key);
			if (data != null) return data.GetInfo;
			return DefaultGetInfo;
		}
		public static string getFunctionDes(int key)
		{
			var data = get(key);
			if (data != null) return data.FunctionDes;
			return DefaultFunctionDes;
		}
		public static int[] getUsesInfo(int key)
		{
			var data = get(key);
			if (data != null) return data.UsesInfo;
			return DefaultUsesInfo;
		}
		public static string getMouseLeft(int key)
		{
			var data = get(key);
			if (data != null) return data.MouseLeft;
			return DefaultMouseLeft;
		}
		public static string getMouseRight(int key)
		{
			var data = get(key);
			if (data != null) return data.MouseRight;
			return DefaultMouseRight;
		}
		public static string getKeyboard(int key)
		{
			var data = get(key);
			if (data != null) return data.Keyboard;
			return DefaultKeyboard;
		}
		public static string getKeyboardInfo(int key)
		{
			var data = get(key);
			if (data != null) return data.KeyboardInfo;
			return DefaultKeyboardInfo;
		}
		/// <summary>
		/// Count reads this value, and no code in this class assigns it after this initializer.
		/// </summary>
		public static short DataCount = 0;
		/// <summary>
		/// The Default values are public and mutable, so changing one changes what every record
		/// with that field unset reports.
		/// </summary>
		public static string DefaultName = "ItemName-100";
		public static int DefaultType = 0;
		public static int DefaultItemType = 0;
		/// <summary>
		/// An item that leaves maxCount unset reports 1 from MaxCount, not 0.
		/// </summary>
		public static int DefaultMaxCount = 1;
		public static float DefaultPrice = 0;
		public static int DefaultAttTree = 0;
		public static int DefaultAttWall = 0;
		public static int DefaultAttBuild = 0;
		public static int DefaultDurability = 0;
		public static int DefaultBurnTime = 0;
		public static string DefaultDropTexture = "Icon/error-item";
		public static int DefaultPlacenmentId = 0;
		/// <summary>
		/// A single shared array: every record with bbqResult unset gets this same instance from
		/// BbqResult, so writing into it alters the result for all of them.
		/// </summary>
		public static int[] DefaultBbqResult = new int[1] { 0 };
		public static int[] DefaultSmeltResult = new int[1] { 0 };
		public static int DefaultSmeltConsume = 1;
		public static string DefaultDescription = "ItemDes-100";
		public static string DefaultGetInfo = "ItemGetInfo-100";
		public static string DefaultFunctionDes = "ItemFunctionDes-100";
		public static int[] DefaultUsesInfo = new int[1] { 0 };
		public static string DefaultMouseLeft = "0";
		public static string DefaultMouseRight = "0";
		public static string DefaultKeyboard = "0";
		public static string DefaultKeyboardInfo = "0";
		public ConfigItem()
		{
		}
		/// <summary>
		/// Builds a new record whose fields are the source's set fields; fields the source left
		/// unset keep this object's initial markers.
		/// </summary>
		public ConfigItem(ConfigItem data)
		{
			OverrideData(data);
		}
		/// <summary>
		/// Merge step used by the copy constructor: for each field the source has set, it
		/// overwrites this record's value, and it keeps this record's value wherever the source
		/// holds int.MaxValue or null.
		/// </summary>
		public void OverrideData(ConfigItem data)
		{
			// Reads the source's raw fields, not its properties, so a source field showing only a
			// default is treated as unset and is not copied.
			if (data.name != null) name = data.name;
			if (data.type != int.MaxValue) type = data.type;
			if (data.itemType != int.MaxValue) itemType = data.itemType;
			if (data.maxCount != int.MaxValue) maxCount = data.maxCount;
			// Example: a source price of 2147483648f matches the int marker and is skipped, so a
			// real price of that size cannot be copied through here.
			if (data.price != int.MaxValue) price = data.price;
			if (data.attTree != int.MaxValue) attTree = data.attTree;
			if (data.attWall != int.MaxValue) attWall = data.attWall;
			if (data.attBuild != int.MaxValue) attBuild = data.attBuild;
			if (data.durability != int.MaxValue) durability = data.durability;
			if (data.burnTime != int.MaxValue) burnTime = data.burnTime;
			if (data.dropTexture != null) dropTexture = data.dropTexture;
			if (data.placenmentId != int.MaxValue) placenmentId = data.placenmentId;
			// Arrays are copied by reference, so both records then share one array and an edit
			// through either one shows in both.
			if (data.bbqResult != null) bbqResult = data.bbqResult;
			if (data.smeltResult != null) smeltResult = data.smeltResult;
			if (data.smeltConsume != int.MaxValue) smeltConsume = data.smeltConsume;
			if (data.description != null) description = data.description;
			if (data.getInfo != null) getInfo = data.getInfo;
			if (data.functionDes != null) functionDes = data.functionDes;
			if (data.usesInfo != null) usesInfo = data.usesInfo;
			if (data.mouseLeft != null) mouseLeft = data.mouseLeft;
			if (data.mouseRight != null) mouseRight = data.mouseRight;
			if (data.keyboard != null) keyboard = data.keyboard;
			if (data.keyboardInfo != null) keyboardInfo = data.keyboardInfo;
		}
		public static int Count
		{
			get
			{
				return DataCount;
			}
		}
		/// <summary>
		/// Each property below has this form: the getter maps the unset marker to the class's
		/// Default value, and the setter stores its value as given.
		/// </summary>
		public string Name
		{
			get
			{
				if (name == null) return DefaultName;
				return name;
			}
			// Setting null, or int.MaxValue on a numeric property, puts the field back in the
			// unset state, and the getter then reports the default again.
			set
			{
				name = value;
			}
		}
		public int Type
		{
			get
			{
				if (type == int.MaxValue) return DefaultType;
				return type;
			}
			set
			{
				type = value;
			}
		}
		public int ItemType
		{
			get
			{
				if (itemType == int.MaxValue) return DefaultItemType;
				return itemType;
			}
			set
			{
				itemType = value;
			}
		}
		public int MaxCount
		{
			get
			{
				if (maxCount == int.MaxValue) return DefaultMaxCount;
				return maxCount;
			}
			set
			{
				maxCount = value;
			}
		}
		public float Price
		{
			get
			{
				// The int.MaxValue operand converts to float before the comparison, matching the
				// marker the field was initialized with.
				if (price == int.MaxValue) return DefaultPrice;
				return price;
			}
			set
			{
				price = value;
			}
		}
		public int AttTree
		{
			get
			{
				if (attTree == int.MaxValue) return DefaultAttTree;
				return attTree;
			}
			set
			{
				attTree = value;
			}
		}
		public int AttWall
		{
			get
			{
				if (attWall == int.MaxValue) return DefaultAttWall;
				return attWall;
			}
			set
			{
				attWall = value;
			}
		}
		public int AttBuild
		{
			get
			{
				if (attBuild == int.MaxValue) return DefaultAttBuild;
				return attBuild;
			}
			set
			{
				attBuild = value;
			}
		}
		public int Durability
		{
			get
			{
				if (durability == int.MaxValue) return DefaultDurability;
				return durability;
			}
			set
			{
				durability = value;
			}
		}
		public int BurnTime
		{
			get
			{
				if (burnTime == int.MaxValue) return DefaultBurnTime;
				return burnTime;
			}
			set
			{
				burnTime = value;
			}
		}
		public string DropTexture
		{
			get
			{
				if (dropTexture == null) return DefaultDropTexture;
				return dropTexture;
			}
			set
			{
				dropTexture = value;
			}
		}
		public int PlacenmentId
		{
			get
			{
				if (placenmentId == int.MaxValue) return DefaultPlacenmentId;
				return placenmentId;
			}
			set
			{
				placenmentId = value;
			}
		}
		public int[] BbqResult
		{
			get
			{
				// When the field is unset this returns the shared static DefaultBbqResult instance
				// rather than a fresh array.
				if (bbqResult == null) return DefaultBbqResult;
				return bbqResult;
			}
			set
			{
				bbqResult = value;
			}
		}
		public int[] SmeltResult
		{
			get
			{
				if (smeltResult == null) return DefaultSmeltResult;
				return smeltResult;
			}
			set
			{
				smeltResult = value;
			}
		}
		public int SmeltConsume
		{
			get
			{
				if (smeltConsume == int.MaxValue) return DefaultSmeltConsume;
				return smeltConsume;
			}
			set
			{
				smeltConsume = value;
			}
		}
		public string Description
		{
			get
			{
				if (description == null) return DefaultDescription;
				return description;
			}
			set
			{
				description = value;
			}
		}
		public string GetInfo
		{
			get
			{
				if (getInfo == null) return DefaultGetInfo;
				return getInfo;
			}
			set
			{
				getInfo = value;
			}
		}
		public string FunctionDes
		{
			get
			{
				if (functionDes == null) return DefaultFunctionDes;
				return functionDes;
			}
			set
			{
				functionDes = value;
			}
		}
		public int[] UsesInfo
		{
			get
			{
				if (usesInfo == null) return DefaultUsesInfo;
				return usesInfo;
			}
			set
			{
				usesInfo = value;
			}
		}
		public string MouseLeft
		{
			get
			{
				if (mouseLeft == null) return DefaultMouseLeft;
				return mouseLeft;
			}
			set
			{
				mouseLeft = value;
			}
		}
		public string MouseRight
		{
			get
			{
				if (mouseRight == null) return DefaultMouseRight;
				return mouseRight;
			}
			set
			{
				mouseRight = value;
			}
		}
		public string Keyboard
		{
			get
			{
				if (keyboard == null) return DefaultKeyboard;
				return keyboard;
			}
			set
			{
				keyboard = value;
			}
		}
		public string KeyboardInfo
		{
			get
			{
				if (keyboardInfo == null) return DefaultKeyboardInfo;
				return keyboardInfo;
			}
			set
			{
				keyboardInfo = value;
			}
		}
		/// <summary>
		/// Prints the raw backing fields rather than the properties, so unset numbers appear as
		/// 2147483647 (2.147484E+09 for price) and unset strings as empty text.
		/// </summary>
		public string ToString()
		{
			return "{ name = " + name + " type = " + type + " itemType = " + itemType + " maxCount = " + maxCount + " price = " + price + " attTree = " + attTree + " attWall = " + attWall + " attBuild = " + attBuild + " durability = " + durability + " burnTime = " + burnTime + " dropTexture = " + dropTexture + " placenmentId = " + placenmentId + " bbqResult = " + listDesc(bbqResult) + " smeltResult = " + listDesc(smeltResult) + " smeltConsume = " + smeltConsume + " description = " + description + " getInfo = " + getInfo + " functionDes = " + functionDes + " usesInfo = " + listDesc(usesInfo) + " mouseLeft = " + mouseLeft + " mouseRight = " + mouseRight + " keyboard = " + keyboard + " keyboardInfo = " + keyboardInfo + " }";
		}
		/// <summary>
		/// Reloads the whole item table: the base JSON file is read and parsed, then
		/// Workshop.LoadModsConfig receives the new dictionary, so it sees every base entry.
		/// </summary>
		public static void initData()
		{
			// Empties the current dictionary before the reference is replaced, so any caller still
			// holding the old dictionary sees it empty.
			Table.Clear();
			var www = new WWW(Config.filepath + "Config/ConfigItem.json");
			// Spins on the calling thread until the WWW request finishes, so initData returns only
			// after the file has been read, and the thread is blocked until then.
			while (!www.isDone) { }
			// Newtonsoft converts the JSON object's string keys to int keys; a key that is not an
			// integer makes deserialization throw.
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigItem>>(www.text);
			www.Dispose();
			// The table name string passed here matches the JSON file name above.
			Workshop.LoadModsConfig(Table, "ConfigItem");
		}

	}
	/// <summary>
	/// One record of the mind table, with the same marker scheme, lookup fallback and load sequence
	/// as the item table.
	/// </summary>
	public class ConfigMind : DBBase
	{
		public int BaseDataID = int.MaxValue;
		protected string name;
		protected int isMind = int.MaxValue;
		protected int isAni = int.MaxValue;
		protected string contentAni;
		protected string contentImg;
		/// <summary>
		/// A float holding the int marker; Duration and OverrideData compare against int.MaxValue
		/// after its conversion to float.
		/// </summary>
		protected float duration = int.MaxValue;
		public static Dictionary<int, ConfigMind> Table = new Dictionary<int, ConfigMind>();

		/// <summary>
		/// A missing key logs the key and returns the first enumerated record; an empty table makes
		/// First throw.
		/// </summary>
		public static ConfigMind get(int key)
		{
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigMind not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static string getName(int key)
		{
			var data = get(key);
			if (data != null) return data.Name;
			return DefaultName;
		}
		public static int getIsMind(int key)
		{
			var data = get(key);
			if (data != null) return data.IsMind;
			return DefaultIsMind;
		}
		public static int getIsAni(int key)
		{
			var data = get(key);
			if (data != null) return data.IsAni;
			return DefaultIsAni;
		}
		public static string getContentAni(int key)
		{
			var data = get(key);
			if (data != null) return data.ContentAni;
			return DefaultContentAni;
		}
		public static string getContentImg(int key)
		{
			var data = get(key);
			if (data != null) return data.ContentImg;
			return DefaultContentImg;
		}
		/// <summary>
		/// Example: a record that omits duration reports DefaultDuration, so this returns 2.
		/// </summary>
		public static float getDuration(int key)
		{
			var data = get(key);
			if (data != null) return data.Duration;
			return DefaultDuration;
		}
		public static short DataCount = 0;
		public static string DefaultName = "MindName-100";
		public static int DefaultIsMind = 0;
		public static int DefaultIsAni = 0;
		public static string DefaultContentAni = "0";
		public static string DefaultContentImg = "0";
		/// <summary>
		/// Gives unset durations 2 rather than 0, unlike most numeric defaults in this file.
		/// </summary>
		public static float DefaultDuration = 2;
		public ConfigMind()
		{
		}
		public ConfigMind(ConfigMind data)
		{
			OverrideData(data);
		}
		/// <summary>
		/// Copies each source field that differs from its unset marker and leaves the rest of this
		/// record unchanged.
		/// </summary>
		public void OverrideData(ConfigMind data)
		{
			if (data.name != null) name = data.name;
			if (data.isMind != int.MaxValue) isMind = data.isMind;
			if (data.isAni != int.MaxValue) isAni = data.isAni;
			if (data.contentAni != null) contentAni = data.contentAni;
			if (data.contentImg != null) contentImg = data.contentImg;
			// A source duration of exactly 2147483648f is treated as unset and not copied.
			if (data.duration != int.MaxValue) duration = data.duration;
		}
		public static int Count
		{
			get
			{
				return DataCount;
			}
		}
		public string Name
		{
			get
			{
				if (name == null) return DefaultName;
				return name;
			}
			set
			{
				name = value;
			}
		}
		public int IsMind
		{
			get
			{
				if (isMind == int.MaxValue) return DefaultIsMind;
				return isMind;
			}
			set
			{
				isMind = value;
			}
		}
		public int IsAni
		{
			get
			{
				if (isAni == int.MaxValue) return DefaultIsAni;
				return isAni;
			}
			set
			{
				isAni = value;
			}
		}
		public string ContentAni
		{
			get
			{
				if (contentAni == null) return DefaultContentAni;
				return contentAni;
			}
			set
			{
				contentAni = value;
			}
		}
		public string ContentImg
		{
			get
			{
				if (contentImg == null) return DefaultContentImg;
				return contentImg;
			}
			set
			{
				contentImg = value;
			}
		}
		public float Duration
		{
			get
			{
				// Maps the marker to DefaultDuration; any other value, including 0 or a negative
				// number, is returned as stored.
				if (duration == int.MaxValue) return DefaultDuration;
				return duration;
			}
			set
			{
				duration = value;
			}
		}
		/// <summary>
		/// Shows raw fields, so an unset duration prints as the marker value rather than 2.
		/// </summary>
		public string ToString()
		{
			return "{ name = " + name + " isMind = " + isMind + " isAni = " + isAni + " contentAni = " + contentAni + " contentImg = " + contentImg + " duration = " + duration + " }";
		}
		/// <summary>
		/// Loads ConfigMind.json with the same blocking read, replace-the-table and mod-loading
		/// order as the item table.
		/// </summary>
		public static void initData()
		{
			Table.Clear();
			var www = new WWW(Config.filepath + "Config/ConfigMind.json");
			while (!www.isDone) { }
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMind>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigMind");
		}

	}
	/// <summary>
	/// One record of the mission table, holding only numeric fields that use the int.MaxValue
	/// marker.
	/// </summary>
	public class ConfigMission : DBBase
	{
		public int BaseDataID = int.MaxValue;
		protected int itemId = int.MaxValue;
		protected int itemNumber = int.MaxValue;
		protected int appearChance = int.MaxValue;
		protected int money = int.MaxValue;
		public static Dictionary<int, ConfigMission> Table = new Dictionary<int, ConfigMission>();

		/// <summary>
		/// A missing key falls back to the first enumerated record after logging; an empty table
		/// makes First throw.
		/// </summary>
		public static ConfigMission get(int key)
		{
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigMission not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static int getItemId(int key)
		{
			var data = get(key);
			if (data != null) return data.ItemId;
			return DefaultItemId;
		}
		public static int getItemNumber(int key)
		{
			var data = get(key);
			if (data != null) return data.ItemNumber;
			return DefaultItemNumber;
		}
		public static int getAppearChance(int key)
		{
			var data = get(key);
			if (data != null) return data.AppearChance;
			return DefaultAppearChance;
		}
		/// <summary>
		/// A mission that omits money reports DefaultMoney, so this returns 1.
		/// </summary>
		public static int getMoney(int key)
		{
			var data = get(key);
			if (data != null) return data.Money;
			return DefaultMoney;
		}
		public static short DataCount = 0;
		/// <summary>
		/// Unset itemId and itemNumber both read as 1, while an unset appearChance reads as 0.
		/// </summary>
		public static int DefaultItemId = 1;
		public static int DefaultItemNumber = 1;
		public static int DefaultAppearChance = 0;
		public static int DefaultMoney = 1;
		public ConfigMission()
		{
		}
		public ConfigMission(ConfigMission data)
		{
			OverrideData(data);
		}
		/// <summary>
		/// A source value of exactly int.MaxValue cannot be copied, because it reads as unset.
		/// </summary>
		public void OverrideData(ConfigMission data)
		{
			if (data.itemId != int.MaxValue) itemId = data.itemId;
			if (data.itemNumber != int.MaxValue) itemNumber = data.itemNumber;
			if (data.appearChance != int.MaxValue) appearChance = data.appearChance;
			if (data.money != int.MaxValue) money = data.money;
		}
		public static int Count
		{
			get
			{
				return DataCount;
			}
		}
		public int ItemId
		{
			get
			{
				if (itemId == int.MaxValue) return DefaultItemId;
				return itemId;
			}
			set
			{
				itemId = value;
			}
		}
		public int ItemNumber
		{
			get
			{
				if (itemNumber == int.MaxValue) return DefaultItemNumber;
				return itemNumber;
			}
			set
			{
				itemNumber = value;
			}
		}
		/// <summary>
		/// Here an unset chance reads as 0, while in the mission list table the same field defaults
		/// to 1.
		/// </summary>
		public int AppearChance
		{
			get
			{
				if (appearChance == int.MaxValue) return DefaultAppearChance;
				return appearChance;
			}
			set
			{
				appearChance = value;
			}
		}
		public int Money
		{
			get
			{
				if (money == int.MaxValue) return DefaultMoney;
				return money;
			}
			set
			{
				money = value;
			}
		}
		public string ToString()
		{
			return "{ itemId = " + itemId + " itemNumber = " + itemNumber + " appearChance = " + appearChance + " money = " + money + " }";
		}
		/// <summary>
		/// Loads ConfigMission.json with the same blocking read, replace-the-table and mod-loading
		/// order as the other tables.
		/// </summary>
		public static void initData()
		{
			Table.Clear();
			var www = new WWW(Config.filepath + "Config/ConfigMission.json");
			while (!www.isDone) { }
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMission>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigMission");
		}

	}
	/// <summary>
	/// One record of the mission list table; its two array fields use null as the unset marker.
	/// </summary>
	public class ConfigMissionList : DBBase
	{
		public int BaseDataID = int.MaxValue;
		protected int level = int.MaxValue;
		/// <summary>
		/// Left null when the JSON omits it; MissionIds then supplies the shared default array
		/// holding 1.
		/// </summary>
		protected int[] missionIds;
		protected int[] rewardItemIds;
		protected int appearChance = int.MaxValue;
		public static Dictionary<int, ConfigMissionList> Table = new Dictionary<int, ConfigMissionList>();

		/// <summary>
		/// A missing key logs the key and falls back to the first enumerated record; an empty table
		/// makes First throw.
		/// </summary>
		public static ConfigMissionList get(int key)
		{
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigMissionList not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static int getLevel(int key)
		{
			var data = get(key);
			if (data != null) return data.Level;
			return DefaultLevel;
		}
		/// <summary>
		/// Returns the stored array or the shared default, never a copy, so callers must not write
		/// into it.
		/// </summary>
		public static int[] getMissionIds(int key)
		{
			var data = get(key);
			if (data != null) return data.MissionIds;
			return DefaultMissionIds;
		}
		public static int[] getRewardItemIds(int key)
		{
			var data = get(key);
			if (data != null) return data.RewardItemIds;
			return DefaultRewardItemIds;
		}
		public static int getAppearChance(int key)
		{
			var data = get(key);
			if (data != null) return data.AppearChance;
			return DefaultAppearChance;
		}
		public static short DataCount = 0;
		public static int DefaultLevel = 1;
		/// <summary>
		/// Shared by every list with missionIds unset, so an edit to it alters all of them.
		/// </summary>
		public static int[] DefaultMissionIds = new int[] { 1 };
		public static int[] DefaultRewardItemIds = new int[1] { 0 };
		public static int DefaultAppearChance = 1;
		public ConfigMissionList()
		{
		}
		public ConfigMissionList(ConfigMissionList data)
		{
			OverrideData(data);
		}
		/// <summary>
		/// Non-null source arrays are assigned by reference, so the two records then share them.
		/// </summary>
		public void OverrideData(ConfigMissionList data)
		{
			if (data.level != int.MaxValue) level = data.level;
			if (data.missionIds != null) missionIds = data.missionIds;
			if (data.rewardItemIds != null) rewardItemIds = data.rewardItemIds;
			if (data.appearChance != int.MaxValue) appearChance = data.appearChance;
		}
		public static int Count
		{
			get
			{
				return DataCount;
			}
		}
		public int Level
		{
			get
			{
				if (level == int.MaxValue) return DefaultLevel;
				return level;
			}
			set
			{
				level = value;
			}
		}
		/// <summary>
		/// Example: a list whose JSON omits missionIds returns DefaultMissionIds, the array { 1 }.
		/// </summary>
		public int[] MissionIds
		{
			get
			{
				if (missionIds == null) return DefaultMissionIds;
				return missionIds;
			}
			set
			{
				missionIds = value;
			}
		}
		public int[] RewardItemIds
		{
			get
			{
				if (rewardItemIds == null) return DefaultRewardItemIds;
				return rewardItemIds;
			}
			set
			{
				rewardItemIds = value;
			}
		}
		public int AppearChance
		{
			get
			{
				if (appearChance == int.MaxValue) return DefaultAppearChance;
				return appearChance;
			}
			set
			{
				appearChance = value;
			}
		}
		/// <summary>
		/// Arrays are formatted through listDesc from DBBase, and unset scalars print as
		/// 2147483647.
		/// </summary>
		public string ToString()
		{
			return "{ level = " + level + " missionIds = " + listDesc(missionIds) + " rewardItemIds = " + listDesc(rewardItemIds) + " appearChance = " + appearChance + " }";
		}
		/// <summary>
		/// Loads ConfigMissionList.json with the same blocking read, replace-the-table and
		/// mod-loading order as the other tables.
		/// </summary>
		public static void initData()
		{
			Table.Clear();
			var www = new WWW(Config.filepath + "Config/ConfigMissionList.json");
			while (!www.isDone) { }
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMissionList>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigMissionList");
		}

	}
	/// <summary>
	/// One record of the model table; type and sex use the int.MaxValue marker, and name and the
	/// three arrays use null.
	/// </summary>
	public class ConfigModel : DBBase
	{
		public int BaseDataID = int.MaxValue;
		protected int type = int.MaxValue;
		protected string name;
		protected int sex = int.MaxValue;
		protected int[] bodyId;
		protected int[] hairType;
		protected int[] mark;
		public static Dictionary<int, ConfigModel> Table = new Dictionary<int, ConfigModel>();

		/// <summary>
		/// A missing key logs the key and returns the first enumerated record; an empty table makes
		/// First throw.
		/// </summary>
		public static ConfigModel get(int key)
		{
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigModel not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static int getType(int key)
		{
			var data = get(key);
			if (data != null) return data.Type;
			return DefaultType;
		}
		public static string getName(int key)
		{
			var data = get(key);
			if (data != null) return data.Name;
			return DefaultName;
		}
		public static int getSex(int key)
		{
			var data = get(key);
			if (data != null) return data.Sex;
			return DefaultSex;
		}
		/// <summary>
		/// A model that omits bodyId gets the shared default array { 1 }.
		/// </summary>
		public static int[] getBodyId(int key)
		{
			var data = get(key);
			if (data != null) return data.BodyId;
			return DefaultBodyId;
		}
		public static int[] getHairType(int key)
		{
			var data = get(key);
			if (data != null) return data.HairType;
			return DefaultHairType;
		}
		public static int[] getMark(int key)
		{
			var data = get(key);
			if (data != null) return data.Mark;
			return DefaultMark;
		}
		/// <summary>
		/// Count reads this value, and no code in this class assigns it after this initializer.
		/// </summary>
		public static short DataCount = 0;
		public static int DefaultType = 1;
		public static string DefaultName = "Model-100";
		public static int DefaultSex = 0;
		/// <summary>
		/// Shared array instance: writing into the array returned for one unset model changes it
		/// for every unset model.
		/// </summary>
		public static int[] DefaultBodyId = new int[1] { 1 };
		public static int[] DefaultHairType = new int[1] { 0 };
		public static int[] DefaultMark = new int[1] { 0 };
		public ConfigModel()
		{
		}
		public ConfigModel(ConfigModel data)
		{
			OverrideData(data);
		}
		/// <summary>
		/// Copies only the set fields of the source; array fields are shared by reference
		/// afterwards.
		/// </summary>
		public void OverrideData(ConfigModel data)
		{
			if (data.type != int.MaxValue) type = data.type;
			if (data.name != null) name = data.name;
			if (data.sex != int.MaxValue) sex = data.sex;
			if (data.bodyId != null) bodyId = data.bodyId;
			if (data.hairType != null) hairType = data.hairType;
			if (data.mark != null) mark = data.mark;
		}
		public static int Count
		{
			get
			{
				return DataCount;
			}
		}
		public int Type
		{
			get
			{
				if (type == int.MaxValue) return DefaultType;
				return type;
			}
			set
			{
				type = value;
			}
		}
		public string Name
		{
			get
			{
				if (name == null) return DefaultName;
				return name;
			}
			set
			{
				name = value;
			}
		}
		public int Sex
		{
			get
			{
				if (sex == int.MaxValue) return DefaultSex;
				return sex;
			}
			set
			{
				sex = value;
			}
		}
		/// <summary>
		/// Returns the shared DefaultBodyId when unset; setting null restores that fallback.
		/// </summary>
		public int[] BodyId
		{
			get
			{
				if (bodyId == null) return DefaultBodyId;
				return bodyId;
			}
			set
			{
				bodyId = value;
			}
		}
		public int[] HairType
		{
			get
			{
				if (hairType == null) return DefaultHairType;
				return hairType;
			}
			set
			{
				hairType = value;
			}
		}
		public int[] Mark
		{
			get
			{
				if (mark == null) return DefaultMark;
				return mark;
			}
			set
			{
				mark = value;
			}
		}
		/// <summary>
		/// Prints the raw fields, so an unset name appears as empty text and not as "Model-100".
		/// </summary>
		public string ToString()
		{
			return "{ type = " + type + " name = " + name + " sex = " + sex + " bodyId = " + listDesc(bodyId) + " hairType = " + listDesc(hairType) + " mark = " + listDesc(mark) + " }";
		}
		/// <summary>
		/// Loads ConfigModel.json with the same blocking read, replace-the-table and mod-loading
		/// order as the other tables.
		/// </summary>
		public static void initData()
		{
			Table.Clear();
			var www = new WWW(Config.filepath + "Config/ConfigModel.json");
			while (!www.isDone) { }
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigModel>>(www.text);
			www.Dispose();
			// Runs last, after the base table is assigned, so Workshop.LoadModsConfig sees every
			// model from the JSON file.
			Workshop.LoadModsConfig(Table, "ConfigModel");
		}

	}
}
