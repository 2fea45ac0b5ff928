/*
 * Holds achievement records loaded from Config/ConfigAchievement.json into the static Table, keyed
 * by integer id. initData must run first: it fills Table and then passes it to
 * Workshop.LoadModsConfig. Each record keeps protected fields where int.MaxValue or null means
 * unset. The public properties replace an unset field with the matching static Default value. The
 * static getX(key) helpers find a record through get and read it through those properties, and
 * OverrideData copies only the set fields from another record.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Keplerth;

namespace DataBase
{
	public class ConfigAchievement : DBBase
	{
		/// <summary>
		/// Json.NET can fill this public field directly; if the JSON leaves it out, it keeps
		/// int.MaxValue.
		/// </summary>
		public int BaseDataID = 2147483647;
		
		/// <summary>
		/// By default Json.NET does not read protected fields, so JSON values reach them through
		/// the public property setters. A field that the JSON leaves out keeps its initializer,
		/// int.MaxValue here, which marks it as unset.
		/// </summary>
		protected int achievementType = 2147483647;

		
		/// <summary>
		/// A missing key does not return null: it prints the key and returns the first record in
		/// Table's enumeration order, so an absent id yields another record's values. With an empty
		/// Table, First throws InvalidOperationException.
		/// </summary>
		public static ConfigAchievement get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigAchievement not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		
		/// <summary>
		/// Every getX helper has this shape: it looks the record up through get and then reads the
		/// property, so an unset field turns into its default. The else branch runs only when the
		/// stored record itself is null.
		/// </summary>
		public static int getAchievementType(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.AchievementType;
			}
			else
				return DefaultAchievementType;
		}
		
		
		/// <summary>
		/// String and array fields have no initializer, so null is their unset marker.
		/// </summary>
		protected string image;

		
		public static string getImage(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.Image;
			}
			else
				return DefaultImage;
		}
		protected int actionType = 2147483647;

		
		public static int getActionType(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.ActionType;
			}
			else
				return DefaultActionType;
		}
		protected int[] targetIds;

		
		public static int[] getTargetIds(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.TargetIds;
			}
			else
				return DefaultTargetIds;
		}
		protected int targetCount = 2147483647;

		
		public static int getTargetCount(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.TargetCount;
			}
			else
				return DefaultTargetCount;
		}
		protected int[] nextIds;

		
		public static int[] getNextIds(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.NextIds;
			}
			else
				return DefaultNextIds;
		}
		
		
		
		protected string steamAPI;

		
		public static string getSteamAPI(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.SteamAPI;
			}
			else
				return DefaultSteamAPI;
		}
		
		
		
		protected string steamStatAPI;

		
		public static string getSteamStatAPI(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.SteamStatAPI;
			}
			else
				return DefaultSteamStatAPI;
		}
		
		
		
		protected string name;

		
		public static string getName(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.Name;
			}
			else
				return DefaultName;
		}
		
		
		
		protected string description;

		
		public static string getDescription(int key) {
			ConfigAchievement data = get(key);
			if (data != null) {
				return data.Description;
			}
			else
				return DefaultDescription;
		}

		/// <summary>
		/// initData reassigns Table rather than refilling it. Code that kept a reference to the
		/// earlier dictionary does not see the new data.
		/// </summary>
		public static Dictionary<int, ConfigAchievement> Table = new Dictionary<int, ConfigAchievement>();
		public static short DataCount = 0;
		
		public static void initData() {
			Table.Clear();
			// The loop on the next line spins until the read finishes, so initData blocks its
			// calling thread until the file is loaded.
			WWW www = new WWW(Config.filepath + "Config/ConfigAchievement.json");
			while(!www.isDone);
			// Each JSON key must parse as an int id. Each value becomes a ConfigAchievement whose
			// properties are set from the matching JSON members.
			Table = JsonConvert.DeserializeObject<Dictionary<int,ConfigAchievement>>(www.text);
			www.Dispose();
			
			// This call comes after the base table is in place, so it receives the freshly
			// deserialized dictionary together with the name ConfigAchievement.
			Workshop.LoadModsConfig<ConfigAchievement>(Table, "ConfigAchievement");
		}
		public static int DefaultAchievementType = 1;
		public static string DefaultImage = "0";
		public static int DefaultActionType = 1;
		/// <summary>
		/// DefaultTargetIds and DefaultNextIds are single shared arrays that hold one zero. The
		/// properties return this same instance to every record whose array is unset, so writing
		/// into a returned array changes the default for all of those records.
		/// </summary>
		public static int[] DefaultTargetIds = new int[1];
		public static int DefaultTargetCount = 1;
		public static int[] DefaultNextIds = new int[1];
		
		public static string DefaultSteamAPI = "0";
		public static string DefaultSteamStatAPI = "0";
		public static string DefaultName = "AchievementName-100";
		public static string DefaultDescription = "AchievementDes-100";

		public ConfigAchievement() {}

		/// <summary>
		/// The new record starts with every field unset and takes each field that is set in data.
		/// Array fields end up sharing data's arrays rather than copies.
		/// </summary>
		public ConfigAchievement(ConfigAchievement data) {
			OverrideData(data);
		}

		/*
		* 覆盖式写入
		* 未定义类型使用int.MaxValue或者null做区分
		*/
		public void OverrideData(ConfigAchievement data) {
			// Example: this has targetCount 3 and image "a", and data has targetCount 5 and image
			// null. The result has targetCount 5 and image "a".
			if (data.achievementType != int.MaxValue)
				this.achievementType = data.achievementType;
			if (data.image != null)
				this.image = data.image;
			if (data.actionType != int.MaxValue)
				this.actionType = data.actionType;
			if (data.targetIds != null)
				this.targetIds = data.targetIds;
			if (data.targetCount != int.MaxValue)
				this.targetCount = data.targetCount;
			if (data.nextIds != null)
				this.nextIds = data.nextIds;
			if (data.steamAPI != null)
				this.steamAPI = data.steamAPI;
			if (data.steamStatAPI != null)
				this.steamStatAPI = data.steamStatAPI;
			if (data.name != null)
				this.name = data.name;
			if (data.description != null)
				this.description = data.description;
		}

		public static int Count {
			get { return DataCount; }
		}
		
		/// <summary>
		/// Example: a record whose JSON leaves out achievementType keeps int.MaxValue and reads as
		/// DefaultAchievementType, which is 1; a stored 0 reads as 0. Setting int.MaxValue through
		/// the setter makes the record read as the default again.
		/// </summary>
		public int AchievementType {
			get {
				if (achievementType == int.MaxValue)
					return DefaultAchievementType;
				return achievementType;
			}
			set { achievementType = value; }
		}
		
		public string Image {
			get {
				if (image == null)
					return DefaultImage;
				return image;
			}
			set { image = value; }
		}
		
		public int ActionType {
			get {
				if (actionType == int.MaxValue)
					return DefaultActionType;
				return actionType;
			}
			set { actionType = value; }
		}
		
		public int[] TargetIds {
			get {
				if (targetIds == null)
					return DefaultTargetIds;
				return targetIds;
			}
			set { targetIds = value; }
		}
		
		public int TargetCount {
			get {
				if (targetCount == int.MaxValue)
					return DefaultTargetCount;
				return targetCount;
			}
			set { targetCount = value; }
		}
		
		public int[] NextIds {
			get {
				if (nextIds == null)
					return DefaultNextIds;
				return nextIds;
			}
			set { nextIds = value; }
		}
		
		public string SteamAPI {
			get {
				if (steamAPI == null)
					return DefaultSteamAPI;
				return steamAPI;
			}
			set { steamAPI = value; }
		}
		
		public string SteamStatAPI {
			get {
				if (steamStatAPI == null)
					return DefaultSteamStatAPI;
				return steamStatAPI;
			}
			set { steamStatAPI = value; }
		}
		
		public string Name {
			get {
				if (name == null)
					return DefaultName;
				return name;
			}
			set { name = value; }
		}
		
		public string Description {
			get {
				if (description == null)
					return DefaultDescription;
				return description;
			}
			set { description = value; }
		}

		/// <summary>
		/// Prints the raw fields, not the properties, so unset ints show as 2147483647 and unset
		/// strings as empty text.
		/// </summary>
		public string ToString()
		{
			return "{ achievementType = " + achievementType + " image = " + image + " actionType = " + actionType + " targetIds = " + listDesc(targetIds) + " targetCount = " + targetCount + " nextIds = " + listDesc(nextIds) + " steamAPI = " + steamAPI + " steamStatAPI = " + steamStatAPI + " name = " + name + " description = " + description + " }";
		}
	}
}
