/*
 * Loads plating records from ConfigPlating.json into the static Table, keyed by int, and serves
 * them through get and the per-field getX helpers. Each property returns its static Default while
 * its backing field is unset, which means int.MaxValue for numbers and null for strings and
 * arrays. OverrideData merges only the fields that are set, so one record can be layered over
 * another. initData must run before any lookup, because get reads from Table.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigPlating : DBBase {
		public static Dictionary<int, ConfigPlating> Table = new Dictionary<int, ConfigPlating>();
		public static short DataCount = 0;
		public static string DefaultName = "PlatingName-100";
		public static int[] DefaultTargetType = new int[]{10,11,12,13,14,15,51,52,57,58,60};
		public static int DefaultLevel = 1;
		public static int DefaultType = 1;
		public static int DefaultPlatingType = 0;
		public static float DefaultEffect = 20001f;
		public static float DefaultRepairCoefficient = 0.05f;

		/// <summary>
		/// A missing key prints a message and returns the first entry in enumeration order instead
		/// of failing. If Table is empty, as it is before initData runs, First throws
		/// InvalidOperationException.
		/// </summary>
		public static ConfigPlating get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigPlating not contains key:{key}");
				return Table.Values.First();
			}
			return Table[key];
		}
		
    	public static string getName (int key) {
    		var data = get(key);
			// get never returns null for a missing key, so this branch runs only when the table
			// holds a null entry for the key.
			if (data != null)
			{
				return data.Name;
			}
			return DefaultName;
    	}

    	public static int[] getTargetType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.TargetType;
			}
			return DefaultTargetType;
    	}

    	public static int getLevel (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Level;
			}
			return DefaultLevel;
    	}

    	public static int getType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Type;
			}
			return DefaultType;
    	}

    	public static int getPlatingType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.PlatingType;
			}
			return DefaultPlatingType;
    	}

    	public static float getEffect (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Effect;
			}
			return DefaultEffect;
    	}

    	public static float getRepairCoefficient (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.RepairCoefficient;
			}
			return DefaultRepairCoefficient;
    	}

		public static void initData() {
			Table.Clear();
			// The loop on isDone spins until the request ends, so initData blocks the calling
			// thread for the whole load.
			var www = new WWW($"{Config.filepath}Config/ConfigPlating.json");
			while (!www.isDone);
			// Replaces Table with a new dictionary built from the JSON object, whose keys must
			// parse as ints.
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPlating>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigPlating");
		}

		public int BaseDataID = int.MaxValue;
			
		/// <summary>
		/// int.MaxValue marks an unset field: OverrideData skips it and the property returns the
		/// Default. A real stored value of int.MaxValue therefore reads as unset.
		/// </summary>
		protected int level = int.MaxValue; 		
		protected int type = int.MaxValue; 		
		protected int platingType = int.MaxValue; 		
		/// <summary>
		/// For floats the sentinel is int.MaxValue converted to 2147483648f. Every comparison
		/// converts int.MaxValue the same way, so an unset float still matches.
		/// </summary>
		protected float effect = int.MaxValue; 		
		protected float repairCoefficient = int.MaxValue; 				
		protected string name; 		
		protected int[] targetType; 					
		public ConfigPlating(){}
		
		public ConfigPlating(ConfigPlating data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// Copies only the fields set in data and keeps the rest. For example, if this record has
		/// level 3 and data sets only effect, the result keeps level 3 and takes data's effect.
		/// Arrays are shared by reference.
		/// </summary>
		public void OverrideData(ConfigPlating data) {
			if (data.name != null)
			{
				name = data.name;
			}
			if (data.targetType != null)
			{
				targetType = data.targetType;
			}
			if (data.level != int.MaxValue)
			{
				level = data.level;
			}
			if (data.type != int.MaxValue)
			{
				type = data.type;
			}
			if (data.platingType != int.MaxValue)
			{
				platingType = data.platingType;
			}
			if (data.effect != int.MaxValue)
			{
				effect = data.effect;
			}
			if (data.repairCoefficient != int.MaxValue)
			{
				repairCoefficient = data.repairCoefficient;
			}		
		}
		
		public static int Count => DataCount;

		/// <summary>
		/// 表名
		/// </summary>
		public string Name
		{
			get => name ?? DefaultName;
			set => name = value;
		}
		/// <summary>
		/// 目标类型 [目标类型]
		/// </summary>
		public int[] TargetType
		{
			get => targetType ?? DefaultTargetType;
			set => targetType = value;
		}
		/// <summary>
		/// 补片等级 [补片等级]
		/// </summary>
		public int Level
		{
			get => level == int.MaxValue ? DefaultLevel : level;
			set => level = value;
		}
		/// <summary>
		/// 装甲[1]/基盘[2] [装甲（1）/基盘（2）]
		/// </summary>
		public int Type
		{
			get => type == int.MaxValue ? DefaultType : type;
			set => type = value;
		}
		/// <summary>
		/// 补片的类型 [补片类型]
		/// </summary>
		public int PlatingType
		{
			get => platingType == int.MaxValue ? DefaultPlatingType : platingType;
			set => platingType = value;
		}
		/// <summary>
		/// 效果 [修复血量为百分比或者数值；修复护盾增加护盾上限；反伤为百分比或者数值；减速为减少速度至某数值]
		/// </summary>
		public float Effect
		{
			get => effect == int.MaxValue ? DefaultEffect : effect;
			set => effect = value;
		}
		/// <summary>
		/// 单次修复系数 [视补片品质而定]
		/// </summary>
		public float RepairCoefficient
		{
			get => repairCoefficient == int.MaxValue ? DefaultRepairCoefficient : repairCoefficient;
			set => repairCoefficient = value;
		}
		/// <summary>
		/// Shows the raw fields, so unset numbers print the sentinel and unset strings print empty.
		/// Because it lacks override, it runs only through a ConfigPlating-typed reference.
		/// </summary>
		public string ToString()
		{
			return $"{{ name = {name} targetType = {listDesc(targetType)} level = {level} type = {type} platingType = {platingType} effect = {effect} repairCoefficient = {repairCoefficient} }}";
		}
	}
}
