/*
 * Turns a world seed and a floor index into 8x8 pieces of tile data. After Init has built four
 * noise maps (temperature, humidity, height, tree density) from the configured parameters, Create
 * visits each cell in a piece. For each cell it picks an ecological id from the averaged
 * temperature and humidity, chooses grass, tree and base tiles from that id and the cell's height,
 * and then lets Structure.GetMapData overwrite the result with stored map data before building the
 * Tile objects. The ID lists come from one of two static tables, chosen by world version.
 * Subclasses override the per-cell choices so that a floor gets one fixed ecology with no
 * generated plants.
 */
using UnityEngine;

using Mirror;
namespace Keplerth
{
    /// <summary>
    /// ID table used by worlds whose version is 98 or lower, and by the zerg and radiation getters
    /// for every version.
    /// </summary>
    public class MapIdsListV0
    {
        /// <summary>
        /// Each array below is a pool; the generators pick one entry at random with
        /// Utility.Range(0, Length), so adding or removing entries changes both which tiles are
        /// possible and how likely each one is.
        /// </summary>
        public static uint[] stonList = { 6044, 6045, 6046, 6047, 6048, 6049, 6050 };
        public static uint[] snowyStonList = { 6051, 6052, 6053 };

        public static uint[] snowyItemList = { 6054, 6055, 6056, 6057, 6058 };

        public static uint[] grassList = { 111, 112, 113, 114, 115, 161, 162, 163, 164, 165, 166, 167, 168, 169, 170, 171, 172, 173, 174, 175 };
        public static uint[] flowerList = { 121, 122, 123, 124, 125, 126, 127, 128, 129, 130 };
        public static uint[] appleTreeList = { 23, 24, 25, 26 };
        public static uint[] shrubList = { 33, 34, 39, 40 };
        public static uint[] fernList = { 141, 142, 143, 144, 145, 146, 147, 148, 149, 150, 151, 152, 153, 154, 155 };
        public static uint[] mushroomList = { 103, 104, 105, 106, 107, 108, 109, 110, 191, 192 };
        public static uint[] sandList = { 6043 };
        public static uint[] bonesList = { 6031, 6032, 6033, 6034, 6035, 6036, 6037, 6038, 6039, 6040, 6041, 6042 };
        public static uint[] cactusList = { 45, 46, 47, 48, 49, 50, 51, 52, 53 };
        public static uint[] deadShrubList = { 35, 36, 37, 38 };
        public static uint[] coldTreeList = { 13, 69, 73, 89, 93 };
        public static uint[] snowyTreeList = { 70, 71, 72, 74, 75, 76, 90, 91, 92, 94, 95, 96 };
        /// <summary>
        /// Overlaps coldTreeList and snowyTreeList on purpose or not, a repeated id simply raises
        /// that tile's chance of being drawn from this pool.
        /// </summary>
        public static uint[] snowyTreeList2 = { 69, 73, 89, 93, 70, 74, 90, 94 };
        public static uint[] normalTreeList = { 3, 4 };

        /// <summary>
        /// 孢子森林
        /// </summary>
        public static uint[] sporeTrapList = { 311, 312, 313, 313 };

        /// <summary>
        /// A single-entry pool, so any random pick from it always yields 293.
        /// </summary>
        public static uint[] sporeTreeList = { 293 }; //孢子树

        public static uint[] sporeBallList = { 301, 302, 303, 304, 305, 306 }; //孢子球

        public static uint[] sporeMushroomList = { 314, 315 };

        /// <summary>
        /// 地下雨林-苔藓
        /// </summary>
        public static uint[] udRainForestFernList = { 321, 322, 323, 324, 325, 326, 327, 328, 329 };
        /// <summary>
        /// 地下雨林-植物
        /// </summary>
        public static uint[] udRainForestShrubList = { 332, 333, 334, 335 };
        /// <summary>
        /// 地下雨林-石头
        /// </summary>
        public static uint[] udRainForestStoneList = { 341, 342, 343, 344, 345, 346, 347 };
        /// <summary>
        /// 地下雨林-树
        /// </summary>
        public static uint[] udRainForestTreeList = { 353, 354 };

        /// <summary>
        /// The zerg and radiation pools exist only in this class; their getters below read them for
        /// every world version.
        /// </summary>
        public static uint[] zergTree = { 363, 364, 365, 366, 367 };
        public static uint[] zergFlower = { 371, 372, 373, 374, 375, 376 };
        public static uint[] zergFlower2 = { 381, 382, 383, 384, 385 };
        public static uint[] zergFlower3 = { 391, 392, 393, 394 };

        public static uint[] zergGrass = { 226, 227, 228, 229, 230, 231, 232, 233, 234, 235 };
        public static uint[] zergLight = { 222, 223, 224, 225 };

        public static uint[] zergDecoration = { 401, 402, 403, 404, 405 };
        public static uint[] radiationEarth = { 210, 211, 212 };
        public static uint[] radiationTreeList = { 443, 444, 445 };
        public static uint[] radiationTreeList2 = { 553, 554, 555 };
        public static uint[] radiationAppleTreeList = { 425, 426, 427, 428, 429, 430 };
        public static uint[] radiationShrubList = { 433, 434, 435, 436 };
        public static uint[] radiationMushroomList = { 453, 454, 455, 456, 457, 458, 459, 460, 461, 462 };
        public static uint[] radiationGrassList = { 471, 472, 473, 474, 475, 476, 477, 478, 479, 480, 481, 482, 483, 484, 485, 486, 487, 488, 489, 490 };
        public static uint[] radiationFlowerList = { 501, 502, 503, 504, 505, 506, 507 };
        public static uint[] radiationDecorationList = { 511, 512, 513, 514, 521, 522, 523, 524, 531, 532, 533, 534, 535 };
        public static uint[] radiationStoneList = { 541, 542, 543, 544, 545, 546, 547 };
    }

