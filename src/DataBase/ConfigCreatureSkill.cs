/*
 * Holds the creature skill table in memory. initData reads ConfigCreatureSkill.json through
 * Unity's WWW, deserializes it with Newtonsoft.Json into a static dictionary keyed by skill id,
 * and then passes that dictionary to Workshop.LoadModsConfig. A row leaves each field unset (null,
 * or int.MaxValue for the int) until data arrives, and each property returns the matching static
 * Default value while its field is unset. The static get helpers look up a row by id and read one
 * property through it, so callers never see the unset markers. initData must run before any
 * lookup, because get reads Table directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
    /// <summary>
    /// CreatureSkill--生物技能表
    /// </summary>
    public class ConfigCreatureSkill : DBBase{
        /// <summary>
        /// Public field, so Newtonsoft fills it when a JSON row has a matching key; without one it
        /// keeps int.MaxValue.
        /// </summary>
        public int BaseDataID = int.MaxValue;

        /// <summary>
        /// initData empties this dictionary and then assigns a new one, so a reference taken before
        /// a reload ends up pointing at an empty, detached dictionary.
        /// </summary>
        public static Dictionary<int, ConfigCreatureSkill> Table = new Dictionary<int, ConfigCreatureSkill>();
        /// <summary>
        /// Read here only through Count.
        /// </summary>
        public static short DataCount = 0;

        /// <summary>
        /// Fallback values the properties return for unset fields. They are static, so every row
        /// shares them, and each Default array is a single instance handed to all rows that lack
        /// their own.
        /// </summary>
        public static string DefaultName = "CreatureSkill-100";
        public static string DefaultDescription = "CreatureSkillDes-100";
        public static int DefaultVisable = 2;
        public static int[] DefaultBaseBuff = new int[]{0};
        public static int[] DefaultAttackAttachBuffSelf = new int[]{0};
        public static int[] DefaultOnHitAttachBuffSelf = new int[]{0};
        public static int[] DefaultAttackAttachBuffTarget = new int[]{0};
        public static int[] DefaultOnHitAttachBuffTarget = new int[]{0};
        public static string DefaultImage = "BuffIcon/PetSkill/Pet-Skill-01";

        /// <summary>
        /// Newtonsoft reaches these protected fields through the public property setters, and null
        /// marks a string or array as unset.
        /// </summary>
        protected string name;
        protected string description;
        /// <summary>
        /// int.MaxValue marks visable as unset, so a stored value of exactly int.MaxValue can't be
        /// told apart from a missing one and reads back as DefaultVisable (2).
        /// </summary>
        protected int visable = int.MaxValue;
        protected int[] baseBuff;
        protected int[] attackAttachBuffSelf;
        protected int[] onHitAttachBuffSelf;
        protected int[] attackAttachBuffTarget;
        protected int[] onHitAttachBuffTarget;
        protected string image;
        /// <summary>
        /// 标识id查询相关数据属性
        /// </summary>
        public static ConfigCreatureSkill get(int key){
            // For a key that is not in the table, get logs the key and falls back to whichever row
            // the dictionary enumerates first, so a bad id still yields a real row. With an empty
            // table, First throws InvalidOperationException.
            if(!Table.ContainsKey(key)){
                print("ConfigCreatureSkill not contains key:" + key);
                return Table.Values.First();
            }
            return Table[key];
        }

        /// <summary>
        /// 名称获取相关数据属性
        /// </summary>
        public static string getName(int key)
        {
            // get returns a row for any key while the table has rows, so the DefaultName branch
            // runs only when the table stores a null row.
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.Name;
            return DefaultName;
        }

        /// <summary>
        /// 描述获取相关数据属性
        /// </summary>
        public static string getDescription(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.Description;
            return DefaultDescription;
        }

        /// <summary>
        /// An unset visable already becomes 2 inside the Visable getter, before this method's own
        /// fallback is considered.
        /// </summary>
        public static int getVisable(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.Visable;
            return DefaultVisable;
        }

        /// <summary>
        /// 基础buff获取相关数据属性
        /// </summary>
        public static int[] getBaseBuff(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.BaseBuff;
            return DefaultBaseBuff;
        }

        /// <summary>
        /// 攻击附加Buff(自身)获取相关数据属性
        /// </summary>
        public static int[] getAttackAttachBuffSelf(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.AttackAttachBuffSelf;
            return DefaultAttackAttachBuffSelf;
        }

        /// <summary>
        /// 受击附加Buff(自身)获取相关数据属性
        /// </summary>
        public static int[] getOnHitAttachBuffSelf(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.OnHitAttachBuffSelf;
            return DefaultOnHitAttachBuffSelf;
        }

        /// <summary>
        /// 攻击附加Buff（目标）获取相关数据属性
        /// </summary>
        public static int[] getAttackAttachBuffTarget(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.AttackAttachBuffTarget;
            return DefaultAttackAttachBuffTarget;
        }

        /// <summary>
        /// 受击附加Buff(目标)获取相关数据属性
        /// </summary>
        public static int[] getOnHitAttachBuffTarget(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.OnHitAttachBuffTarget;
            return DefaultOnHitAttachBuffTarget;
        }

        /// <summary>
        /// 图标获取相关数据属性
        /// </summary>
        public static string getImage(int key)
        {
            ConfigCreatureSkill row = get(key);
            if (row != null)
                return row.Image;
            return DefaultImage;
        }

        /// <summary>
        /// Leaves every field at its unset marker, which is the state Newtonsoft starts from before
        /// it applies the JSON keys through the setters.
        /// </summary>
        public ConfigCreatureSkill(){
        }

        /// <summary>
        /// Starts from all-unset fields and copies only the fields that data has set, so the new
        /// row shares data's arrays rather than cloning them.
        /// </summary>
        public ConfigCreatureSkill(ConfigCreatureSkill data){
            OverrideData(data);
        }

        /// <summary>
        /// Merges data into this row field by field: a set value in data replaces this row's value,
        /// and an unset one (null or int.MaxValue) leaves it alone. For example, if data sets only
        /// name, this row keeps its own buffs and image.
        /// </summary>
        public void OverrideData(ConfigCreatureSkill data){
            if (data.name != null) {
                this.name = data.name;
            }
            if (data.description != null) {
                this.description = data.description;
            }
            if (data.visable != int.MaxValue)
            {
                this.visable = data.visable;
            }
            if (data.baseBuff != null) {
                this.baseBuff = data.baseBuff;
            }
            if (data.attackAttachBuffSelf != null) {
                this.attackAttachBuffSelf = data.attackAttachBuffSelf;
            }
            if (data.onHitAttachBuffSelf != null) {
                this.onHitAttachBuffSelf = data.onHitAttachBuffSelf;
            }
            if (data.attackAttachBuffTarget != null) {
                this.attackAttachBuffTarget = data.attackAttachBuffTarget;
            }
            if (data.onHitAttachBuffTarget != null) {
                this.onHitAttachBuffTarget = data.onHitAttachBuffTarget;
            }
            if (data.image != null) {
                this.image = data.image;
            }
        }
        public static int Count {
            get { return DataCount; }
        }
		/// <summary>
		/// Assigning null makes the getter fall back to DefaultName again.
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
		public string Description {
			get {
				if (description == null) {
					return DefaultDescription;
				}
				return description;
			}
			set { description = value; }
		}
		public int Visable {
			get {
				if (visable == int.MaxValue) {
					return DefaultVisable;
				}
				return visable;
			}
			set { visable = value; }
		}
		/// <summary>
		/// Returns the stored array itself, so editing its elements changes the row. When the field
		/// is unset, it returns the shared DefaultBaseBuff instead, and edits to that reach every
		/// row without its own array.
		/// </summary>
		public int[] BaseBuff {
			get {
				if (baseBuff == null) {
					return DefaultBaseBuff;
				}
				return baseBuff;
			}
			set { baseBuff = value; }
		}
		public int[] AttackAttachBuffSelf {
			get {
				if (attackAttachBuffSelf == null) {
					return DefaultAttackAttachBuffSelf;
				}
				return attackAttachBuffSelf;
			}
			set { attackAttachBuffSelf = value; }
		}
		public int[] OnHitAttachBuffSelf {
			get {
				if (onHitAttachBuffSelf == null) {
					return DefaultOnHitAttachBuffSelf;
				}
				return onHitAttachBuffSelf;
			}
			set { onHitAttachBuffSelf = value; }
		}
		public int[] AttackAttachBuffTarget {
			get {
				if (attackAttachBuffTarget == null) {
					return DefaultAttackAttachBuffTarget;
				}
				return attackAttachBuffTarget;
			}
			set { attackAttachBuffTarget = value; }
		}
		public int[] OnHitAttachBuffTarget {
			get {
				if (onHitAttachBuffTarget == null) {
					return DefaultOnHitAttachBuffTarget;
				}
				return onHitAttachBuffTarget;
			}
			set { onHitAttachBuffTarget = value; }
		}
		public string Image {
			get {
				if (image == null) {
					return DefaultImage;
				}
				return image;
			}
			set { image = value; }
		}
        /// <summary>
        /// Reads the raw fields, not the properties, so unset values print as stored (visable as
        /// 2147483647, for example) rather than as their defaults.
        /// </summary>
        public string ToString() {
			return "{ name = " + name
				 + " description = " + description
				 + " visable = " + visable
				 + " baseBuff = " + listDesc(baseBuff)
				 + " attackAttachBuffSelf = " + listDesc(attackAttachBuffSelf)
				 + " onHitAttachBuffSelf = " + listDesc(onHitAttachBuffSelf)
				 + " attackAttachBuffTarget = " + listDesc(attackAttachBuffTarget)
				 + " onHitAttachBuffTarget = " + listDesc(onHitAttachBuffTarget)
				 + " image = " + image + " }" ;
        }
		/// <summary>
		/// 初始化数据
		/// </summary>
        public static void initData(){
			// The cleared dictionary is replaced a few lines below, so anything still holding it
			// sees no rows.
			Table.Clear();
			// The two strings are joined with no separator added between them.
			WWW filestring = new WWW (Keplerth.Config.filepath + "Config/ConfigCreatureSkill.json");
			//等待资源读取完成
			while (true) {
				// Polls isDone in a tight loop, which blocks the calling thread until the request
				// finishes and its text is complete.
				if (filestring.isDone == true) {
					break;
				}
			}
            // JSON property names must parse as int ids. Keys a row omits leave those fields
            // unset, so the Default values apply to them.
            Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigCreatureSkill>>(filestring.text);
            filestring.Dispose();

            // Hands the freshly parsed table and its table name to Workshop, and runs only after
            // the base file has been loaded.
            Workshop.LoadModsConfig(Table, "ConfigCreatureSkill");
        }
    }
}
