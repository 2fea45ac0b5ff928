/*
 * Tile describes one terrain or placement kind together with per-cell values such as chest id,
 * grow time and Default1. Its x,y methods write those values through to Structure as well as onto
 * the instance. Tiles builds Tile objects from ConfigTerrain and ConfigPlacement. GetBase and
 * GetFloor cache one shared instance per id. GetThing and GetFurniture build a new instance on
 * every call, so changing Hp or Default1 on one leaves the others untouched. Tile.Empty is the
 * shared "nothing" result for id 0, unknown floor ids and a null placement config.
 */
using System;
using System.Collections.Generic;
using DataBase;
using Keplerth;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    [Serializable]
    public class Tile
    {
        public static Tile Empty = new Tile();
        /// <summary>
        /// Static initializers run in declaration order, so Empty already exists when the Tiles
        /// constructor stores it under key 0 in things.
        /// </summary>
        public static Tiles Tiles = new Tiles();
        public TiledObject TiledObject;
        public const int ImageWidth = 50;
        public const int ImageHeight = 50;

        //查表的ID。
        public int Id;
        /// <summary>
        /// 地板类型
        /// </summary>
        public int TerrainId;
        /// <summary>
        /// 摆设类型，0 表示没有摆设。 1表示哎各种类型的摆设。
        /// </summary>
		public int PlacementId;
        /// <summary>
        /// 是否可被替换
        /// </summary>
        public bool CanReplace;
        /// <summary>
        /// 硬度。-1 不能破坏；>0 可破坏等级。
        /// </summary>
        public int DestroyLevel;
        /// <summary>
        /// 根据此生态ID查表。0 表示无生态连接。
        /// </summary>
        public int EcologicalId;
        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex;
        /// <summary>
        /// 可用时间
        /// </summary>
        public long DisableTime;
        /// <summary>
        /// 箱子ID。
        /// </summary>
        public int ChestId { get; set; }
        /// <summary>
        /// 摆设子类型
        /// </summary>
        public TileSubType SubType = 0;
		/// <summary>
		/// Defaults to true. Config-built terrain tiles set it to false, and placement tiles take
		/// the value of Tiles.IsAlonePlacement.
		/// </summary>
		public bool Alone = true;
        /// <summary>
        /// 成长时间
        /// </summary>
        public long GrowTime { get; set; }
        /// <summary>
        ///  功能变量1
        /// </summary>
        public int Default1 { get; set; }
        /// <summary>
        ///  功能变量2
        /// </summary>
        public int Default2 { get; set; }
        /// <summary>
        /// 翻转 x
        /// </summary>
        public bool FlipX = false;
        /// <summary>
        /// 翻转 y
        /// </summary>
		public bool FlipY = false;
		/// <summary>
		/// Config-built tiles overwrite this by offsetting TileType.Normal with the config's Type,
		/// so config Type 0 yields Normal.
		/// </summary>
		public TileType Type = TileType.Unknow;
        /// <summary>
        /// Both flags default to 1; GetThing and GetFurniture copy the config values over them.
        /// </summary>
        public int IsBulletAttack { get; set; } = 1;
		public int IsAttack { get; set; } = 1;
        /// <summary>
        /// 物体的偏移方向
        /// </summary>
        public int Direction;
        /// <summary>
        /// 门开启的方向。0为关闭。有4个方向，1234从右边开始顺时针，正常的门请忽略该值。
        /// </summary>
        public bool StateSwtich { get { return Default1 > 0; } set { } }
        private int doorOpenDirection;
        /// <summary>
        /// Reads and writes Default1, the same storage that StateSwtich reads and that
        /// SetStateSwtich, SetDefault1, SetFreshShopDay and the boss and dungeon index methods
        /// write. Writing through any one of them changes what the others see.
        /// </summary>
        public int DoorOpenDirection { get { return Default1; } set { Default1 = value; } }
        /// <summary>
        /// 是否挡视野。
        /// </summary>
        public bool BlockView = false;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width = 1;
        /// <summary>
        /// 高度
        /// </summary>
        public int Height = 1;
        /// <summary>
        /// 是否是具有方向的物品。次物品需要挖掘。
        /// </summary>
		public bool isMutipleDirector = false;
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ResourcePath = ""; // texture id in TexturePack

        /// <summary>
        /// GetThing and GetFurniture set this and MaxHp together from the config's Hp.
        /// </summary>
        public int Hp; // 预留用的当前生命值
        public int MaxHp;

        /// <summary>
        /// ON ServerSide！
        /// 
        /// 为这个tile创建一个箱子。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>箱子id。</returns>
        public int CreateNewChest(int x, int y, int floor)
        {
            // DoCreateNewChest allocates the id and persists it in Structure; this tile then keeps
            // the same id in ChestId.
            var id = DoCreateNewChest(x, y, floor);
            ChestId = id;
            return id;
        }


        public int CreateNewBossVIndex(int x, int y)
        {
            // A new index comes from the current world state and is stored both in Structure's
            // Default1 at x,y, without a floor argument, and in this tile's Default1.
            var id = WorldStates.CurrentState().CreateNewBossVIndex();
            Structure.SetData(x, y, id, StructureType.Default1);
            this.Default1 = id;
            return this.Default1;
        }

        public int CreateNewDungeonIndex(int x, int y)
        {
            var id = WorldStates.CurrentState().CreateNewDungeonIndex();
            Structure.SetData(x, y, id, StructureType.Default1);
            this.Default1 = id;
            return this.Default1;
        }
        /// <summary>
        /// ON ServerSide！
        /// 
        /// 给x，y创建一个箱子。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="floor"></param>
        /// <returns>箱子id。</returns>
        public static int DoCreateNewChest(int x, int y, int floor = int.MaxValue)
        {
            var id = 0;
            // Player-space floors take their chest id from the player item data, and any other
            // floor from the world item data. The id is then written as ChestId for the given
            // floor.
            if (PlayerSpace.IsInSpaceFloor(floor))
            {
                id = ItemsDatas.PlayerItemData.CreateNewItemsData();
            }
            else
            {
                id = ItemsDatas.WorldItemData.CreateNewItemsData();
            }
            Structure.SetData(x, y, id, StructureType.ChestId, floor);
            return id;
        }

        public void SetGrowTime(int x, int y, long time)
        {
            GrowTime = time;
            // The floor is taken from Config.FloorIndex rather than from a parameter. DisableTime
            // is stamped with that floor's tick count, then both values are persisted.
            if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                DisableTime = Config.PlayerTicks;
            }
            else
            {
                DisableTime = Config.WorldTicks;
            }
            Structure.SetData(x, y, time, StructureType.GrowTime);
            Structure.SetData(x, y, DisableTime, StructureType.DisableTime);
        }

        public bool CheckCanGo()
        {
            // A placement whose speed effect is 0 blocks movement unless it is a Door whose
            // StateSwtich is on. Any other speed effect lets movement through. With no placement,
            // only a Wall type blocks.
            if (PlacementId != 0)
            {
                if (ConfigPlacement.getSpeedEffect(PlacementId) == 0)
                {

                    // Example: a closed door has Default1 0, so this returns false. After
                    // SetStateSwtich(x, y, true, 2), Default1 is 2 and the door passes.
                    if (Type == TileType.Door && StateSwtich)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            else
            {
                if (Type == TileType.Wall)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// ON ServerSide！
        /// </summary>
        /// <param name="direction">1,2,3,4</param>
        /// <param name="value">开启或者关闭</param>
        public void SetStateSwtich(TiledObject t, bool value, int direction = 1, int floor = int.MaxValue)
        {
            SetStateSwtich(t.X, t.Y, value, direction, floor);
        }

        public void SetStateSwtich(int x, int y, bool value, int direction = 1, int floor = int.MaxValue)
        {
            // true stores the direction and false stores 0, so StateSwtich follows. Passing true
            // with direction 0 still reads as closed.
            if (value)
            {
                Default1 = direction;
            }
            else
            {
                Default1 = 0;
            }
            Structure.SetData(x, y, Default1, StructureType.Default1, floor);
        }

        public void SetFreshShopDay(int x, int y, int value)
        {
            Default1 = value;
            Structure.SetData(x, y, value, StructureType.Default1);
        }

        /// <summary>
        /// 在Default1记录时间戳
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="value"></param>
        public void SetDefault1(int x, int y, int value)
        {
            Default1 = value;
            Structure.SetData(x, y, value, StructureType.Default1);
        }

        public bool IsCoveredBy(Tile tile)
        {
            // The comparison is strict, so tiles with equal SortIndex do not cover each other.
            // Example: 2 against 3 is covered; 3 against 3 is not.
            return SortIndex < tile.SortIndex;
        }

        public override string ToString()
        {
            return "[Tile " + Type + "]";
        }
    }

    public class Tiles
    {
        /// <summary>
        /// Keys are long, so GetBase and GetFloor widen their uint ids implicitly. bases holds
        /// terrain tiles and floors holds placement tiles, one per id.
        /// </summary>
        public Dictionary<long, Tile> bases = new Dictionary<long, Tile>();
        public Dictionary<long, Tile> floors = new Dictionary<long, Tile>();
        /// <summary>
        /// The constructor puts only Empty under key 0 here; GetThing does not read this
        /// dictionary.
        /// </summary>
        public Dictionary<long, Tile> things = new Dictionary<long, Tile>();

        public Tiles()
        {
            if (!things.ContainsKey(0))
            {
                things.Add(0, Tile.Empty);
            }
        }

        private Tile createTileFromConfig(uint type)
        {
            var terrain = DataBase.ConfigTerrain.get((int)type);
            if (terrain == null)
            {
                Debug.Log("type:" + type);
            }
            // Terrain tiles take their SortIndex from the terrain Level, which IsCoveredBy
            // compares, and are never Alone.
            return new Tile { Type = TileType.Terrain, TerrainId = (int)type, ResourcePath = terrain.Texture.Trim(), SortIndex = terrain.Level, Alone = false };
        }

        private Tile createTileFromConfig(ConfigPlacement config)
        {
            if (config == null)
            {
                return Tile.Empty;
            }
            // SubType uses the same offset scheme as Type, starting from TileSubType.Normal.
            var tile = new Tile() { Type = TileType.Normal + config.Type, SubType = TileSubType.Normal + config.SubType, ResourcePath = config.Texture.Trim() };
            tile.Alone = IsAlonePlacement(tile.Type);
            // A config with more than one texture marks the tile as multi-directional. Walls also
            // block view.
            tile.isMutipleDirector = config.TextureNumber > 1;

            if (tile.Type == TileType.Wall)
            {
                tile.BlockView = true;
            }
            return tile;
        }

        public static bool IsAlonePlacement(TileType type)
        {
            // Walls and every fence or long-table kind are not alone. RenderAsFence accepts the
            // same kinds except Wall, and IsLongTable accepts only the long-table kinds.
            switch (type)
            {
                case TileType.Wall:
                case TileType.Fence:
                case TileType.LinkSelfFence:
                case TileType.WallRampart:
                case TileType.LongTable:
                case TileType.LongShopTable:
                case TileType.LongShopTableMedicine:
                case TileType.LongShopTableFood:
                case TileType.LongShopTablePlacement:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 以栅栏形式来渲染（找周围的类型是否相同，相同则构成集群，不相同则以边缘模式渲染）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool RenderAsFence(TileType type)
        {
            switch (type)
            {
                case TileType.Fence:
                case TileType.LinkSelfFence:
                case TileType.WallRampart:
                case TileType.LongTable:
                case TileType.LongShopTable:
                case TileType.LongShopTableMedicine:
                case TileType.LongShopTableFood:
                case TileType.LongShopTablePlacement:
                    return true;
            }

            return false;
        }

        public static bool IsLongTable(TileType type)
        {
            switch (type)
            {
                case TileType.LongTable:
                case TileType.LongShopTable:
                case TileType.LongShopTableMedicine:
                case TileType.LongShopTableFood:
                case TileType.LongShopTablePlacement:
                    return true;
            }

            return false;
        }

        public Tile GetBase(uint type)
        {
            // Built on first request; every later call with the same type returns that same
            // instance, so edits to it are seen by all users.
            if (!bases.ContainsKey(type))
            {
                bases.Add(type, createTileFromConfig(type));
            }

            return bases[type];
        }

        public Tile GetFloor(uint id)
        {
            if (!floors.ContainsKey(id))
            {
                // An unknown id returns Empty without caching, so the table lookup repeats on each
                // such call.
                if (!ConfigPlacement.Table.ContainsKey((int)id))
                {
                    return Tile.Empty;
                }
                var tile = createTileFromConfig(ConfigPlacement.get((int)id));
                tile.PlacementId = (int)id;
                floors.Add(id, tile);
            }

            return floors[id];
        }

        public Tile GetThing(uint id)
        {
            if (id == 0) { return Tile.Empty; }
            // Builds a new Tile each call rather than using the things cache.
            var config = ConfigPlacement.get((int)id);
            var tile = createTileFromConfig(config);
            tile.MaxHp = tile.Hp = config.Hp;
            tile.PlacementId = (int)id;
            tile.CanReplace = config.IsReplace != 0;
            tile.DestroyLevel = config.DestroyLevel;
            tile.IsAttack = config.IsAttack;
            tile.IsBulletAttack = config.IsBulletAttack;
            // TextureSize supplies width at index 0 and height at index 1.
            tile.Width = config.TextureSize[0];
            tile.Height = config.TextureSize[1];
            // The switch state starts from the config, so a door's open state and direction
            // (StateSwtich, DoorOpenDirection) begin at the configured value.
            tile.Default1 = config.SwichState;

            return tile;
        }

        public Tile GetFurniture(uint placementId, int direction)
        {
            // Placement 0 always gives back the shared Empty, as does any pair whose combined
            // check is 0.
            if (placementId == 0 || placementId + direction - 1 == 0) { return Tile.Empty; }
            // Example: placementId 1 with direction 0 gives 1 + 0 - 1 = 0 and returns Empty. A
            // uint plus an int is computed as long, so a negative direction does not wrap. The
            // rest mirrors GetThing, with Direction added.
            var config = ConfigPlacement.get((int)placementId);
            var tile = createTileFromConfig(config);
            tile.Direction = direction;
            tile.MaxHp = tile.Hp = config.Hp;
            tile.PlacementId = (int)placementId;
            tile.CanReplace = config.IsReplace != 0;
            tile.DestroyLevel = config.DestroyLevel;
            tile.IsAttack = config.IsAttack;
            tile.IsBulletAttack = config.IsBulletAttack;
            tile.Width = config.TextureSize[0];
            tile.Height = config.TextureSize[1];
            tile.Default1 = config.SwichState;

            return tile;
        }
    }
}
