/*
 * Loads terrain records from ConfigTerrain.json into the static Table, keyed by int, and then
 * hands the table to Workshop.LoadModsConfig. Each property returns its backing field, or the
 * static Default when the field is unset (int.MaxValue for numbers, null for strings). The getX
 * helpers go through get, so they need initData to have run, and for unknown keys they return the
 * first entry's values.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigTerrain : DBBase {
		public static Dictionary<int, ConfigTerrain> Table = new Dictionary<int, ConfigTerrain>();
		public static short DataCount = 0;
		public static string DefaultName = "TerrainName-100";
		public static int DefaultLevel = 0;
		public static int DefaultDropItem = 0;
		public static int DefaultBaseTerrain = 903;
		public static float DefaultSpeedEffect = 1f;
		public static string DefaultTexture = "Terrain/Lake";
		public static string DefaultMiniMapColor = "#3F4C52";

		/// <summary>
		/// An unknown key prints a message and falls back to the first entry. An empty Table makes
		/// First throw.
		/// </summary>
		public static ConfigTerrain get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigTerrain not contains key:{key}");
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

    	public static int getLevel (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Level;
			}
			return DefaultLevel;
    	}

    	public static int getDropItem (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.DropItem;
			}
			return DefaultDropItem;
    	}

    	public static int getBaseTerrain (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.BaseTerrain;
			}
			return DefaultBaseTerrain;
    	}

    	public static float getSpeedEffect (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.SpeedEffect;
			}
			return DefaultSpeedEffect;
    	}

    	public static string getTexture (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Texture;
			}
			return DefaultTexture;
    	}

    	public static string getMiniMapColor (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.MiniMapColor;
			}
			return DefaultMiniMapColor;
    	}

		public static void initData() {
			// Clearing before reassignment empties the old dictionary object.
			Table.Clear();
			// The loop on isDone makes the load synchronous on the calling thread.
			var www = new WWW($"{Config.filepath}Config/ConfigTerrain.json");
			while (!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigTerrain>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigTerrain");
		}

		public int BaseDataID = int.MaxValue;
			
		protected int level = int.MaxValue; 		
		protected int dropItem = int.MaxValue; 		
		protected int baseTerrain = int.MaxValue; 		
		/// <summary>
		/// speedEffect is a float holding int.MaxValue converted to 2147483648f. The comparisons in
		/// OverrideData and SpeedEffect convert int.MaxValue the same way, so an unset value
		/// matches and reads as 1.
		/// </summary>
		protected float speedEffect = int.MaxValue; 		
		protected string name; 		
		protected string texture; 		
		protected string miniMapColor; 		
		public ConfigTerrain(){}
		
		public ConfigTerrain(ConfigTerrain data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// Copies only the fields set in data. For example, data with only texture set replaces the
		/// texture and keeps level, speedEffect and the rest.
		/// </summary>
		public void OverrideData(ConfigTerrain data) {
			if (data.name != null)
			{
				name = data.name;
			}
			if (data.level != int.MaxValue)
			{
				level = data.level;
			}
			if (data.dropItem != int.MaxValue)
			{
				dropItem = data.dropItem;
			}
			if (data.baseTerrain != int.MaxValue)
			{
				baseTerrain = data.baseTerrain;
			}
			if (data.speedEffect != int.MaxValue)
			{
				speedEffect = data.speedEffect;
			}
			if (data.texture != null)
			{
				texture = data.texture;
			}
			if (data.miniMapColor != null)
			{
				miniMapColor = data.miniMapColor;
			}		
		}
		
		/// <summary>
		/// Returns DataCount, not Table.Count.
		/// </summary>
		public static int Count => DataCount;

		/// <summary>
		/// 地形名
		/// </summary>
		public string Name
		{
			get => name ?? DefaultName;
			set => name = value;
		}
		/// <summary>
		/// 地形层级
		/// </summary>
		public int Level
		{
			get => level == int.MaxValue ? DefaultLevel : level;
			set => level = value;
		}
		/// <summary>
		/// 挖掘掉落物 
		/// </summary>
		public int DropItem
		{
			get => dropItem == int.MaxValue ? DefaultDropItem : dropItem;
			set => dropItem = value;
		}
		/// <summary>
		/// 基础地形
		/// </summary>
		public int BaseTerrain
		{
			get => baseTerrain == int.MaxValue ? DefaultBaseTerrain : baseTerrain;
			set => baseTerrain = value;
		}
		/// <summary>
		/// 加速片效果
		/// </summary>
		public float SpeedEffect
		{
			get => speedEffect == int.MaxValue ? DefaultSpeedEffect : speedEffect;
			set => speedEffect = value;
		}
		/// <summary>
		/// 地块素材
		/// </summary>
		public string Texture
		{
			get => texture ?? DefaultTexture;
			set => texture = value;
		}
		/// <summary>
		/// 小地图颜色
		/// </summary>
		public string MiniMapColor
		{
			get => miniMapColor ?? DefaultMiniMapColor;
			set => miniMapColor = value;
		}
		/// <summary>
		/// Prints the raw fields, unlike the properties: an unset speedEffect shows the sentinel
		/// and an unset texture prints empty.
		/// </summary>
		public string ToString()
		{
			return $"{{ name = {name} level = {level} dropItem = {dropItem} baseTerrain = {baseTerrain} speedEffect = {speedEffect} texture = {texture} miniMapColor = {miniMapColor} }}";
		}
	}
}
