/*
 * Loads story-line entries from ConfigStoryLine.json into the static Table, keyed by int, and then
 * passes the table to Workshop.LoadModsConfig. Numeric fields use int.MaxValue and reference
 * fields use null to mean unset, and each property substitutes a static Default for an unset
 * field. Callers reach the data through get, directly or through the getX helpers, after initData
 * has filled Table.
 */
namespace DataBase {
	using Keplerth;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	public class ConfigStoryLine : DBBase {
		public static Dictionary<int, ConfigStoryLine> Table = new Dictionary<int, ConfigStoryLine>();
		public static short DataCount = 0;
		public static int DefaultType = 4;
		/// <summary>
		/// The string defaults for portrait, title and title image are "0", not null, so callers
		/// see "0" for an unset field.
		/// </summary>
		public static string DefaultPortrait = "0";
		public static int DefaultPortraitType = 0;
		public static string DefaultTitle = "0";
		public static string DefaultTitleImage = "0";
		/// <summary>
		/// An unset Ids yields this shared one-element array {0}, not an empty array.
		/// </summary>
		public static int[] DefaultIds = new int[1];
		public static int DefaultAnimation = 0;
		public static string DefaultDialogue = "StoryLineDialogue-100";

		/// <summary>
		/// A missing key yields the first entry in Table. For example, getDialogue on an unknown
		/// key returns that entry's Dialogue, not DefaultDialogue.
		/// </summary>
		public static ConfigStoryLine get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print($"ConfigStoryLine not contains key:{key}");
				return Table.Values.First();
			}
			return Table[key];
		}
		
    	public static int getType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Type;
			}
			return DefaultType;
    	}

    	public static string getPortrait (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Portrait;
			}
			return DefaultPortrait;
    	}

    	public static int getPortraitType (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.PortraitType;
			}
			return DefaultPortraitType;
    	}

    	public static string getTitle (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Title;
			}
			return DefaultTitle;
    	}

    	public static string getTitleImage (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.TitleImage;
			}
			return DefaultTitleImage;
    	}

    	public static int[] getIds (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Ids;
			}
			return DefaultIds;
    	}

    	public static int getAnimation (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Animation;
			}
			return DefaultAnimation;
    	}

    	public static string getDialogue (int key) {
    		var data = get(key);
			if (data != null)
			{
				return data.Dialogue;
			}
			return DefaultDialogue;
    	}

		public static void initData() {
			// Table is cleared and then reassigned, so the old dictionary object ends up empty.
			Table.Clear();
			// The load blocks until isDone is true.
			var www = new WWW($"{Config.filepath}Config/ConfigStoryLine.json");
			while (!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigStoryLine>>(www.text);
			www.Dispose();
			Workshop.LoadModsConfig(Table, "ConfigStoryLine");
		}

		public int BaseDataID = int.MaxValue;
			
		/// <summary>
		/// type, portraitType and animation treat int.MaxValue as unset, and their properties then
		/// return 4, 0 and 0 from the Defaults.
		/// </summary>
		protected int type = int.MaxValue; 		
		protected int portraitType = int.MaxValue; 		
		protected int animation = int.MaxValue; 		
		protected string portrait; 		
		protected string title; 		
		protected string titleImage; 		
		protected int[] ids; 		
		protected string dialogue; 		
		public ConfigStoryLine(){}
		
		public ConfigStoryLine(ConfigStoryLine data) {
			OverrideData(data);
		}
		
		/// <summary>
		/// Each field set in data replaces the one here, and unset fields are skipped. For example,
		/// merging a record that sets only dialogue changes nothing else. The ids array is shared,
		/// not copied.
		/// </summary>
		public void OverrideData(ConfigStoryLine data) {
			if (data.type != int.MaxValue)
			{
				type = data.type;
			}
			if (data.portrait != null)
			{
				portrait = data.portrait;
			}
			if (data.portraitType != int.MaxValue)
			{
				portraitType = data.portraitType;
			}
			if (data.title != null)
			{
				title = data.title;
			}
			if (data.titleImage != null)
			{
				titleImage = data.titleImage;
			}
			if (data.ids != null)
			{
				ids = data.ids;
			}
			if (data.animation != int.MaxValue)
			{
				animation = data.animation;
			}
			if (data.dialogue != null)
			{
				dialogue = data.dialogue;
			}		
		}
		
		/// <summary>
		/// Reports DataCount, not Table.Count.
		/// </summary>
		public static int Count => DataCount;

		/// <summary>
		/// 表演类型[GUI组合类型]
		/// </summary>
		public int Type
		{
			get => type == int.MaxValue ? DefaultType : type;
			set => type = value;
		}
		/// <summary>
		/// 立绘[ImageName]
		/// </summary>
		public string Portrait
		{
			get => portrait ?? DefaultPortrait;
			set => portrait = value;
		}
		/// <summary>
		/// 立绘样式[立绘样式]
		/// </summary>
		public int PortraitType
		{
			get => portraitType == int.MaxValue ? DefaultPortraitType : portraitType;
			set => portraitType = value;
		}
		/// <summary>
		/// 大标题[GUI标题]
		/// </summary>
		public string Title
		{
			get => title ?? DefaultTitle;
			set => title = value;
		}
		/// <summary>
		/// 大标题配图[图片名]
		/// </summary>
		public string TitleImage
		{
			get => titleImage ?? DefaultTitleImage;
			set => titleImage = value;
		}
		/// <summary>
		/// 随机事件ID[随机事件ID]
		/// </summary>
		public int[] Ids
		{
			get => ids ?? DefaultIds;
			set => ids = value;
		}
		/// <summary>
		/// 大标题出现动画[动画ID]
		/// </summary>
		public int Animation
		{
			get => animation == int.MaxValue ? DefaultAnimation : animation;
			set => animation = value;
		}
		/// <summary>
		/// 文本[文本]
		/// </summary>
		public string Dialogue
		{
			get => dialogue ?? DefaultDialogue;
			set => dialogue = value;
		}
		/// <summary>
		/// Uses the raw fields, so an unset type prints 2147483647 rather than 4.
		/// </summary>
		public string ToString()
		{
			return $"{{ type = {type} portrait = {portrait} portraitType = {portraitType} title = {title} titleImage = {titleImage} ids = {listDesc(ids)} animation = {animation} dialogue = {dialogue} }}";
		}
	}
}
