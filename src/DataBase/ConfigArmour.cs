/*
 * Holds armour configuration rows loaded from a JSON file into a static dictionary keyed by
 * integer id, and answers each column lookup with a fallback to a per-column static default. Each
 * column has a storage field that starts at a sentinel: int.MaxValue for numbers, null for arrays
 * and strings. A property's getter swaps that sentinel for the column's default, and a static
 * getX(key) helper reaches the row through get. initData has to fill Table before any lookup,
 * because get falls back to the first entry and an empty table makes that throw. OverrideData
 * layers one row over another by copying only non-sentinel values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;
using UnityEngine;
namespace DataBase
{
    public class ConfigArmour : DBBase
    {
		#region 属性列表
		
		public ConfigArmour()
        {
			
        }
        /// <summary>
        /// Builds a copy by starting from all-sentinel fields and then applying OverrideData, so
        /// only the columns set on data become set on the new row.
        /// </summary>
        public ConfigArmour(ConfigArmour data)
        {
            OverrideData(data);
        }
        /// <summary>
        /// Copies each column of data whose raw field is set onto this row and leaves the rest
        /// untouched. It reads the protected fields directly rather than the properties, so data's
        /// defaults never overwrite this row's values. BaseDataID is not copied.
        /// </summary>
        public void OverrideData(ConfigArmour data)
        {
			
			// Example: this row has defence 10 and data leaves defence at 2147483647, so the check
			// fails and defence stays 10. If data has defence 5, it becomes 5. A stored value of
			// exactly int.MaxValue can never be copied.
			if(data.defence!=int.MaxValue)
			{
				defence=data.defence;
			}
			if(data.equipBuffId!=int.MaxValue)
			{
				equipBuffId=data.equipBuffId;
			}
			// Array and string columns use null as their unset marker. An array is assigned by
			// reference, so after the copy both rows share the same array instance.
			if(data.specialEffectId!=null)
			{
				specialEffectId=data.specialEffectId;
			}
			if(data.affix!=null)
			{
				affix=data.affix;
			}
			if(data.armourTexturePath!=null)
			{
				armourTexturePath=data.armourTexturePath;
			}
			if(data.armourTextureName!=int.MaxValue)
			{
				armourTextureName=data.armourTextureName;
			}
			if(data.hatTexturePath!=null)
			{
				hatTexturePath=data.hatTexturePath;
			}
			if(data.hatTextureName!=int.MaxValue)
			{
				hatTextureName=data.hatTextureName;
			}
			if(data.hiddenAll!=int.MaxValue)
			{
				hiddenAll=data.hiddenAll;
			}
			if(data.dropItem!=null)
			{
				dropItem=data.dropItem;
			}
			if(data.dropChance!=null)
			{
				dropChance=data.dropChance;
			}
			if(data.dropNumber!=null)
			{
				dropNumber=data.dropNumber;
			}
        }
/// <summary>
/// Starts at the same int.MaxValue sentinel as the int columns; OverrideData and ToString leave it
/// out.
/// </summary>
public int BaseDataID=int.MaxValue;
		///<summary>
        ///表数据
        /// </summary>
        public static Dictionary<int, ConfigArmour> Table = new Dictionary<int, ConfigArmour>();
		///<summary>
        ///数据数量
        /// </summary>
        public static short DataCount;
		///<summary>
		///按key返回
		///</summary>
		public static ConfigArmour get(int key)
		{
			// Unknown keys do not throw: the miss is logged through MonoBehaviour.print and the
			// first value in the table is returned instead, so callers get a real row even for a
			// bad id. If Table is empty, First throws InvalidOperationException.
			if(!Table.ContainsKey(key))
			{
                MonoBehaviour.print("ConfigArmour not contains key:"+key);
                return Table.Values.First();
			}
			return Table[key];
		}
		/// <summary>
		/// count
		/// </summary>
		public static int Count
		{
            get { return DataCount; }
        }
		/// <summary>
		/// 防御力
		/// </summary>
		protected int defence=2147483647;
        /// <summary>
		/// 防御力
		/// </summary>
		public int Defence
        {
            // Example: a row whose JSON omits defence keeps the field at 2147483647, so this
            // returns DefaultDefence, which is 0 unless assigned elsewhere. A row with defence 12
            // returns 12.
            get { if(defence==2147483647) return DefaultDefence; else
				return defence; }
            set { defence = value; }
        }
        /// <summary>
		/// 防御力
		/// </summary>
		public static int DefaultDefence;
		public static int getDefence(int key)
		{
		// get never returns null for a missing key, so this null check only triggers when the
		// table itself stores a null row under the key.
		ConfigArmour data=get(key);
			if(data!=null)
				return data.Defence;
			return DefaultDefence;
		}
		/// <summary>
		/// 装备效果Buff
		/// </summary>
		protected int equipBuffId=2147483647;
        /// <summary>
		/// 装备效果Buff
		/// </summary>
		public int EquipBuffId
        {
            get { if(equipBuffId==2147483647) return DefaultEquipBuffId; else
				return equipBuffId; }
            set { equipBuffId = value; }
        }
        /// <summary>
		/// 装备效果Buff
		/// </summary>
		public static int DefaultEquipBuffId;
		public static int getEquipBuffId(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.EquipBuffId;
			return DefaultEquipBuffId;
		}
		/// <summary>
		/// 特效ID
		/// </summary>
		protected int[] specialEffectId;
        /// <summary>
		/// 特效ID
		/// </summary>
		public int[] SpecialEffectId
        {
            get { if(specialEffectId==null) return DefaultSpecialEffectId; else
				return specialEffectId; }
            set { specialEffectId = value; }
        }
        /// <summary>
		/// 特效ID
		/// </summary>
		public static int[] DefaultSpecialEffectId=new int[1];
		public static int[] getSpecialEffectId(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.SpecialEffectId;
			return DefaultSpecialEffectId;
		}
		/// <summary>
		/// 特效权重
		/// </summary>
		protected int[] affix;
        /// <summary>
		/// 特效权重
		/// </summary>
		public int[] Affix
        {
            get { if(affix==null) return DefaultAffix; else
				return affix; }
            set { affix = value; }
        }
        /// <summary>
		/// 特效权重
		/// </summary>
		public static int[] DefaultAffix=new int[1];
		public static int[] getAffix(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.Affix;
			return DefaultAffix;
		}
		/// <summary>
		/// 衣服图片路径
		/// </summary>
		protected string armourTexturePath;
        /// <summary>
		/// 衣服图片路径
		/// </summary>
		public string ArmourTexturePath
        {
            get { if(armourTexturePath==null) return DefaultArmourTexturePath; else
				return armourTexturePath; }
            set { armourTexturePath = value; }
        }
        /// <summary>
		/// 衣服图片路径
		/// </summary>
		public static string DefaultArmourTexturePath="Armour/";
		public static string getArmourTexturePath(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.ArmourTexturePath;
			return DefaultArmourTexturePath;
		}
		/// <summary>
		/// 装备图片ID
		/// </summary>
		protected int armourTextureName=2147483647;
        /// <summary>
		/// 装备图片ID
		/// </summary>
		public int ArmourTextureName
        {
            get { if(armourTextureName==2147483647) return DefaultArmourTextureName; else
				return armourTextureName; }
            set { armourTextureName = value; }
        }
        /// <summary>
		/// 装备图片ID
		/// </summary>
		public static int DefaultArmourTextureName;
		public static int getArmourTextureName(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.ArmourTextureName;
			return DefaultArmourTextureName;
		}
		/// <summary>
		/// 头上装备路径
		/// </summary>
		protected string hatTexturePath;
        /// <summary>
		/// 头上装备路径
		/// </summary>
		public string HatTexturePath
        {
            get { if(hatTexturePath==null) return DefaultHatTexturePath; else
				return hatTexturePath; }
            set { hatTexturePath = value; }
        }
        /// <summary>
		/// 头上装备路径
		/// </summary>
		public static string DefaultHatTexturePath="Hat/";
		public static string getHatTexturePath(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.HatTexturePath;
			return DefaultHatTexturePath;
		}
		/// <summary>
		/// 装备头上图片
		/// </summary>
		protected int hatTextureName=2147483647;
        /// <summary>
		/// 装备头上图片
		/// </summary>
		public int HatTextureName
        {
            get { if(hatTextureName==2147483647) return DefaultHatTextureName; else
				return hatTextureName; }
            set { hatTextureName = value; }
        }
        /// <summary>
		/// 装备头上图片
		/// </summary>
		public static int DefaultHatTextureName;
		public static int getHatTextureName(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.HatTextureName;
			return DefaultHatTextureName;
		}
		/// <summary>
		/// 隐藏全身
		/// </summary>
		protected int hiddenAll=2147483647;
        /// <summary>
		/// 隐藏全身
		/// </summary>
		public int HiddenAll
        {
            get { if(hiddenAll==2147483647) return DefaultHiddenAll; else
				return hiddenAll; }
            set { hiddenAll = value; }
        }
        /// <summary>
		/// 隐藏全身
		/// </summary>
		public static int DefaultHiddenAll;
		public static int getHiddenAll(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.HiddenAll;
			return DefaultHiddenAll;
		}
		/// <summary>
		/// 掉落物品
		/// </summary>
		protected int[] dropItem;
        /// <summary>
		/// 掉落物品
		/// </summary>
		public int[] DropItem
        {
            get { if(dropItem==null) return DefaultDropItem; else
				return dropItem; }
            set { dropItem = value; }
        }
        /// <summary>
		/// 掉落物品
		/// </summary>
		public static int[] DefaultDropItem=new int[1];
		public static int[] getDropItem(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.DropItem;
			return DefaultDropItem;
		}
		/// <summary>
		/// 掉落权重
		/// </summary>
		protected int[] dropChance;
        /// <summary>
		/// 掉落权重
		/// </summary>
		public int[] DropChance
        {
            get { if(dropChance==null) return DefaultDropChance; else
				return dropChance; }
            set { dropChance = value; }
        }
        /// <summary>
		/// 掉落权重
		/// </summary>
		public static int[] DefaultDropChance=new int[1];
		public static int[] getDropChance(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.DropChance;
			return DefaultDropChance;
		}
		/// <summary>
		/// 掉落数量权重
		/// </summary>
		protected int[] dropNumber;
        /// <summary>
		/// 掉落数量权重
		/// </summary>
		public int[] DropNumber
        {
            get { if(dropNumber==null) return DefaultDropNumber; else
				return dropNumber; }
            set { dropNumber = value; }
        }
        /// <summary>
		/// 掉落数量权重
		/// </summary>
		public static int[] DefaultDropNumber=new int[1];
		public static int[] getDropNumber(int key)
		{
		ConfigArmour data=get(key);
			if(data!=null)
				return data.DropNumber;
			return DefaultDropNumber;
		}
		#endregion 属性列表
        

		#region 用于数据初始化，解析，读写
		///<summary>
        ///从端口获取配置信息
        ///</summary>
        public static void initData()
        {
            // Empties the current dictionary instance first, so code still holding the old Table
            // reference sees no rows once the load begins. The assignment below then replaces
            // Table with a new dictionary.
            Table.Clear();
            
            // Loads the JSON from Config.filepath through Unity's WWW and spins on isDone until
            // the request finishes, so this call blocks the calling thread for the whole load.
            WWW www = new WWW(Config.filepath + "Config/ConfigArmour.json");
while (!www.isDone) ;
			// Expects a JSON object whose property names parse as ints. A column missing from a
			// row's object is never assigned, so its field keeps the sentinel and reads as its
			// default.
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigArmour>>(www.text);  
			www.Dispose();
            // Runs after the base table is in place, so Workshop.LoadModsConfig receives the newly
            // deserialized dictionary along with the table name.
            Workshop.LoadModsConfig<ConfigArmour>(Table,"ConfigArmour");
        }
		
#endregion 用于数据初始化，解析，读写
        /// <summary>
        /// Prints the raw fields rather than the properties, so unset ints show as 2147483647 and
        /// unset strings as empty text instead of their defaults. Arrays go through listDesc.
        /// </summary>
        public string ToString()
		{
				return "{ " 
				+"defence = "+defence
				+" equipBuffId = "+equipBuffId
				+" specialEffectId = "+listDesc(specialEffectId)
				+" affix = "+listDesc(affix)
				+" armourTexturePath = "+armourTexturePath
				+" armourTextureName = "+armourTextureName
				+" hatTexturePath = "+hatTexturePath
				+" hatTextureName = "+hatTextureName
				+" hiddenAll = "+hiddenAll
				+" dropItem = "+listDesc(dropItem)
				+" dropChance = "+listDesc(dropChance)
				+" dropNumber = "+listDesc(dropNumber)
				+" }";
		}
    }
}