    /// <summary>
    /// ID table used when the world version is above 98. The lists it shares with MapIdsListV0 hold
    /// the same values, so the version switch only changes results if one of the two tables is
    /// edited.
    /// </summary>
    public class MapIdsListV99
    {
        /// <summary>
        /// 石头
        /// </summary>
        public static uint[] stonList = { 6044, 6045, 6046, 6047, 6048, 6049, 6050 };
        /// <summary>
        /// 雪地石头
        /// </summary>
        public static uint[] snowyStonList = { 6051, 6052, 6053 };

        /// <summary>
        /// Drawn for frigid ecologies 1001 and 1002 only, in a thin probability band of getGrass.
        /// </summary>
        public static uint[] snowyItemList = { 6054, 6055, 6056, 6057, 6058 };

        /// <summary>
        /// 草地
        /// </summary>
        public static uint[] grassList = { 111, 112, 113, 114, 115, 161, 162, 163, 164, 165, 166, 167, 168, 169, 170, 171, 172, 173, 174, 175 };
        /// <summary>
        /// 花
        /// </summary>
        public static uint[] flowerList = { 121, 122, 123, 124, 125, 126, 127, 128, 129, 130 };
        /// <summary>
        /// 苹果树
        /// </summary>
        public static uint[] appleTreeList = { 23, 24, 25, 26 };
        /// <summary>
        /// 灌木
        /// </summary>
        public static uint[] shrubList = { 33, 34, 39, 40 };
        /// <summary>
        /// 蕨类
        /// </summary>
        public static uint[] fernList = { 141, 142, 143, 144, 145, 146, 147, 148, 149, 150, 151, 152, 153, 154, 155 };
        /// <summary>
        /// 蘑菇
        /// </summary>
        public static uint[] mushroomList = { 103, 104, 105, 106, 107, 108, 109, 110, 191, 192 };
        /// <summary>
        /// 沙漠
        /// </summary>
        public static uint[] sandList = { 6043 };
        /// <summary>
        /// 骨头
        /// </summary>
        public static uint[] bonesList = { 6031, 6032, 6033, 6034, 6035, 6036, 6037, 6038, 6039, 6040, 6041, 6042 };
        /// <summary>
        /// 仙人掌
        /// </summary>
        public static uint[] cactusList = { 45, 46, 47, 48, 49, 50, 51, 52, 53 };
        /// <summary>
        /// 枯萎灌木
        /// </summary>
        public static uint[] deadShrubList = { 35, 36, 37, 38 };
        /// <summary>
        /// 冰冻树木
        /// </summary>
        public static uint[] coldTreeList = { 13, 69, 73, 89, 93 };
        /// <summary>
        /// 雪地树木
        /// </summary>
        public static uint[] snowyTreeList = { 70, 71, 72, 74, 75, 76, 90, 91, 92, 94, 95, 96 };
        /// <summary>
        /// 雪地松树
        /// </summary>
        public static uint[] snowyTreeList2 = { 69, 73, 89, 93, 70, 74, 90, 94 };
        /// <summary>
        /// 平原树
        /// </summary>
        public static uint[] normalTreeList = { 3, 4 };

        /// <summary>
        /// 孢子森林
        /// </summary>
        public static uint[] sporeTrapList = { 311, 312, 313, 313 };

        /// <summary>
        /// Same single-entry pool as in the V0 table.
        /// </summary>
        public static uint[] sporeTreeList = { 293 }; //孢子树

        public static uint[] sporeBallList = { 301, 302, 303, 304, 305, 306 }; //孢子球

        public static uint[] sporeMushroomList = { 314, 315 };

        /// <summary>
        /// 地下雨林-苔藓
        /// </summary>
        public static uint[] udRainForestFernList = { 321, 322, 323, 324, 325, 326, 327, 328, 329 };
        /// <summary>
        /// 地下雨林-植物
        /// </summary>
        public static uint[] udRainForestShrubList = { 332, 333, 334, 335 };
        /// <summary>
        /// 地下雨林-石头
        /// </summary>
        public static uint[] udRainForestStoneList = { 341, 342, 343, 344, 345, 346, 347 };
        /// <summary>
        /// 地下雨林-树
        /// </summary>
        public static uint[] udRainForestTreeList = { 353, 354 };


    }

	/// <summary>
	/// 生成分片地图数据
	/// </summary>
	[System.Serializable]
	public class TiledCreateMap : System.ICloneable
	{
		#region 地图生成参数

		//气温分布图配置
		public TiledPressureParampter Temperature;
		//湿度分布图配置
		public TiledPressureParampter Humidity;
		//海拔分布图配置
		public TiledPressureParampter High;
		//树分布图配置
		public TiledPressureParampter TreePerlin;

		//低于此值是湖泊
		public float P3_zhaoze;
		//寒带丘陵的 区域
		public float P3_FrigidZone_Hill;
		//中纬丘陵的 区域
		public float P3_FNormal_Hill;
		//高纬丘陵的 区域
		public float P3_HNormal_Hill;
		//热带丘陵的 区域
		public float P3_TorridZone_Hill;

		//Z寒带 冰原
		public float Frigid_bingyuan;
		//Z寒带 雪原
		public float Frigid_xueyuan;
		//Z寒带 冻土
		public float Frigid_dongtu;
		//Z寒带 针叶林
		public float Frigid_zhenyelin;

		//C温带 荒地
		public float Plain_huangdi;
		//C温带 平原
		public float Plain_pingyuan;
		//C温带 森林
		public float Plain_senlin;
		//C温带 热带雨林
		public float Plain_redaiyulin;
		//C温带 沼泽
		public float Plain_zhaoze;
		//C温带  森林
		public float Plain_senlin2;
		//C温带  平原
		public float Plain_pingyuan2;
		//C温带  荒地
		public float Plain_huangdi2;

