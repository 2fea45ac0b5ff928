/*
 * Loads special-effect records from ConfigSpecialEffect.json into the static Table, keyed by int.
 * All fields are strings or int arrays, with null meaning unset, and each property replaces null
 * with a static Default. The getX helpers resolve a key through get and read one property.
 * OverrideData layers one record over another by copying only non-null fields, and initData must
 * run before any lookup.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigSpecialEffect : DBBase {
		public static Dictionary<int, ConfigSpecialEffect> Table = new Dictionary<int, ConfigSpecialEffect>();
		public static short DataCount = 0;
		public static string DefaultName = "SpecialEffect-100";
		/// <summary>
		/// The default arrays hold zeros: new int[2] is {0, 0} and new int[1] is {0}. Each is a
		/// single shared instance returned for every record that leaves the field unset, so writing
		/// into it changes the default everywhere.
		/// </summary>
		public static int[] DefaultAttackAttachBuffSelf = new int[2];
		public static int[] DefaultOnHitAttachBuffSelf = new int[2];
		public static int[] DefaultAttackAttachBuffTarget = new int[1];
		public static int[] DefaultOnHitAttachBuffTarget = new int[2];
		public static string DefaultDescription = "SpecialEffectDes-100";

		/// <summary>
		/// Never returns null for a missing key: it prints the key and returns the first entry. It
		/// throws InvalidOperationException if Table is empty.
		/// </summary>
		public static ConfigSpecialEffect get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigSpecialEffect not contains key:{key}");
				return Table.Values.First();
			}
			return Table[key];
		}
		
    	public static string getName (int key) {
    		var data = get(key);
			// This null branch runs only for a key whose stored entry is itself null.
			if (data != null)
			{
				return data.Name;
			}
			return DefaultName;
    	}

    	public static int[] getAttackAttachBuffSelf (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.AttackAttachBuffSelf;
			}
			return DefaultAttackAttachBuffSelf;
    	}

    	public static int[] getOnHitAttachBuffSelf (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.OnHitAttachBuffSelf;
			}
			return DefaultOnHitAttachBuffSelf;
    	}

    	public static int[] getAttackAttachBuffTarget (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.AttackAttachBuffTarget;
			}
			return DefaultAttackAttachBuffTarget;
    	}

    	public static int[] getOnHitAttachBuffTarget (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.OnHitAttachBuffTarget;
			}
			return DefaultOnHitAttachBuffTarget;
    	}

    	public static string getDescription (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Description;
			}
			return DefaultDescription;
    	}

		public static void initData() {
			// Clears the current dictionary, and the next assignment then swaps in a newly built
			// one.
			Table.Clear();
			// Waits on isDone in a tight loop, which blocks the caller until the file is read.
			var www = new WWW($"{Config.filepath}Config/ConfigSpecialEffect.json");
			while (!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigSpecialEffect>>(www.text);
			www.Dispose();
			// Runs after deserialisation and receives the newly built Table together with this
			// table's name.
			Workshop.LoadModsConfig(Table, "ConfigSpecialEffect");
		}

		public int BaseDataID = int.MaxValue;
			
		protected string name; 		
		protected int[] attackAttachBuffSelf; 		
		protected int[] onHitAttachBuffSelf; 		
		protected int[] attackAttachBuffTarget; 		
		protected int[] onHitAttachBuffTarget; 		
		protected string description; 		
		public ConfigSpecialEffect(){}
		
		/// <summary>
		/// Because the new record starts all-null, the copy ends up with exactly data's non-null
		/// fields.
		/// </summary>
		public ConfigSpecialEffect(ConfigSpecialEffect data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// Assigns array references rather than copies, so after a merge both records share the
		/// same arrays. An empty array is non-null, so it does overwrite.
		/// </summary>
		public void OverrideData(ConfigSpecialEffect data) {
			if (data.name != null)
			{
				name = data.name;
			}
			if (data.attackAttachBuffSelf != null)
			{
				attackAttachBuffSelf = data.attackAttachBuffSelf;
			}
			if (data.onHitAttachBuffSelf != null)
			{
				onHitAttachBuffSelf = data.onHitAttachBuffSelf;
			}
			if (data.attackAttachBuffTarget != null)
			{
				attackAttachBuffTarget = data.attackAttachBuffTarget;
			}
			if (data.onHitAttachBuffTarget != null)
			{
				onHitAttachBuffTarget = data.onHitAttachBuffTarget;
			}
			if (data.description != null)
			{
				description = data.description;
			}		
		}
		
		public static int Count => DataCount;

		/// <summary>
		/// 特效名
		/// </summary>
		public string Name
		{
			get => name ?? DefaultName;
			set => name = value;
		}
		/// <summary>
		/// 攻击近战可附加自身buff [buff ID]
		/// </summary>
		public int[] AttackAttachBuffSelf
		{
			get => attackAttachBuffSelf ?? DefaultAttackAttachBuffSelf;
			set => attackAttachBuffSelf = value;
		}
		/// <summary>
		/// 受击可附加自身buff [buff ID]
		/// </summary>
		public int[] OnHitAttachBuffSelf
		{
			get => onHitAttachBuffSelf ?? DefaultOnHitAttachBuffSelf;
			set => onHitAttachBuffSelf = value;
		}
		/// <summary>
		/// 攻击目标可附加目标buff [buff ID]
		/// </summary>
		public int[] AttackAttachBuffTarget
		{
			get => attackAttachBuffTarget ?? DefaultAttackAttachBuffTarget;
			set => attackAttachBuffTarget = value;
		}
		/// <summary>
		/// 攻击命中对方可附加目标buff [buff ID]
		/// </summary>
		public int[] OnHitAttachBuffTarget
		{
			get => onHitAttachBuffTarget ?? DefaultOnHitAttachBuffTarget;
			set => onHitAttachBuffTarget = value;
		}
		/// <summary>
		/// 特效描述
		/// </summary>
		public string Description
		{
			get => description ?? DefaultDescription;
			set => description = value;
		}
		/// <summary>
		/// Concatenates the raw fields, so an unset name or description prints empty rather than
		/// its Default. Without override, object.ToString still applies through an object
		/// reference.
		/// </summary>
		public string ToString()
		{
			return "{ name = " + name + " attackAttachBuffSelf = " + listDesc(attackAttachBuffSelf)+ " onHitAttachBuffSelf = " + listDesc(onHitAttachBuffSelf)+ " attackAttachBuffTarget = " + listDesc(attackAttachBuffTarget)+ " onHitAttachBuffTarget = " + listDesc(onHitAttachBuffTarget)+ " description = " + description + " }" ;
		}
	}
}
