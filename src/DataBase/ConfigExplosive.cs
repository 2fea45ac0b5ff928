/*
 * Holds the explosion table in memory: delay, explosion type, damage against ground, trees, walls
 * and buildings, knockback and destroy level, keyed by int id. initData loads ConfigExplosive.json
 * through Unity's WWW, deserializes it with Newtonsoft.Json into the static Table, and passes the
 * table to Workshop.LoadModsConfig. Every field starts at int.MaxValue as an unset marker, and
 * each property returns its static Default until a real value is stored. The static get helpers
 * look a row up through get, so they need initData to have run first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using Keplerth;

namespace DataBase{
    /// <summary>
    /// 爆炸表--创建爆炸区域以及配置爆炸相关数据
    /// </summary>
    public class ConfigExplosive : DBBase{
        /// <summary>
        /// Public field, so Newtonsoft fills it from a matching JSON key; when the key is absent it
        /// keeps int.MaxValue.
        /// </summary>
        public int BaseDataID = int.MaxValue;

        public static Dictionary<int, ConfigExplosive> Table = new Dictionary<int, ConfigExplosive>();
        public static short DataCount = 0;

        /// <summary>
        /// The float default; DelayTime returns 0 while delayTime holds its unset marker.
        /// </summary>
        public static float DefaultDelayTime = 0;
        /// <summary>
        /// The only non-zero default here, so a row omitting the explosion type reads as 1.
        /// </summary>
        public static int DefaultExploedType = 1;
        public static int DefaultAttack = 0;
        public static int DefaultAttTree = 0;
        public static int DefaultAttWall = 0;
        public static int DefaultAttBuild = 0;
        public static int DefaultKnockBack = 0;
        public static int DefaultDestroyLevel = 0;

        /// <summary>
        /// int.MaxValue (2147483647) becomes 2147483648f when stored as a float. The checks below
        /// compare against int.MaxValue converted the same way, so they still match, and any delay
        /// that rounds to that float also reads as unset.
        /// </summary>
        protected float delayTime = int.MaxValue;
        protected int exploedType = int.MaxValue;
        protected int attack = int.MaxValue;
        protected int attTree = int.MaxValue;
        protected int attWall = int.MaxValue;
        protected int attBuild = int.MaxValue;
        protected int knockBack = int.MaxValue;
        protected int destroyLevel = int.MaxValue;
        /// <summary>
        /// 标识id查询相关数据属性
        /// </summary>
        public static ConfigExplosive get(int key){
            // A missing key is logged and answered with whichever row the dictionary enumerates
            // first; an empty table makes First throw InvalidOperationException.
            if(!Table.ContainsKey(key)){
                print("ConfigExplosive not contains key:" + key);
                return Table.Values.First();
            }
            return Table[key];
        }

        /// <summary>
        /// 爆炸延时时间(单位: 帧)获取相关数据属性
        /// </summary>
        public static float getDelayTime(int key)
        {
            // A row without a delay yields 0 through DelayTime, and the DefaultDelayTime branch
            // here runs only when the table holds a null row.
            ConfigExplosive row = get(key);
            if (row != null)
                return row.DelayTime;
            return DefaultDelayTime;
        }

        /// <summary>
        /// 爆炸类型（0：不消耗出生点，1：消耗出生点）获取相关数据属性
        /// </summary>
        public static int getExploedType(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.ExploedType;
            return DefaultExploedType;
        }

        /// <summary>
        /// 对地面伤害获取相关数据属性
        /// </summary>
        public static int getAttack(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.Attack;
            return DefaultAttack;
        }

        /// <summary>
        /// 对树木伤害获取相关数据属性
        /// </summary>
        public static int getAttTree(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.AttTree;
            return DefaultAttTree;
        }

        /// <summary>
        /// 对墙伤害获取相关数据属性
        /// </summary>
        public static int getAttWall(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.AttWall;
            return DefaultAttWall;
        }

        /// <summary>
        /// 对建筑伤害获取相关数据属性
        /// </summary>
        public static int getAttBuild(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.AttBuild;
            return DefaultAttBuild;
        }

        /// <summary>
        /// 击退获取相关数据属性
        /// </summary>
        public static int getKnockBack(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.KnockBack;
            return DefaultKnockBack;
        }

        /// <summary>
        /// 建筑破坏等级获取相关数据属性
        /// </summary>
        public static int getDestroyLevel(int key)
        {
            ConfigExplosive row = get(key);
            if (row != null)
                return row.DestroyLevel;
            return DefaultDestroyLevel;
        }

        public ConfigExplosive(){
        }

        public ConfigExplosive(ConfigExplosive data){
            OverrideData(data);
        }

        public void OverrideData(ConfigExplosive data){
            // Each merge step copies a value only when it differs from int.MaxValue, so data
            // overrides just the fields it actually set.
            if (data.delayTime != int.MaxValue)
            {
                this.delayTime = data.delayTime;
            }
            if (data.exploedType != int.MaxValue)
            {
                this.exploedType = data.exploedType;
            }
            if (data.attack != int.MaxValue)
            {
                this.attack = data.attack;
            }
            if (data.attTree != int.MaxValue)
            {
                this.attTree = data.attTree;
            }
            if (data.attWall != int.MaxValue)
            {
                this.attWall = data.attWall;
            }
            if (data.attBuild != int.MaxValue)
            {
                this.attBuild = data.attBuild;
            }
            if (data.knockBack != int.MaxValue)
            {
                this.knockBack = data.knockBack;
            }
            if (data.destroyLevel != int.MaxValue)
            {
                this.destroyLevel = data.destroyLevel;
            }
        }
        public static int Count {
            get { return DataCount; }
        }
		/// <summary>
		/// Compares the float field with int.MaxValue, and both sides become 2147483648f, so an
		/// unset delay reports 0.
		/// </summary>
		public float DelayTime {
			get {
				if (delayTime == int.MaxValue) {
					return DefaultDelayTime;
				}
				return delayTime;
			}
			set { delayTime = value; }
		}
		public int ExploedType {
			get {
				if (exploedType == int.MaxValue) {
					return DefaultExploedType;
				}
				return exploedType;
			}
			set { exploedType = value; }
		}
		public int Attack {
			get {
				if (attack == int.MaxValue) {
					return DefaultAttack;
				}
				return attack;
			}
			set { attack = value; }
		}
		public int AttTree {
			get {
				if (attTree == int.MaxValue) {
					return DefaultAttTree;
				}
				return attTree;
			}
			set { attTree = value; }
		}
		public int AttWall {
			get {
				if (attWall == int.MaxValue) {
					return DefaultAttWall;
				}
				return attWall;
			}
			set { attWall = value; }
		}
		public int AttBuild {
			get {
				if (attBuild == int.MaxValue) {
					return DefaultAttBuild;
				}
				return attBuild;
			}
			set { attBuild = value; }
		}
		public int KnockBack {
			get {
				if (knockBack == int.MaxValue) {
					return DefaultKnockBack;
				}
				return knockBack;
			}
			set { knockBack = value; }
		}
		public int DestroyLevel {
			get {
				if (destroyLevel == int.MaxValue) {
					return DefaultDestroyLevel;
				}
				return destroyLevel;
			}
			set { destroyLevel = value; }
		}
        public string ToString() {
			// Uses the raw fields, so unset values print as the int.MaxValue marker (the delay as
			// a float) rather than as their defaults.
			return "{ delayTime = " + delayTime
				 + " exploedType = " + exploedType
				 + " attack = " + attack
				 + " attTree = " + attTree
				 + " attWall = " + attWall
				 + " attBuild = " + attBuild
				 + " knockBack = " + knockBack
				 + " destroyLevel = " + destroyLevel + " }" ;
        }
		/// <summary>
		/// 初始化数据
		/// </summary>
        public static void initData(){
			// The dictionary is emptied and then replaced by the deserialized one below.
			Table.Clear();
			// The path is built by joining Config.filepath to the relative path with no separator
			// added.
			WWW filestring = new WWW (Keplerth.Config.filepath + "Config/ConfigExplosive.json");
			//等待资源读取完成
			while (true) {
				// Spins until the request reports done, blocking the calling thread meanwhile.
				if (filestring.isDone == true) {
					break;
				}
			}
            // JSON property names become int ids, and values reach the fields through the property
            // setters.
            Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigExplosive>>(filestring.text);
            filestring.Dispose();

            // Passes the parsed table and its name to Workshop after the base data is in place.
            Workshop.LoadModsConfig(Table, "ConfigExplosive");
        }
    }
}
