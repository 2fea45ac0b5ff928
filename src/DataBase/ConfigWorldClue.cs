/*
 * Loads world clue entries from a JSON config into a static table keyed by int, lets mod configs
 * merge into it, and serves each entry's name, icon, image and description through static getters.
 * Instances keep raw, possibly null strings, and the properties substitute the static default
 * strings for null fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;


namespace DataBase
{
    public class ConfigWorldClue : DBBase
    {
        public int BaseDataID = int.MaxValue;

        public static Dictionary<int, ConfigWorldClue> Table = new Dictionary<int, ConfigWorldClue>();

        public static short DataCount = 0;
        protected string name;
        public static string DefaultName = "WorldClueName-100";
        public static string DefaultIcon = "World&Achievement/World-Plots&Stories/W&A-W-Icon/W&A-W-Icon-10";
        public static string DefaultImage = "World&Achievement/World-Plots&Stories/W&A-W-Image/W&A-W-Image-10";
        protected string icon;
        protected string image;
        protected string description;
        public static string DefaultDescription = "WorldClueDes-100";

        public static ConfigWorldClue get(int key)
        {
            // Missing keys fall back to the first value in dictionary order; with an empty table
            // First throws InvalidOperationException, so initData must have filled the table
            // before any lookup.
            if(!Table.ContainsKey(key))
            {
                MonoBehaviour.print("ConfigWorldClue not contains key:" + key);
                return Table.Values.First();
            }
            return Table[key];
        }

        public static string getName(int key)
        {
            ConfigWorldClue data = get(key);
            // The null branch applies only when the table stores a null entry; a present entry
            // with a null name still yields DefaultName through the Name property, and the other
            // getters work the same way.
            if (data != null)
                return data.Name;
            return DefaultName;
        }

        public static string getIcon(int key)
        {
            ConfigWorldClue data = get(key);
            if (data != null)
                return data.Icon;
            return DefaultIcon;
        }

        public static string getImage(int key)
        {
            ConfigWorldClue data = get(key);
            if (data != null)
                return data.Image;
            return DefaultImage;
        }

        public static string getDescription(int key)
        {
            ConfigWorldClue data = get(key);
            if (data != null)
                return data.Description;
            return DefaultDescription;
        }

        public static void initData()
        {
            Table.Clear();
            WWW www = new WWW(Keplerth.Config.filepath + "Config/ConfigWorldClue.json");

            // Spins until the request finishes, blocking the calling thread so the table is filled
            // before initData returns.
            while (!www.isDone) { }

            Table = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigWorldClue>>(www.text);

            www.Dispose();

            //Override data from mods
            Keplerth.Workshop.LoadModsConfig(Table, "ConfigWorldClue");
        }

        public ConfigWorldClue() { }
        public ConfigWorldClue(ConfigWorldClue data)
        {
            OverrideData(data);
        }

        /// <summary>
        /// Copies only non-null fields, so a partial entry such as one carrying just an icon
        /// replaces the icon and leaves name, image and description as they were.
        /// </summary>
        public void OverrideData(ConfigWorldClue data)
        {
            if (data.name != null)
                name = data.name;
            if (data.icon != null)
                icon = data.icon;
            if (data.image != null)
                image = data.image;
            if (data.description != null)
                description = data.description;
        }

        public static int Count
        {
            get { return DataCount; }
        }
        public string Name
        {
            // A null backing field reads as the default, so assigning null through the setter
            // brings the default back on the next read.
            get { return name == null ? DefaultName : name; }
            set { name = value; }
        }
        public string Icon
        {
            get { return icon == null ? DefaultIcon : icon; }
            set { icon = value; }
        }
        public string Image
        {
            get { return image == null ? DefaultImage : image; }
            set { image = value; }
        }
        public string Description
        {
            get { return description == null ? DefaultDescription : description; }
            set { description = value; }
        }

        public string ToString()
        {
            // Prints the raw fields, so unset values show as empty rather than as their defaults.
            return "{ name = " + name + " icon = " + icon + " image = " + image + " description = " + description + " }";
        }
    }
}
