/*
 * Holds, for each integer id, a body texture path and a fist texture path, loaded from
 * ConfigHumanBodyTextureInfo.json and then passed to Workshop.LoadModsConfig. Either path left
 * null reads back through its property or static getter as the shared default, "Body/1" or
 * "Weapon/fist/fist1".
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
	public class ConfigHumanBodyTextureInfo : DBBase{

		public int BaseDataID = int.MaxValue;

		/// <summary>
		/// null means not set; the properties then substitute the matching default.
		/// </summary>
		protected string bodyTexturePath;//身体图片路径
		protected string fistTexturePath;//拳头图片路径

		public static Dictionary <int, ConfigHumanBodyTextureInfo> Table = new Dictionary<int, ConfigHumanBodyTextureInfo>();
		public static short DataCount = 0;
		public static string DefaultBodyTexturePath = "Body/1";
		public static string DefaultFistTexturePath = "Weapon/fist/fist1";


		public ConfigHumanBodyTextureInfo(){
		}
		public ConfigHumanBodyTextureInfo(ConfigHumanBodyTextureInfo data){
			OverrideData(data);
		}

		/// <summary>
		/// Each path is taken from data only when data has one, so a record supplying just a fist
		/// path keeps this record's body path.
		/// </summary>
		public void OverrideData(ConfigHumanBodyTextureInfo data){
			if(data.bodyTexturePath != null)
				bodyTexturePath = data.bodyTexturePath;
			if(data.fistTexturePath != null)
				fistTexturePath = data.fistTexturePath;
		}

		public static int Count{get{
			return DataCount;
		}}
		public string BodyTexturePath{get{
			if(bodyTexturePath == null)
				return DefaultBodyTexturePath;
			return bodyTexturePath;
		}set{bodyTexturePath = value;}}
		public string FistTexturePath{get{
			if(fistTexturePath == null)
				return DefaultFistTexturePath;
			return fistTexturePath;
		}set{fistTexturePath = value;}}

		/// <summary>
		/// A missing key is logged and answered with the first entry, which hands back some other
		/// record's paths; an empty Table makes First throw.
		/// </summary>
		public static ConfigHumanBodyTextureInfo get(int key){
			if(!Table.ContainsKey(key)){
				MonoBehaviour.print("ConfigHumanBodyTextureInfo not contains key:"+key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static string getBodyTexturePath(int key){
			ConfigHumanBodyTextureInfo instance = ConfigHumanBodyTextureInfo.get(key);
			if(instance != null)
				return instance.BodyTexturePath;
			return DefaultBodyTexturePath;
		}
		public static string getFistTexturePath(int key){
			ConfigHumanBodyTextureInfo instance = ConfigHumanBodyTextureInfo.get(key);
			if(instance != null)
				return instance.FistTexturePath;
			return DefaultFistTexturePath;
		}

		public string ToString(){
			return "{ bodyTexturePath = "+bodyTexturePath
				+" fistTexturePath = "+fistTexturePath
				+" }";
		}

		/// <summary>
		/// Blocks in a busy loop until the file is loaded, deserialises it into a new Table whose
		/// JSON keys become ids, then applies mod data.
		/// </summary>
		public static void initData(){
			Table.Clear();
			WWW www = new WWW(Config.filepath+"Config/ConfigHumanBodyTextureInfo"+".json");//保存位置（Asset父目录）
			do{}while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary <int, ConfigHumanBodyTextureInfo>>(www.text);//存储位置与json文件名需一致
			www.Dispose();
			Workshop.LoadModsConfig(Table,"ConfigHumanBodyTextureInfo");
		}

	}

}
