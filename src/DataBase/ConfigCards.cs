/*
 * Holds card configuration rows in a static dictionary keyed by integer id. Each column is served
 * through a property that replaces the unset marker (int.MaxValue for ints, null for strings and
 * arrays) with a static default. initData fills Table from a JSON file and then hands it to
 * Workshop.LoadModsConfig. get and the static getX(key) helpers read from it, substituting the
 * first row for unknown keys, and OverrideData layers set columns from one row onto another, which
 * the copy constructor uses to clone.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;
using UnityEngine;
namespace DataBase
{
    public class ConfigCards : DBBase
    {
		#region 属性列表
		
		public ConfigCards()
        {
			
        }
        public ConfigCards(ConfigCards data)
        {
            OverrideData(data);
        }
        /// <summary>
        /// Copies only columns that are set in data. For example, a data row with just texture set
        /// changes this row's texture and leaves name, type, index and the rest as they were.
        /// </summary>
        public void OverrideData(ConfigCards data)
        {
			
			if(data.name!=null)
			{
				name=data.name;
			}
			if(data.type!=int.MaxValue)
			{
				type=data.type;
			}
			if(data.index!=int.MaxValue)
			{
				index=data.index;
			}
			if(data.equipBuffId!=int.MaxValue)
			{
				equipBuffId=data.equipBuffId;
			}
			// The three int array columns (setBuffID, unlockId and unlockNum) are copied by
			// reference, so both rows share those arrays afterwards. Each is copied on its own.
			if(data.setBuffID!=null)
			{
				setBuffID=data.setBuffID;
			}
			if(data.unlockId!=null)
			{
				unlockId=data.unlockId;
			}
			if(data.unlockNum!=null)
			{
				unlockNum=data.unlockNum;
			}
			if(data.shape!=int.MaxValue)
			{
				shape=data.shape;
			}
			if(data.texture!=null)
			{
				texture=data.texture;
			}
			if(data.description!=null)
			{
				description=data.description;
			}
        }
/// <summary>
/// Same int.MaxValue start as the int columns; not touched by OverrideData or ToString.
/// </summary>
public int BaseDataID=int.MaxValue;
		///<summary>
        ///表数据
        /// </summary>
        public static Dictionary<int, ConfigCards> Table = new Dictionary<int, ConfigCards>();
		///<summary>
        ///数据数量
        /// </summary>
        public static short DataCount;
		///<summary>
		///按key返回
		///</summary>
		public static ConfigCards get(int key)
		{
			// Missing keys are logged with MonoBehaviour.print and answered with the first value
			// of Table, so a bad card id returns another card rather than null. An empty Table
			// makes First throw InvalidOperationException.
			if(!Table.ContainsKey(key))
			{
                MonoBehaviour.print("ConfigCards not contains key:"+key);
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
		/// 卡片名称
		/// </summary>
		protected string name;
        /// <summary>
		/// 卡片名称
		/// </summary>
		public string Name
        {
            get { if(name==null) return DefaultName; else
				return name; }
            set { name = value; }
        }
        /// <summary>
		/// 卡片名称
		/// </summary>
		public static string DefaultName="CardsName-100";
		public static string getName(int key)
		{
		// get never yields null for a missing key, so the null branch below is reached only for a
		// null value stored in Table.
		ConfigCards data=get(key);
			if(data!=null)
				return data.Name;
			return DefaultName;
		}
		/// <summary>
		/// 卡片类型
		/// </summary>
		protected int type=2147483647;
        /// <summary>
		/// 卡片类型
		/// </summary>
		public int Type
        {
            get { if(type==2147483647) return DefaultType; else
				return type; }
            set { type = value; }
        }
        /// <summary>
		/// 卡片类型
		/// </summary>
		public static int DefaultType=1;
		public static int getType(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.Type;
			return DefaultType;
		}
		/// <summary>
		/// 序号
		/// </summary>
		protected int index=2147483647;
        /// <summary>
		/// 序号
		/// </summary>
		public int Index
        {
            get { if(index==2147483647) return DefaultIndex; else
				return index; }
            set { index = value; }
        }
        /// <summary>
		/// 序号
		/// </summary>
		public static int DefaultIndex;
		public static int getIndex(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.Index;
			return DefaultIndex;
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
		ConfigCards data=get(key);
			if(data!=null)
				return data.EquipBuffId;
			return DefaultEquipBuffId;
		}
		/// <summary>
		/// 套牌buff
		/// </summary>
		protected int[] setBuffID;
        /// <summary>
		/// 套牌buff
		/// </summary>
		public int[] SetBuffID
        {
            get { if(setBuffID==null) return DefaultSetBuffID; else
				return setBuffID; }
            set { setBuffID = value; }
        }
        /// <summary>
		/// 套牌buff
		/// </summary>
		public static int[] DefaultSetBuffID=new int[1];
		public static int[] getSetBuffID(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.SetBuffID;
			return DefaultSetBuffID;
		}
		/// <summary>
		/// 解锁条件
		/// </summary>
		protected int[] unlockId;
        /// <summary>
		/// 解锁条件
		/// </summary>
		public int[] UnlockId
        {
            // An unset row gets the shared one-element array holding 0, the same instance for
            // every such row, so writing into the returned array changes it for all of them.
            get { if(unlockId==null) return DefaultUnlockId; else
				return unlockId; }
            set { unlockId = value; }
        }
        /// <summary>
		/// 解锁条件
		/// </summary>
		public static int[] DefaultUnlockId=new int[1];
		public static int[] getUnlockId(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.UnlockId;
			return DefaultUnlockId;
		}
		/// <summary>
		/// 解锁时需要的条件参数
		/// </summary>
		protected int[] unlockNum;
        /// <summary>
		/// 解锁时需要的条件参数
		/// </summary>
		public int[] UnlockNum
        {
            get { if(unlockNum==null) return DefaultUnlockNum; else
				return unlockNum; }
            set { unlockNum = value; }
        }
        /// <summary>
		/// 解锁时需要的条件参数
		/// </summary>
		public static int[] DefaultUnlockNum=new int[1];
		public static int[] getUnlockNum(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.UnlockNum;
			return DefaultUnlockNum;
		}
		/// <summary>
		/// 斩杀目标形状-0一般目标 1斩杀战斗中的目标 2斩杀死亡目标 
		/// </summary>
		protected int shape=2147483647;
        /// <summary>
		/// 斩杀目标形状-0一般目标 1斩杀战斗中的目标 2斩杀死亡目标 
		/// </summary>
		public int Shape
        {
            // Example: a row without shape reads as DefaultShape, 1. A row with shape 0 reads as
            // 0, since only the 2147483647 sentinel triggers the fallback.
            get { if(shape==2147483647) return DefaultShape; else
				return shape; }
            set { shape = value; }
        }
        /// <summary>
		/// 斩杀目标形状-0一般目标 1斩杀战斗中的目标 2斩杀死亡目标 
		/// </summary>
		public static int DefaultShape=1;
		public static int getShape(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.Shape;
			return DefaultShape;
		}
		/// <summary>
		/// 图片
		/// </summary>
		protected string texture;
        /// <summary>
		/// 图片
		/// </summary>
		public string Texture
        {
            get { if(texture==null) return DefaultTexture; else
				return texture; }
            set { texture = value; }
        }
        /// <summary>
		/// 图片
		/// </summary>
		public static string DefaultTexture="0";
		public static string getTexture(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.Texture;
			return DefaultTexture;
		}
		/// <summary>
		/// 描述
		/// </summary>
		protected string description;
        /// <summary>
		/// 描述
		/// </summary>
		public string Description
        {
            get { if(description==null) return DefaultDescription; else
				return description; }
            set { description = value; }
        }
        /// <summary>
		/// 描述
		/// </summary>
		public static string DefaultDescription="CardsDescription-100";
		public static string getDescription(int key)
		{
		ConfigCards data=get(key);
			if(data!=null)
				return data.Description;
			return DefaultDescription;
		}
		#endregion 属性列表
        

		#region 用于数据初始化，解析，读写
		///<summary>
        ///从端口获取配置信息
        ///</summary>
        public static void initData()
        {
            // Clearing happens on the old dictionary before the reload replaces Table, so
            // references taken earlier are left empty.
            Table.Clear();
            
            // Blocks in the isDone loop until the whole JSON file has been read.
            WWW www = new WWW(Config.filepath + "Config/ConfigCards.json");
while (!www.isDone) ;
			// Columns a row's JSON omits keep their sentinels and read as defaults; keys must
			// parse as ints.
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigCards>>(www.text);  
			www.Dispose();
            // Runs only after the base table is deserialized, passing that dictionary and the name
            // ConfigCards.
            Workshop.LoadModsConfig<ConfigCards>(Table,"ConfigCards");
        }
		
#endregion 用于数据初始化，解析，读写
        /// <summary>
        /// Shows raw fields, so unset columns appear as 2147483647 or empty text instead of their
        /// defaults. The three arrays go through listDesc.
        /// </summary>
        public string ToString()
		{
				return "{ " 
				+"name = "+name
				+" type = "+type
				+" index = "+index
				+" equipBuffId = "+equipBuffId
				+" setBuffID = "+listDesc(setBuffID)
				+" unlockId = "+listDesc(unlockId)
				+" unlockNum = "+listDesc(unlockNum)
				+" shape = "+shape
				+" texture = "+texture
				+" description = "+description
				+" }";
		}
    }
}
