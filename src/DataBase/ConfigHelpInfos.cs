/*
 * Holds help entries by integer id, each with a type, a repeat flag, an image number, a sound path
 * and a text key, read from ConfigHelpInfos.json and then extended with mod data. Numbers use
 * int.MaxValue and strings use null to mark a value as unset; the properties and the static getX
 * helpers then return the static defaults. OverrideData merges one entry over another field by
 * field.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
	public class ConfigHelpInfos : DBBase{

		public int BaseDataID = int.MaxValue;

		/// <summary>
		/// Unlike the other numeric defaults here, an unset type reads as 1, not 0.
		/// </summary>
		protected int type = int.MaxValue;//类型
		protected int repeat = int.MaxValue;//是否重复
		protected int tipsImage = int.MaxValue;//图片
		protected string sound;//音频
		protected string text;//文本

		public static Dictionary <int, ConfigHelpInfos> Table = new Dictionary<int, ConfigHelpInfos>();
		public static short DataCount = 0;
		public static int DefaultType = 1;
		public static int DefaultRepeat = 0;
		public static int DefaultTipsImage = 0;
		public static string DefaultSound = "Sounds/GuidBlue";
		public static string DefaultText = "HelpInfos-100";


		public ConfigHelpInfos(){
		}
		public ConfigHelpInfos(ConfigHelpInfos data){
			OverrideData(data);
		}

		/// <summary>
		/// Only the fields data has set are copied. Example: data has type int.MaxValue and text
		/// set, so this keeps its own type and takes data's text.
		/// </summary>
		public void OverrideData(ConfigHelpInfos data){
			if(data.type != int.MaxValue)
				type = data.type;
			if(data.repeat != int.MaxValue)
				repeat = data.repeat;
			if(data.tipsImage != int.MaxValue)
				tipsImage = data.tipsImage;
			if(data.sound != null)
				sound = data.sound;
			if(data.text != null)
				text = data.text;
		}

		public static int Count{get{
			return DataCount;
		}}
		public int Type{get{
			if(type == int.MaxValue)
				return DefaultType;
			return type;
		}set{type = value;}}
		public int Repeat{get{
			if(repeat == int.MaxValue)
				return DefaultRepeat;
			return repeat;
		}set{repeat = value;}}
		public int TipsImage{get{
			if(tipsImage == int.MaxValue)
				return DefaultTipsImage;
			return tipsImage;
		}set{tipsImage = value;}}
		public string Sound{get{
			if(sound == null)
				return DefaultSound;
			return sound;
		}set{sound = value;}}
		public string Text{get{
			if(text == null)
				return DefaultText;
			return text;
		}set{text = value;}}

		/// <summary>
		/// Logs a missing key and returns the first entry in Table instead of failing; with an
		/// empty Table, First throws InvalidOperationException.
		/// </summary>
		public static ConfigHelpInfos get(int key){
			if(!Table.ContainsKey(key)){
				MonoBehaviour.print("ConfigHelpInfos not contains key:"+key);
				return Table.Values.First();
			}
			return Table[key];
		}
		public static int getType(int key){
			ConfigHelpInfos instance = ConfigHelpInfos.get(key);
			if(instance != null)
				return instance.Type;
			return DefaultType;
		}
		public static int getRepeat(int key){
			ConfigHelpInfos instance = ConfigHelpInfos.get(key);
			if(instance != null)
				return instance.Repeat;
			return DefaultRepeat;
		}
		public static int getTipsImage(int key){
			ConfigHelpInfos instance = ConfigHelpInfos.get(key);
			if(instance != null)
				return instance.TipsImage;
			return DefaultTipsImage;
		}
		public static string getSound(int key){
			ConfigHelpInfos instance = ConfigHelpInfos.get(key);
			if(instance != null)
				return instance.Sound;
			return DefaultSound;
		}
		public static string getText(int key){
			ConfigHelpInfos instance = ConfigHelpInfos.get(key);
			if(instance != null)
				return instance.Text;
			return DefaultText;
		}

		/// <summary>
		/// Uses the raw fields, so unset numbers print as 2147483647 and unset strings as empty,
		/// not as the defaults.
		/// </summary>
		public string ToString(){
			return "{ type = "+type
				+" repeat = "+repeat
				+" tipsImage = "+tipsImage
				+" sound = "+sound
				+" text = "+text
				+" }";
		}

		/// <summary>
		/// The busy loop holds the calling thread until WWW is done. Deserialising then builds a
		/// new dictionary in which omitted JSON properties leave fields unset, and mod data is
		/// merged last.
		/// </summary>
		public static void initData(){
			Table.Clear();
			WWW www = new WWW(Config.filepath+"Config/ConfigHelpInfos"+".json");//保存位置（Asset父目录）
			do{}while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary <int, ConfigHelpInfos>>(www.text);//存储位置与json文件名需一致
			www.Dispose();
			Workshop.LoadModsConfig(Table,"ConfigHelpInfos");
		}

	}

}
