/*
 * Holds animal body texture paths loaded from Config/ConfigAnimalBodyTextureInfo.json into the
 * static Table, keyed by id. initData loads the file and passes the table to
 * Workshop.LoadModsConfig. get falls back to the first record when a key is missing, and
 * BodyTexturePath returns DefaultBodyTexturePath while the stored path is null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Keplerth;

namespace DataBase
{
	public class ConfigAnimalBodyTextureInfo : DBBase
	{
		public int BaseDataID = 2147483647;
		
		protected string bodyTexturePath;

		
		public static ConfigAnimalBodyTextureInfo get(int key) {
			if (!Table.ContainsKey(key))
			{
				MonoBehaviour.print("ConfigAnimalBodyTextureInfo not contains key:" + key);
				return Table.Values.First();
			}
			return Table[key];
		}
		
		public static string getBodyTexturePath(int key) {
			ConfigAnimalBodyTextureInfo data = get(key);
			if (data != null) {
				return data.BodyTexturePath;
			}
			else
				return DefaultBodyTexturePath;
		}

		public static Dictionary<int, ConfigAnimalBodyTextureInfo> Table = new Dictionary<int, ConfigAnimalBodyTextureInfo>();
		public static short DataCount = 0;
		
		/// <summary>
		/// Table is replaced by a newly deserialized dictionary; the Clear only empties the old
		/// one, and the wait loop blocks until the file is read.
		/// </summary>
		public static void initData() {
			Table.Clear();
			WWW www = new WWW(Config.filepath + "Config/ConfigAnimalBodyTextureInfo.json");
			while(!www.isDone);
			Table = JsonConvert.DeserializeObject<Dictionary<int,ConfigAnimalBodyTextureInfo>>(www.text);
			www.Dispose();
			
			Workshop.LoadModsConfig<ConfigAnimalBodyTextureInfo>(Table, "ConfigAnimalBodyTextureInfo");
		}
		public static string DefaultBodyTexturePath = "Animal/1";

		public ConfigAnimalBodyTextureInfo() {}

		public ConfigAnimalBodyTextureInfo(ConfigAnimalBodyTextureInfo data) {
			OverrideData(data);
		}

		/*
		* 覆盖式写入
		* 未定义类型使用int.MaxValue或者null做区分
		*/
		public void OverrideData(ConfigAnimalBodyTextureInfo data) {
			// A null path in data leaves this record's path unchanged. An empty string is not
			// null, so it is copied.
			if (data.bodyTexturePath != null)
				this.bodyTexturePath = data.bodyTexturePath;
		}

		public static int Count {
			get { return DataCount; }
		}
		
		public string BodyTexturePath {
			get {
				if (bodyTexturePath == null)
					return DefaultBodyTexturePath;
				return bodyTexturePath;
			}
			set { bodyTexturePath = value; }
		}

		public string ToString()
		{
			return "{ bodyTexturePath = " + bodyTexturePath + " }";
		}
	}
}