		//Z热带 泥沙地
		public float Torrid_nisha;
		//Z热带 沙漠
		public float Torrid_shamo;
		//Z热带 死沙漠
		public float Torrid_deadshamo;

		#endregion
		/// <summary>
		/// Every getter of this kind calls WorldStates.CurrentState() on each access, so a world
		/// state must be current before any of them is read; an expression such as
		/// StonList[Range(0, StonList.Length)] reads it twice.
		/// </summary>
		public static uint[] StonList
		{
			// The boundary is strict: version 99 and above reads MapIdsListV99, version 98 and
			// below reads MapIdsListV0.
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.stonList;
				}else
					return MapIdsListV0.stonList;
			}
		}
		/// <summary>
		/// Used by getGrass for temperate ecologies above 2001, in the band 0.11 to 0.117.
		/// </summary>
		public static uint[] FlowerList {
			get {
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.flowerList;
				}
				else
					return MapIdsListV0.flowerList;
			}
		}
		/// <summary>
		/// Read only for frigid ids below 1003.
		/// </summary>
		public static uint[] SnowyStonList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.snowyStonList;
				}
				else
					return MapIdsListV0.snowyStonList;
			}
		}
		public static uint[] SnowyItemList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.snowyItemList;
				}
				else
					return MapIdsListV0.snowyItemList;
			}
		}
		/// <summary>
		/// GrassList is drawn in two separate bands in getGrass, a narrow one open to every
		/// temperate id and a wide one for ids above 2001.
		/// </summary>
		public static uint[] GrassList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.grassList;
				}
				else
					return MapIdsListV0.grassList;
			}
		}
		public static uint[] AppleTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.appleTreeList;
				}
				else
					return MapIdsListV0.appleTreeList;
			}
		}
		public static uint[] ShrubList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.shrubList;
				}
				else
					return MapIdsListV0.shrubList;
			}
		}
		public static uint[] FernList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.fernList;
				}
				else
					return MapIdsListV0.fernList;
			}
		}
		public static uint[] MushroomList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.mushroomList;
				}
				else
					return MapIdsListV0.mushroomList;
			}
		}
		public static uint[] SandList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.sandList;
				}
				else
					return MapIdsListV0.sandList;
			}
		}
		/// <summary>
		/// Part of the torrid band in getGrass; bones are drawn when the roll is between 0.003 and
		/// 0.0045.
		/// </summary>
		public static uint[] BonesList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.bonesList;
				}
				else
					return MapIdsListV0.bonesList;
			}
		}
		public static uint[] CactusList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.cactusList;
				}
				else
					return MapIdsListV0.cactusList;
			}
		}
		public static uint[] DeadShrubList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.deadShrubList;
				}
				else
					return MapIdsListV0.deadShrubList;
			}
		}
		/// <summary>
		/// Shared by getGrass, for rare trees in ids 1003 and up, and by getTree, as its fallback
		/// pool for frigid cells.
		/// </summary>
		public static uint[] ColdTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.coldTreeList;
				}
				else
					return MapIdsListV0.coldTreeList;
			}
		}
		public static uint[] SnowyTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.snowyTreeList;
				}
				else
					return MapIdsListV0.snowyTreeList;
			}
		}
		public static uint[] SnowyTreeList2
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.snowyTreeList2;
				}
				else
					return MapIdsListV0.snowyTreeList2;
			}
		}
		/// <summary>
		/// The only pool that getTree uses for temperate ecologies.
		/// </summary>
		public static uint[] NormalTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.normalTreeList;
				}
				else
					return MapIdsListV0.normalTreeList;
			}
		}
		/// <summary>
		/// Contains the ids 311 and 312 that JudgeTrapDefaultSwich checks for.
		/// </summary>
		public static uint[] SporeTrapList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.sporeTrapList;
				}
				else
					return MapIdsListV0.sporeTrapList;
			}
		}
		public static uint[] SporeTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.sporeTreeList;
				}
				else
					return MapIdsListV0.sporeTreeList;
			}
		}
		public static uint[] SporeBallList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.sporeBallList;
				}
				else
					return MapIdsListV0.sporeBallList;
			}
		}
		public static uint[] SporeMushroomList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.sporeMushroomList;
				}
				else
					return MapIdsListV0.sporeMushroomList;
			}
		}
		public static uint[] UdRainForestFernList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.udRainForestFernList;
				}
				else
					return MapIdsListV0.udRainForestFernList;
			}
		}
		public static uint[] UdRainForestShrubList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.udRainForestShrubList;
				}
				else
					return MapIdsListV0.udRainForestShrubList;
			}
		}
		public static uint[] UdRainForestStoneList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.udRainForestStoneList;
				}
				else
					return MapIdsListV0.udRainForestStoneList;
			}
		}
		public static uint[] UdRainForestTreeList
		{
			get
			{
				if (WorldStates.CurrentState().GetVersion() > 98)
				{
					return MapIdsListV99.udRainForestTreeList;
				}
				else
					return MapIdsListV0.udRainForestTreeList;
			}
		}
		/// <summary>
		/// The getters from here to the end of the list are not version dependent and always return
		/// the V0 arrays.
		/// </summary>
		public static uint[] ZergTree
		{
			get
			{
				return MapIdsListV0.zergTree;
			}
		}
		public static uint[] ZergFlower
		{
			get
			{
				return MapIdsListV0.zergFlower;
			}
		}
		public static uint[] ZergFlower2
		{
			get
			{
				return MapIdsListV0.zergFlower2;
			}
		}
		public static uint[] ZergFlower3
		{
			get
			{
				return MapIdsListV0.zergFlower3;
			}
		}
		public static uint[] ZergGrass
		{
			get
			{
				return MapIdsListV0.zergGrass;
			}
		}
		public static uint[] ZergLight
		{
			get
			{
				return MapIdsListV0.zergLight;
			}
		}
		public static uint[] RadiationEarth {
			get
			{
				return MapIdsListV0.radiationEarth;
			}
		}
		public static uint[] RadiationTreeList
		{
			get
			{
				return MapIdsListV0.radiationTreeList;
			}
		}
		public static uint[] RadiationTreeList2
		{
			get
			{
				return MapIdsListV0.radiationTreeList2;
			}
		}
		public static uint[] RadiationAppleTreeList
		{
			get
			{
				return MapIdsListV0.radiationAppleTreeList;
			}
		}
		public static uint[] RadiationShrubList
		{
			get
			{
				return MapIdsListV0.radiationShrubList;
			}
		}
		public static uint[] RadiationMushroomList
		{
			get
			{
				return MapIdsListV0.radiationMushroomList;
			}
		}
		public static uint[] RadiationGrassList
		{
			get
			{
				return MapIdsListV0.radiationGrassList;
			}
		}
		public static uint[] RadiationFlowerList
		{
			get
			{
				return MapIdsListV0.radiationFlowerList;
			}
		}
		/// <summary>
		/// The name is spelled with a D, but the getter returns radiationDecorationList.
		/// </summary>
		public static uint[] DadiationDecorationList
		{
			get
			{
				return MapIdsListV0.radiationDecorationList;
			}
		}
		public static uint[] RadiationStoneList
		{
			get
			{
				return MapIdsListV0.radiationStoneList;
			}
		}

		/// <summary>
		/// Noise samplers built by Init from the public parameter fields; they stay null until Init
		/// runs, and CloneData does not copy them, so a clone needs its own Init call.
		/// </summary>
		TiledPressure temperature;
		TiledPressure humidity;
		TiledPressure high;
		TiledPressure treePerlin;

		//==============================初始化============================//
		/// <summary>
		/// 加载配置
		/// </summary>
		/// <param name="floorIndex">层ID</param>
		public void Init(int floorIndex)
		{
			// The seed derivation depends on the world version. Versions above 7 add the floor
			// index to the precomputed seed hash. Version 7 and below pass the seed combined with
			// the floor index through Utility.GetHashCodeMono300. Changing either branch changes
			// the terrain of existing worlds of that version.
			int hashCode;
			//0.0.7版本之前
			if (WorldStates.CurrentState().GetVersion() > 7)
			{
				hashCode = WorldStates.CurrentState().GetSeedHash() + floorIndex;
			}
			else
			{
				hashCode = Utility.GetHashCodeMono300(WorldStates.CurrentState().GetSeed() + floorIndex);
			}
			// Logs both the raw seed and the derived value on every Init, so each floor that is
			// initialized writes one line.
			Debug.Log("原始种子:" + WorldStates.CurrentState().GetSeed() + "，Hash后种子：" + hashCode);

			// All four samplers share one hash, so they differ only through their own
			// TiledPressureParampter settings.
			temperature = new TiledPressure(Temperature, hashCode);
			humidity = new TiledPressure(Humidity, hashCode);
			high = new TiledPressure(High, hashCode);
			treePerlin = new TiledPressure(TreePerlin, hashCode);
		}

		/// <summary>
		/// 构建并获取分片数据
		/// 一个分片片段
		/// </summary>
		/// <param name="indexX"></param>
		/// <param name="indexY"></param>
		public TiledPieceData Create(int indexX, int indexY)
		{
			// Create depends on Init having run on this instance, because GetEco and GetPlant read
			// the samplers.
			Tiles tiles = Tile.Tiles;
			TiledPieceData data = new TiledPieceData(indexX, indexY); //创建分片系数

			//0.0.7版本之前
			if (WorldStates.CurrentState().GetVersion() > 7)
			{
				// Reseeds from the piece coordinates so that a piece is generated the same way
				// whatever order pieces are requested in. For example, FloorIndex 1 with indexX 2
				// and indexY 3 gives 1 + 200000000 + 30000 = 200030001. The Utility.Range draws in
				// the loop below follow this seeding, so adding, removing or reordering any draw
				// changes the choices for the rest of the piece.
				Utility.SetRandom(Config.FloorIndex + indexX * 100000000 + indexY * 10000);
			}else{
				// Older worlds seed from a string such as "1-2-3" built from the floor and the
				// piece indices.
				Utility.SetRandom(Config.FloorIndex + "-" + indexX + "-" + indexY);
			}
			//代表8*8分片
			for (int i = 0; i < 64; i++)
			{
				// Cells are laid out row by row: i % 8 is the column and i / 8 is the row. For
				// indexX 2, indexY 3 and i 10, the cell is at baseX 16 + 2 = 18 and baseY 24 + 1 =
				// 25.
				int baseX = indexX * 8 + i % 8;
				int baseY = indexY * 8 + i / 8;

				// Zero means no tile. SetFloor maps a floor of 0 to Tile.Empty, and getGrass,
				// getTree and getTile leave thingTile at 0 when nothing is chosen.
				uint baseTile = 0;
				uint thingTile = 0;
				uint floorTile = 0;
				uint ecological;//生态ID
				float t;
				float w;
				float h;
				// The ecological id has to be computed before GetPlant, because every grass, tree
				// and base choice depends on it.
				GetEco (baseX, baseY, out ecological, out t, out w, out h);
				// After this call baseTile is always set, because getTile assigns it on every
				// path. thingTile may still be 0.
				GetPlant (baseX, baseY, ref baseTile, ref thingTile, ecological, t, w, h);

				//===============================基础数据赋值==================================//
				uint bolinThing = thingTile;
				//初始化一下参数
				int director=0; //家具方向索引
				// These defaults describe a cell with no stored data; GetMapData below can replace
				// any of them.
				int chestId = 0;
				int isPlayerChange = 0;
				int default1 = 0;
				int default2 = 0;
				long growTime=0,disableTime = 0L;
                // Runs after generation, so data returned from Structure for this cell takes
                // precedence over the generated base, thing and floor ids.
                Structure.GetMapData(baseX, baseY, ref baseTile, ref thingTile, ref floorTile, ref director, ref isPlayerChange, ref chestId, ref growTime, ref disableTime, ref default1, ref default2);
                // Runs after GetMapData, so a trap id that comes from stored data also gets
                // default1 forced to 1.
                JudgeTrapDefaultSwich (thingTile, ref default1);
				//====================设置===================//
				SetFloor (tiles, data, i, baseTile, ecological, floorTile);
				SetPlacement (tiles, data, i, thingTile, bolinThing, director, chestId, growTime,disableTime,isPlayerChange,default1,default2);
			}
			return data;
		}

		/// <summary>
		/// 判断陷阱默认设置开启
		/// </summary>
		/// <param name="thingTile"></param>
		/// <param name="default1"></param>
		public void JudgeTrapDefaultSwich(uint thingTile, ref int default1)
        {
			//陷阱特殊处理
			if(thingTile == 311|| thingTile == 312)
			{//默认陷阱开启
				// Only ids 311 and 312 are affected; every other id leaves default1 as GetMapData
				// returned it.
				default1 = 1;
			}
		}
		/// <summary>
		/// 分片地图变化系数
		/// </summary>
		/// <param name="x">X分片的基础坐标</param>
		/// <param name="y">Y分片的基础坐标</param>
		/// <param name="baseTile">基础分片</param>
		/// <param name="thingTile">内容片</param>
		public void GetPlant(int x, int y, ref uint baseTile, ref uint thingTile, uint ecological, float t, float w, float h)
		{

			// The steps run in a fixed order, and each later step may overwrite thingTile: grass
			// first, then possibly a tree, then getTile, which can put a hill or rock object over
			// either of them.
			float tree;
			//草地参数
			getGrass(ecological, t, w, h, ref thingTile);
			//树木参数
			tree = treePerlin.Get(x, y);
			// Half of the cells skip the tree step no matter what the noise value is. The random
			// draw is made for every cell, including floors whose getTree does nothing, so it
			// always uses up one value.
			if (Utility.Range(0.0f, 1.0f) > 0.5f)
			{
				getTree(tree, t, w, h, ecological, ref thingTile);
			}
			//基础分片参数
			getTile(x, y, t, w, h, ecological, ref baseTile, ref thingTile);
		}

		/// <summary>
		/// 获取生态系统ID 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="ecological"></param>
		/// <param name="t"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		public void GetEco(int x, int y,out uint ecological, out float t, out float w, out float h)
		{
			// Samples the three maps at world cell coordinates, not piece coordinates, so
			// neighbouring pieces join up without seams.
			t = temperature.Get(x, y);
			w = humidity.Get(x, y);
			h = high.Get(x, y);
			ecological = getEcological(t,w,h);
		}
		/// <summary>
		/// Each base tile has its ecological id stamped on it after it is looked up. A floor id of
		/// 0 gives Tile.Empty instead of a lookup.
		/// </summary>
		public static void SetFloor(Tiles tiles, TiledPieceData data, int i, uint baseTile, uint ecological,uint floorTile)
		{
			Tile tile;
			tile=tiles.GetBase(baseTile);
			tile.EcologicalId = (int)ecological;
			data.Base[i] = tile;
			if (floorTile == 0)
			{
				data.Floors[i] = Tile.Empty;
			}
			else
			{
				data.Floors[i] = tiles.GetFloor(floorTile);
			}
		}

		/// <summary>
		/// A direction greater than 0 only matters when there is an object; a thingTile of 0 always
		/// goes through GetThing.
		/// </summary>
		public static void SetPlacement(Tiles tiles, TiledPieceData data, int i, uint thingTile, uint bolinThing,int director, int chestId, long growTime,long disableTime,int isPlayerChange,int default1,int default2)
		{
			//地块
			if (director > 0 && thingTile != 0)
			{ //有朝向地块
				data.Placements[i] = tiles.GetFurniture(thingTile,director);
			}
			else
			{
				Tile tile;
				tile = tiles.GetThing(thingTile);
				data.Placements[i] = tile;
			}
			// These fields are written after either lookup, so the growth, disable and default
			// values reach directional furniture and plain things alike.
			data.Placements[i].ChestId = chestId;
			data.Placements[i].GrowTime = growTime;
			data.Placements[i].DisableTime = disableTime;
			data.Placements[i].Default1 = default1;
			data.Placements[i].Default2 = default2;
		}

		/// <summary>
		/// Thin wrappers so that subclasses and getTree draw from the same Utility random stream as
		/// the rest of generation.
		/// </summary>
		public int range(int begin,int end)
		{
			return Utility.Range(begin, end);
		}
		public float range(float begin, float end)
		{
			return Utility.Range(begin, end);
		}
		/// <summary>
		/// Returns the configured normal terrain base for an ecological id, through
		/// DataBase.ConfigEcological.
		/// </summary>
		public uint getTerrain(uint ecological)
		{
			return (uint)DataBase.ConfigEcological.getTerrainNormal((int)ecological);
		}
		/// <summary>
		/// Returns the same id that GetEco computes for a cell, without the t, w and h values, and
		/// needs Init first.
		/// </summary>
		public uint GetEcological(int x, int y)
		{
			
			float t = temperature.Get(x, y);
			float w = humidity.Get(x, y);
			float h = high.Get(x, y);
			
			return getEcological(t,w,h);
		}

		//=================================生成地块=================================//

		/// <summary>
		/// 获取生态系统ID
		/// </summary>
		/// <param name="temperature"></param>
		/// <param name="humidity"></param>
		/// <param name="high"></param>
		/// <returns></returns>
		public virtual uint getEcological(float temperature, float humidity, float high)
		{
			// Height is not part of v; it matters only inside the Plain_zhaoze band. The
			// thresholds are checked from lowest to highest, so they must rise for every band to
			// be reachable. For example, with temperature 0.4 and humidity 0.6, v is 0.5. If
			// Frigid_zhenyelin is 0.3, Plain_huangdi 0.35, Plain_pingyuan 0.45 and Plain_senlin
			// 0.55, the result is 2003.
			float v = (temperature + humidity) / 2;

			//Z寒带
			if (v < this.Frigid_bingyuan)
			{
				return 1001;
			}
			else if (v < this.Frigid_xueyuan)
			{
				return 1002;
			}
			else if (v < this.Frigid_dongtu)
			{
				return 1003;
			}
			else if (v < this.Frigid_zhenyelin)
			{
				return 1004;
			}

			//C温带
			if (v < this.Plain_huangdi)
			{ //荒地
				return 2001;
			}
			else if (v < this.Plain_pingyuan)
			{ //平原
				return 2002;
			}
			else if (v < this.Plain_senlin)
			{//森林
				return 2003;
			}
			else if (v < this.Plain_redaiyulin)
			{//热带雨林
				return 2004;
			}
			else if (v < this.Plain_zhaoze)
			{//沼泽
				// Inside this band, only cells lower than P3_zhaoze become 2005. Higher cells fall
				// back to 2004.
				if (high < this.P3_zhaoze)
				{
					return 2005;
				}
				return 2004;
			}
			else if (v < this.Plain_senlin2)
			{  //森林
				return 2003;
			}
			else if (v < this.Plain_pingyuan2)
			{  //平原
				return 2002;
			}
			else if (v < this.Plain_huangdi2)
			{  //荒地
				return 2001;
			}

			//Z热带
			if (v < this.Torrid_nisha)
			{
				return 3001;
			}
			else if (v < this.Torrid_shamo)
			{
				return 3002;
			}
			else if (v < this.Torrid_deadshamo)
			{
				return 3003;
			}
			else
			{
				// Any v at or above Torrid_deadshamo returns 3002, the same id as the middle
				// torrid band.
				return 3002;
			}
		}

		/// <summary>
		/// 获取地块ID
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="temperature"></param>
		/// <param name="humidity"></param>
		/// <param name="high"></param>
		/// <param name="ecological"></param>
		/// <param name="baseTile"></param>
		/// <param name="thingTile"></param>
		public virtual void getTile(int x, int y, float temperature, float humidity, float high, uint ecological, ref uint baseTile, ref uint thingTile)
		{
			// The hill rules below test v against the band thresholds directly, not against the
			// ecological id, so a cell's hill treatment can differ from what its id alone would
			// suggest.
			float v = (temperature + humidity) / 2;
			//沼泽
			if (ecological == 2005 && high < this.P3_zhaoze*0.85)
			{
				// Only swamp cells below 85% of P3_zhaoze get base 6 here. thingTile keeps
				// whatever grass or tree was already chosen.
				baseTile = 6;
				return;
			}
			//z
			if (v < this.Frigid_dongtu)
			{
				// In the lowest bands, cells that are very high (above 0.65) or very low (below
				// 0.2) are treated as hills. For example, a height of 0.1 fails the 0.75 test, so
				// the cell gets thing 1010 over its normal terrain.
				var ri = 0.65;
				var ri1 = 0.2;
				var lp = 0.75;

				if (high > ri || high < ri1)
				{
					if (high > lp)
					{
						thingTile = 1011;
						baseTile = 105;
						return;
					}
					thingTile = 1010;
					baseTile = getTerrain(ecological);
					return;
				}
			}
			//c  
			if (v >= this.Frigid_dongtu && v < this.Plain_zhaoze)
			{
				var lp = 0.6;
				var lp1 = 0.64;
				if (high > lp)
				{
					if (high > lp1)
					{
						thingTile = 1004;
					}
					else
					{
						thingTile = 1001;
					}
					baseTile = 8;
					return;
				}
			}
			// Same rule as the band above, but the step up to 1004 happens at 0.62 instead of
			// 0.64. Between Plain_pingyuan2 and Plain_huangdi2 there is no hill rule at all.
			if (v >= this.Plain_zhaoze && v < this.Plain_pingyuan2)
			{
				var lp = 0.6d;
				var lp1 = 0.62d;
				if (high > lp)
				{
					if (high > lp1)
					{
						thingTile = 1004;
					}
					else
					{
						thingTile = 1001;
					}
					baseTile = 8;
					return;
				}
			}

			//rebang
			if (v > this.Plain_huangdi2)
			{
				// In the torrid range both extremes count, above 0.7 and below 0.3. A low cell
				// with height 0.2 is not above 0.82, so it gets 1003. Only heights above 0.82 get
				// 1004.
				var ri = 0.7d;
				var ri1 = 0.3d;
				var lp1 = 0.82d;

				if (high > ri || high < ri1)
				{
					// Torrid_nisha is the point where the base changes: 52 past it, 51 up to and
					// including it.
					if (v > this.Torrid_nisha)
					{
						if (high > lp1)
						{
							thingTile = 1004;
						}
						else
						{
							thingTile = 1003;
						}
						baseTile = 52;
						return;
					}
					else
					{
						if (high > lp1)
						{
							thingTile = 1004;
						}
						else
						{
							thingTile = 1003;
						}
						baseTile = 51;
						return;
					}
				}

			}

			// Cells that matched no hill or swamp rule keep the generated thing and get the
			// configured terrain for their ecology.
			baseTile = getTerrain(ecological);

		}
		/// <summary>
		/// 获取草地ID
		/// </summary>
		/// <param name="ecological">生态群落</param>
		/// <param name="temperature">温度</param>
		/// <param name="humidity">湿度</param>
		/// <param name="high">高度</param>
		/// <param name="thingTile">内容ID</param>
		public virtual void getGrass(uint ecological, float temperature, float humidity, float high, ref uint thingTile)
		{
			// The climate values are accepted but not used; the choice depends only on the
			// ecological id and one random roll, so subclasses can override the shorter overload.
			getGrass(ecological, ref thingTile);
		}
		public virtual void getGrass(uint ecological, ref uint thingTile)
		{
			// One uniform roll in the range 0 to 1 decides everything, and each branch compares it
			// with rising cut-offs. When nothing matches, thingTile keeps the value it came in
			// with.
			float t = range(0.0f, 1.0f);
			// Frigid ids: a roll below 0.0125 places a tree. Ids 1001 and 1002 can also get a
			// stone between 0.0125 and 0.015, or an item between 0.015 and 0.0175.
			if (ecological < 2000)
			{
				if (t < 0.0125)
				{
					if (ecological >= 1003)
					{
						thingTile = ColdTreeList[Utility.Range(0, ColdTreeList.Length)];
						return;
					}
					thingTile = SnowyTreeList[Utility.Range(0, SnowyTreeList.Length)];
					return;
				}
				else if (t < 0.015 && ecological < 1003)
				{
					thingTile = SnowyStonList[Utility.Range(0, SnowyStonList.Length)];
					return;
				}
				else if (t < 0.0175 && ecological < 1003)
				{
					thingTile = SnowyItemList[Utility.Range(0, SnowyItemList.Length)];
					return;
				}
			}
			else if (ecological < 3000 && ecological > 2000 && ecological != 2005)
			{
				// Temperate ids other than 2005. Exactly 2000 or 3000 match no branch and get no
				// grass.
				if (t < 0.002)
				{
					thingTile = StonList[Utility.Range(0, StonList.Length)];
					return;
				}
				else if (t < 0.003)
				{
					// Ecology 2001 only reaches this narrow band (0.002 to 0.003). Ids above 2001
					// fall through to the wider grass band below.
					thingTile = GrassList[Utility.Range(0, GrassList.Length)];
					return;
				}
				else if (ecological > 2001)
				{
					// For ids above 2001 the bands give grass about 10.7% of the time (0.003 to
					// 0.11), flowers 0.7% and shrubs 0.15%.
					if (t < 0.11)
					{
						thingTile = GrassList[Utility.Range(0, GrassList.Length)];
						return;
					}
					else if (t < 0.117)
					{
						thingTile = FlowerList[Utility.Range(0, FlowerList.Length)];
						return;
					}
					else if (t < 0.1185)
					{
						thingTile = ShrubList[Utility.Range(0, ShrubList.Length)];
						return;
					}
					else if (ecological == 2003 || ecological == 2004 || ecological == 2005)
					{
						// Only ids 2003 and 2004 reach this check, so they get an apple tree when
						// the roll is between 0.1185 and 0.12.
						if (t < 0.12)
						{
							thingTile = AppleTreeList[Utility.Range(0, AppleTreeList.Length)];
							return;
						}
					}
				}
			}
			else if (ecological == 2005)
			{
				// The swamp gets ferns below 0.08 and mushrooms below 0.095. A further
				// tenth-of-a-thousandth band draws mushrooms from index 8 onward.
				if (t < 0.08)
				{
					thingTile = FernList[Utility.Range(0, FernList.Length)];
					return;
				}
				else if (t < 0.095)
				{
					thingTile = MushroomList[Utility.Range(0, MushroomList.Length)];
					return;
				}
				else if (t < 0.0951)
				{
					thingTile = MushroomList[Utility.Range(8, MushroomList.Length)];
					return;
				}
			}

			//==================================Z=================================//
			else if (ecological > 3000)
			{
				// Any id above 3000 lands here, including the 5000-series ids; the subclasses that
				// return those ids replace getGrass with an empty body.
				if (t < 0.003)
				{
					thingTile = SandList[Utility.Range(0, SandList.Length)];
					return;
				}
				else if (t < 0.0045)
				{
					thingTile = BonesList[Utility.Range(0, BonesList.Length)];
					return;
				}
				else if (t < 0.0075)
				{
					thingTile = CactusList[Utility.Range(0, CactusList.Length)];
					return;
				}
				else if (t < 0.009)
				{
					thingTile = DeadShrubList[Utility.Range(0, DeadShrubList.Length)];
					return;
				}
			}
		}
		/// <summary>
		/// 获取树木ID
		/// </summary>
		/// <param name="tree">树木分布图系数</param>
		/// <param name="temperature">温度</param>
		/// <param name="humidity">湿度</param>
		/// <param name="high">高度</param>
		/// <param name="ecological">生态群落</param>
		/// <param name="thingTile">内用ID</param>
		public virtual void getTree(float tree, float temperature, float humidity, float high, uint ecological, ref uint thingTile)
		{
			// The climate values are dropped, as in getGrass; only the tree-noise value and the
			// ecological id decide the result.
			getTree(tree, ecological, ref thingTile);
		}
		public virtual void getTree(float tree, uint ecological, ref uint thingTile)
		{
			//寒带
			if (ecological <= 2000)
			{
				// Frigid cells get a tree only where the tree noise is above 0.8. Ecology 1003
				// draws from SnowyTreeList2 and returns early.
				if (tree > 0.8)
				{
					if (ecological == 1001 || ecological == 1002)
					{
						thingTile = SnowyTreeList[this.range(0, SnowyTreeList.Length)];
					}
					if (ecological == 1003)
					{
						thingTile = SnowyTreeList2[this.range(0, SnowyTreeList2.Length)];
						return;
					}
					thingTile = ColdTreeList[this.range(0, ColdTreeList.Length)];
					return;
				}
			}

			//温带
			if (ecological < 2003 && ecological > 2000)
			{
				// Ids 2001 and 2002 place trees at both noise extremes, above 0.77 or below 0.2.
				if (tree > (0.77) || tree < (0.2))
				{
					thingTile = NormalTreeList[this.range(0, NormalTreeList.Length)];
					return;
				}
			}
			if (ecological < 3000 && ecological >= 2003)
			{
				// Ids 2003 through 2999 use a wider window, above 0.65 or below 0.25. The 2005
				// check below leaves the swamp without trees.
				if (tree > (0.650) || tree < (0.25))
				{
					if (ecological != 2005)
					{
						thingTile = NormalTreeList[this.range(0, NormalTreeList.Length)];
						return;
					}
				}
			}
		}

		/// <summary>
		/// Clones the four parameter objects and copies every threshold into the given map, then
		/// returns that same map. The samplers are not copied, so Init must be called on the
		/// result.
		/// </summary>
		public object CloneData(TiledCreateMap map)
		{
			map.Temperature = (TiledPressureParampter)this.Temperature.Clone();
			map.Humidity = (TiledPressureParampter)this.Humidity.Clone();
			map.High = (TiledPressureParampter)this.High.Clone();
			map.TreePerlin = (TiledPressureParampter)this.TreePerlin.Clone();
			map.P3_zhaoze = this.P3_zhaoze;
			map.P3_FrigidZone_Hill = this.P3_FrigidZone_Hill;
			map.P3_FNormal_Hill = this.P3_FNormal_Hill;
			map.P3_HNormal_Hill = this.P3_HNormal_Hill;
			map.P3_TorridZone_Hill = this.P3_TorridZone_Hill;
			map.Frigid_bingyuan = this.Frigid_bingyuan;
			map.Frigid_xueyuan = this.Frigid_xueyuan;
			map.Frigid_dongtu = this.Frigid_dongtu;
			map.Frigid_zhenyelin = this.Frigid_zhenyelin;
			map.Plain_huangdi = this.Plain_huangdi;
			map.Plain_pingyuan = this.Plain_pingyuan;
			map.Plain_senlin = this.Plain_senlin;
			map.Plain_redaiyulin = this.Plain_redaiyulin;
			map.Plain_zhaoze = this.Plain_zhaoze;
			map.Plain_senlin2 = this.Plain_senlin2;
			map.Plain_pingyuan2 = this.Plain_pingyuan2;
			map.Plain_huangdi2 = this.Plain_huangdi2;
			map.Torrid_nisha = this.Torrid_nisha;
			map.Torrid_shamo = this.Torrid_shamo;
			map.Torrid_deadshamo = this.Torrid_deadshamo;
			return map;
		}
		/// <summary>
		/// Subclasses override this to create their own type and then reuse CloneData; without the
		/// override, a clone would lose the overridden generation rules.
		/// </summary>
		public virtual object Clone() {
			var map = new TiledCreateMap();
		
			return this.CloneData(map);
		}

	}


	/// <summary>
	/// A floor with no climate variation: every cell gets ecology 5001 and its configured terrain,
	/// and no grass or trees are generated. Any objects on it come from Structure.GetMapData.
	/// </summary>
	public class CreateMap0 : TiledCreateMap
	{
		
		public override object Clone()
		{
			CreateMap0 map = new CreateMap0();
			return this.CloneData(map);
		}

		/// <summary>
		/// All inputs are ignored, so the averaged climate thresholds have no effect on this floor.
		/// </summary>
		public override uint getEcological(float temperature, float humidity, float high)
		{
			return 5001;
		}
		/// <summary>
		/// The empty override makes no random draw, but GetPlant still draws once per cell for the
		/// tree chance.
		/// </summary>
		public override void getGrass(uint ecological, ref uint thingTile)
		{

		}
		public override void getTree(float tree, uint ecological, ref uint thingTile)
		{

		}
		/// <summary>
		/// Skips the swamp and hill rules, so thingTile is never set here.
		/// </summary>
		public override void getTile(int x, int y, float temperature, float humidity, float high, uint ecological, ref uint baseTile, ref uint thingTile)
		{
			baseTile = getTerrain(ecological);
		}
	}

	/// <summary>
	/// Same single-ecology pattern as CreateMap0, with id 5002.
	/// </summary>
	public class CreateMap1001 : TiledCreateMap
	{
		
		public override object Clone()
		{
			CreateMap1001 map = new CreateMap1001();
			return this.CloneData(map);
		}
		public override uint getEcological(float temperature, float humidity, float high)
		{
			return 5002;
		}
		public override void getGrass(uint ecological, ref uint thingTile)
		{

		}
		public override void getTree(float tree, uint ecological, ref uint thingTile)
		{

		}
		public override void getTile(int x, int y, float temperature, float humidity, float high, uint ecological, ref uint baseTile, ref uint thingTile)
		{
			baseTile = getTerrain(ecological);
		}
	}

	/// <summary>
	/// Same single-ecology pattern as CreateMap0, with id 5003.
	/// </summary>
	public class CreateMap1002 : TiledCreateMap
	{
		
		public override object Clone()
		{
			CreateMap1002 map = new CreateMap1002();
			return this.CloneData(map);
		}
		public override uint getEcological(float temperature, float humidity, float high)
		{
			return 5003;
		}
		public override void getGrass(uint ecological, ref uint thingTile)
		{

		}
		public override void getTree(float tree, uint ecological, ref uint thingTile)
		{

		}
		public override void getTile(int x, int y, float temperature, float humidity, float high, uint ecological, ref uint baseTile, ref uint thingTile)
		{
			baseTile = getTerrain(ecological);
		}
	}

}
