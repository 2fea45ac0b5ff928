/*
 * Holds buff configuration rows in a static dictionary keyed by integer id. Each row has general
 * settings, three parallel effect slots numbered 0 to 2 (an id, a target string and a float
 * value), a duration and several UI asset names. Rows come from a JSON file in initData and are
 * reached through get, either directly or via the static getX(key) helpers. Those helpers read the
 * property, so unset columns fall back to static defaults. Unset is marked by int.MaxValue for int
 * columns, 2147483647f for float columns and null for strings and arrays, and OverrideData merges
 * one row into another using the same markers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;
using UnityEngine;
namespace DataBase
{
    /// <summary>
    /// One buff row. The Default fields and Table are static and shared across rows, so changing a
    /// Default changes what every row without its own value reports.
    /// </summary>
    public class ConfigBuff : DBBase
    {
		#region 属性列表
		
		public ConfigBuff()
        {
			
        }
        /// <summary>
        /// Fields start at their sentinels, then OverrideData copies the set columns from data,
        /// giving a row equal to data in every set column.
        /// </summary>
        public ConfigBuff(ConfigBuff data)
        {
            OverrideData(data);
        }
        /// <summary>
        /// Merges data into this row column by column, comparing raw fields against their sentinels
        /// so a column left unset in data keeps this row's value. Example: this row has
        /// durationTime 5 and data has durationTime 2147483647f, so durationTime stays 5; if data
        /// has 3, it becomes 3.
        /// </summary>
        public void OverrideData(ConfigBuff data)
        {
			
			if(data.name!=null)
			{
				name=data.name;
			}
			if(data.effectType!=int.MaxValue)
			{
				effectType=data.effectType;
			}
			if(data.type!=int.MaxValue)
			{
				type=data.type;
			}
			if(data.level!=int.MaxValue)
			{
				level=data.level;
			}
			if(data.maxOverlayTimes!=int.MaxValue)
			{
				maxOverlayTimes=data.maxOverlayTimes;
			}
			if(data.canClean!=int.MaxValue)
			{
				canClean=data.canClean;
			}
			if(data.visable!=int.MaxValue)
			{
				visable=data.visable;
			}
			if(data.effectId0!=int.MaxValue)
			{
				effectId0=data.effectId0;
			}
			if(data.target0!=null)
			{
				target0=data.target0;
			}
			// Float columns use 2147483647f as the unset marker. As a float that literal rounds to
			// 2147483648, and the check matches because the field initializer and this comparison
			// use the same literal. Any stored float equal to that value is treated as unset.
			if(data.effectValue0!=2147483647f)
			{
				effectValue0=data.effectValue0;
			}
			if(data.effectId1!=int.MaxValue)
			{
				effectId1=data.effectId1;
			}
			if(data.target1!=null)
			{
				target1=data.target1;
			}
			if(data.effectValue1!=2147483647f)
			{
				effectValue1=data.effectValue1;
			}
			if(data.effectId2!=int.MaxValue)
			{
				effectId2=data.effectId2;
			}
			if(data.target2!=null)
			{
				target2=data.target2;
			}
			if(data.effectValue2!=2147483647f)
			{
				effectValue2=data.effectValue2;
			}
			if(data.durationTime!=2147483647f)
			{
				durationTime=data.durationTime;
			}
			if(data.detachOnHit!=int.MaxValue)
			{
				detachOnHit=data.detachOnHit;
			}
			if(data.backGround!=null)
			{
				backGround=data.backGround;
			}
			if(data.timeProgress!=null)
			{
				timeProgress=data.timeProgress;
			}
			if(data.icon!=null)
			{
				icon=data.icon;
			}
			if(data.buffParticle!=null)
			{
				buffParticle=data.buffParticle;
			}
			if(data.buffParticleTexture!=null)
			{
				buffParticleTexture=data.buffParticleTexture;
			}
			// Float array column: null means unset, and a set array is shared by reference with
			// data after the copy.
			if(data.overlayDesParameter!=null)
			{
				overlayDesParameter=data.overlayDesParameter;
			}
			if(data.description!=null)
			{
				description=data.description;
			}
        }
/// <summary>
/// Starts at the int.MaxValue sentinel like the int columns but is not part of OverrideData or
/// ToString.
/// </summary>
public int BaseDataID=int.MaxValue;
		///<summary>
        ///表数据
        /// </summary>
        public static Dictionary<int, ConfigBuff> Table = new Dictionary<int, ConfigBuff>();
		///<summary>
        ///数据数量
        /// </summary>
        public static short DataCount;
		///<summary>
		///按key返回
		///</summary>
		public static ConfigBuff get(int key)
		{
			// A miss logs the key via MonoBehaviour.print and falls back to the first value of
			// Table rather than failing, so a wrong buff id yields another row's data. Only an
			// empty Table makes First throw InvalidOperationException.
			if(!Table.ContainsKey(key))
			{
                MonoBehaviour.print("ConfigBuff not contains key:"+key);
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
		/// Buff名称
		/// </summary>
		protected string name;
        /// <summary>
		/// Buff名称
		/// </summary>
		public string Name
        {
            // Returns the stored name, or DefaultName when none was set. An empty string counts as
            // set and is returned as is.
            get { if(name==null) return DefaultName; else
				return name; }
            set { name = value; }
        }
        /// <summary>
		/// Buff名称
		/// </summary>
		public static string DefaultName="BuffName-100";
		public static string getName(int key)
		{
		// All getX helpers follow this shape: get resolves the row, falling back to the first row
		// for an unknown key, and the property applies the default. The final return is reached
		// only when the table holds a null value under the key.
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Name;
			return DefaultName;
		}
		/// <summary>
		/// buff效果类型
		/// </summary>
		protected int effectType=2147483647;
        /// <summary>
		/// buff效果类型
		/// </summary>
		public int EffectType
        {
            get { if(effectType==2147483647) return DefaultEffectType; else
				return effectType; }
            set { effectType = value; }
        }
        /// <summary>
		/// buff效果类型
		/// </summary>
		public static int DefaultEffectType;
		public static int getEffectType(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectType;
			return DefaultEffectType;
		}
		/// <summary>
		/// 类型
		/// </summary>
		protected int type=2147483647;
        /// <summary>
		/// 类型
		/// </summary>
		public int Type
        {
            get { if(type==2147483647) return DefaultType; else
				return type; }
            set { type = value; }
        }
        /// <summary>
		/// 类型
		/// </summary>
		public static int DefaultType=1;
		public static int getType(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Type;
			return DefaultType;
		}
		/// <summary>
		/// 等级
		/// </summary>
		protected int level=2147483647;
        /// <summary>
		/// 等级
		/// </summary>
		public int Level
        {
            get { if(level==2147483647) return DefaultLevel; else
				return level; }
            set { level = value; }
        }
        /// <summary>
		/// 等级
		/// </summary>
		public static int DefaultLevel;
		public static int getLevel(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Level;
			return DefaultLevel;
		}
		/// <summary>
		/// 可叠加层数
		/// </summary>
		protected int maxOverlayTimes=2147483647;
        /// <summary>
		/// 可叠加层数
		/// </summary>
		public int MaxOverlayTimes
        {
            get { if(maxOverlayTimes==2147483647) return DefaultMaxOverlayTimes; else
				return maxOverlayTimes; }
            set { maxOverlayTimes = value; }
        }
        /// <summary>
		/// 可叠加层数
		/// </summary>
		public static int DefaultMaxOverlayTimes=1;
		public static int getMaxOverlayTimes(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.MaxOverlayTimes;
			return DefaultMaxOverlayTimes;
		}
		/// <summary>
		/// 是否可被清除
		/// </summary>
		protected int canClean=2147483647;
        /// <summary>
		/// 是否可被清除
		/// </summary>
		public int CanClean
        {
            get { if(canClean==2147483647) return DefaultCanClean; else
				return canClean; }
            set { canClean = value; }
        }
        /// <summary>
		/// 是否可被清除
		/// </summary>
		public static int DefaultCanClean=1;
		public static int getCanClean(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.CanClean;
			return DefaultCanClean;
		}
		/// <summary>
		/// 界面上是否显示 
		/// </summary>
		protected int visable=2147483647;
        /// <summary>
		/// 界面上是否显示 
		/// </summary>
		public int Visable
        {
            get { if(visable==2147483647) return DefaultVisable; else
				return visable; }
            set { visable = value; }
        }
        /// <summary>
		/// 界面上是否显示 
		/// </summary>
		public static int DefaultVisable=1;
		public static int getVisable(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Visable;
			return DefaultVisable;
		}
		/// <summary>
		/// buff触发效果
		/// </summary>
		protected int effectId0=2147483647;
        /// <summary>
		/// buff触发效果
		/// </summary>
		public int EffectId0
        {
            // Effect slot 0. Slots 1 and 2 repeat the same id, target and value trio with their
            // own fields and defaults. OverrideData handles each member of each slot separately,
            // so a row can override one slot's value without touching its id.
            get { if(effectId0==2147483647) return DefaultEffectId0; else
				return effectId0; }
            set { effectId0 = value; }
        }
        /// <summary>
		/// buff触发效果
		/// </summary>
		public static int DefaultEffectId0;
		public static int getEffectId0(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectId0;
			return DefaultEffectId0;
		}
		/// <summary>
		/// buff效果目标
		/// </summary>
		protected string target0;
        /// <summary>
		/// buff效果目标
		/// </summary>
		public string Target0
        {
            get { if(target0==null) return DefaultTarget0; else
				return target0; }
            set { target0 = value; }
        }
        /// <summary>
		/// buff效果目标
		/// </summary>
		public static string DefaultTarget0="0";
		public static string getTarget0(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Target0;
			return DefaultTarget0;
		}
		/// <summary>
		/// buff效果数值
		/// </summary>
		protected float effectValue0=2147483647f;
        /// <summary>
		/// buff效果数值
		/// </summary>
		public float EffectValue0
        {
            // Example: a row with effectValue0 2.5 returns 2.5. A row whose field still holds
            // 2147483647f returns DefaultEffectValue0, which starts at 0f.
            get { if(effectValue0==2147483647f) return DefaultEffectValue0; else
				return effectValue0; }
            set { effectValue0 = value; }
        }
        /// <summary>
		/// buff效果数值
		/// </summary>
		public static float DefaultEffectValue0;
		public static float getEffectValue0(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectValue0;
			return DefaultEffectValue0;
		}
		/// <summary>
		/// buff触发效果
		/// </summary>
		protected int effectId1=2147483647;
        /// <summary>
		/// buff触发效果
		/// </summary>
		public int EffectId1
        {
            get { if(effectId1==2147483647) return DefaultEffectId1; else
				return effectId1; }
            set { effectId1 = value; }
        }
        /// <summary>
		/// buff触发效果
		/// </summary>
		public static int DefaultEffectId1;
		public static int getEffectId1(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectId1;
			return DefaultEffectId1;
		}
		/// <summary>
		/// buff效果目标
		/// </summary>
		protected string target1;
        /// <summary>
		/// buff效果目标
		/// </summary>
		public string Target1
        {
            get { if(target1==null) return DefaultTarget1; else
				return target1; }
            set { target1 = value; }
        }
        /// <summary>
		/// buff效果目标
		/// </summary>
		public static string DefaultTarget1="0";
		public static string getTarget1(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Target1;
			return DefaultTarget1;
		}
		/// <summary>
		/// buff效果数值
		/// </summary>
		protected float effectValue1=2147483647f;
        /// <summary>
		/// buff效果数值
		/// </summary>
		public float EffectValue1
        {
            get { if(effectValue1==2147483647f) return DefaultEffectValue1; else
				return effectValue1; }
            set { effectValue1 = value; }
        }
        /// <summary>
		/// buff效果数值
		/// </summary>
		public static float DefaultEffectValue1;
		public static float getEffectValue1(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectValue1;
			return DefaultEffectValue1;
		}
		/// <summary>
		/// buff触发效果
		/// </summary>
		protected int effectId2=2147483647;
        /// <summary>
		/// buff触发效果
		/// </summary>
		public int EffectId2
        {
            get { if(effectId2==2147483647) return DefaultEffectId2; else
				return effectId2; }
            set { effectId2 = value; }
        }
        /// <summary>
		/// buff触发效果
		/// </summary>
		public static int DefaultEffectId2;
		public static int getEffectId2(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectId2;
			return DefaultEffectId2;
		}
		/// <summary>
		/// buff效果目标
		/// </summary>
		protected string target2;
        /// <summary>
		/// buff效果目标
		/// </summary>
		public string Target2
        {
            get { if(target2==null) return DefaultTarget2; else
				return target2; }
            set { target2 = value; }
        }
        /// <summary>
		/// buff效果目标
		/// </summary>
		public static string DefaultTarget2="0";
		public static string getTarget2(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Target2;
			return DefaultTarget2;
		}
		/// <summary>
		/// buff效果数值
		/// </summary>
		protected float effectValue2=2147483647f;
        /// <summary>
		/// buff效果数值
		/// </summary>
		public float EffectValue2
        {
            get { if(effectValue2==2147483647f) return DefaultEffectValue2; else
				return effectValue2; }
            set { effectValue2 = value; }
        }
        /// <summary>
		/// buff效果数值
		/// </summary>
		public static float DefaultEffectValue2;
		public static float getEffectValue2(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.EffectValue2;
			return DefaultEffectValue2;
		}
		/// <summary>
		/// 持续时间
		/// </summary>
		protected float durationTime=2147483647f;
        /// <summary>
		/// 持续时间
		/// </summary>
		public float DurationTime
        {
            get { if(durationTime==2147483647f) return DefaultDurationTime; else
				return durationTime; }
            set { durationTime = value; }
        }
        /// <summary>
		/// 持续时间
		/// </summary>
		public static float DefaultDurationTime=1f;
		public static float getDurationTime(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.DurationTime;
			return DefaultDurationTime;
		}
		/// <summary>
		/// 随攻击消失
		/// </summary>
		protected int detachOnHit=2147483647;
        /// <summary>
		/// 随攻击消失
		/// </summary>
		public int DetachOnHit
        {
            // Only the sentinel falls back: an unset row reads DefaultDetachOnHit, 0 unless
            // assigned, while an explicit 0 or 1 is returned as stored.
            get { if(detachOnHit==2147483647) return DefaultDetachOnHit; else
				return detachOnHit; }
            set { detachOnHit = value; }
        }
        /// <summary>
		/// 随攻击消失
		/// </summary>
		public static int DefaultDetachOnHit;
		public static int getDetachOnHit(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.DetachOnHit;
			return DefaultDetachOnHit;
		}
		/// <summary>
		/// 背景图片
		/// </summary>
		protected string backGround;
        /// <summary>
		/// 背景图片
		/// </summary>
		public string BackGround
        {
            // A row with no backGround gets the DefaultBackGround string. The timeProgress and
            // icon columns below follow the same null-to-default rule.
            get { if(backGround==null) return DefaultBackGround; else
				return backGround; }
            set { backGround = value; }
        }
        /// <summary>
		/// 背景图片
		/// </summary>
		public static string DefaultBackGround="GameUI/UI-Buff-02";
		public static string getBackGround(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.BackGround;
			return DefaultBackGround;
		}
		/// <summary>
		/// 过渡图片
		/// </summary>
		protected string timeProgress;
        /// <summary>
		/// 过渡图片
		/// </summary>
		public string TimeProgress
        {
            get { if(timeProgress==null) return DefaultTimeProgress; else
				return timeProgress; }
            set { timeProgress = value; }
        }
        /// <summary>
		/// 过渡图片
		/// </summary>
		public static string DefaultTimeProgress="GameUI/UI-Buff-06";
		public static string getTimeProgress(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.TimeProgress;
			return DefaultTimeProgress;
		}
		/// <summary>
		/// icon图片
		/// </summary>
		protected string icon;
        /// <summary>
		/// icon图片
		/// </summary>
		public string Icon
        {
            get { if(icon==null) return DefaultIcon; else
				return icon; }
            set { icon = value; }
        }
        /// <summary>
		/// icon图片
		/// </summary>
		public static string DefaultIcon="BuffIcon/1";
		public static string getIcon(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.Icon;
			return DefaultIcon;
		}
		/// <summary>
		/// buff特效
		/// </summary>
		protected string buffParticle;
        /// <summary>
		/// buff特效
		/// </summary>
		public string BuffParticle
        {
            get { if(buffParticle==null) return DefaultBuffParticle; else
				return buffParticle; }
            set { buffParticle = value; }
        }
        /// <summary>
		/// buff特效
		/// </summary>
		public static string DefaultBuffParticle="0";
		public static string getBuffParticle(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.BuffParticle;
			return DefaultBuffParticle;
		}
		/// <summary>
		/// 粒子贴图
		/// </summary>
		protected string buffParticleTexture;
        /// <summary>
		/// 粒子贴图
		/// </summary>
		public string BuffParticleTexture
        {
            get { if(buffParticleTexture==null) return DefaultBuffParticleTexture; else
				return buffParticleTexture; }
            set { buffParticleTexture = value; }
        }
        /// <summary>
		/// 粒子贴图
		/// </summary>
		public static string DefaultBuffParticleTexture="0";
		public static string getBuffParticleTexture(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.BuffParticleTexture;
			return DefaultBuffParticleTexture;
		}
		/// <summary>
		/// 叠加描述参数
		/// </summary>
		protected float[] overlayDesParameter;
        /// <summary>
		/// 叠加描述参数
		/// </summary>
		public float[] OverlayDesParameter
        {
            // Returns the row's array, or the shared three-element zero array. Callers indexing up
            // to 2 still work for unset rows, and writes into that shared array alter the default
            // for every unset row.
            get { if(overlayDesParameter==null) return DefaultOverlayDesParameter; else
				return overlayDesParameter; }
            set { overlayDesParameter = value; }
        }
        /// <summary>
		/// 叠加描述参数
		/// </summary>
		public static float[] DefaultOverlayDesParameter=new float[3];
		public static float[] getOverlayDesParameter(int key)
		{
		ConfigBuff data=get(key);
			if(data!=null)
				return data.OverlayDesParameter;
			return DefaultOverlayDesParameter;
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
            // An empty description string is set, not unset, so it is returned instead of
            // DefaultDescription.
            get { if(description==null) return DefaultDescription; else
				return description; }
            set { description = value; }
        }
        /// <summary>
		/// 描述
		/// </summary>
		public static string DefaultDescription="BuffDescription-100";
		public static string getDescription(int key)
		{
		ConfigBuff data=get(key);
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
            // Clears the old dictionary in place before the reload, so any reference captured
            // earlier ends up empty. Table is then pointed at a fresh dictionary from the
            // deserializer.
            Table.Clear();
            
            WWW www = new WWW(Config.filepath + "Config/ConfigBuff.json");
while (!www.isDone) ;
			// Expects a JSON object keyed by integer strings. Columns a row omits are never
			// assigned, so they keep their sentinels and read as defaults.
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigBuff>>(www.text);  
			// Disposes the request once its text has been taken; the deserialized table no longer
			// needs it.
			www.Dispose();
            // Called last, so Workshop.LoadModsConfig is handed the new base table and the name
            // ConfigBuff.
            Workshop.LoadModsConfig<ConfigBuff>(Table,"ConfigBuff");
        }
		
#endregion 用于数据初始化，解析，读写
        /// <summary>
        /// Lists raw fields rather than properties, so unset columns print their sentinels or empty
        /// text instead of their defaults. Only overlayDesParameter goes through listDesc.
        /// </summary>
        public string ToString()
		{
				return "{ " 
				+"name = "+name
				+" effectType = "+effectType
				+" type = "+type
				+" level = "+level
				+" maxOverlayTimes = "+maxOverlayTimes
				+" canClean = "+canClean
				+" visable = "+visable
				+" effectId0 = "+effectId0
				+" target0 = "+target0
				+" effectValue0 = "+effectValue0
				+" effectId1 = "+effectId1
				+" target1 = "+target1
				+" effectValue1 = "+effectValue1
				+" effectId2 = "+effectId2
				+" target2 = "+target2
				+" effectValue2 = "+effectValue2
				+" durationTime = "+durationTime
				+" detachOnHit = "+detachOnHit
				+" backGround = "+backGround
				+" timeProgress = "+timeProgress
				+" icon = "+icon
				+" buffParticle = "+buffParticle
				+" buffParticleTexture = "+buffParticleTexture
				+" overlayDesParameter = "+listDesc(overlayDesParameter)
				+" description = "+description
				+" }";
		}
    }
}
