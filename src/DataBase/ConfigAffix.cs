/*
 * Holds affix records loaded from Config/ConfigAffix.json into the static Table, keyed by integer
 * id. initData loads the file and passes the table to Workshop.LoadModsConfig. get looks up a
 * record, and each getX(key) reads a property that replaces an unset field with its static
 * default. The float fields mark unset with 2.147483647E+09F, which as a float is 2147483648, the
 * float nearest int.MaxValue. All float defaults are 0, so a stat left out of the JSON reads as 0.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Keplerth;

namespace DataBase
{
	public class ConfigAffix : DBBase
	{
		/// <summary>
		/// Json.NET fills this public field directly; it stays int.MaxValue when the JSON leaves it
		/// out.
		/// </summary>
		public int BaseDataID = 2147483647;
		
		protected string name;

		
		/// <summary>
		/// A missing key prints a message and returns the first record in Table's enumeration
		/// order. With an empty Table, First throws.
		/// </summary>
		public static ConfigAffix get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigAffix not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		
		public static string getName(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.Name;
			}
			else
				return DefaultName;
		}
		/// <summary>
		/// Json.NET sets this protected field through the AffixType setter. If the JSON leaves it
		/// out, it keeps int.MaxValue and reads as DefaultAffixType, which is 0.
		/// </summary>
		protected int affixType = 2147483647;

		
		public static int getAffixType(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.AffixType;
			}
			else
				return DefaultAffixType;
		}
		/// <summary>
		/// The exact float comparisons work because the initializer, OverrideData and the getter
		/// all use the same literal. A JSON value of 2147483647 or 2147483648 rounds to that float
		/// and would read as unset.
		/// </summary>
		protected float attackP = 2.147483647E+09F;

		
		public static float getAttackP(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.AttackP;
			}
			else
				return DefaultAttackP;
		}
		protected float atkSpeed = 2.147483647E+09F;

		
		public static float getAtkSpeed(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.AtkSpeed;
			}
			else
				return DefaultAtkSpeed;
		}
		protected float defenceP = 2.147483647E+09F;

		
		public static float getDefenceP(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.DefenceP;
			}
			else
				return DefaultDefenceP;
		}
		protected float penetrate = 2.147483647E+09F;

		
		public static float getPenetrate(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.Penetrate;
			}
			else
				return DefaultPenetrate;
		}
		protected float saveBulletRate = 2.147483647E+09F;

		
		public static float getSaveBulletRate(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.SaveBulletRate;
			}
			else
				return DefaultSaveBulletRate;
		}
		protected float curDurabilityP = 2.147483647E+09F;

		
		public static float getCurDurabilityP(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.CurDurabilityP;
			}
			else
				return DefaultCurDurabilityP;
		}
		protected float maxDurabilityP = 2.147483647E+09F;

		
		public static float getMaxDurabilityP(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.MaxDurabilityP;
			}
			else
				return DefaultMaxDurabilityP;
		}
		protected float repairCoefficient = 2.147483647E+09F;

		
		public static float getRepairCoefficient(int key) {
			ConfigAffix data = get(key);
			if (data != null) {
				return data.RepairCoefficient;
			}
			else
				return DefaultRepairCoefficient;
		}

		/// <summary>
		/// initData replaces this dictionary with a newly deserialized one, so references taken
		/// earlier keep the old, cleared instance.
		/// </summary>
		public static Dictionary<int, ConfigAffix> Table = new Dictionary<int, ConfigAffix>();
		public static short DataCount = 0;
		
		public static void initData() {
			Table.Clear();
			// The wait loop on the next line blocks the calling thread until the file has been
			// read.
			WWW www = new WWW(Config.filepath + "Config/ConfigAffix.json");
			while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int,ConfigAffix>>(www.text);
			www.Dispose();
			
			// Gets the already deserialized table and the name ConfigAffix.
			Workshop.LoadModsConfig<ConfigAffix>(Table, "ConfigAffix");
		}
		public static string DefaultName = "Affix-100";
		public static int DefaultAffixType = 0;
		public static float DefaultAttackP = 0f;
		public static float DefaultAtkSpeed = 0f;
		public static float DefaultDefenceP = 0f;
		public static float DefaultPenetrate = 0f;
		public static float DefaultSaveBulletRate = 0f;
		public static float DefaultCurDurabilityP = 0f;
		public static float DefaultMaxDurabilityP = 0f;
		public static float DefaultRepairCoefficient = 0f;

		public ConfigAffix() {}

		/// <summary>
		/// Fields that are unset in data stay at their markers, so the copy reads the same defaults
		/// as data.
		/// </summary>
		public ConfigAffix(ConfigAffix data) {
			OverrideData(data);
		}

		/*
		* 覆盖式写入
		* 未定义类型使用int.MaxValue或者null做区分
		*/
		public void OverrideData(ConfigAffix data) {
			// Only set fields are copied. For example, data with only attackP 0.2 set changes
			// attackP and leaves every other field of this record as it was.
			if (data.name != null)
				this.name = data.name;
			if (data.affixType != int.MaxValue)
				this.affixType = data.affixType;
			// Each float field is compared exactly against the same literal that its initializer
			// uses.
			if (data.attackP != 2.147483647E+09F)
				this.attackP = data.attackP;
			if (data.atkSpeed != 2.147483647E+09F)
				this.atkSpeed = data.atkSpeed;
			if (data.defenceP != 2.147483647E+09F)
				this.defenceP = data.defenceP;
			if (data.penetrate != 2.147483647E+09F)
				this.penetrate = data.penetrate;
			if (data.saveBulletRate != 2.147483647E+09F)
				this.saveBulletRate = data.saveBulletRate;
			if (data.curDurabilityP != 2.147483647E+09F)
				this.curDurabilityP = data.curDurabilityP;
			if (data.maxDurabilityP != 2.147483647E+09F)
				this.maxDurabilityP = data.maxDurabilityP;
			if (data.repairCoefficient != 2.147483647E+09F)
				this.repairCoefficient = data.repairCoefficient;
		}

		public static int Count {
			get { return DataCount; }
		}
		
		public string Name {
			get {
				if (name == null)
					return DefaultName;
				return name;
			}
			set { name = value; }
		}
		
		public int AffixType {
			get {
				if (affixType == int.MaxValue)
					return DefaultAffixType;
				return affixType;
			}
			set { affixType = value; }
		}
		
		/// <summary>
		/// Example: if attackP is absent from the JSON, it stays at the marker and reads as
		/// DefaultAttackP, which is 0; a stored 0.15 reads as 0.15.
		/// </summary>
		public float AttackP {
			get {
				if (attackP == 2.147483647E+09F)
					return DefaultAttackP;
				return attackP;
			}
			set { attackP = value; }
		}
		
		public float AtkSpeed {
			get {
				if (atkSpeed == 2.147483647E+09F)
					return DefaultAtkSpeed;
				return atkSpeed;
			}
			set { atkSpeed = value; }
		}
		
		public float DefenceP {
			get {
				if (defenceP == 2.147483647E+09F)
					return DefaultDefenceP;
				return defenceP;
			}
			set { defenceP = value; }
		}
		
		public float Penetrate {
			get {
				if (penetrate == 2.147483647E+09F)
					return DefaultPenetrate;
				return penetrate;
			}
			set { penetrate = value; }
		}
		
		public float SaveBulletRate {
			get {
				if (saveBulletRate == 2.147483647E+09F)
					return DefaultSaveBulletRate;
				return saveBulletRate;
			}
			set { saveBulletRate = value; }
		}
		
		public float CurDurabilityP {
			get {
				if (curDurabilityP == 2.147483647E+09F)
					return DefaultCurDurabilityP;
				return curDurabilityP;
			}
			set { curDurabilityP = value; }
		}
		
		public float MaxDurabilityP {
			get {
				if (maxDurabilityP == 2.147483647E+09F)
					return DefaultMaxDurabilityP;
				return maxDurabilityP;
			}
			set { maxDurabilityP = value; }
		}
		
		public float RepairCoefficient {
			get {
				if (repairCoefficient == 2.147483647E+09F)
					return DefaultRepairCoefficient;
				return repairCoefficient;
			}
			set { repairCoefficient = value; }
		}

		/// <summary>
		/// Prints the raw fields, so unset floats show the marker value rather than 0, and an unset
		/// name shows as empty text.
		/// </summary>
		public string ToString()
		{
			return "{ name = " + name + " affixType = " + affixType + " attackP = " + attackP + " atkSpeed = " + atkSpeed + " defenceP = " + defenceP + " penetrate = " + penetrate + " saveBulletRate = " + saveBulletRate + " curDurabilityP = " + curDurabilityP + " maxDurabilityP = " + maxDurabilityP + " repairCoefficient = " + repairCoefficient + " }";
		}
	}
}
