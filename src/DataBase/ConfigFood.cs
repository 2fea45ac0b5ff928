/*
 * Holds food settings keyed by integer id in the static Table, which initData fills from
 * ConfigFood.json and then passes to Workshop.LoadModsConfig. Each record keeps raw fields in
 * which int.MaxValue (numbers) or null (arrays and strings) means unset. The public properties
 * replace unset values with the shared static defaults, and the static getX helpers do the same
 * after a lookup by id through get. OverrideData layers one record over another. initData has to
 * run before any lookup, because get reads Table.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
	public class ConfigFood : DBBase{

		/// <summary>
		/// Public field that JSON can fill; it starts at the same int.MaxValue unset marker as the
		/// numeric fields below.
		/// </summary>
		public int BaseDataID = int.MaxValue;

		/// <summary>
		/// int.MaxValue means not set, and EffectHp then reports DefaultEffectHp; a real value of
		/// int.MaxValue cannot be kept, since it reads back as the default.
		/// </summary>
		protected int effectHp = int.MaxValue;//血量
		protected int effectHunger = int.MaxValue;//饥饿
		protected int[] buff;//BUFF
		protected int[] buffRandomOne;//随机加一个BUFF
		protected int randomTimes = int.MaxValue;//随机次数
		protected int feedAnimalHunger = int.MaxValue;//喂养宠物饥饿影响
		protected int petEatHp = int.MaxValue;//宠物进食回血
		protected int petEatHunger = int.MaxValue;//宠物进食饥饿影响
		protected int exEffect = int.MaxValue;//特殊作用
		protected int useCD = int.MaxValue;//使用CD
		protected string eatBuffDescription;//进食BUFF描述

		/// <summary>
		/// initData swaps in a new dictionary instead of filling this one, so a reference taken
		/// before a reload still points at the old, cleared instance.
		/// </summary>
		public static Dictionary <int, ConfigFood> Table = new Dictionary<int, ConfigFood>();
		public static short DataCount = 0;
		public static int DefaultEffectHp = 0;
		public static int DefaultEffectHunger = 0;
		/// <summary>
		/// Each default array is one shared instance holding a single zero; writing into the array
		/// returned for a record without its own changes it for every such record.
		/// </summary>
		public static int[] DefaultBuff = new int[1];
		public static int[] DefaultBuffRandomOne = new int[1];
		public static int DefaultRandomTimes = 0;
		public static int DefaultFeedAnimalHunger = 0;
		public static int DefaultPetEatHp = 0;
		public static int DefaultPetEatHunger = 0;
		public static int DefaultExEffect = 0;
		public static int DefaultUseCD = 0;
		public static string DefaultEatBuffDescription = "EatBuffDescription-100";


		public ConfigFood(){
		}
		/// <summary>
		/// Starts with every field unset, then takes only the fields that data has set.
		/// </summary>
		public ConfigFood(ConfigFood data){
			OverrideData(data);
		}

		/// <summary>
		/// Set fields of data win, and unset ones leave this record's value alone; arrays are taken
		/// by reference. Example: this has effectHp 5 and data has effectHp int.MaxValue and useCD
		/// 3, so the result keeps effectHp 5 and takes useCD 3.
		/// </summary>
		public void OverrideData(ConfigFood data){
			if(data.effectHp != int.MaxValue)
				effectHp = data.effectHp;
			if(data.effectHunger != int.MaxValue)
				effectHunger = data.effectHunger;
			if(data.buff != null)
				buff = data.buff;
			if(data.buffRandomOne != null)
				buffRandomOne = data.buffRandomOne;
			if(data.randomTimes != int.MaxValue)
				randomTimes = data.randomTimes;
			if(data.feedAnimalHunger != int.MaxValue)
				feedAnimalHunger = data.feedAnimalHunger;
			if(data.petEatHp != int.MaxValue)
				petEatHp = data.petEatHp;
			if(data.petEatHunger != int.MaxValue)
				petEatHunger = data.petEatHunger;
			if(data.exEffect != int.MaxValue)
				exEffect = data.exEffect;
			if(data.useCD != int.MaxValue)
				useCD = data.useCD;
			if(data.eatBuffDescription != null)
				eatBuffDescription = data.eatBuffDescription;
		}

		public static int Count{get{
			return DataCount;
		}}
		public int EffectHp{get{
			if(effectHp == int.MaxValue)
				return DefaultEffectHp;
			return effectHp;
		}set{effectHp = value;}}
		public int EffectHunger{get{
			if(effectHunger == int.MaxValue)
				return DefaultEffectHunger;
			return effectHunger;
		}set{effectHunger = value;}}
		public int[] Buff{get{
			if(buff == null)
				return DefaultBuff;
			return buff;
		}set{buff = value;}}
		public int[] BuffRandomOne{get{
			if(buffRandomOne == null)
				return DefaultBuffRandomOne;
			return buffRandomOne;
		}set{buffRandomOne = value;}}
		public int RandomTimes{get{
			if(randomTimes == int.MaxValue)
				return DefaultRandomTimes;
			return randomTimes;
		}set{randomTimes = value;}}
		public int FeedAnimalHunger{get{
			if(feedAnimalHunger == int.MaxValue)
				return DefaultFeedAnimalHunger;
			return feedAnimalHunger;
		}set{feedAnimalHunger = value;}}
		public int PetEatHp{get{
			if(petEatHp == int.MaxValue)
				return DefaultPetEatHp;
			return petEatHp;
		}set{petEatHp = value;}}
		public int PetEatHunger{get{
			if(petEatHunger == int.MaxValue)
				return DefaultPetEatHunger;
			return petEatHunger;
		}set{petEatHunger = value;}}
		public int ExEffect{get{
			if(exEffect == int.MaxValue)
				return DefaultExEffect;
			return exEffect;
		}set{exEffect = value;}}
		public int UseCD{get{
			if(useCD == int.MaxValue)
				return DefaultUseCD;
			return useCD;
		}set{useCD = value;}}
		public string EatBuffDescription{get{
			if(eatBuffDescription == null)
				return DefaultEatBuffDescription;
			return eatBuffDescription;
		}set{eatBuffDescription = value;}}

		/// <summary>
		/// A missing key is logged with MonoBehaviour.print and answered with the first entry of
		/// Table, so the caller quietly gets another food's data; if Table is empty, First throws
		/// InvalidOperationException.
		/// </summary>
		public static ConfigFood get(int key){
			if(!Table.ContainsKey(key)){
				MonoBehaviour.print("ConfigFood not contains key:"+key);
				return Table.Values.First();
			}
			return Table[key];
		}
		/// <summary>
		/// Example: entry 7 exists but its JSON omitted effectHp, so the field holds int.MaxValue
		/// and this returns DefaultEffectHp, 0; the fallback below runs only when the stored entry
		/// itself is null.
		/// </summary>
		public static int getEffectHp(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.EffectHp;
			return DefaultEffectHp;
		}
		public static int getEffectHunger(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.EffectHunger;
			return DefaultEffectHunger;
		}
		public static int[] getBuff(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.Buff;
			return DefaultBuff;
		}
		public static int[] getBuffRandomOne(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.BuffRandomOne;
			return DefaultBuffRandomOne;
		}
		public static int getRandomTimes(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.RandomTimes;
			return DefaultRandomTimes;
		}
		public static int getFeedAnimalHunger(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.FeedAnimalHunger;
			return DefaultFeedAnimalHunger;
		}
		public static int getPetEatHp(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.PetEatHp;
			return DefaultPetEatHp;
		}
		public static int getPetEatHunger(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.PetEatHunger;
			return DefaultPetEatHunger;
		}
		public static int getExEffect(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.ExEffect;
			return DefaultExEffect;
		}
		public static int getUseCD(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.UseCD;
			return DefaultUseCD;
		}
		public static string getEatBuffDescription(int key){
			ConfigFood instance = ConfigFood.get(key);
			if(instance != null)
				return instance.EatBuffDescription;
			return DefaultEatBuffDescription;
		}

		/// <summary>
		/// Prints the raw fields, not the properties, so an unset number shows as 2147483647 and an
		/// unset string as empty, which separates stored values from defaults.
		/// </summary>
		public string ToString(){
			return "{ effectHp = "+effectHp
				+" effectHunger = "+effectHunger
				+" buff = "+listDesc(buff)
				+" buffRandomOne = "+listDesc(buffRandomOne)
				+" randomTimes = "+randomTimes
				+" feedAnimalHunger = "+feedAnimalHunger
				+" petEatHp = "+petEatHp
				+" petEatHunger = "+petEatHunger
				+" exEffect = "+exEffect
				+" useCD = "+useCD
				+" eatBuffDescription = "+eatBuffDescription
				+" }";
		}

		/// <summary>
		/// Busy-waits until WWW has read the file, which blocks the calling thread. JSON keys
		/// become ids, and JSON properties named after the public properties go through their
		/// setters, so any value left out stays unset. Mod data is applied last.
		/// </summary>
		public static void initData(){
			Table.Clear();
			WWW www = new WWW(Config.filepath+"Config/ConfigFood"+".json");//保存位置（Asset父目录）
			do{}while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary <int, ConfigFood>>(www.text);//存储位置与json文件名需一致
			www.Dispose();
			Workshop.LoadModsConfig(Table,"ConfigFood");
		}

	}

}
