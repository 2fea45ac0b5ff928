/*
 * Maps integer ids to a hair texture path string, loaded from ConfigHairTextureInfo.json and then
 * extended by Workshop.LoadModsConfig. A null path means unset and reads back as "Hair/1", both
 * through the property and through getHairTexturePath.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
	public class ConfigHairTextureInfo : DBBase{

		public int BaseDataID = int.MaxValue;

		protected string hairTexturePath;//图片路径

		public static Dictionary <int, ConfigHairTextureInfo> Table = new Dictionary<int, ConfigHairTextureInfo>();
		public static short DataCount = 0;
		public static string DefaultHairTexturePath = "Hair/1";


		public ConfigHairTextureInfo(){
		}
		public ConfigHairTextureInfo(ConfigHairTextureInfo data){
			OverrideData(data);
		}

		public void OverrideData(ConfigHairTextureInfo data){
			if(data.hairTexturePath != null)
				hairTexturePath = data.hairTexturePath;
		}

		public static int Count{get{
			return DataCount;
		}}
		public string HairTexturePath{get{
			if(hairTexturePath == null)
				return DefaultHairTexturePath;
			return hairTexturePath;
		}set{hairTexturePath = value;}}

		/// <summary>
		/// An unknown key is logged and falls back to the first entry of Table; if Table is empty,
		/// First throws.
		/// </summary>
		public static ConfigHairTextureInfo get(int key){
			if(!Table.ContainsKey(key)){
				MonoBehaviour.print("ConfigHairTextureInfo not contains key:"+key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static string getHairTexturePath(int key){
			ConfigHairTextureInfo instance = ConfigHairTextureInfo.get(key);
			if(instance != null)
				return instance.HairTexturePath;
			return DefaultHairTexturePath;
		}

		/// <summary>
		/// Shows the raw field, so an unset path prints as empty rather than as the default.
		/// </summary>
		public string ToString(){
			return "{ hairTexturePath = "+hairTexturePath+" }";
		}

		/// <summary>
		/// Blocks until WWW has finished, then replaces Table; the earlier Clear affects only the
		/// old dictionary.
		/// </summary>
		public static void initData(){
			Table.Clear();
			WWW www = new WWW(Config.filepath+"Config/ConfigHairTextureInfo"+".json");//保存位置（Asset父目录）
			do{}while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary <int, ConfigHairTextureInfo>>(www.text);//存储位置与json文件名需一致
			www.Dispose();
			Workshop.LoadModsConfig(Table,"ConfigHairTextureInfo");
		}

	}

}
