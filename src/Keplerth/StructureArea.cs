/*
 * Generates one 200 by 200 tile area of a floor from a seeded random generator, then layers saved
 * player changes over it. The constructor first reads the persisted flags, either from a passed
 * instance or from a local file. It then generates mines, roads, born, dungeon or village
 * structures, random structures, creatures and world clues, and finally replays needSaveDate
 * through LoadData. Every write goes through TileData into mapData, keyed x * width + y. Stamped
 * layouts mark tiles IsCanCover false, so from Version 6 on an earlier stamp blocks any later one
 * that would overlap it. SaveData gathers the flagged tiles back into needSaveDate and serializes
 * the area with protobuf-net.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataBase;
using UnityEngine;
using System.Linq;
using ProtoBuf;
using Mirror;
using Quavora;

namespace Keplerth
{
    [ProtoContract]
    public partial class StructureArea
    {
        /// <summary>
        /// Side length of an area in tiles. left and botton are area indices multiplied by these
        /// values, and tile keys are x * width + y.
        /// </summary>
        public static readonly int width = 200;
        public static readonly int height = 200;
        /// <summary>
        /// Persisted subset of tiles, keyed x * width + y. SaveData rebuilds it and LoadData
        /// replays it after generation.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, OneTileData> needSaveDate = new Dictionary<int, OneTileData>();
        /// <summary>
        /// Set after the first construction. While it is false, generation also spawns creatures
        /// and registers the village with the world state.
        /// </summary>
        [ProtoMember(2)]
        public bool isCreatedStructure;
        /// <summary>
        /// -1 means not yet known, and the constructor then substitutes Config.Version. Generation
        /// branches compare against this value, so a saved area is rebuilt with the rules of the
        /// version it was created under.
        /// </summary>
        [ProtoMember(3)]
        public int Version = -1;
        [ProtoMember(4)]
        public bool isCreatedWorldClue;
        /// <summary>
        /// Text key of the area. It forms the file name and, for world versions up to 7, part of
        /// the random seed.
        /// </summary>
        public string key;
        [ProtoMember(5)]
        public int keyHashCode;
        /// <summary>
        /// Tile offsets of the area's lower-left corner, not area indices; for example, area column
        /// 2 gives left = 400.
        /// </summary>
        public int left, botton;
        public uint[,] PiecesVersion;
        public string filePath;
        /// <summary>
        /// Counter handed out by SetCreature to creatures that have missions: 1, 2 and so on.
        /// </summary>
        public int CurMissionIndex;
        /// <summary>
        /// Structure type whose layouts RandomRoad stamps.
        /// </summary>
        public static int roadId = 2000;
        public readonly int DeleteSecs = 60;//每多久检查一次地形区域，清理较长时间未访问的地形
        public static readonly int[] allMineArr = { 1005, 1006, 1007, 1008, 1009, 1012, 1014 };
        /// <summary>
        /// Decoration and ore ids that SetRandomPlacement may put on an empty road cell after rare
        /// rolls.
        /// </summary>
        public static readonly int[] roadFhornsList = { 253, 254, 255, 256 };
        public static readonly int[] roadMushroomList = { 263, 264, 265, 266, 267, 268, 269 };
        public static readonly int[] roadFluorescentFernList = { 273, 274, 275 };
        public static readonly int[] roadSmallCopperList = { 6181, 6182, 6183, 6184, 6185, 6186 };
        public static readonly int[] roadSmallIronList = { 6191, 6192, 6193, 6194, 6195, 6196 };
        public static readonly int[] roadSmallSilverList = { 6201, 6202, 6203, 6204, 6205, 6206 };
        public static readonly int[] roadSmallGoldList = { 6211, 6212, 6213, 6214, 6215, 6216 };
        /// <summary>
        /// Mine types, one row per map type from GetCurType. Each entry lines up by index with a
        /// weight in the same row of mineArrProp, and that weight is tested against Range(1, 100).
        /// </summary>
        public static readonly int[][] mineArr = { new[] { 1005, 1006 },//0
                                                   new[] { 1005, 1006 },//1
                                                   new[] { 1005, 1006, 1012 },//2
                                                   new[] { 1005, 1006, 1007, 1012, 1014 },//3
                                                   new[] { 1005, 1006, 1007, 1008, 1012, 1014 },//4
                                                   new[] { 1005, 1006, 1007, 1008, 1012, 1014 },//5
                                                   new[] { 1005, 1006, 1012 },//受污染的地区0
                                                   new[] { 1005, 1006, 1007, 1012, 1014 },//受污染的地区1
                                                   new[] { 1005, 1006, 1007, 1008, 1012, 1014 }//受污染的地区2
                                                 };
        /// <summary>
        /// A weight of 100 or more always passes, because Range(1, 100) never exceeds 99.
        /// </summary>
        public static readonly int[][] mineArrProp = { new[] { 35,5 },
                                                       new[] { 35,5 },
                                                       new[] { 40,20,100 },
                                                       new[] { 40,30,8,120,13 },
                                                       new[] { 40,40,18,6,120,25 },
                                                       new[] { 40,40,20,13,120,40 },
                                                       new[] { 40,20,100 },
                                                       new[] { 40,30,8,120,13 },
                                                       new[] { 40,40,18,6,120,25 }
                                                     };
        /// <summary>
        /// Chance that SetStructureData tries a full village; GetVillageChance picks one of the two
        /// values.
        /// </summary>
        private float surfaceVillageChance = 0.5f, undergroundVillageChance = 0.7f;
        /// <summary>
        /// Rooms that SetHumanVillage puts into every human village.
        /// </summary>
        public static readonly int[] funcStructure = new[] { 5215, 5219 };
        /// <summary>
        /// Pool from which SetHumanVillage draws two to four distinct extra rooms.
        /// </summary>
        public static readonly int[] funcRandomStructure = new[] { 5216, 5217, 5218, 5220, 5221, 5222 };
        public static string NameSuffix = ".dat";
        public static int index = 0;
        private MiniMapData miniMapData;
        /// <summary>
        /// Loaded lazily from Config.MiniMapManagerScript for this floor and corner on the first
        /// read. SaveMiniMapData does nothing when it was never read or set.
        /// </summary>
        public MiniMapData MiniMapData
        {
            get
            {
                if (miniMapData == null)
                {
                    miniMapData = Config.MiniMapManagerScript.GetMiniMapData(FloorIndex, left, botton);
                }
                return miniMapData;
            }
            set
            {
                miniMapData = value;
            }
        }
        public int VillageId = 1;
        /// <summary>
        /// Positions of generated placements that have a clue variant and an undiscovered drop. The
        /// two lists stay index-aligned, RandomWorldClue consumes them, and they are not
        /// serialized.
        /// </summary>
        public List<int> WorldCluePlacementXs = new List<int>();
        public List<int> WorldCluePlacementYs = new List<int>();
        /// <summary>
        /// Lets IsNeedChange replace at most one room per area.
        /// </summary>
        private bool isChanged;
        /// <summary>
        /// Grid step of village rooms in tiles, taken from the chosen village's RoomSize.
        /// MaxRaodSize is the fixed step used when sizing the village footprint.
        /// </summary>
        public int RoadSize = 22;
        public readonly int MaxRaodSize = 22;
        public int FloorIndex;

        /// <summary>
        /// Holds every tile touched so far; entries appear on demand through TileData.
        /// </summary>
        public Dictionary<int, OneTileData> mapData = new Dictionary<int, OneTileData>();

        /// <summary>
        /// Returns the tile at local (x, y), first inserting an empty one if it is absent, so every
        /// read also allocates. Key example: (3, 5) gives 3 * 200 + 5 = 605. Keys stay unique only
        /// while y is in 0..199.
        /// </summary>
        public OneTileData TileData(int x, int y)
        {
            int key = x * width + y;
            if (!mapData.ContainsKey(key))
            {
                mapData.Add(key, new OneTileData()
                {
                    X = x,
                    Y = y
                });
            }
            return mapData[key];
        }

        /// <summary>
        /// Starts every entry of the 25 by 25 version grid at 1.
        /// </summary>
        public void InitData()
        {
            PiecesVersion = new uint[25, 25];
            for (int i = 0; i < 25; i++)
            {
                for (int j = 0; j < 25; j++)
                {
                    PiecesVersion[i, j] = 1;
                }
            }
        }

        /// <summary>
        /// The order of steps matters. Persisted flags are read first, generation then rebuilds the
        /// procedural content from the seed, and saved deltas are applied last so that player
        /// changes overwrite generated tiles.
        /// </summary>
        public StructureArea(string key, int _left, int _botton, int curFloor, StructureArea data = null,
                                    int version = int.MaxValue)
        {
            this.key = key;
            // Computed as floor + column * 100000000 + row * 10000. For column 1, row 2 and floor
            // 0 this gives 100020000.
            if (keyHashCode == 0)
            {
                keyHashCode = (curFloor) + _left * 100000000 + _botton * 10000;
            }
            left = _left * width;
            botton = _botton * height;
            InitData();
            this.FloorIndex = curFloor;
            filePath = Structure.Dir + key + NameSuffix;
            if (data != null)
            {
                needSaveDate = data.needSaveDate;
                isCreatedStructure = data.isCreatedStructure;
                Version = data.Version;
                isCreatedWorldClue = data.isCreatedWorldClue;
            }
            else
            {
                // Player-space floors are stored per character, and other floors read the shared
                // file. A multiplayer client reads no file and generates from the seed alone.
                if (PlayerSpace.IsInSpaceFloor(this.FloorIndex))
                {
                    LoadFromLocal($"{Config.CharacterDataFilePath}{PlayerStates.CurrentState().Key}/{Config.PlayerSpaceDirName}/{left}-{botton}.dat");
                }
                else
                {
                    if (!KNetworkManager.IsMultiple() || NetworkServer.active)
                    {
                        LoadFromLocal(filePath);
                    }
                }
            }
            // An explicit version argument overrides whatever was loaded.
            if (version != int.MaxValue)
            {
                Version = version;
            }
            if (Version == -1)
            {
                Version = Config.Version;
            }
            // isCreatedStructure still holds the loaded value here. Creatures and village
            // registration therefore happen only on an area's first construction, and the flag is
            // set right after.
            CreateStructure(key, isCreatedStructure);
            if (!isCreatedStructure)
            {
                isCreatedStructure = true;
            }

            LoadData(needSaveDate);
            FixOldVersion();

        }

        /// <summary>
        /// Runs only for the floor-0 origin area from saves older than version 6, and only when no
        /// portal key exists. It places 8003 at (111, 104), or at (110, 105) when the first tile
        /// already holds something, and it puts 6999 at (116, 116) after clearing (116, 117). It
        /// sets no IsPlayerChange bit and repeats on each construction while Version stays below 6.
        /// </summary>
        private void FixOldVersion()
        {
            if (Version < 6 && left == 0 && botton == 0 && FloorIndex == 0)
            {
                if (!Config.PortalManager.IsExistPortalKey())
                {
                    if (TileData(111, 104).Placement != 8003)
                    {
                        if (TileData(111, 104).Placement <= 0)
                        {
                            TileData(111, 104).Placement = 8003;
                        }
                        else
                        {
                            TileData(110, 105).Placement = 8003;
                        }
                    }
                }
                if (!Config.PortalManager.IsExistPortalKey())
                {
                    if (TileData(118, 115).Placement != 4321 || TileData(118, 115).Placement != 4322
                        || TileData(118, 115).Placement != 6999)
                    {
                        TileData(116, 117).Placement = 0;
                        TileData(116, 116).Placement = 6999;// 3个芦苇
                    }
                }
            }
        }

        private void LoadFromServer()
        {
        }

        /// <summary>
        /// Reads only when the file exists. The keyHashCode stored in the file is ignored in favour
        /// of the value the constructor computed.
        /// </summary>
        private void LoadFromLocal(string filePath)
        {
            if (File.Exists(filePath))
            {
                StructureArea data;
                using (var file = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    data = Serializer.Deserialize<StructureArea>(file);
                }
                isCreatedStructure = data.isCreatedStructure;
                needSaveDate = data.needSaveDate;
                isCreatedWorldClue = data.isCreatedWorldClue;
                Version = data.Version;
            }
        }

        /// <summary>
        /// isCreatedAnimal receives isCreatedStructure. World clues run last because they consume
        /// the candidate positions recorded while stamping, and isCreatedWorldClue is set first so
        /// the clues are saved as done.
        /// </summary>
        private void CreateStructure(string key, bool isCreatedAnimal)
        {
            if (Version < 6)
            {
                SetStructureDataVersion5();
            }
            else
            {
                SetStructureData();
            }
            if (!isCreatedAnimal)
            {
                RandomCreatureOnce();
            }
            if (!isCreatedWorldClue)
            {
                isCreatedWorldClue = true;
                RandomWorldClue();
            }
        }

        public void CreateCreature(AnimalData ani)
        {
            Config.MonsterSpawn.DoCreateAnimal(ani, true);
        }

        /// <summary>
        /// Each phase calls SetRandom, so it starts from a fresh generator built from the same seed
        /// instead of continuing where the previous phase stopped. The area then follows one
        /// branch: player-space origin, dungeon, floor origin, or an ordinary area that tries a
        /// village and otherwise gets small villages and a portal.
        /// </summary>
        public void SetStructureData()
        {
            SetRandom(key);
            for (int i = 0; i < Config.RandomMineTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
            {
                RandomMine();
            }
            SetRandom(key);
            for (int i = 0; i < Config.RandomRoadTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
            {
                RandomRoad();
            }
            if (PlayerSpace.IsInSpaceFloor(FloorIndex))
            {
                if (left == 0 && botton == 0)
                {
                    CreatePlayerSpace();
                }
            }
            else if (DungeonManager.IsInDungeon(FloorIndex))
            {
                CreateDungeonStructure();
            }
            else if (left == 0 && botton == 0)
            {
                SetRandom(key);
                CreateBornStructure();
            }
            else
            {
                bool isCreatedVillage = false;
                SetRandom(key);
                if (Range(0f, 1f) < GetVillageChance())
                {
                    SetRandom(key);
                    isCreatedVillage = RandomVillage();
                }
                if (!isCreatedVillage)
                {
                    SetRandom(key);
                    // Range(1, 3) yields one or two small villages.
                    int number = Range(1, 3);
                    for (int i = 0; i < number; i++)
                    {
                        RandomSmallVillage();
                    }
                }
                if (!isCreatedVillage)
                {
                    SetRandom(key);
                    RandomPortal();
                }
            }
            SetRandom(key);
            for (int i = 0; i < Config.RandomStructureTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
            {
                // At the origin of floors 0 and 1, random structures skip the box 51..149 on both
                // axes, which surrounds the born structure stamped at (100, 100).
                if (left == 0 && botton == 0 && FloorIndex <= 1)
                {
                    RandomStructure(50, 150);
                }
                else
                {
                    RandomStructure();
                }
            }
        }

        /// <summary>
        /// Stamps layout 990 at the area corner with isSave set, so its placements are flagged for
        /// saving.
        /// </summary>
        private void CreatePlayerSpace()
        {
            int structureId = 990;
            BuildMapInfo mapInfo = BuildMapInfo.dictStructure[structureId];
            SetMapData(0, 0, 990, mapInfo, true);
        }

        /// <summary>
        /// Multiplayer clients skip this. The layout comes from MapId, while StructureId is the id
        /// written to tiles and used for the chest chance. A zero in either field means no stamp.
        /// </summary>
        private void CreateDungeonStructure()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }
            var dungeon = Config.DungeonManager.FindDungeon(left, botton, FloorIndex);
            if (dungeon != null)
            {
                if (dungeon.StructureId == 0 || dungeon.MapId == 0)
                {
                    return;
                }
                int mapId = dungeon.MapId;
                int structureId = dungeon.StructureId;
                BuildMapInfo mapInfo = BuildMapInfo.dictStructure[mapId];
                SetMapData(100, 100, structureId, mapInfo, true);
            }
        }

        /// <summary>
        /// Picks one layout among those configured for type 999, 998 or 997, depending on the
        /// floor. Floors 0 and 1 stamp it at (100, 100) and floor -1 at the corner, and isSave
        /// flags its placements for saving.
        /// </summary>
        private void CreateBornStructure()
        {
            if (FloorIndex == 0)
            {
                int[] ids = ConfigStructure.getStructureId(999);
                int randomId = ids[Range(0, ids.Length)];
                BuildMapInfo mapInfo = BuildMapInfo.dictStructure[randomId];
                SetMapData(100, 100, 999, mapInfo, true);
            }
            else if (FloorIndex == 1)
            {
                int[] ids = ConfigStructure.getStructureId(998);
                int randomId = ids[Range(0, ids.Length)];
                BuildMapInfo mapInfo = BuildMapInfo.dictStructure[randomId];
                SetMapData(100, 100, 998, mapInfo, true);
            }
            else if (FloorIndex == -1)
            {
                int[] ids = ConfigStructure.getStructureId(997);
                int randomId = ids[Range(0, ids.Length)];
                BuildMapInfo mapInfo = BuildMapInfo.dictStructure[randomId];
                SetMapData(0, 0, 997, mapInfo, true);
            }
        }

        public void RandomWorldClue()
        {
            SetRandom(key);
            // Turns up to four candidates into clues, with count = min(4, ceil(n / 20)); for 45
            // candidates that is ceil(2.25) = 3. Each candidate is drawn without replacement by
            // removing it from both lists.
            int count = Mathf.Min(4, Mathf.CeilToInt(WorldCluePlacementXs.Count / 20f));
            while (count > 0 && WorldCluePlacementXs.Count > 0)
            {
                count--;
                int index = Range(0, WorldCluePlacementXs.Count);
                OneTileData tile = TileData(WorldCluePlacementXs[index], WorldCluePlacementYs[index]);
                int placement = tile.Placement;
                tile.Placement = ConfigPlacement.getCluePlacementId(placement);
                tile.IsPlayerChange = tile.IsPlayerChange | (int)StructureType.ClueOnly;
                WorldCluePlacementXs.RemoveAt(index);
                WorldCluePlacementYs.RemoveAt(index);
            }
        }

        /// <summary>
        /// Draws a corner in [0, 180) on both axes. CreateStructure still rejects a layout that
        /// would cross the edge.
        /// </summary>
        private void RandomPortal()
        {
            int x = Range(0, width - 20);
            int y = Range(0, height - 20);
            CreatePortalStructure(x, y);
        }

        private void RandomOutVillagePortal(int x, int y, int w, int h)
        {
            int xMin = x - 20, xMax = 200 - x - w - 20;
            int randomX = Range(0, xMin + xMax);
            if (randomX > xMin)
            {
                randomX = xMax + x + w;
            }
            int yMin = (x - 20), yMax = 200 - x - w - 20;
            int randomY = Range(0, yMin + yMax);
            if (randomY > yMin)
            {
                randomY = yMax + x + w;
            }
            if (Version <= 4)
            {
                CreatePortalStructure(randomX, randomX);
            }
            else
            {
                CreatePortalStructure(randomX, randomY);
            }
        }

        /// <summary>
        /// The portal type comes from the version-specific portalStructure list of the zone at (x,
        /// y). It then goes through the same chance roll as any other structure.
        /// </summary>
        private void CreatePortalStructure(int x, int y)
        {
            int structureId;
            uint ecologicol = (uint)Config.GetTiledMapCreate(Version).GetEcological(x, y, FloorIndex);
            structureId = GetVersionPortalStructure(ecologicol);
            CreateStructure(x, y, structureId);
        }

        /// <summary>
        /// Draws a corner in [0, 160) on both axes.
        /// </summary>
        private void RandomSmallVillage()
        {
            int x = Range(0, width - 40);
            int y = Range(0, height - 40);
            CreateSmallVillage(x, y);
        }

        /// <summary>
        /// Uses world coordinates (left + x, botton + y) to find the zone and choose a small
        /// village type. The village is then stamped through the chance roll of CreateStructure.
        /// </summary>
        private void CreateSmallVillage(int x, int y)
        {
            int structureId;
            uint ecologicol = (uint)Config.GetTiledMapCreate(Version).GetEcological(left + x, botton + y, FloorIndex);
            structureId = GetVersionSmallVillages(ecologicol);
            if (left == 0 && botton == 0)
            {
                Debug.Log("尝试生成小村子，id：" + structureId);
            }
            CreateStructure(x, y, structureId);
        }

        /// <summary>
        /// Reseeds, then makes Config.RandomAnimal attempts, any of which may place nothing.
        /// </summary>
        private void RandomCreatureOnce()
        {
            SetRandom(key);
            for (int i = 0; i < Config.RandomAnimal; i++)
            {
                RandomCreature();
            }
        }

        /// <summary>
        /// Builds six nested rectangular rings around the footprint (x, y, w, h in tiles), from
        /// five tiles outside down to its edge. Each SetEage call writes only its own border, so
        /// the rings do not overlap. SetVillageDoor then cuts three-tile openings in the middle of
        /// each side.
        /// </summary>
        private void CreateNpcVillageEage(int x, int y, int w, int h)
        {
            int minx = x - 5, maxx = x + w + 5, miny = y - 6, maxy = y + h + 4;
            int floor = -1, terrain = 1, placement = -1, director = 1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x - 4; maxx = x + w + 4; miny = y - 5; maxy = y + h + 3;
            floor = -1; terrain = 2; placement = 1000;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x - 3; maxx = x + w + 3; miny = y - 4; maxy = y + h + 2;
            floor = -1; terrain = 2; placement = 1000;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x - 2; maxx = x + w + 2; miny = y - 3; maxy = y + h + 1;
            floor = 5007; terrain = 12; placement = 2080;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x - 1; maxx = x + w + 1; miny = y - 2; maxy = y + h;
            floor = 5007; terrain = 8; placement = -1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x; maxx = x + w; miny = y - 1; maxy = y + h - 1;
            floor = 5028; terrain = 8; placement = -1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            SetVillageDoor(x, y, w, h);
        }

        /// <summary>
        /// Builds three rings of terrain 207, from two tiles outside inwards. A floor of 0 tells
        /// SetEage to keep the existing floor.
        /// </summary>
        private void CreateZombieVillageEage(int x, int y, int w, int h)
        {
            int minx = x - 5, maxx = x + w + 5, miny = y - 6, maxy = y + h + 4;
            int floor = -1, terrain = 207, placement = -1, director = 1;
            minx = x - 2; maxx = x + w + 2; miny = y - 3; maxy = y + h + 1;
            floor = 0; terrain = 207; placement = -1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x - 1; maxx = x + w + 1; miny = y - 2; maxy = y + h;
            floor = 0; terrain = 207; placement = -1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
            minx = x; maxx = x + w; miny = y - 1; maxy = y + h - 1;
            floor = 0; terrain = 207; placement = -1;
            SetEage(minx, maxx, miny, maxy, terrain, floor, placement, director);
        }

        private void SetVillageDoor(int x, int y, int w, int h)
        {
            for (int i = -6; i <= w + 6; i++)
            {
                for (int j = -7; j <= h + 5; j++)
                {
                    // In columns left or right of the footprint, every tile is also cleared of
                    // animals and made uncoverable.
                    if (i < 0 || i > w)
                    {
                        TileData(x + i, y + j).Animals.Clear();
                        TileData(x + i, y + j).IsCanCover = false;
                        if (j >= h / 2 - 1 && j <= h / 2 + 1)
                        {
                            TileData(x + i, y + j).Terrain = 9;
                            if (j == h / 2)
                            {
                                TileData(x + i, y + j).Floor = 5028;
                            }
                            else
                            {
                                TileData(x + i, y + j).Floor = 5007;
                            }
                            TileData(x + i, y + j).Placement = -1;
                            TileData(x + i, y + j).FurnitureDirector = 1;
                            TileData(x + i, y + j).StructureId = 5201;
                        }
                        else if ((i == -6 || i == w + 6) && (j == h / 2 - 2 || j == h / 2 + 2))
                        {
                            TileData(x + i, y + j).Placement = 3003;
                        }
                    }
                    else if (j < -1 || j > h - 1)
                    {
                        TileData(x + i, y + j).Animals.Clear();
                        if (i >= w / 2 - 1 && i <= w / 2 + 1)
                        {
                            TileData(x + i, y + j).Terrain = 9;
                            if (i == w / 2)
                            {
                                TileData(x + i, y + j).Floor = 5028;
                            }
                            else
                            {
                                TileData(x + i, y + j).Floor = 5007;
                            }
                            TileData(x + i, y + j).Placement = -1;
                            TileData(x + i, y + j).FurnitureDirector = 1;
                            TileData(x + i, y + j).StructureId = 5201;
                        }
                        else if (j == -7 || j == h + 5)
                        {
                            if (i == w / 2 - 2 || i == w / 2 + 2)
                            {
                                TileData(x + i, y + j).Placement = 3003;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the perimeter of the inclusive rectangle. A floor of 0 leaves the floor as
        /// it is, while every other field, including a placement of -1, is written. IsCanCover
        /// false keeps later stamps off the wall from Version 6 on.
        /// </summary>
        private void SetEage(int minx, int maxx, int miny, int maxy,
                                int terrain, int floor, int placement, int director)
        {
            for (int i = minx; i <= maxx; i++)
            {
                for (int j = miny; j <= maxy; j++)
                {
                    if (i == minx || i == maxx || j == miny || j == maxy)
                    {
                        TileData(i, j).Terrain = terrain;
                        TileData(i, j).Animals.Clear();
                        if (floor != 0)
                        {
                            TileData(i, j).Floor = floor;
                        }
                        TileData(i, j).Placement = placement;
                        TileData(i, j).FurnitureDirector = director;
                        TileData(i, j).StructureId = 5201;
                        TileData(i, j).IsCanCover = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false whenever no village is placed, which lets the caller fall back to small
        /// villages and a portal. The road grid from Village.CreateOneRoad sizes the footprint. Ids
        /// 5200 and 5700 use their own builders, and other ids build one room per grid cell.
        /// </summary>
        private bool RandomVillage()
        {
            int[,][] roads = Village.CreateOneRoad(this);
            if (roads == null)
            {
                return false;
            }
            RandomPosSize(roads, out int startX, out int startY);
            if (!RandomVillageId(startX, startY, out int[] villageIds, out DataBase.ConfigVillage villageData))
            {
                return false;
            }
            if (!ReRandomVillage(villageIds, ref villageData))
            {
                return false;
            }
            int villiageCenterPosX = 0, villiageCenterPosY = 0;
            // left and botton are multiples of 200, so this test matches only the area whose
            // corner is (0, 0).
            if (VillageId == 5200)
            {
                if (left >= -1 && left <= 1 && botton >= -1 && botton <= 1)
                {
                    return false;
                }
                // Range(3, 5) gives 3 or 4 rooms per side. Fit example: startX 100 with w = 4
                // needs 100 + 5 * 22 + 10 = 220 > 200, so w drops to 3, which needs 198 and fits.
                int w = Range(3, 5), h = Range(3, 5);
                if (width < startX + (w + 1) * 22 + 10)
                {
                    w = 3;
                    if (width < startX + (w + 1) * 22 + 10)
                    {
                        return false;
                    }
                }
                if (height < startY + (h + 1) * 22 + 10)
                {
                    h = 3;
                    if (height < startY + (h + 1) * 22 + 10)
                    {
                        return false;
                    }
                }
                if (Version <= 7)
                {
                    SetHumanVillageVersion7(startX, startY, villageData, ref villiageCenterPosX, ref villiageCenterPosY, w, h);
                }
                else
                {
                    SetHumanVillage(startX, startY, villageData, w, h);
                }
            }
            else if (VillageId == 5700)
            {
                // w and h fall in 5..8, and the start is redrawn so the 22-tile rooms fit; for
                // example, w = 8 gives startX in [10, 24).
                int w = Range(5, 9), h = Range(5, 9);
                startX = Range(10, 200 - w * 22);
                startY = Range(10, 200 - h * 22);
                SetZombieVillage(startX, startY, villageData, w, h);
            }
            else
            {
                if (width < startX + (roads.GetLength(0) + 1) * RoadSize + 10)
                {
                    return false;
                }
                if (height < startY + (roads.GetLength(1) + 1) * RoadSize + 10)
                {
                    return false;
                }
                SetBossVillage(roads, startX, startY, villageData, ref villiageCenterPosX, ref villiageCenterPosY);
            }
            if (!isCreatedStructure)
            {
                // Positions are halved, the same scale used for TransPosX of animals. For example,
                // left 400, startX 30 and centre column 2 give (400 + 30 + 44) * 0.5 = 237.
                WorldStates.CurrentState().SetVillage(VillageId, (left + startX + villiageCenterPosX * MaxRaodSize) * 0.5f, (botton + startY + villiageCenterPosY * MaxRaodSize) * 0.5f, FloorIndex);
            }
            RandomOutVillagePortal(startX, startY, roads.GetLength(0) * 22, roads.GetLength(1) * 22);
            return true;
        }

        /// <summary>
        /// Picks a village id from the version-specific village list of the zone at the footprint's
        /// corner. Id 0 means no village, and RoadSize follows the chosen village.
        /// </summary>
        private bool RandomVillageId(int x, int y, out int[] villageIds, out ConfigVillage villageData)
        {
            villageData = null;
            int ecologicol = (int)Config.GetTiledMapCreate(Version).GetEcological(left + x, botton + y, FloorIndex);
            villageIds = GetVersionVillages(ecologicol);
            VillageId = villageIds[Range(0, villageIds.Length)];
            if (VillageId == 0)
            {
                return false;
            }
            villageData = ConfigVillage.get(VillageId);
            RoadSize = villageData.RoomSize;
            return true;
        }

        /// <summary>
        /// Chooses the corner so that the grid plus one spare cell fits. Version 0 uses 21-tile
        /// cells and allows a start at 0, while later versions use MaxRaodSize and a 10-tile
        /// margin. For example, a 4-column grid gives w = 110 and x in [10, 90).
        /// </summary>
        private void RandomPosSize(int[,][] village, out int x, out int y)
        {
            if (Version == 0)
            {
                int w = (village.GetLength(0) + 1) * 21;
                int h = (village.GetLength(1) + 1) * 21;
                x = Range(0, width - w);
                y = Range(0, height - h);
            }
            else
            {
                int w = (village.GetLength(0) + 1) * MaxRaodSize;
                int h = (village.GetLength(1) + 1) * MaxRaodSize;
                x = Range(10, width - w);
                y = Range(10, height - h);
            }
        }

        /// <summary>
        /// A human village (5200) drawn for an area whose corner lies within 200 tiles of the
        /// origin on both axes is rejected. Elsewhere the id is redrawn once, so 5200 can still be
        /// the result.
        /// </summary>
        private bool ReRandomVillage(int[] villageIds, ref ConfigVillage villageData)
        {
            if (Version > 0 && VillageId == 5200)
            {
                if (left >= -200 && left <= 200 && botton >= -200 && botton <= 200)
                {
                    return false;
                }
                VillageId = villageIds[Range(0, villageIds.Length)];
                if (VillageId == 0)
                {
                    return false;
                }
                villageData = ConfigVillage.get(VillageId);
                RoadSize = villageData.RoomSize;
            }
            return true;
        }

        /// <summary>
        /// Walks the grid row by row, and the value of Village.Bit for each cell selects field
        /// room{n} of the village config; a zero skips the cell. The first 15 becomes 16 when
        /// Room16 is configured, and that cell is recorded as the registered centre. A list whose
        /// first value is 0 creates nothing.
        /// </summary>
        private void SetBossVillage(int[,][] village, int x, int y, ConfigVillage villageData,
                                    ref int villiageCenterPosX, ref int villiageCenterPosY)
        {
            int[] rooms;
            bool isCreatedBoss = false;
            for (int j = 0; j < village.GetLength(1); j++)
            {
                for (int i = 0; i < village.GetLength(0); i++)
                {
                    int bitId = Village.Bit(village[i, j]);
                    if (bitId > 0)
                    {
                        if (bitId == 15 && !isCreatedBoss && villageData.Room16[0] != 0)
                        {
                            bitId = 16;
                            villiageCenterPosX = i;
                            villiageCenterPosY = j;
                            isCreatedBoss = true;
                        }
                        var field = typeof(ConfigVillage).GetField("room" + bitId);
                        rooms = (int[])field.GetValue(villageData);
                        if (rooms[0] > 0)
                        {
                            CreateRoom(x, y, j, i, rooms);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills w * h slots with random room types 1..13 and turns each into a room id drawn from
        /// field room{n}. The last two to four slots are overwritten with shuffled distinct ids
        /// from funcRandomStructure, and the first slots with funcStructure. All slots are then
        /// shuffled so their grid positions are random. The smallest grid, 3 by 3, has 9 slots,
        /// enough for the 2 fixed and up to 4 extra rooms without overlap.
        /// </summary>
        private void SetHumanVillage(int x, int y, ConfigVillage villageData, int w, int h)
        {
            int[] roomIndexs = new int[w * h];
            for (int i = 0; i < w * h; i++)
            {
                roomIndexs[i] = Range(1, 14);
            }
            for (int i = 0; i < roomIndexs.Length; i++)
            {
                var field = typeof(ConfigVillage).GetField("room" + roomIndexs[i]);
                var rooms = (int[])field.GetValue(villageData);
                roomIndexs[i] = rooms[Range(0, rooms.Length)];
            }
            int[] rooms1 = (int[])funcRandomStructure.Clone();
            GetRandomArray(ref rooms1);
            var mid = funcRandomStructure.Length / 2;
            int number = 1;
            if (mid > 2)
            {
                // mid is 3 here, so number is 2, 3 or 4.
                number = Range(2, mid + 2);
                if (number >= funcRandomStructure.Length)
                {
                    number = funcRandomStructure.Length - 1;
                }
            }
            for (int i = 0; i < number; i++)
            {
                int index = roomIndexs.Length - 1 - i;
                if (index >= 0 && i < rooms1.Length)
                {
                    roomIndexs[index] = rooms1[i];
                }
            }
            for (int i = 0; i < funcStructure.Length; i++)
            {
                if (i < roomIndexs.Length)
                {
                    roomIndexs[i] = funcStructure[i];
                }
            }
            GetRandomArray(ref roomIndexs);
            int index1 = 0;
            // Slots are consumed row by row, and a slot of 0 or less leaves its cell empty.
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    if (roomIndexs[index1] <= 0)
                    {
                        index1++;
                        continue;
                    }
                    CreateRoom(x, y, j, i, roomIndexs[index1]);
                    index1++;
                }
            }
            // The walls are sized with a fixed 22-tile step per room.
            CreateNpcVillageEage(x, y, w * 22, h * 22);
            FirstStartGame.HasCreatedVillage = true;
        }

        /// <summary>
        /// Starts every cell at room type 1, then assigns types 2..6 to cells with an even column
        /// and row that are not in the last column or row. Each type is used at most once, drawn
        /// without replacement by moving the last unused type into the drawn slot. Every type is
        /// then resolved to a config value, and cells whose value is 1 are stamped before the rest.
        /// </summary>
        private void SetZombieVillage(int x, int y, ConfigVillage villageData, int w, int h)
        {
            int[] roomIndexs = new int[] { 2, 3, 4, 5, 6 };
            int num = roomIndexs.Length;
            //選一個點當主路自由節點
            int[,] rooms = new int[w, h];
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    rooms[i, j] = 1;
                }
            }
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    if (i % 2 == 0 && j % 2 == 0 && num > 0 && i + 1 < w && j + 1 < h)
                    {
                        int randomId = Range(0, num);
                        rooms[i, j] = roomIndexs[randomId];
                        roomIndexs[randomId] = roomIndexs[num - 1];
                        num--;
                    }
                }
            }
            // After this loop, rooms holds values drawn from the config arrays, and the two passes
            // below filter on those values.
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    var field = typeof(ConfigVillage).GetField("room" + rooms[i, j]);
                    var rooms1 = (int[])field.GetValue(villageData);
                    rooms[i, j] = rooms1[Range(0, rooms1.Length)];
                }
            }
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    if (rooms[i, j] != 1)
                    {
                        continue;
                    }
                    CreateRoom(x, y, j, i, rooms[i, j]);
                }
            }
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    if (rooms[i, j] <= 1)
                    {
                        continue;
                    }
                    CreateRoom(x, y, j, i, rooms[i, j]);
                }
            }
            CreateZombieVillageEage(x, y, w * 22, h * 22);
        }

        /// <summary>
        /// h is the grid row and w the grid column.
        /// </summary>
        private void CreateRoom(int x, int y, int h, int w, int[] roomTypes)
        {
            int roomType = roomTypes[Range(0, roomTypes.Length)];
            CreateRoom(x, y, h, w, roomType);
        }

        private void CreateRoom(int x, int y, int h, int w, int roomType)
        {
            int[] structureIds = ConfigStructure.getStructureId(roomType);
            int structureId = structureIds[Range(0, structureIds.Length)];
            IsNeedChange(ref structureId);
            BuildMapInfo mapInfo = BuildMapInfo.dictStructure[structureId];
            SetRoom(mapInfo, x, y, h, w);
        }

        /// <summary>
        /// From Version 8 on, the first room in the area whose structure id is one of the four
        /// listed is swapped for the id 20 lower; for example, 5321 becomes 5301. isChanged limits
        /// this to one room per area.
        /// </summary>
        private void IsNeedChange(ref int structureId)
        {
            if (Version >= 8 && !isChanged)
            {
                if (structureId == 5321 || structureId == 5322 || structureId == 5324 || structureId == 5328)
                {
                    structureId -= 20;
                    isChanged = true;
                }
            }
        }

        /// <summary>
        /// Rooms sit RoadSize tiles apart: column 2 with x = 30 and RoadSize 22 starts at 74.
        /// </summary>
        private void SetRoom(BuildMapInfo mapInfo, int x, int y, int h, int w)
        {
            int minX = x + w * RoadSize, minY = y + h * RoadSize;
            SetMapData(minX, minY, mapInfo.id, mapInfo);
        }

        /// <summary>
        /// Unlike RandomMine, this makes no retry. A water zone or a layout that would cross the
        /// edge simply skips the attempt, and only layer 2, the placements, of the layout is used.
        /// </summary>
        private void RandomRoad()
        {
            int x = Range(0, width), y = Range(0, height);
            int eco = (int)Config.GetTiledMapCreate(Version).GetEcological(x, y, FloorIndex);
            if (eco == (int)HashType.WaterFlow || eco == (int)HashType.WaterFlow1 ||
                eco == (int)HashType.FlowerWater)
            {
                return;
            }
            int[] roadIds = ConfigStructure.getStructureId(roadId);
            int structureId = roadIds[Range(0, roadIds.Length)];
            BuildMapInfo mapInfo = BuildMapInfo.dictStructure[structureId];
            if (mapInfo.width + x > width || mapInfo.height + y > height)
            {
                return;
            }
            int type = 2;
            for (int j = 0; j < mapInfo.height; j++)
            {
                for (int i = 0; i < mapInfo.width; i++)
                {
                    if (mapInfo.ids[type][i][j] != 0)
                    {
                        if (Version >= 3)
                        {
                            SetRandomPlacement(x, y, mapInfo, type, j, i);
                        }
                        else
                        {
                            TileData(x + i, y + j).Placement = mapInfo.ids[type][i][j];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A cell marked -1 in the layout becomes a road cell, and one roll may then replace it.
        /// Below 0.008 it gets a fhorn (0.8%), up to 0.011 a mushroom (0.3%), and up to 0.015 a
        /// fern (0.4%). Ore on floors 1..19 uses the top of the same roll, so a cell gets at most
        /// one replacement; on floors 5..9, for example, above 0.996 gives copper and 0.992..0.996
        /// gives iron. Floor 0, negative floors and floors 20 and above get no ore.
        /// </summary>
        private void SetRandomPlacement(int x, int y, BuildMapInfo mapInfo, int type, int h, int w)
        {
            if (mapInfo.ids[type][w][h] == -1)
            {
                TileData(x + w, y + h).Placement = mapInfo.ids[type][w][h];
                float random = Range(0f, 1f);
                if (random < 0.008)
                {
                    TileData(x + w, y + h).Placement
                        = roadFhornsList[Range(0, roadFhornsList.Length)];
                }
                else if (random < 0.011)
                {
                    TileData(x + w, y + h).Placement
                        = roadMushroomList[Range(0, roadMushroomList.Length)];
                }
                else if (random < 0.015)
                {
                    TileData(x + w, y + h).Placement
                        = roadFluorescentFernList[Range(0, roadFluorescentFernList.Length)];
                }
                if (FloorIndex >= 1 && FloorIndex < 5)
                {
                    if (random > 0.994)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallCopperList[Range(0, roadSmallCopperList.Length)];
                    }
                }
                else if (FloorIndex >= 5 && FloorIndex < 10)
                {
                    if (random > 0.996)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallCopperList[Range(0, roadSmallCopperList.Length)];
                    }
                    else if (random > 0.992)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallIronList[Range(0, roadSmallIronList.Length)];
                    }
                }
                else if (FloorIndex >= 10 && FloorIndex < 15)
                {
                    if (random > 0.997)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallCopperList[Range(0, roadSmallCopperList.Length)];
                    }
                    else if (random > 0.994)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallIronList[Range(0, roadSmallIronList.Length)];
                    }
                    else if (random > 0.99)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallSilverList[Range(0, roadSmallSilverList.Length)];
                    }
                }
                else if (FloorIndex >= 15 && FloorIndex < 20)
                {
                    if (random > 0.998)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallCopperList[Range(0, roadSmallCopperList.Length)];
                    }
                    else if (random > 0.995)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallIronList[Range(0, roadSmallIronList.Length)];
                    }
                    else if (random > 0.991)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallSilverList[Range(0, roadSmallSilverList.Length)];
                    }
                    else if (random > 0.988)
                    {
                        TileData(x + w, y + h).Placement
                            = roadSmallGoldList[Range(0, roadSmallGoldList.Length)];
                    }
                }
            }
            else
            {
                TileData(x + w, y + h).Placement = mapInfo.ids[type][w][h];
            }
        }

        /// <summary>
        /// Skips zones whose creature list starts with 0 and tiles that hold a structure placement.
        /// Every animal of the group is placed on the same tile.
        /// </summary>
        private void RandomCreature()
        {
            RandomGetEcologicol(out int x, out int y, out int ecologicol);
            int[] creatureIds = ConfigEcological.getCreature(ecologicol);
            if (creatureIds[0] == 0)
            {
                return;
            }
            int creatureId = creatureIds[Range(0, creatureIds.Length)];
            // The +1 makes the upper bound inclusive: a pair [2, 4] yields 2 to 4 animals.
            int number = Range(ConfigCreature.getAppearNumber(creatureId)[0], ConfigCreature.getAppearNumber(creatureId)[1] + 1);
            int realX = x;
            int realY = y;
            if (TileData(realX, realY).Placement > 0 && TileData(realX, realY).StructureId > 0)
            {
                return;
            }
            for (int i = 0; i < number; i++)
            {
                // The position is half the global tile coordinate plus a quarter; for example,
                // tile 10 in an area with left 200 gives 105.25.
                TileData(realX, realY).Animals.Add(new AnimalData()
                {
                    X = realX,
                    Y = realY,
                    TransPosX = (left + realX) / 2f + 0.25f,
                    TransPosY = (botton + realY) / 2f + 0.25f,
                    DataFloor = FloorIndex,
                    CreatureId = creatureId,
                    BronTime = Config.GetCreatureIndex()
                });
                TileData(realX, realY).IsPlayerChange |= (int)StructureType.Animal;
                if (!TileData(realX, realY).HasMiniMapId)
                {
                    TileData(realX, realY).HasMiniMapId = ConfigCreature.getMiniMapIcon(creatureId).Length > 1;
                    TileData(realX, realY).IsPlayerChange |= (int)StructureType.HasMiniMapId;
                }
            }
        }

        /// <summary>
        /// Keeps the tile at least 5 tiles from every edge, with x and y in [5, 195).
        /// </summary>
        private void RandomGetEcologicol(out int x, out int y, out int ecologicol)
        {
            int edge = 5;
            x = Range(edge, width - edge);
            y = Range(edge, height - edge);
            ecologicol = (int)Config.GetTiledMapCreate(Version).GetEcological(left + x, botton + y, FloorIndex);
        }

        /// <summary>
        /// Keeps drawing until a mine passes both its weight test and the fit test, recursing with
        /// a fresh position and type each time. A weight of 35 accepts the draws 1..35, which is 35
        /// of the 99 possible values. The accepted mine type id itself is written as the placement
        /// of every layout cell marked -1.
        /// </summary>
        private void RandomMine()
        {
            int x = Range(0, width);
            int y = Range(0, height);
            int index = Range(0, mineArr[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)].Length);
            int type = mineArr[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)][index];
            int cur = mineArrProp[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)][index];
            int realCur = Range(1, 100);
            if (cur < realCur)
            {
                RandomMine();
                return;
            }
            int[] structureIds = ConfigStructure.getStructureId(type);
            int structureId = structureIds[Range(0, structureIds.Length)];
            BuildMapInfo mapInfo = BuildMapInfo.dictStructure[structureId];
            if (mapInfo.width + x > width || mapInfo.height + y > height)
            {
                RandomMine();
                return;
            }
            int floorType = 2;
            for (int j = 0; j < mapInfo.height; j++)
            {
                for (int i = 0; i < mapInfo.width; i++)
                {
                    if (mapInfo.ids[floorType][i][j] == -1)
                    {
                        TileData(x + i, y + j).Placement = type;
                    }
                }
            }
        }

        /// <summary>
        /// Skips the draw when it lands strictly inside the box (minX, maxX) on both axes. It does
        /// not redraw, so such attempts place nothing.
        /// </summary>
        private void RandomStructure(int minX, int maxX)
        {
            int x = Range(1, width), y = Range(1, height);
            if (x > minX && x < maxX && y > minX && y < maxX)
            {
                return;
            }
            CreateStructure(x, y);
        }

        private void RandomStructure()
        {
            int x = Range(1, width), y = Range(1, height);
            CreateStructure(x, y);
        }

        /// <summary>
        /// The structure type comes from the version-specific structure list of the zone at the
        /// world position.
        /// </summary>
        private void CreateStructure(int x, int y)
        {
            int structureId;
            uint ecologicol = (uint)Config.GetTiledMapCreate(Version).GetEcological(left + x, botton + y, FloorIndex);
            structureId = GetVersionStructure(ecologicol);
            CreateStructure(x, y, structureId);
        }

        /// <summary>
        /// getChance is out of 1000: a chance of 300 passes when Range(0, 1000) is below 300, which
        /// is 30% of draws. The size check uses the larger layout side on both axes, so a 10 by 4
        /// layout needs x and y of at most 189. SetMapData records the type id on the tiles, not
        /// the chosen layout id.
        /// </summary>
        private void CreateStructure(int x, int y, int id)
        {
            if (id == 0)
            {
                return;
            }
            int chance = ConfigStructure.getChance(id);
            if (Range(0, 1000) >= chance)
            {
                return;
            }
            int[] structureIds = ConfigStructure.getStructureId(id);
            int structureId = structureIds[Range(0, structureIds.Length)];
            BuildMapInfo mapInfo = BuildMapInfo.dictStructure[structureId];
            var maxSize = Mathf.Max(mapInfo.width, mapInfo.height);
            if (maxSize + x >= width || maxSize + y >= height)
            {
                return;
            }
            int mirror = Range(0, 2);
            int angle = Range(0, 2);
            int script = Range(0, 2);
            SetMapData(x, y, id, mapInfo);
        }

        public void SetMapData(int areaStartX, int areaStartY, int id, BuildMapInfo mapInfo, bool isSave = false)
        {
            SetMapData(areaStartX, areaStartY, 0, 0, mapInfo.width, mapInfo.height, id, mapInfo, isSave);
        }

        /// <summary>
        /// From Version 6 on, with a nonzero id, a first pass rejects the whole stamp if any target
        /// tile would leave the area or is already uncoverable, so structures never partly overlap.
        /// Older versions skip this pass and overwrite. The second pass clips instead, with break
        /// ending the current row at the area edge. The layout layers are 0 terrain, 1 floor, 2
        /// placement, 3 creature and 4 furniture director, each read as [x][y].
        /// </summary>
        public void SetMapData(int areaStartX, int areaStartY,
            int buildMapStartX, int buildMapStartY, int buildMapEndX, int buildMapEndY,
            int id, BuildMapInfo mapInfo, bool isSave = false)
        {
            if (Version >= 6 && id != 0)
            {
                for (int j = buildMapStartY; j < buildMapEndY; j++)
                {
                    for (int i = buildMapStartX; i < buildMapEndX; i++)
                    {
                        int globalX = i - buildMapStartX + areaStartX;
                        if (globalX >= width)
                        {
                            return;
                        }
                        int globalY = j - buildMapStartY + areaStartY;
                        if (globalY >= height)
                        {
                            return;
                        }
                        if (!TileData(globalX, globalY).IsCanCover)
                        {
                            return;
                        }
                    }
                }
            }
            // The config value is per mille: 250 becomes 0.25.
            float chestCreatChance = ConfigStructure.getChestChance(id) / 1000f;
            for (int mapY = buildMapStartY; mapY < buildMapEndY; mapY++)
            {
                for (int mapX = buildMapStartX; mapX < buildMapEndX; mapX++)
                {
                    int globalX = mapX - buildMapStartX + areaStartX;
                    if (globalX >= width)
                    {
                        break;
                    }
                    int globalY = mapY - buildMapStartY + areaStartY;
                    if (globalY >= height)
                    {
                        break;
                    }
                    int placementId = mapInfo.ids[2][mapX][mapY];
                    // Saves from before version 9 keep placement 3322 at cell (16, 16) of layout
                    // 5316.
                    if (mapInfo.id == 5316 && Version < 9 && mapX == 16 && mapY == 16)
                    {
                        placementId = 3322;
                    }
                    int furnitureDirector = mapInfo.ids[4][mapX][mapY];
                    if (placementId != 0)
                    {
                        SetPlacement(chestCreatChance, id, globalX, globalY, placementId, furnitureDirector, isSave);
                    }
                    if (mapInfo.ids[0][mapX][mapY] != 0)
                    {
                        TileData(globalX, globalY).Terrain = mapInfo.ids[0][mapX][mapY];
                    }
                    int floorId = mapInfo.ids[1][mapX][mapY];
                    // Floor 5000 is replaced by the road configured for VillageId.
                    if (floorId == 5000)
                    {
                        floorId = ConfigVillage.getRoad(VillageId);
                    }
                    if (floorId != 0)
                    {
                        TileData(globalX, globalY).Floor = floorId;
                    }
                    // Creatures are placed only on first generation; on later constructions
                    // SetTileData copies Animals from the saved tiles.
                    if (!isCreatedStructure)
                    {
                        SetCreature(mapInfo, mapY, mapX, globalX, globalY);
                    }
                    // Records which structure owns the tile and blocks later stamps from covering
                    // it.
                    TileData(globalX, globalY).StructureId = id;
                    TileData(globalX, globalY).IsCanCover = false;
                }
            }
        }

        /// <summary>
        /// Clears existing animals first, so a stamped tile holds at most its layout's creature. A
        /// creature with mission ids gets the next CurMissionIndex, and any other creature gets 0.
        /// </summary>
        private void SetCreature(BuildMapInfo mapInfo, int h, int w, int mapX, int mapY)
        {
            TileData(mapX, mapY).Animals.Clear();
            int type = 3;
            int creatureId = mapInfo.ids[type][w][h];
            if (creatureId <= 0)
            {
                return;
            }
            int[] missionIds = ConfigCreature.getMissionListIds(creatureId);
            int missionIndex = 0;
            if(missionIds.Length > 0)
            {
                CurMissionIndex++;
                missionIndex = CurMissionIndex;
            }
            TileData(mapX, mapY).Animals.Add(new AnimalData()
            {
                X = mapX,
                Y = mapY,
                TransPosX = (left + mapX) / 2f + 0.25f,
                TransPosY = (botton + mapY) / 2f + 0.25f,
                DataFloor = FloorIndex,
                CreatureId = creatureId,
                BronTime = Config.GetCreatureIndex(),
                MissionIndex = missionIndex
            });
            TileData(mapX, mapY).IsPlayerChange |= (int)StructureType.Animal;
            if (!TileData(mapX, mapY).HasMiniMapId)
            {
                TileData(mapX, mapY).HasMiniMapId = ConfigCreature.getMiniMapIcon(creatureId).Length > 1;
                TileData(mapX, mapY).IsPlayerChange |= (int)StructureType.HasMiniMapId;
            }
        }

        /// <summary>
        /// Placements of config type 8 are always kept in structures 999 and 998, kept elsewhere
        /// with chestCreatChance, and replaced by -1 when that roll fails; a kept one records the
        /// structure in Default1. Placement 2000 becomes the village wall. With isSave set, the
        /// Placement bit is raised so the tile is persisted.
        /// </summary>
        private void SetPlacement(float chestCreatChance, int structureId, int mapX, int mapY, int placementId, int furnitureDirector, bool isSave = false)
        {
            if (placementId > 0 && ConfigPlacement.getType(placementId) == 8)
            {
                if (structureId == 999 || structureId == 998)
                {
                    TileData(mapX, mapY).Placement = placementId;
                    TileData(mapX, mapY).Default1 = structureId;
                }
                else if (Range(0f, 1f) < chestCreatChance)
                {
                    TileData(mapX, mapY).Placement = placementId;
                    TileData(mapX, mapY).Default1 = structureId;
                }
                else
                {
                    TileData(mapX, mapY).Placement = -1;
                }

            }
            else
            {
                if (placementId == 2000)
                {
                    placementId = ConfigVillage.getWall(VillageId);
                }
                if (mapX >= width || mapY >= height)
                {
                    Debug.Log("宝箱生成失败");
                }
                TileData(mapX, mapY).Placement = placementId;
            }

            TileData(mapX, mapY).FurnitureDirector = furnitureDirector;
            if (isSave)
            {
                TileData(mapX, mapY).IsPlayerChange |= (int)StructureType.Placement;
            }
            // Records the tile as a world clue candidate when four conditions hold. The placement
            // has a clue variant and the floor is not negative. Its clue structure list is
            // unrestricted (first entry 0) or contains this structure. At least one of the clue's
            // drops is not yet in Achievement.WorldClueDatas.
            if (placementId > 0 && FloorIndex >= 0)
            {
                int cluePlacementId = ConfigPlacement.getCluePlacementId(placementId);
                if (cluePlacementId > 0)
                {
                    int[] worldClueFields = ConfigPlacement.getClueStructureId(placementId);
                    if (worldClueFields[0] == 0 || Array.IndexOf(worldClueFields, structureId) >= 0)
                    {
                        int[] popIds = ConfigPlacement.getClueDrop(cluePlacementId);
                        for (int i = 0; i < popIds.Length; i++)
                        {
                            if (!Achievement.WorldClueDatas.ContainsKey(popIds[i]))
                            {
                                WorldCluePlacementXs.Add(mapX);
                                WorldCluePlacementYs.Add(mapY);
                                break;
                            }
                        }
                    }
                }
            }
            if (placementId <= 0)
            {
                return;
            }
            // Placements whose type is in 1001..1025 start with Default1 = 1, flagged for saving
            // when isSave is set.
            int type = ConfigPlacement.getType(placementId);
            if (type >= 1001 && type < 1026)
            {
                TileData(mapX, mapY).Default1 = 1;
                if (isSave)
                {
                    TileData(mapX, mapY).IsPlayerChange |= (int)StructureType.Default1;
                }
            }
        }

        /// <summary>
        /// SaveData does nothing unless this is true, and it resets the flag.
        /// </summary>
        public bool IsDataChange { get; set; }

        public void SaveMiniMapData(bool unloadColorData)
        {
            if (miniMapData == null)
            {
                return;
            }
            miniMapData.Save();
            if (unloadColorData)
            {
                miniMapData.UnloadColorData();
            }
        }

        /// <summary>
        /// Rebuilds needSaveDate by scanning all 200 * 200 positions through TileData, which also
        /// inserts every missing tile into mapData. A tile whose mask is exactly 8 and has no
        /// animals is reset to 0 and dropped. Nothing is written when no tile qualifies, which
        /// leaves any earlier file as it was.
        /// </summary>
        public void SaveData()
        {
            if (!IsDataChange)
            {
                return;
            }
            IsDataChange = false;
            needSaveDate.Clear();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (TileData(i, j).IsPlayerChange != 0)
                    {
                        int playerChangeType = 8;
                        if (TileData(i, j).IsPlayerChange == playerChangeType && TileData(i, j).Animals.Count == 0)
                        {
                            TileData(i, j).IsPlayerChange = 0;
                        }
                        else
                        {
                            needSaveDate.Add(i * width + j, TileData(i, j));
                        }
                    }
                }
            }
            if (needSaveDate.Count > 0)
            {
                var localFilePath = filePath;
                if (PlayerSpace.IsInSpaceFloor(FloorIndex))
                {
                    localFilePath = $"{Config.CharacterDataFilePath}{PlayerStates.CurrentState().Key}/{Config.PlayerSpaceDirName}/{left}-{botton}.dat";
                }
                Data.Save(this, localFilePath);
            }
        }

        /// <summary>
        /// Edits the saved file of an area that is not constructed. It loads the file and merges
        /// the tile's Placement and FurnitureDirector into an existing entry, or else adds the tile
        /// itself. It then sets the FurnitureDirector and ClueOnly bits and rewrites the whole
        /// file. The passed tile is changed and, when new, stored by reference.
        /// </summary>
        public static void SaveDataBeforeCreate(string key, int x, int y, OneTileData tile)
        {
            StructureArea data = null;
            string path = Structure.Dir + key + NameSuffix;
            using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read))
            {
                data = Serializer.Deserialize<StructureArea>(file);
            }
            tile.X = x;
            tile.Y = y;
            if (data.needSaveDate.ContainsKey(x * width + y))
            {
                data.needSaveDate[x * width + y].Placement = tile.Placement;
                data.needSaveDate[x * width + y].FurnitureDirector = tile.FurnitureDirector;
                data.needSaveDate[x * width + y].IsPlayerChange |= (int)StructureType.FurnitureDirector;
                data.needSaveDate[x * width + y].IsPlayerChange |= (int)StructureType.ClueOnly;
            }
            else
            {
                tile.IsPlayerChange |= (int)StructureType.FurnitureDirector;
                tile.IsPlayerChange |= (int)StructureType.ClueOnly;
                data.needSaveDate.Add(x * width + y, tile);
            }
            using (var file = new FileStream(path, FileMode.Truncate, FileAccess.Write))
            {
                Serializer.Serialize(file, data);
            }
        }


        /// <summary>
        /// Shared by all areas, and each SetRandom call replaces it. One area's generation must
        /// therefore finish its draws before another area reseeds.
        /// </summary>
        private static MonoV30Random systemRandom;


        /// <summary>
        /// The result lies in [begin, end) when Next returns a non-negative value, and end must
        /// exceed begin. For example, Range(1, 3) gives 1 or 2.
        /// </summary>
        public int Range(int begin, int end)
        {
            return systemRandom.Next() % (end - begin) + begin;
        }

        /// <summary>
        /// Scales NextDouble onto the span from begin to end.
        /// </summary>
        public float Range(float begin, float end)
        {
            return (float)(systemRandom.NextDouble() * (end - begin) + begin);
        }

        /// <summary>
        /// Swaps each position with a random one at or after it, a Fisher–Yates shuffle driven by
        /// the shared seeded generator.
        /// </summary>
        public void GetRandomArray(ref int[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                int index = Range(i, arr.Length);
                int temp = arr[i];
                arr[i] = arr[index];
                arr[index] = temp;
            }
        }

        /// <summary>
        /// The seed depends on the world version. Above 7 it is the world seed hash plus
        /// keyHashCode, and seedStr is unused; otherwise it is a hash of the seed string joined
        /// with seedStr.
        /// </summary>
        public void SetRandom(string seedStr)
        {
            int hashCode;
            if (WorldStates.CurrentState().GetVersion() > 7)
            {
                hashCode = WorldStates.CurrentState().GetSeedHash() + keyHashCode;
            }
            else
            {
                hashCode = Utility.GetHashCodeMono300(WorldStates.CurrentState().GetSeed() + seedStr);
            }
            systemRandom = new MonoV30Random(hashCode);
        }

        /// <summary>
        /// Finds the highest version-suffixed field not above Version: with Version 7 and fields
        /// structure0 and structure5, it returns structure5. After logging, it returns null when
        /// the zone has no config row, and it also returns null when no suffixed field exists.
        /// </summary>
        private object GetConfigValue(int key, Type configType, string filedName)
        {
            object value = null;
            if (ConfigEcological.Table.ContainsKey(key))
            {
                for (int i = Version; i >= 0; i--)
                {
                    var field = configType.GetField(filedName + i, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (field == null)
                    {
                        continue;
                    }
                    value = (int[])field.GetValue(ConfigEcological.Table[key]);
                    break;
                }
            }
            else
            {
                Debug.LogError(configType + "not config key :" + key);
            }
            return value;
        }

        /// <summary>
        /// Draws one id from the zone's structure list for this version. An id of 0 places nothing,
        /// because CreateStructure ignores it.
        /// </summary>
        private int GetVersionStructure(uint ecologicol)
        {
            int[] values = (int[])GetConfigValue((int)ecologicol, typeof(ConfigEcological), "structure");
            return values[Range(0, values.Length)];
        }

        private int GetVersionPortalStructure(uint ecologicol)
        {
            int[] values = (int[])GetConfigValue((int)ecologicol, typeof(ConfigEcological), "portalStructure");
            return values[Range(0, values.Length)];
        }

        private int GetVersionSmallVillages(uint ecologicol)
        {
            int[] values = (int[])GetConfigValue((int)ecologicol, typeof(ConfigEcological), "smallVillage");
            return values[Range(0, values.Length)];
        }

        private int[] GetVersionVillages(int ecologicol)
        {
            return (int[])GetConfigValue(ecologicol, typeof(ConfigEcological), "village");
        }

        /// <summary>
        /// Saves up to version 7 use the underground chance on every floor.
        /// </summary>
        private float GetVillageChance()
        {
            if (Version <= 7)
            {
                return undergroundVillageChance;
            }
            if (FloorIndex == 0)
            {
                return surfaceVillageChance;
            }
            else
            {
                return undergroundVillageChance;
            }
        }

        private void GetRoomTypes(out ConfigVillage villageData)
        {
            RandomGetEcologicol(out int x, out int y, out int ecologicol);
            int[] villageIds = GetVersionVillages(ecologicol);
            VillageId = villageIds[Range(0, villageIds.Length)];
            villageData = ConfigVillage.get(VillageId);
        }

        /// <summary>
        /// Pre-version-6 order: a single SetRandom call covers every phase, so each step's draws
        /// depend on how many the previous steps used. Structures are stamped before the born,
        /// dungeon or village content, the reverse of SetStructureData. Player space and small
        /// villages are not generated here.
        /// </summary>
        public void SetStructureDataVersion5()
        {
            SetRandom(key);
            for (int i = 0; i < Config.RandomMineTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
            {
                RandomMine();
            }
            for (int i = 0; i < Config.RandomRoadTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
            {
                RandomRoad();
            }
            if (Version >= 3)
            {
                for (int i = 0; i < Config.RandomStructureTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
                {
                    if (left == 0 && botton == 0 && FloorIndex <= 1)
                    {
                        RandomStructure(50, 150);
                    }
                    else
                    {
                        RandomStructure();
                    }
                }
            }
            else
            {
                CreateStructureVersion2();
            }
            if (DungeonManager.IsInDungeon(FloorIndex))
            {
                CreateDungeonStructure();
            }
            else if (left == 0 && botton == 0)
            {
                CreateBornStructure();
            }
            else
            {
                bool isCreatedVillage = false;
                if (Range(0f, 1f) < GetVillageChance())
                {
                    isCreatedVillage = RandomVillage();
                }
                if (!isCreatedVillage)
                {
                    RandomPortal();
                }
            }
        }

        /// <summary>
        /// For version 2 and older, the origin area of floors 0 and 1 gets a single structure
        /// attempt outside the box 31..69, and other areas get the usual count.
        /// </summary>
        private void CreateStructureVersion2()
        {
            if (left == 0 && botton == 0)
            {
                if (FloorIndex == 0)
                {
                    RandomStructure(30, 70);
                }
                else if (FloorIndex == 1)
                {
                    RandomStructure(30, 70);
                }
            }
            else
            {
                for (int i = 0; i < Config.RandomStructureTimes[Config.GetTiledMapCreate(Version).GetCurType(FloorIndex)]; i++)
                {
                    RandomStructure();
                }
            }
        }

        /// <summary>
        /// Human village for version 7 and older: slots take types 1..14, and one random slot is
        /// forced to 15, which uses Room15 and becomes the registered centre. A room list whose
        /// first value is 0 creates nothing.
        /// </summary>
        private void SetHumanVillageVersion7(int x, int y, ConfigVillage villageData, ref int villiageCenterPosX, ref int villiageCenterPosY, int w, int h)
        {
            int[] roomIndexs = new int[w * h];
            for (int i = 0; i < w * h; i++)
            {
                roomIndexs[i] = Range(1, 15);
            }
            roomIndexs[Range(0, w * h)] = 15;
            int index = 0;
            bool isCreatedBoss = false;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    int[] rooms = new int[1];
                    int roomIndex = roomIndexs[index];
                    index++;
                    if (roomIndex > 0)
                    {
                        if (roomIndex == 15)
                        {
                            if (!isCreatedBoss)
                            {
                                rooms = villageData.Room15;
                                villiageCenterPosX = i;
                                villiageCenterPosY = j;
                                isCreatedBoss = true;
                            }
                        }
                        else
                        {
                            var field = typeof(ConfigVillage).GetField("room" + roomIndex);
                            rooms = (int[])field.GetValue(villageData);
                        }
                        if (rooms[0] > 0)
                        {
                            CreateRoom(x, y, j, i, rooms);
                        }
                    }
                }
            }
            CreateNpcVillageEage(x, y, w * 22, h * 22);
            FirstStartGame.HasCreatedVillage = true;
        }
    }
}
