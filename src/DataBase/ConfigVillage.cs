/*
 * Holds village layout records loaded from a JSON file into a static table keyed by int, where
 * each record field falls back to a static default when it is unset. An unset field is marked by a
 * sentinel: null for the name and room arrays, int.MaxValue for the three ints. initData must run
 * before any lookup. It empties the table, reads the file synchronously, deserializes it into a
 * fresh dictionary and then hands that dictionary to Workshop.LoadModsConfig. Reads go through
 * get, which falls back to the table's first entry for an unknown key; the static getX helpers
 * wrap get and read the property, and the property applies the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using Keplerth;
namespace DataBase
{
    public class ConfigVillage : DBBase
    {
        public int BaseDataID=int.MaxValue;
        /// <summary>
        /// Shared by all lookups. initData clears the old dictionary and then assigns a new one, so
        /// code still holding the old reference sees an empty dictionary.
        /// </summary>
        public static Dictionary<int, ConfigVillage> Table = new Dictionary<int, ConfigVillage>();
        public static Int16 DataCount=0;
        /// <summary>
        /// The name field is null until set; while it stays null, Name returns DefaultName.
        /// </summary>
        protected string name = null;
        /// <summary>
        /// int.MaxValue means unset for roomSize, road and wall, so storing int.MaxValue itself
        /// makes the getter return the default instead.
        /// </summary>
        protected int roomSize=int.MaxValue;
        protected int road=int.MaxValue;
        protected int wall=int.MaxValue;
        /// <summary>
        /// Each roomN array is null until set and then falls back to the matching DefaultRoomN.
        /// Arrays are stored and returned by reference, never copied.
        /// </summary>
        protected int[] room0 = null;
        protected int[] room1 = null;
        protected int[] room2 = null;
        protected int[] room3 = null;
        protected int[] room4 = null;
        protected int[] room5 = null;
        protected int[] room6 = null;
        protected int[] room7 = null;
        protected int[] room8 = null;
        protected int[] room9 = null;
        protected int[] room10 = null;
        protected int[] room11 = null;
        protected int[] room12 = null;
        protected int[] room13 = null;
        protected int[] room14 = null;
        protected int[] room15 = null;
        protected int[] room16 = null;
        /// <summary>
        /// These statics serve as defaults in two places: the instance getters when a field holds
        /// its sentinel, and the static getX helpers when a table entry is null.
        /// </summary>
        public static string DefaultName = "Village-100";
        public static int DefaultRoomSize = 21;
        public static int DefaultRoad = 5020;
        public static int DefaultWall = 2007;
        /// <summary>
        /// The default arrays are public and mutable and are returned as is. Writing into one
        /// changes the fallback for every record that lacks its own array.
        /// </summary>
        public static int[] DefaultRoom0 = new int[]{ 0,};
        public static int[] DefaultRoom1 = new int[]{ 4041,};
        public static int[] DefaultRoom2 = new int[]{ 4042,};
        public static int[] DefaultRoom3 = new int[]{ 4003,};
        public static int[] DefaultRoom4 = new int[]{ 4044,};
        public static int[] DefaultRoom5 = new int[]{ 4005,};
        public static int[] DefaultRoom6 = new int[]{ 4006,};
        public static int[] DefaultRoom7 = new int[]{ 4007,};
        public static int[] DefaultRoom8 = new int[]{ 4048,};
        public static int[] DefaultRoom9 = new int[]{ 4009,};
        public static int[] DefaultRoom10 = new int[]{ 4010,};
        public static int[] DefaultRoom11 = new int[]{ 4011,};
        public static int[] DefaultRoom12 = new int[]{ 4012,};
        public static int[] DefaultRoom13 = new int[]{ 4013,};
        public static int[] DefaultRoom14 = new int[]{ 4014,};
        public static int[] DefaultRoom15 = new int[]{ 4015,};
        public static int[] DefaultRoom16 = new int[]{ 0,};

        /// <summary>
        /// Leaves every field at its sentinel. Newtonsoft uses this constructor, and it then sets
        /// only the properties present in the JSON, so omitted keys keep their defaults.
        /// </summary>
        public ConfigVillage(){}

        /// <summary>
        /// Starts fully unset and then layers data on top, so the copy has exactly data's set
        /// fields. Room arrays are shared with data rather than duplicated.
        /// </summary>
        public ConfigVillage(ConfigVillage data)
        {
            OverrideData(data);
        }

        /// <summary>
        /// Layers data over this record: only the fields that data has set replace the current
        /// ones, and unset fields in data leave this record untouched. Example: this.road is 5000,
        /// data.road is int.MaxValue and data.roomSize is 15; afterwards road stays 5000 and
        /// roomSize becomes 15. A null data throws NullReferenceException on the first check.
        /// </summary>
        public void OverrideData(ConfigVillage data)
        {
            if (data.name != null)
                name = data.name;
            if (data.roomSize!=int.MaxValue)
                roomSize = data.roomSize;
            if (data.road!=int.MaxValue)
                road = data.road;
            if (data.wall!=int.MaxValue)
                wall = data.wall;
            if (data.room0 != null)
                room0 = data.room0;
            if (data.room1 != null)
                room1 = data.room1;
            if (data.room2 != null)
                room2 = data.room2;
            if (data.room3 != null)
                room3 = data.room3;
            if (data.room4 != null)
                room4 = data.room4;
            if (data.room5 != null)
                room5 = data.room5;
            if (data.room6 != null)
                room6 = data.room6;
            if (data.room7 != null)
                room7 = data.room7;
            if (data.room8 != null)
                room8 = data.room8;
            if (data.room9 != null)
                room9 = data.room9;
            if (data.room10 != null)
                room10 = data.room10;
            if (data.room11 != null)
                room11 = data.room11;
            if (data.room12 != null)
                room12 = data.room12;
            if (data.room13 != null)
                room13 = data.room13;
            if (data.room14 != null)
                room14 = data.room14;
            if (data.room15 != null)
                room15 = data.room15;
            if (data.room16 != null)
                room16 = data.room16;
        }

        /// <summary>
        /// Returns DataCount, not Table.Count.
        /// </summary>
        public static int Count => DataCount;

        /// <summary>
        /// Assigning null restores the fallback to DefaultName.
        /// </summary>
        public string Name
        {
            get { return (name == null) ? DefaultName : name; }
            set { name = value;}
        }

        /// <summary>
        /// A record whose JSON omits roomSize keeps int.MaxValue, so this returns 21.
        /// </summary>
        public int RoomSize
        {
            get { return (roomSize == int.MaxValue) ? DefaultRoomSize : roomSize; }
            set { roomSize = value;}
        }

        /// <summary>
        /// Road follows the same sentinel rule: an unset road reads as 5020.
        /// </summary>
        public int Road
        {
            get { return (road == int.MaxValue) ? DefaultRoad : road; }
            set { road = value;}
        }

        public int Wall
        {
            get { return (wall == int.MaxValue) ? DefaultWall : wall; }
            set { wall = value;}
        }

        /// <summary>
        /// Returns the stored array itself, or DefaultRoom0 when none was set.
        /// </summary>
        public int[] Room0
        {
            get { return (room0 == null) ? DefaultRoom0 : room0; }
            set { room0 = value;}
        }

        public int[] Room1
        {
            get { return (room1 == null) ? DefaultRoom1 : room1; }
            set { room1 = value;}
        }

        public int[] Room2
        {
            get { return (room2 == null) ? DefaultRoom2 : room2; }
            set { room2 = value;}
        }

        public int[] Room3
        {
            get { return (room3 == null) ? DefaultRoom3 : room3; }
            set { room3 = value;}
        }

        public int[] Room4
        {
            get { return (room4 == null) ? DefaultRoom4 : room4; }
            set { room4 = value;}
        }

        public int[] Room5
        {
            get { return (room5 == null) ? DefaultRoom5 : room5; }
            set { room5 = value;}
        }

        public int[] Room6
        {
            get { return (room6 == null) ? DefaultRoom6 : room6; }
            set { room6 = value;}
        }

        public int[] Room7
        {
            get { return (room7 == null) ? DefaultRoom7 : room7; }
            set { room7 = value;}
        }

        public int[] Room8
        {
            get { return (room8 == null) ? DefaultRoom8 : room8; }
            set { room8 = value;}
        }

        public int[] Room9
        {
            get { return (room9 == null) ? DefaultRoom9 : room9; }
            set { room9 = value;}
        }

        public int[] Room10
        {
            get { return (room10 == null) ? DefaultRoom10 : room10; }
            set { room10 = value;}
        }

        public int[] Room11
        {
            get { return (room11 == null) ? DefaultRoom11 : room11; }
            set { room11 = value;}
        }

        public int[] Room12
        {
            get { return (room12 == null) ? DefaultRoom12 : room12; }
            set { room12 = value;}
        }

        public int[] Room13
        {
            get { return (room13 == null) ? DefaultRoom13 : room13; }
            set { room13 = value;}
        }

        public int[] Room14
        {
            get { return (room14 == null) ? DefaultRoom14 : room14; }
            set { room14 = value;}
        }

        public int[] Room15
        {
            get { return (room15 == null) ? DefaultRoom15 : room15; }
            set { room15 = value;}
        }

        public int[] Room16
        {
            get { return (room16 == null) ? DefaultRoom16 : room16; }
            set { room16 = value;}
        }

        /// <summary>
        /// An unknown key does not throw. It logs the key through print and returns the first value
        /// in Table's enumeration order. If Table is empty, First throws InvalidOperationException.
        /// </summary>
        public static ConfigVillage get(int key)
        {
            if (!Table.ContainsKey(key))
            {
                print("ConfigVillage not contains key:" + key);
                return Table.Values.First();
            }
            return Table[key];
        }
        /// <summary>
        /// get returns null only when the table stores a null value under the key. In that case the
        /// static default is returned.
        /// </summary>
        public static string getName(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Name : DefaultName;
        }
        /// <summary>
        /// Missing keys resolve to the first table entry's RoomSize, not to DefaultRoomSize,
        /// because get falls back before the null check runs.
        /// </summary>
        public static int getRoomSize(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.RoomSize : DefaultRoomSize;
        }
        public static int getRoad(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Road : DefaultRoad;
        }
        public static int getWall(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Wall : DefaultWall;
        }
        /// <summary>
        /// Callers receive the record's own array or the shared default array, so modifying it
        /// changes the stored data.
        /// </summary>
        public static int[] getRoom0(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room0 : DefaultRoom0;
        }
        public static int[] getRoom1(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room1 : DefaultRoom1;
        }
        public static int[] getRoom2(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room2 : DefaultRoom2;
        }
        public static int[] getRoom3(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room3 : DefaultRoom3;
        }
        public static int[] getRoom4(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room4 : DefaultRoom4;
        }
        public static int[] getRoom5(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room5 : DefaultRoom5;
        }
        public static int[] getRoom6(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room6 : DefaultRoom6;
        }
        public static int[] getRoom7(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room7 : DefaultRoom7;
        }
        public static int[] getRoom8(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room8 : DefaultRoom8;
        }
        public static int[] getRoom9(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room9 : DefaultRoom9;
        }
        public static int[] getRoom10(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room10 : DefaultRoom10;
        }
        public static int[] getRoom11(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room11 : DefaultRoom11;
        }
        public static int[] getRoom12(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room12 : DefaultRoom12;
        }
        public static int[] getRoom13(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room13 : DefaultRoom13;
        }
        public static int[] getRoom14(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room14 : DefaultRoom14;
        }
        public static int[] getRoom15(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room15 : DefaultRoom15;
        }
        /// <summary>
        /// Room16 behaves like the other slots. Its default array holds a single 0, the same as
        /// DefaultRoom0.
        /// </summary>
        public static int[] getRoom16(int key)
        {
            ConfigVillage data = get(key);
            return (data != null) ? data.Room16 : DefaultRoom16;
        }

        /// <summary>
        /// Call this before any get: until it has run, Table is empty and every lookup throws in
        /// get.
        /// </summary>
        public static void initData()
        {
            // Clearing first empties the dictionary that existing references point to, even before
            // the replacement is built.
            Table.Clear();
            // The path is Config.filepath joined directly with the relative file name, so filepath
            // must already end with a separator.
            var www = new WWW(Keplerth.Config.filepath+"Config/ConfigVillage.json");
            // Spins until the request finishes, so the calling thread blocks for the whole read.
            // The loop has no timeout.
            while (!www.isDone) { }
            // Deserialization replaces Table with a new dictionary whose keys come from the JSON
            // object's property names, parsed as ints.
            Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigVillage>>(www.text);
            www.Dispose();
            // Mod configuration is applied after the base file, and it operates on the freshly
            // loaded Table under the name "ConfigVillage".
            Keplerth.Workshop.LoadModsConfig<ConfigVillage>(Table,"ConfigVillage");
        }
        
        /// <summary>
        /// Prints the raw fields, not the properties. Unset values therefore show as sentinels: an
        /// empty name, 2147483647 for the ints and listDesc's output for null arrays. The method is
        /// declared without override, so calls made through an object reference use object.ToString
        /// instead.
        /// </summary>
        public string ToString() {
            return "{ name = " + name +
                " roomSize = " + roomSize +
                " road = " + road +
                " wall = " + wall +
                " room0 = " + listDesc(room0) +
                " room1 = " + listDesc(room1) +
                " room2 = " + listDesc(room2) +
                " room3 = " + listDesc(room3) +
                " room4 = " + listDesc(room4) +
                " room5 = " + listDesc(room5) +
                " room6 = " + listDesc(room6) +
                " room7 = " + listDesc(room7) +
                " room8 = " + listDesc(room8) +
                " room9 = " + listDesc(room9) +
                " room10 = " + listDesc(room10) +
                " room11 = " + listDesc(room11) +
                " room12 = " + listDesc(room12) +
                " room13 = " + listDesc(room13) +
                " room14 = " + listDesc(room14) +
                " room15 = " + listDesc(room15) +
                " room16 = " + listDesc(room16) +
                " }";
        }
    }
    
}
