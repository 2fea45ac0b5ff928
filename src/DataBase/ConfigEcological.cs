/*
 * Holds the ecological table in memory, where each row names a terrain id and many int arrays
 * (structure, village, portal structure, small village, creature and monster sets). initData loads
 * ConfigEcological.json through Unity's WWW, lets Newtonsoft.Json build a dictionary keyed by id,
 * and passes that dictionary to Workshop.LoadModsConfig. A field stays unset (null, or
 * int.MaxValue for terrainNormal) when its JSON key is missing, and its property then returns the
 * static Default value. The static get helpers resolve an id to a row through get and read one
 * property, so they depend on initData having filled Table first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
    /// <summary>
    /// Ecological表
    /// </summary>
    public class ConfigEcological : DBBase{
        /// <summary>
        /// Public field, so Newtonsoft sets it straight from a matching JSON key; otherwise it
        /// stays int.MaxValue.
        /// </summary>
        public int BaseDataID = int.MaxValue;

        /// <summary>
        /// Static and shared by all callers. initData clears it and then replaces it, so an older
        /// reference ends up empty.
        /// </summary>
        public static Dictionary<int, ConfigEcological> Table = new Dictionary<int, ConfigEcological>();
        public static short DataCount = 0;

        /// <summary>
        /// Returned by Name whenever a row has no name of its own.
        /// </summary>
        public static string DefaultName = "EcologicalName-100";
        /// <summary>
        /// The only scalar int default here; TerrainNormal returns 105 while terrainNormal still
        /// holds int.MaxValue.
        /// </summary>
        public static int DefaultTerrainNormal = 105;
        /// <summary>
        /// A one-element array, and the only array default here whose element is not 0.
        /// </summary>
        public static int[] DefaultTerrainSpecial = new int[]{13};
        /// <summary>
        /// Structure defaults exist only for suffixes 0 to 4 and 7, matching the fields below. Each
        /// is a single-element {0} array.
        /// </summary>
        public static int[] DefaultStructure0 = new int[]{0};
        public static int[] DefaultStructure1 = new int[]{0};
        public static int[] DefaultStructure2 = new int[]{0};
        public static int[] DefaultStructure3 = new int[]{0};
        public static int[] DefaultStructure4 = new int[]{0};
        public static int[] DefaultStructure7 = new int[]{0};
        /// <summary>
        /// Village defaults cover suffixes 0 to 5, 8 and 10. Each static array is one instance
        /// shared by every row that leaves the field unset.
        /// </summary>
        public static int[] DefaultVillage0 = new int[]{0};
        public static int[] DefaultVillage1 = new int[]{0};
        public static int[] DefaultVillage2 = new int[]{0};
        public static int[] DefaultVillage3 = new int[]{0};
        public static int[] DefaultVillage4 = new int[]{0};
        public static int[] DefaultVillage5 = new int[]{0};
        public static int[] DefaultVillage8 = new int[]{0};
        public static int[] DefaultVillage10 = new int[]{0};
        /// <summary>
        /// Portal structure defaults cover suffixes 0 to 5, each a single-element {0} array.
        /// </summary>
        public static int[] DefaultPortalStructure0 = new int[]{0};
        public static int[] DefaultPortalStructure1 = new int[]{0};
        public static int[] DefaultPortalStructure2 = new int[]{0};
        public static int[] DefaultPortalStructure3 = new int[]{0};
        public static int[] DefaultPortalStructure4 = new int[]{0};
        public static int[] DefaultPortalStructure5 = new int[]{0};
        /// <summary>
        /// Small village defaults exist for suffixes 0, 8 and 10 only.
        /// </summary>
        public static int[] DefaultSmallVillage0 = new int[]{0};
        public static int[] DefaultSmallVillage8 = new int[]{0};
        public static int[] DefaultSmallVillage10 = new int[]{0};
        /// <summary>
        /// Creature and monster defaults follow the same single {0} pattern as the other array
        /// defaults.
        /// </summary>
        public static int[] DefaultCreature = new int[]{0};
        public static int[] DefaultMonsters = new int[]{0};

        /// <summary>
        /// Newtonsoft reaches these protected fields through the public property setters, and null
        /// marks a string or array as unset.
        /// </summary>
        protected string name;
        /// <summary>
        /// int.MaxValue marks this field unset, so a stored int.MaxValue reads back as 105 through
        /// TerrainNormal.
        /// </summary>
        protected int terrainNormal = int.MaxValue;
        /// <summary>
        /// Each array stays null until JSON or OverrideData supplies one, and until then its
        /// property returns the shared default.
        /// </summary>
        protected int[] terrainSpecial;
        protected int[] structure0;
        protected int[] structure1;
        protected int[] structure2;
        protected int[] structure3;
        protected int[] structure4;
        protected int[] structure7;
        protected int[] village0;
        protected int[] village1;
        protected int[] village2;
        protected int[] village3;
        protected int[] village4;
        protected int[] village5;
        protected int[] village8;
        protected int[] village10;
        protected int[] portalStructure0;
        protected int[] portalStructure1;
        protected int[] portalStructure2;
        protected int[] portalStructure3;
        protected int[] portalStructure4;
        protected int[] portalStructure5;
        protected int[] smallVillage0;
        protected int[] smallVillage8;
        protected int[] smallVillage10;
        protected int[] creature;
        protected int[] monsters;
        /// <summary>
        /// 标识id查询相关数据属性
        /// </summary>
        public static ConfigEcological get(int key){
            // An unknown key is logged and answered with whichever row the dictionary enumerates
            // first, so lookups for bad ids return real data rather than failing. On an empty
            // table, First throws InvalidOperationException.
            if(!Table.ContainsKey(key)){
                print("ConfigEcological not contains key:" + key);
                return Table.Values.First();
            }
            return Table[key];
        }

        /// <summary>
        /// 地块名称获取相关数据属性
        /// </summary>
        public static string getName(int key)
        {
            // The DefaultName branch runs only if the table holds a null row, because get
            // otherwise returns a row for any key.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Name;
            return DefaultName;
        }

        /// <summary>
        /// 普通地块ID获取相关数据属性
        /// </summary>
        public static int getTerrainNormal(int key)
        {
            // For a row whose JSON omits terrainNormal, the field stays int.MaxValue,
            // TerrainNormal returns 105, and so does this method.
            ConfigEcological row = get(key);
            if (row != null)
                return row.TerrainNormal;
            return DefaultTerrainNormal;
        }

        /// <summary>
        /// 特殊地块ID获取相关数据属性
        /// </summary>
        public static int[] getTerrainSpecial(int key)
        {
            // Returns the row's own array, or the shared {13} array when the row has none.
            ConfigEcological row = get(key);
            if (row != null)
                return row.TerrainSpecial;
            return DefaultTerrainSpecial;
        }

        /// <summary>
        /// 道路集合组合1获取相关数据属性
        /// </summary>
        public static int[] getStructure0(int key)
        {
            // Each structure getter resolves the row through get and returns its array; a row
            // lacking the array yields the shared {0} default.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure0;
            return DefaultStructure0;
        }

        /// <summary>
        /// 道路集合组合2获取相关数据属性
        /// </summary>
        public static int[] getStructure1(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure1;
            return DefaultStructure1;
        }

        /// <summary>
        /// 道路集合组合3获取相关数据属性
        /// </summary>
        public static int[] getStructure2(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure2;
            return DefaultStructure2;
        }

        /// <summary>
        /// 道路集合组合4获取相关数据属性
        /// </summary>
        public static int[] getStructure3(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure3;
            return DefaultStructure3;
        }

        /// <summary>
        /// 道路集合组合5获取相关数据属性
        /// </summary>
        public static int[] getStructure4(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure4;
            return DefaultStructure4;
        }

        /// <summary>
        /// 道路集合组合6获取相关数据属性
        /// </summary>
        public static int[] getStructure7(int key)
        {
            // Reads Structure7, so the number in the name is the field suffix and not a position
            // in the structure series.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Structure7;
            return DefaultStructure7;
        }

        /// <summary>
        /// 房屋集合组合1获取相关数据属性
        /// </summary>
        public static int[] getVillage0(int key)
        {
            // Village getters follow the same pattern: an unknown id reads from get's fallback
            // row, and an unset array gives {0}.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village0;
            return DefaultVillage0;
        }

        /// <summary>
        /// 房屋集合组合2获取相关数据属性
        /// </summary>
        public static int[] getVillage1(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village1;
            return DefaultVillage1;
        }

        /// <summary>
        /// 房屋集合组合3获取相关数据属性
        /// </summary>
        public static int[] getVillage2(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village2;
            return DefaultVillage2;
        }

        /// <summary>
        /// 房屋集合组合4获取相关数据属性
        /// </summary>
        public static int[] getVillage3(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village3;
            return DefaultVillage3;
        }

        /// <summary>
        /// 房屋集合组合5获取相关数据属性
        /// </summary>
        public static int[] getVillage4(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village4;
            return DefaultVillage4;
        }

        /// <summary>
        /// 房屋集合组合6获取相关数据属性
        /// </summary>
        public static int[] getVillage5(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village5;
            return DefaultVillage5;
        }

        /// <summary>
        /// 房屋集合组合7获取相关数据属性
        /// </summary>
        public static int[] getVillage8(int key)
        {
            // Reads Village8; the suffixes skip 6 and 7, so there is no Village6 or Village7 to
            // read.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village8;
            return DefaultVillage8;
        }

        /// <summary>
        /// 房屋集合组合8获取相关数据属性
        /// </summary>
        public static int[] getVillage10(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.Village10;
            return DefaultVillage10;
        }

        /// <summary>
        /// 特殊道路集合组合1获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure0(int key)
        {
            // Portal structure getters return the row's array by reference, so changing the
            // returned elements changes the row in Table.
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure0;
            return DefaultPortalStructure0;
        }

        /// <summary>
        /// 特殊道路集合组合2获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure1(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure1;
            return DefaultPortalStructure1;
        }

        /// <summary>
        /// 特殊道路集合3获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure2(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure2;
            return DefaultPortalStructure2;
        }

        /// <summary>
        /// 特殊道路集合组合4获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure3(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure3;
            return DefaultPortalStructure3;
        }

        /// <summary>
        /// 特殊道路集合组合5获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure4(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure4;
            return DefaultPortalStructure4;
        }

        /// <summary>
        /// 特殊道路集合组合6获取相关数据属性
        /// </summary>
        public static int[] getPortalStructure5(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.PortalStructure5;
            return DefaultPortalStructure5;
        }

        /// <summary>
        /// 特殊房屋集合组合1获取相关数据属性
        /// </summary>
        public static int[] getSmallVillage0(int key)
        {
            // Small village getters exist only for suffixes 0, 8 and 10, matching the fields.
            ConfigEcological row = get(key);
            if (row != null)
                return row.SmallVillage0;
            return DefaultSmallVillage0;
        }

        /// <summary>
        /// 特殊房屋集合组合2获取相关数据属性
        /// </summary>
        public static int[] getSmallVillage8(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.SmallVillage8;
            return DefaultSmallVillage8;
        }

        /// <summary>
        /// 特殊房屋集合组合3获取相关数据属性
        /// </summary>
        public static int[] getSmallVillage10(int key)
        {
            ConfigEcological row = get(key);
            if (row != null)
                return row.SmallVillage10;
            return DefaultSmallVillage10;
        }

        /// <summary>
        /// 生物集合组合1获取相关数据属性
        /// </summary>
        public static int[] getCreature(int key)
        {
            // A row without a creature array returns DefaultCreature, the same instance for every
            // such row.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Creature;
            return DefaultCreature;
        }

        /// <summary>
        /// 魔物集合组合1获取相关数据属性
        /// </summary>
        public static int[] getMonsters(int key)
        {
            // Like the others, this getter goes through get and so depends on initData having
            // populated Table.
            ConfigEcological row = get(key);
            if (row != null)
                return row.Monsters;
            return DefaultMonsters;
        }

        /// <summary>
        /// Newtonsoft uses this parameterless constructor, so every field begins at its unset
        /// marker before the JSON keys are applied.
        /// </summary>
        public ConfigEcological(){
        }

        /// <summary>
        /// Builds a row from all-unset fields plus whatever data has set, sharing data's arrays
        /// rather than cloning them.
        /// </summary>
        public ConfigEcological(ConfigEcological data){
            OverrideData(data);
        }

        /// <summary>
        /// Copies each field from data only when data has it set, and otherwise keeps this row's
        /// value. For example, if data sets only monsters, this row keeps its name, terrain ids and
        /// all other arrays.
        /// </summary>
        public void OverrideData(ConfigEcological data){
            if (data.name != null) {
                this.name = data.name;
            }
            // The only int check in the merge, where int.MaxValue means data left terrainNormal
            // unset.
            if (data.terrainNormal != int.MaxValue)
            {
                this.terrainNormal = data.terrainNormal;
            }
            // Array fields are merged by null checks, and a set array is assigned by reference, so
            // both rows then point at the same instance.
            if (data.terrainSpecial != null) {
                this.terrainSpecial = data.terrainSpecial;
            }
            if (data.structure0 != null) {
                this.structure0 = data.structure0;
            }
            if (data.structure1 != null) {
                this.structure1 = data.structure1;
            }
            if (data.structure2 != null) {
                this.structure2 = data.structure2;
            }
            if (data.structure3 != null) {
                this.structure3 = data.structure3;
            }
            if (data.structure4 != null) {
                this.structure4 = data.structure4;
            }
            if (data.structure7 != null) {
                this.structure7 = data.structure7;
            }
            // An empty but non-null array in data still counts as set and replaces this row's
            // array.
            if (data.village0 != null) {
                this.village0 = data.village0;
            }
            if (data.village1 != null) {
                this.village1 = data.village1;
            }
            if (data.village2 != null) {
                this.village2 = data.village2;
            }
            if (data.village3 != null) {
                this.village3 = data.village3;
            }
            if (data.village4 != null) {
                this.village4 = data.village4;
            }
            if (data.village5 != null) {
                this.village5 = data.village5;
            }
            if (data.village8 != null) {
                this.village8 = data.village8;
            }
            if (data.village10 != null) {
                this.village10 = data.village10;
            }
            // Portal structure fields merge by the same null rule as the other arrays.
            if (data.portalStructure0 != null) {
                this.portalStructure0 = data.portalStructure0;
            }
            if (data.portalStructure1 != null) {
                this.portalStructure1 = data.portalStructure1;
            }
            if (data.portalStructure2 != null) {
                this.portalStructure2 = data.portalStructure2;
            }
            if (data.portalStructure3 != null) {
                this.portalStructure3 = data.portalStructure3;
            }
            if (data.portalStructure4 != null) {
                this.portalStructure4 = data.portalStructure4;
            }
            if (data.portalStructure5 != null) {
                this.portalStructure5 = data.portalStructure5;
            }
            // The small village fields use suffixes 0, 8 and 10, the same as their defaults.
            if (data.smallVillage0 != null) {
                this.smallVillage0 = data.smallVillage0;
            }
            if (data.smallVillage8 != null) {
                this.smallVillage8 = data.smallVillage8;
            }
            if (data.smallVillage10 != null) {
                this.smallVillage10 = data.smallVillage10;
            }
            // Creature and monsters come last, and their order here has no effect because each
            // check is independent.
            if (data.creature != null) {
                this.creature = data.creature;
            }
            if (data.monsters != null) {
                this.monsters = data.monsters;
            }
        }
        /// <summary>
        /// Returns DataCount, which is a short widened to int.
        /// </summary>
        public static int Count {
            get { return DataCount; }
        }
		/// <summary>
		/// A null name, whether from JSON or from the setter, reads back as DefaultName.
		/// </summary>
		public string Name {
			get {
				if (name == null) {
					return DefaultName;
				}
				return name;
			}
			set { name = value; }
		}
		/// <summary>
		/// The getter turns the int.MaxValue marker into 105 and passes any other value through
		/// unchanged.
		/// </summary>
		public int TerrainNormal {
			get {
				if (terrainNormal == int.MaxValue) {
					return DefaultTerrainNormal;
				}
				return terrainNormal;
			}
			set { terrainNormal = value; }
		}
		/// <summary>
		/// The setter stores the given array as is, and assigning null brings back the shared {13}
		/// default.
		/// </summary>
		public int[] TerrainSpecial {
			get {
				if (terrainSpecial == null) {
					return DefaultTerrainSpecial;
				}
				return terrainSpecial;
			}
			set { terrainSpecial = value; }
		}
		/// <summary>
		/// Structure properties hand out either the row's array or the shared {0} default, and
		/// Newtonsoft fills the backing field through the setter.
		/// </summary>
		public int[] Structure0 {
			get {
				if (structure0 == null) {
					return DefaultStructure0;
				}
				return structure0;
			}
			set { structure0 = value; }
		}
		public int[] Structure1 {
			get {
				if (structure1 == null) {
					return DefaultStructure1;
				}
				return structure1;
			}
			set { structure1 = value; }
		}
		public int[] Structure2 {
			get {
				if (structure2 == null) {
					return DefaultStructure2;
				}
				return structure2;
			}
			set { structure2 = value; }
		}
		public int[] Structure3 {
			get {
				if (structure3 == null) {
					return DefaultStructure3;
				}
				return structure3;
			}
			set { structure3 = value; }
		}
		public int[] Structure4 {
			get {
				if (structure4 == null) {
					return DefaultStructure4;
				}
				return structure4;
			}
			set { structure4 = value; }
		}
		public int[] Structure7 {
			get {
				if (structure7 == null) {
					return DefaultStructure7;
				}
				return structure7;
			}
			set { structure7 = value; }
		}
		/// <summary>
		/// Village properties work the same way: null means unset and is reported as the default.
		/// </summary>
		public int[] Village0 {
			get {
				if (village0 == null) {
					return DefaultVillage0;
				}
				return village0;
			}
			set { village0 = value; }
		}
		public int[] Village1 {
			get {
				if (village1 == null) {
					return DefaultVillage1;
				}
				return village1;
			}
			set { village1 = value; }
		}
		public int[] Village2 {
			get {
				if (village2 == null) {
					return DefaultVillage2;
				}
				return village2;
			}
			set { village2 = value; }
		}
		public int[] Village3 {
			get {
				if (village3 == null) {
					return DefaultVillage3;
				}
				return village3;
			}
			set { village3 = value; }
		}
		public int[] Village4 {
			get {
				if (village4 == null) {
					return DefaultVillage4;
				}
				return village4;
			}
			set { village4 = value; }
		}
		public int[] Village5 {
			get {
				if (village5 == null) {
					return DefaultVillage5;
				}
				return village5;
			}
			set { village5 = value; }
		}
		public int[] Village8 {
			get {
				if (village8 == null) {
					return DefaultVillage8;
				}
				return village8;
			}
			set { village8 = value; }
		}
		public int[] Village10 {
			get {
				if (village10 == null) {
					return DefaultVillage10;
				}
				return village10;
			}
			set { village10 = value; }
		}
		/// <summary>
		/// Returns the stored array instance, so callers that modify it change the row held in
		/// Table.
		/// </summary>
		public int[] PortalStructure0 {
			get {
				if (portalStructure0 == null) {
					return DefaultPortalStructure0;
				}
				return portalStructure0;
			}
			set { portalStructure0 = value; }
		}
		public int[] PortalStructure1 {
			get {
				if (portalStructure1 == null) {
					return DefaultPortalStructure1;
				}
				return portalStructure1;
			}
			set { portalStructure1 = value; }
		}
		public int[] PortalStructure2 {
			get {
				if (portalStructure2 == null) {
					return DefaultPortalStructure2;
				}
				return portalStructure2;
			}
			set { portalStructure2 = value; }
		}
		public int[] PortalStructure3 {
			get {
				if (portalStructure3 == null) {
					return DefaultPortalStructure3;
				}
				return portalStructure3;
			}
			set { portalStructure3 = value; }
		}
		public int[] PortalStructure4 {
			get {
				if (portalStructure4 == null) {
					return DefaultPortalStructure4;
				}
				return portalStructure4;
			}
			set { portalStructure4 = value; }
		}
		public int[] PortalStructure5 {
			get {
				if (portalStructure5 == null) {
					return DefaultPortalStructure5;
				}
				return portalStructure5;
			}
			set { portalStructure5 = value; }
		}
		/// <summary>
		/// Small village properties follow the same null-to-default rule as the other arrays.
		/// </summary>
		public int[] SmallVillage0 {
			get {
				if (smallVillage0 == null) {
					return DefaultSmallVillage0;
				}
				return smallVillage0;
			}
			set { smallVillage0 = value; }
		}
		public int[] SmallVillage8 {
			get {
				if (smallVillage8 == null) {
					return DefaultSmallVillage8;
				}
				return smallVillage8;
			}
			set { smallVillage8 = value; }
		}
		public int[] SmallVillage10 {
			get {
				if (smallVillage10 == null) {
					return DefaultSmallVillage10;
				}
				return smallVillage10;
			}
			set { smallVillage10 = value; }
		}
		/// <summary>
		/// Rows that omit creature all receive the same DefaultCreature instance.
		/// </summary>
		public int[] Creature {
			get {
				if (creature == null) {
					return DefaultCreature;
				}
				return creature;
			}
			set { creature = value; }
		}
		public int[] Monsters {
			get {
				if (monsters == null) {
					return DefaultMonsters;
				}
				return monsters;
			}
			set { monsters = value; }
		}
        /// <summary>
        /// Prints the raw fields, not the properties, so an unset terrainNormal shows as 2147483647
        /// and unset arrays appear as whatever listDesc makes of null.
        /// </summary>
        public string ToString() {
			return "{ name = " + name
				 + " terrainNormal = " + terrainNormal
				 + " terrainSpecial = " + listDesc(terrainSpecial)
				 + " structure0 = " + listDesc(structure0)
				 + " structure1 = " + listDesc(structure1)
				 + " structure2 = " + listDesc(structure2)
				 + " structure3 = " + listDesc(structure3)
				 + " structure4 = " + listDesc(structure4)
				 + " structure7 = " + listDesc(structure7)
				 + " village0 = " + listDesc(village0)
				 + " village1 = " + listDesc(village1)
				 + " village2 = " + listDesc(village2)
				 + " village3 = " + listDesc(village3)
				 + " village4 = " + listDesc(village4)
				 + " village5 = " + listDesc(village5)
				 + " village8 = " + listDesc(village8)
				 + " village10 = " + listDesc(village10)
				 + " portalStructure0 = " + listDesc(portalStructure0)
				 + " portalStructure1 = " + listDesc(portalStructure1)
				 + " portalStructure2 = " + listDesc(portalStructure2)
				 + " portalStructure3 = " + listDesc(portalStructure3)
				 + " portalStructure4 = " + listDesc(portalStructure4)
				 + " portalStructure5 = " + listDesc(portalStructure5)
				 + " smallVillage0 = " + listDesc(smallVillage0)
				 + " smallVillage8 = " + listDesc(smallVillage8)
				 + " smallVillage10 = " + listDesc(smallVillage10)
				 + " creature = " + listDesc(creature)
				 + " monsters = " + listDesc(monsters) + " }" ;
        }
		/// <summary>
		/// 初始化数据
		/// </summary>
        public static void initData(){
			// The old dictionary is emptied and then replaced below, so a reference held from
			// before a reload ends up empty.
			Table.Clear();
			// Config.filepath is joined to the relative path directly, with no separator added.
			WWW filestring = new WWW (Keplerth.Config.filepath + "Config/ConfigEcological.json");
			//等待资源读取完成
			while (true) {
				// Busy-waits on isDone, which holds the calling thread until the file's text is
				// available.
				if (filestring.isDone == true) {
					break;
				}
			}
            // JSON property names must parse as int ids, and every row is built through the
            // parameterless constructor and the property setters.
            Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigEcological>>(filestring.text);
            filestring.Dispose();

            // Workshop receives the parsed table and its name only after the base JSON has loaded.
            Workshop.LoadModsConfig(Table, "ConfigEcological");
        }
    }
}
