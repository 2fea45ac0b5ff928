/*
 * Maps integer ids to an array of hair ids, read from ConfigHair.json, with mod data from
 * Workshop.LoadModsConfig applied after loading. A null hairId means unset, and HairId then
 * returns the shared DefaultHairId, which holds a single zero.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
	public class ConfigHair : DBBase{

		public int BaseDataID = int.MaxValue;

		protected int[] hairId;

		public static Dictionary <int, ConfigHair> Table = new Dictionary<int, ConfigHair>();
		public static short DataCount = 0;
		public static int[] DefaultHairId = new int[1];


		public ConfigHair(){
		}
		public ConfigHair(ConfigHair data){
			OverrideData(data);
		}

		public void OverrideData(ConfigHair data){
			if(data.hairId != null)
				hairId = data.hairId;
		}

		public static int Count{get{
			return DataCount;
		}}
		public int[] HairId{get{
			if(hairId == null)
				return DefaultHairId;
			return hairId;
		}set{hairId = value;}}

		/// <summary>
		/// A missing key is logged and answered with the first entry, not an error; an empty Table
		/// makes First throw.
		/// </summary>
		public static ConfigHair get(int key){
			if(!Table.ContainsKey(key)){
				MonoBehaviour.print("ConfigHair not contains key:"+key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static int[] getHairId(int key){
			ConfigHair instance = ConfigHair.get(key);
			if(instance != null)
				return instance.HairId;
			return DefaultHairId;
		}

		public string ToString(){
			return "{ hairId = "+listDesc(hairId)
				+" }";
		}

		/// <summary>
		/// Blocks in a busy loop until the file is read, then replaces Table with the deserialised
		/// dictionary before mod data is merged in.
		/// </summary>
		public static void initData(){
			Table.Clear();
			WWW www = new WWW(Config.filepath+"Config/ConfigHair"+".json");//保存位置（Asset父目录）
			do{}while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary <int, ConfigHair>>(www.text);//存储位置与json文件名需一致
			www.Dispose();
			Workshop.LoadModsConfig(Table,"ConfigHair");
		}

	}

}
