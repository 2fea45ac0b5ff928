/*
 * Stores a multi-floor tile map in a static cache of lazily built StructureArea objects. Absolute
 * tile coordinates are split into area indices by floor division and packed with the floor into a
 * ulong key; GetCurData finds or builds the area and rewrites the caller's coordinates into
 * offsets inside it. Setters change one OneTileData field, set a matching bit in IsPlayerChange,
 * mark the area dirty and, in multiplayer, forward a trimmed copy of the tile through
 * SendTileChange, while GetMapData merges stored values with defaults the caller passes in.
 * Per-tile animal lists are moved by deleting then re-adding a record, and type 22 placements are
 * mirrored on the adjacent floor. Square and ray scans answer questions about barriers around a
 * base, breeding limits, feeding troughs and the safe box kept in SafeRange.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    // 地块的框架单位，每个Structure代表一块地块（local space）
    public class Structure : MonoBehaviour
    {
        public int structureId;
        /// <summary>
        /// Area-grid indices of the centre area picked by CreateArea; they hold area indices, not
        /// tile coordinates, and each CreateArea call overwrites them.
        /// </summary>
        public static int structureX = 0, structureY = 0;////框架单位的坐标
        public static Vector3 lastPosition = Vector3.zero;//主角的坐标 主角坐标的本地地图key为-1
        //不允许丢弃区域
        public static int checkWidth = 60;
        public static int checkHeight = 40;
        public static int notCheckWidth = 40;//可以不检测的区域
        public static int notCheckHeight = 30;
        /// <summary>
        /// Side length, in absolute tiles, of the square GetSafeMap scans; half of it, 35, is the
        /// reach on each side, so the grid spans base - 35 through base + 34.
        /// </summary>
        public static int safeRange = 70;//检测墙和门的范围，无门为三面，没门两面的检测区域
        /// <summary>
        /// Number of tiles stepped along each ray by CheckHasCornerWall, IsInHome and
        /// IsInPlayerChangePlace.
        /// </summary>
        public static int homeRange = 40;//检测基地的范围，无墙体为两端，有墙体为一端的检测区域
        /// <summary>
        /// Cache of loaded areas keyed by GetStructureAreaKey; GetAreaByStructurePos fills it on
        /// first access, Init clears it, and ClearCache and SetExStructureByStructureId remove
        /// entries, so any coordinate lookup can grow it.
        /// </summary>
        private static Dictionary<ulong, StructureArea> structureDatas = new Dictionary<ulong, StructureArea>();
        //请求的地图
        public static Dictionary<ulong, bool> RequestStructureDatas = new Dictionary<ulong, bool>();
        /// <summary>
        /// Offsets of the 3x3 block of areas, centre included; as a 9 by 2 array its Length is 18,
        /// hence the Length / 2 loop bound in CreateArea.
        /// </summary>
        public static int[,] nearPos = new int[,] { { -1, 1 }, { 0, 1 }, { 1, 1 }, { -1, 0 }, { 0, 0 }, { 1, 0 }, { -1, -1 }, { 0, -1 }, { 1, -1 } };
        /// <summary>
        /// The four orthogonal neighbours, used by GetSafeMap to count adjacent barrier cells.
        /// </summary>
        public static int[,] nearPos2 = new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
        /// <summary>
        /// Safe box in world units written by GetSafeMap: index 0 is the upper Y bound, 1 the left
        /// X bound, 2 the lower Y bound and 3 the right X bound.
        /// </summary>
        public static float[] SafeRange = new float[4];
        public static bool isNewPlace = true;
        static string dir;

        private void Start()
        {
            TiledMapCreate.RegisterFloorChange(ChangeFloorIndex, true);
        }

        private void ChangeFloorIndex()
        {
        }

        #region 取得一块范围的StructureArea testing
        //取得在存储里面的structureArea 如果没有则生成
        public static StructureArea StructureData(int x, int y, int floorIndex, StructureArea data = null, int version = int.MaxValue)
        {
            // Absolute tiles become area indices by floor division, so with width 200 the tile x =
            // -1 falls in area -1, not area 0.
            int structureX = GetStructurePos(x, StructureArea.width);
            int structureY = GetStructurePos(y, StructureArea.height);
            return GetAreaByStructurePos(structureX, structureY, floorIndex, data, version);                    
        }

        public static StructureArea GetAreaByStructurePos(int x, int y, int floorIndex, StructureArea data = null,int version = int.MaxValue)
        {
            ulong key = GetStructureAreaKey(x, y, floorIndex);
            // A new area is built only for a missing key, so data and version reach the
            // StructureArea constructor on first access only; later calls for the same key ignore
            // them and return the cached object.
            if (!structureDatas.ContainsKey(key))
            {                
                StringBuilder sb = new StringBuilder();
                // The name given to the area is floor, area x and area y, for example "0--1.2" for
                // floor 0, area x -1 and area y 2.
                sb.AppendFormat("{0}-{1}.{2}", floorIndex, x, y);
                StructureArea area;
                area = CreateOneArea(x, y, sb.ToString(), floorIndex, data, version);
                structureDatas.Add(key, area);
            }
            return structureDatas[key];
        }
        /// <summary>
        /// Takes absolute tile coordinates and, unlike StructureData, never creates an area: a
        /// position whose area is not cached reports Config.Version.
        /// </summary>
        public static int GetAreaVersion(int x, int y, int floorIndex)
        {
            x = GetStructurePos(x, StructureArea.width);
            y = GetStructurePos(y, StructureArea.height);
            ulong key = GetStructureAreaKey(x, y, floorIndex);
            if (structureDatas.ContainsKey(key))
            {
                return structureDatas[key].Version;
            }
            return Config.Version;
        }
        #endregion
                
        /// <summary>
        /// Set by Init to the map data path plus the current world state's key and a trailing
        /// slash.
        /// </summary>
        public static string Dir { get => dir; set => dir = value; }        
        public static Dictionary<ulong, StructureArea> StructureDatas { get => structureDatas; set => structureDatas = value; }

        public static void ClearCache()
        {
            // The player position in absolute tiles, the unit in which each area's left and botton
            // are compared below.
            int x = WorldPosToAbsPos(Config.PlayerObj.transform.position.x);
            int y = WorldPosToAbsPos(Config.PlayerObj.transform.position.y);
            foreach (var key in StructureDatas)
            {
                // An area is evicted when the point 100 tiles in from its lower-left corner is
                // more than 500 tiles from the player along either axis.
                if (Mathf.Abs(x - (key.Value.left + 100)) > 500 || Mathf.Abs(y - (key.Value.botton + 100)) > 500)
                {
                    StructureDatas[key.Key].SaveMiniMapData(true);
                    StructureDatas.Remove(key.Key);
                    // Removing from the dictionary while its foreach enumerator is live would make
                    // the next step throw, so the loop stops after one removal; each call evicts
                    // at most one area and saves only its minimap data before dropping it.
                    break;
                }
            }
        }

        // 保存整个地图
        public static void SaveToFile()
        {
            // A multiplayer client that is not the server writes full data only for areas on the
            // player's space floors but writes minimap data for every area; single player and the
            // server write both for every cached area.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                foreach (var key in StructureDatas)
                {
                    if (PlayerSpace.IsInSpaceFloor(key.Value.FloorIndex))
                    {
                        key.Value.SaveData();
                    }
                    key.Value.SaveMiniMapData(false);
                }
            }
            else
            {
                foreach (var key in StructureDatas)
                {
                    key.Value.SaveData();
                    key.Value.SaveMiniMapData(false);
                }
            }            
        }

        public static void CreateCreature(int x, int y, int floor = int.MaxValue)
        {
            // The absolute position is kept because GetCurData rewrites x and y into offsets
            // inside the area, and the network request needs the absolute values.
            int absX = x;
            int absY = y;
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            List<AnimalData> animals = data.TileData(x, y).Animals;
            int count = animals.Count;
            if (count > 0)
            {
                // Walks the tile's list from the end; only records whose HasCreate is false are
                // spawned, each getting the area's floor first.
                for (int index = count - 1; index >= 0; index--)
                {
                    if (!animals[index].HasCreate)
                    {
                        animals[index].DataFloor = data.FloorIndex;
                        if (KNetworkManager.IsMultiple())
                        {
                            // Spawns locally on the server or on a client whose space floor equals
                            // the current floor; any other client sends one request with the
                            // current floor and absolute tile and stops, so later records on the
                            // tile are not processed by this call.
                            if (NetworkServer.active || PlayerSpace.SpaceFloorIndex() == Config.FloorIndex)
                            {
                                data.CreateCreature(animals[index]);
                                data.IsDataChange = true;
                            }
                            else
                            {
                                Config.Messages.CmdCreateStructureCreature(Config.FloorIndex, absX, absY);
                                break;
                            }
                        }
                        else
                        {
                            data.CreateCreature(animals[index]);
                            data.IsDataChange = true;
                        }
                    }
                }
            }
        }
        // 删除地块里一个动物数据
        public static void DeleteCreature(AnimalData animal,bool isServerChange = false)
        {
            // The server skips animals on a space floor other than SpaceFloorIndex, and a client
            // only touches animals on its own SpaceFloorIndex; UpdateCreature applies the same
            // checks to the owner's floor.
            if (KNetworkManager.IsMultiple())
            {
                if (NetworkServer.active)
                {
                    if (PlayerSpace.IsInSpaceFloor(animal.DataFloor) && PlayerSpace.SpaceFloorIndex() != animal.DataFloor)
                    {
                        return;
                    }
                }
                else
                {
                    if (PlayerSpace.SpaceFloorIndex() != animal.DataFloor)
                    {
                        return;
                    }
                }
            }
            int x = WorldPosToAbsPos(animal.TransPosX);
            int y = WorldPosToAbsPos(animal.TransPosY);
            // The area comes from the animal's world position while the tile comes from the stored
            // X and Y, which UpdateCreature saved as offsets inside the area.
            StructureArea data = GetCurData(ref x, ref y, animal.DataFloor, null, int.MaxValue);
            OneTileData tileData = data.TileData(animal.X, animal.Y);
            List<AnimalData> animals = tileData.Animals;
            bool isAdd = false;
            for (int index = animals.Count - 1; index >= 0; index--)
            {
                // BronTime identifies the record; scanning from the end, the last match in the
                // list is removed, and a missing match is only logged.
                if (animals[index].BronTime == animal.BronTime)
                {
                    animals.RemoveAt(index);
                    isAdd = true;
                    break;
                }
            }         
            if (!isAdd) 
            {
                Debug.Log("did not remove animal data! animal.SelfAnimalData:" + animal.SelfAnimalData);
            }
            // Value 8 is bit 3, the creature flag also set by SetCreatureData and UpdateCreature;
            // the broadcast adds left and botton back to the local offsets.
            tileData.IsPlayerChange |= 8;
            data.IsDataChange = true;
            SendTileChange(data.FloorIndex, data.left + x, data.botton + y, tileData, StructureType.Creature);
        }
        // 设置地块里一个动物数据        
        public static void SetCreatureData(List<AnimalData> animals, int x, int y, int floor)
        {
            // The tile takes the caller's list object itself and gets the creature flag, but
            // nothing is sent to other players here.
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            data.TileData(x, y).Animals = animals;
            data.IsDataChange = true;
            data.TileData(x, y).IsPlayerChange |= 8;
        }

        public static void UpdateCreature(Character onwer, AnimalData animal, float newX, float newY,bool isDead = false, bool hasCreate = false, bool isServerChange = false)
        {
            // On the server, an owner on another floor is snapped to its NetworkTransformBase
            // goal, and its transform position replaces newX and newY.
            if (KNetworkManager.IsMultiple() && NetworkServer.active && onwer.CurFloor != Config.FloorIndex)
            {
                onwer.GetComponent<NetworkTransformBase>().ApplyGoalPosition();
                newX = onwer.transform.position.x;
                newY = onwer.transform.position.y;
            }
            // The old record is always removed first so the animal is never listed on two tiles;
            // for a dead animal this removal is all that happens.
            DeleteCreature(animal, isServerChange);
            if (!isDead)
            {
                if (KNetworkManager.IsMultiple())
                {
                    if (NetworkServer.active)
                    {
                        if (PlayerSpace.IsInSpaceFloor(onwer.CurFloor) && PlayerSpace.SpaceFloorIndex() != onwer.CurFloor)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (PlayerSpace.SpaceFloorIndex() != onwer.CurFloor)
                        {
                            return;
                        }
                    }
                }
                int x = WorldPosToAbsPos(newX);
                int y = WorldPosToAbsPos(newY);
                StructureArea data = GetCurData(ref x, ref y, onwer.CurFloor, null, int.MaxValue);
                // Floor -2 keeps only player pets; any other animal moved there ends up with no
                // record, since its old one was already deleted.
                if (data.FloorIndex == -2 && !animal.IsPlayerPet())
                {
                    return;
                }
                List<AnimalData> animals = data.TileData(x, y).Animals;
                animal.HasCreate = hasCreate;
                
                // X and Y store the offset inside the area, which DeleteCreature later uses to
                // find the tile again; DisableTicks stamps the world clock at the move.
                animal.X = x;
                animal.Y = y;
                animal.TransPosX = newX;
                animal.TransPosY = newY;
                animal.DataFloor = data.FloorIndex;
                animal.DisableTicks = Config.WorldTicks;
                animals.Add(animal);
                data.IsDataChange = true;
                OneTileData tileData = data.TileData(animal.X, animal.Y);
                tileData.IsPlayerChange |= 8;
                // Only single player or the server moves the pet marker on the minimap.
                if (!KNetworkManager.IsMultiple() || NetworkServer.active)
                {
                    Config.MiniMapManagerScript.SetMapPetData(animal.BronTime, animal.DataFloor, animal.TransPosX, animal.TransPosY);
                }
                SendTileChange(data.FloorIndex, data.left + x, data.botton + y, tileData, StructureType.Creature);
            }
        }

        // 设置地块里一块地块的坐标
        public static void SetPlacementData(int x, int y, int id = 0, int floor = int.MaxValue, bool isServerChange = false)
        {
            // absX and absY keep the absolute position because GetCurData rewrites x and y into
            // area offsets.
            int absX = x;
            int absY = y;
            StructureArea curData = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            int oldPlacementId = curData.TileData(x, y).Placement;
            int oldDirector = curData.TileData(x, y).FurnitureDirector;
            if (id == 0)
            {
                if (oldPlacementId > 0)
                {
                    // Clearing a type 22 placement also clears its partner on the floor above when
                    // the old director is 1, or below for any other director; x and y stay valid
                    // there because the same absolute tile has the same offset in the other
                    // floor's area.
                    if (DataBase.ConfigPlacement.getType(oldPlacementId) == 22)
                    {
                        int nextDataFloorIndex;
                        GetStairsKey(oldDirector, curData, out nextDataFloorIndex);
                        StructureArea data = GetCurData(ref absX, ref absY, nextDataFloorIndex, null, int.MaxValue);
                        SetPlacementData(x, y, 0, data, 0, isServerChange);
                    }
                    // The literal 0 binds to the int overload of SetData, so HideSurvey is reset
                    // and broadcast unless isServerChange is true.
                    SetData(curData.left + x, curData.botton + y, 0, StructureType.HideSurvey, curData.FloorIndex, isServerChange);
                }
            }
            // Runs for every id, so writing a new placement through this entry point also resets
            // its director to 0.
            SetPlacementData(x, y, id, curData, 0, isServerChange);
        }

        /// <summary>
        /// Director 1 means one floor above Config.FloorIndex and every other value one floor
        /// below, counted from the current floor rather than from the tile's floor.
        /// </summary>
        static int GetNextDataFloor(int oldDirector)
        {
            int nextDataFloorIndex;
            if (oldDirector == 1)
            {
                nextDataFloorIndex = Config.FloorIndex + 1;
            }
            else
            {
                nextDataFloorIndex = Config.FloorIndex - 1;
            }
            return nextDataFloorIndex;
        }

        public static Vector3 GetKey(int floor, int x, int y)
        {
            return new Vector3(floor, x, y);
        }

        public static void SetFurnitureData(int x, int y, int id, int director, int floorIndex = int.MaxValue, bool isServerChange = false)
        {
            int absX = x;
            int absY = y;
            // otherX and otherY are a second absolute copy because absX and absY are overwritten
            // by the partner lookup below.
            int otherX = x;
            int otherY = y;
            StructureArea data = GetCurData(ref x, ref y, floorIndex, null, int.MaxValue);
            SetPlacementData(x, y, id, data, director, isServerChange);
            // With isServerChange true only this floor is written; otherwise a type 22 placement
            // gets a partner with the opposite director on the adjacent floor.
            if (!isServerChange && DataBase.ConfigPlacement.getType(id) == 22)
            {
                // Director 1 maps to 2 and any other value maps to 1.
                int otherDirector = director == 1 ? 2 : 1;
                int nextDataFloorIndex;
                GetStairsKey(director, data, out nextDataFloorIndex);
                StructureArea nextData = GetCurData(ref absX, ref absY, nextDataFloorIndex, null, int.MaxValue);
                SetPlacementData(x, y, id, nextData, otherDirector, isServerChange);

                // Steps one more floor in the same direction: from floor 0 with director 1 the
                // partner is on floor 1 and this is floor 2; with director 2 they are -1 and -2.
                nextDataFloorIndex = nextDataFloorIndex * 2 - Config.FloorIndex;
                StructureArea topData = GetCurData(ref otherX, ref otherY, nextDataFloorIndex, null, int.MaxValue);
                int placementId = topData.TileData(x, y).Placement;
                // A type 22 placement on that farther floor facing otherDirector is cleared, so
                // the partner just written keeps its direction without a matching placement beyond
                // it.
                if (placementId > 0 && DataBase.ConfigPlacement.Table.ContainsKey(placementId) &&
                    DataBase.ConfigPlacement.getType(placementId) == 22 &&
                    topData.TileData(x, y).FurnitureDirector == otherDirector)
                {
                    SetPlacementData(x, y, 0, topData, 0, isServerChange);
                }
            }
        }

        static void GetStairsKey(int director, StructureArea curData,out int nextFloorIndex)
        {
            nextFloorIndex = GetNextDataFloor(director);
        }

        // 设置地块里一块地块的坐标和数据
        static void SetPlacementData(int x, int y, int id, StructureArea data, int director,bool isServerChange = false)
        {
            // Core write behind every placement path: it overwrites placement and director and
            // resets the chest link, growth time and disable timestamp.
            OneTileData tile = data.TileData(x, y);
            int oldPlacementId = tile.Placement;
            // Replacing or clearing a type 42 placement removes its portal first, at the absolute
            // tile rebuilt from left and botton.
            if (oldPlacementId > 0 && id != oldPlacementId && DataBase.ConfigPlacement.@get(oldPlacementId).Type == 42)
            {
                Config.PortalManager.RemovePortal(data.FloorIndex, data.left + x, data.botton + y, false);
            }
            tile.Placement = id;
            tile.FurnitureDirector = director;
            tile.UsingChestConnId = int.MaxValue;
            tile.GrowTime = 0;
            // DisableTime is stamped with the clock of this tile's floor: player ticks on the
            // player's space floors, world ticks elsewhere.
            if (PlayerSpace.IsInSpaceFloor(data.FloorIndex))
            {
                tile.DisableTime = Config.PlayerTicks;
            }
            else
            {
                tile.DisableTime = Config.WorldTicks;
            }
            // Sets bits 2, 4, 6 and 7; bit 2 (value 4) is what GetMapData, GetSafeMap, HasWall and
            // CheckHasWall test to treat the stored placement as player-placed, a stored 0 then
            // counting as a removal.
            tile.IsPlayerChange |= 4;
            tile.IsPlayerChange |= 16;
            tile.IsPlayerChange |=  128;//地图7位设置为1，表示该位置有数据变动
            tile.IsPlayerChange |= 1 << 6;
            data.IsDataChange = true;
            // The minimap is refreshed only for floors 0 and up, or for the player's own space
            // floor.
            if (data.FloorIndex >= 0 || PlayerSpace.SpaceFloorIndex() == data.FloorIndex)
            {
                Config.MiniMapManagerScript.ResetMiniMap(data.MiniMapData, x, y, tile.IsPlayerChange, tile.Terrain, tile.Placement, tile.Floor, isServerChange);
            }
            // isServerChange true suppresses the broadcast; false sends placement and director
            // through SendTileChange.
            if (!isServerChange)
            {
                SendTileChange(data.FloorIndex, data.left + x, data.botton + y, tile, StructureType.Placement);
            }
        }
        private static void SetSafeMap(int x, int y, int id,StructureArea data)
        {            
            int baseX = WorldPosToAbsPos(Config.PlayerCharacter.RelivePosX);
            int baseY = WorldPosToAbsPos(Config.PlayerCharacter.RelivePosY);
            if (Mathf.Abs(baseX - (data.left + x)) < safeRange / 2 && Mathf.Abs(baseY - (data.botton + y)) < safeRange / 2)
            {
                int newSafeX = (data.left + x) / 2;
                int newSafeY = (data.botton + y) / 2;
                if (newSafeX > SafeRange[1] && newSafeX < SafeRange[3] && newSafeY < SafeRange[0] && newSafeY > SafeRange[2])
                    return;
                //改变在安全区域里面
                if (SafeMapTile(DataBase.ConfigPlacement.getType(id)))
                {                    
                    GetSafeMap(Config.PlayerCharacter.RelivePosX, Config.PlayerCharacter.RelivePosY);
                }
            }
        }
        //是否影响安全区的障碍物类型
        public static bool SafeMapTile(int type)
        {
            // Placement types that count as barriers for GetSafeMap, HasWall and
            // CheckHasCornerWall; every other type, unknown ones included, does not.
            switch (type)
            {
                case 2://柵欄、MID_墻二
                case 17://門
                case 15://地道
                case 54://構造物連接件
                case 35://MID_牆二三
                    return true;
                default:
                    return false;
            }
        }
        //设置地块里一块地块的土地数据
        public static void SetData(int x, int y, long id, StructureType type, int floor = int.MaxValue, bool isServerChange = false)
        {
            // Picked when id is a long: stores only GrowTime and DisableTime, still sets the flag
            // bit for any other type, and never broadcasts, unlike the int overload.
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            // C# takes shift counts modulo 32 for int, so a StructureType value of 32 or more
            // would reuse a lower flag bit.
            data.TileData(x, y).IsPlayerChange |= 1 << (int)type;
            data.IsDataChange = true;
            if (type == StructureType.GrowTime)
            {
                data.TileData(x, y).GrowTime = id;
            }
            else if (type == StructureType.DisableTime)
            {
                data.TileData(x, y).DisableTime = id;
            }
        }

        public static int GetIntData(int x, int y, StructureType type, int floor = int.MaxValue)
        {
            // Reads only Default1 and Default2; any other type returns 0, indistinguishable from a
            // stored 0, and a missing area is created by the lookup.
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            if (type == StructureType.Default1)
            {
                return data.TileData(x, y).Default1;
            }
            else if (type == StructureType.Default2)
            {
                return data.TileData(x, y).Default2;
            }
            return 0;
        }

        public static long GetData(int x, int y, StructureType type, int floor = int.MaxValue)
        {
            // Reads only GrowTime and DisableTime; any other type returns 0.
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            if (type == StructureType.GrowTime)
            {
                return data.TileData(x, y).GrowTime;
            }
            else if (type == StructureType.DisableTime)
            {
                return data.TileData(x, y).DisableTime;
            }
            return 0;
        }

        public static OneTileData GetOneTileData(int x, int y, int f)
        {
            // Returns the live tile object, so edits made through it skip the flags, dirty marking
            // and broadcast that the setters perform.
            StructureArea data = GetCurData(ref x, ref y, f, null, int.MaxValue);
            return data.TileData(x, y);
        }

        // 设置地块里一块地块的土地数据
        public static void SetData(int x, int y, int id, StructureType type, int floor = int.MaxValue, bool isServerChange = false)
        {
            // Overload for int values: the type's change bit is always set, id goes into the
            // matching field for Terrain, Floor, ChestId, Default1, Default2, HideSurvey or
            // UsingChestConnId, and any other type only sets the bit.
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            OneTileData tileData = data.TileData(x, y);
            tileData.IsPlayerChange |= 1 << (int)type;
            data.IsDataChange = true;
            if (type == StructureType.Terrain)
            {
                tileData.Terrain = id;
                // Only a terrain change refreshes the minimap, under the same floor rule as
                // placements.
                if (data.FloorIndex >= 0 || PlayerSpace.SpaceFloorIndex() == data.FloorIndex)
                {
                    Config.MiniMapManagerScript.ResetMiniMap(data.MiniMapData, x, y, tileData.IsPlayerChange, tileData.Terrain, tileData.Placement, tileData.Floor, isServerChange);
                }
            }
            else if (type == StructureType.Floor)
            {
                tileData.Floor = id;
            }
            else if (type == StructureType.ChestId)
            {
                tileData.ChestId = id;
            }
            else if (type == StructureType.Default1)
            {
                tileData.Default1 = id;
            }
            else if (type == StructureType.Default2)
            {
                tileData.Default2 = id;
            } else if (type == StructureType.HideSurvey)
            {
                tileData.HideSurvey = id;
            }else if (type == StructureType.UsingChestConnId)
            {
                tileData.UsingChestConnId = id;
            }
            if (!isServerChange)
            {
                // Creature changes are broadcast only by the server; other types are sent by
                // whichever side made them, subject to SendTileChange's own floor check.
                if (type != StructureType.Creature || NetworkServer.active)
                {                    
                    SendTileChange(data.FloorIndex, data.left + x, data.botton + y, tileData, type);
                }
            }
        }

        // 给StructureArea的StructureDatas.ContainsKey用的key值
        public static ulong KeyOfIndex(int indexX, int indexY)
        {
            return (ulong)(uint)indexY << 16 | (ulong)((uint)indexX & 0xffff);
        }

        // 将key转为StructureArea的左下角位置
        public static void IndexOfKey(ulong key, out int indexX, out int indexY)
        {
            indexX = (int)(key & 0xffffffff);
            indexY = (int)(key >> 32);
        }

        public static ulong GetStructureAreaKey(int x, int y, int curFloor = int.MaxValue)
        {
            // int.MaxValue stands for the current floor, the same default GetCurData uses.
            if (curFloor == int.MaxValue)
            {
                curFloor = Config.FloorIndex;
            }
            // Packs the floor into bits 32-47, y into bits 16-31 and x into bits 0-15, each cut to
            // 16 bits so negatives wrap: floor 0, x -1, y 2 gives 0x0000_0002_FFFF; indices are
            // distinct only within a 65536 range per component.
            return (ulong)((ushort)curFloor) << 32 | (uint)((ushort)y << 16) | (uint)(0xffff & (ushort)x);
        }

        // 根据需要取得一块地图，没有则生成
        public static StructureArea GetCurData(ref int x, ref int y, int curFloor = int.MaxValue, StructureArea data = null, int version = int.MaxValue)
        {
            // The default floor int.MaxValue means Config.FloorIndex; the area is found or created
            // first, then the caller's x and y are rewritten in place.
            if (curFloor == int.MaxValue)
            {
                curFloor = Config.FloorIndex;
            }
            StructureArea Data = StructureData(x, y, curFloor, data, version);
            // Since left <= x < left + width inside the area, left - x lies in (-width, 0], the
            // modulo leaves it as is and Abs yields x - left; for left -200 and x -150 that is 50,
            // and callers add left and botton back for absolute coordinates.
            x = Mathf.Abs((Data.left - x) % StructureArea.width);
            y = Mathf.Abs((Data.botton - y) % StructureArea.height);
            return Data;
        }

        public static int GetTerrainId(int x, int y, int floor)
        {
            // These readers take absolute tiles and create the area on demand before reading the
            // field.
            return GetCurData(ref x, ref y, floor, null, int.MaxValue).TileData(x, y).Terrain;
        }
        public static int GetPlacementId(int x, int y, int floor)
        {
            return GetCurData(ref x, ref y, floor, null, int.MaxValue).TileData(x, y).Placement;
        }
        public static void GetPlacementInfo(int x, int y, int floor, out int placementId, out int director)
        {
            StructureArea data = GetCurData(ref x, ref y, floor, null, int.MaxValue);
            placementId = data.TileData(x, y).Placement;
            director = data.TileData(x, y).FurnitureDirector;
        }
        //取得框架的数据
        public static int GetStructurePos(int x, int w)
        {
            // C# integer division truncates toward zero, so negatives take a shifted path to get
            // floor division: with w 200, x -1 gives 0 - 1 = -1, x -200 gives 0 - 1 = -1, x -201
            // gives -1 - 1 = -2, and x 199 gives 0.
            int structurePos = 0;
            if (x < 0)
            {
                structurePos = (int)((x + 1) / w);
                structurePos -= 1;
            }
            else
            {
                structurePos = (int)(x / w);
            }
            return structurePos;
        }

        // 初始化地图
        public static void Init()
        {
            // Loads BuildMapInfo data, drops every cached area without saving it, and points Dir
            // at the current world state's folder.
            BuildMapInfo.LoadData();
            StructureDatas.Clear();
            isNewPlace = true;
            Dir = Config.MapDataFilePath + WorldStates.CurrentState().Key + "/";
        }

        // 初始化可操作区，为了消除出点之后第一个放置物不能出现的问题
        public static void CreateArea5X5()
        {
            for (int x = -2; x < 3; x++)
            {
                for (int y = -2; y < 3; y++)
                {
                    // Looks up 25 positions on floor 0, x and y from -400 to 400 in steps of 200;
                    // cached areas are returned as is and missing ones are created.
                    StructureData(x * 200, y * 200, 0, null, int.MaxValue);
                }
            }
        }
        public static void CreateArea7X7()
        {
            for (int x = -3; x < 4; x++)
            {
                for (int y = -3; y < 4; y++)
                {
                    // Skips the 16 offsets with both x and y in -1..2, so 33 of the 49 positions
                    // are looked up; those already cached by CreateArea5X5 cost only a dictionary
                    // hit.
                    if (x >= 3 || x <= -2 || y >= 3 || y <= -2)
                    {
                        StructureData(x * 200, y * 200, 0, null, int.MaxValue);
                    }
                }
            }
        }

        // 地图上只保留九格玩家的数据
        public static void CreateArea(int playerBaseX, int playerBaseY)
        {
            // Takes the area holding the base as the centre so that the nearPos offsets cover the
            // 3x3 block of areas around it.
            structureX = GetStructurePos(playerBaseX, StructureArea.width);
            structureY = GetStructurePos(playerBaseY, StructureArea.height);
            // Loads or creates the nine areas on the current floor; areas outside the block stay
            // in the cache, as nothing is removed here.
            for (int i = 0; i < nearPos.Length / 2; i++)
            {
                int newX = nearPos[i, 0] + structureX;
                int newY = nearPos[i, 1] + structureY;
                GetAreaByStructurePos(newX, newY, Config.FloorIndex);
            }
        }

        // 创建一块地图
        public static StructureArea CreateOneArea(int left, int botton, string key, int floorIndex, StructureArea data = null, int version = int.MaxValue)
        {
            // Passes area indices as left and botton, together with the name built by
            // GetAreaByStructurePos.
            return new StructureArea(key, left, botton, floorIndex, data,version);
        }

        //安全区域设置
        public static void GetSafeMap(float homeX, float homeY)
        {
            // The home position in world units becomes absolute tiles, the centre of the scan
            // grid.
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            // map[i, j] covers absolute tile beginX + i, beginY + j, and a cell is marked 1 when
            // its tile holds a player-placed barrier type.
            int[,] map = new int[safeRange, safeRange];
            int beginX = baseX - safeRange / 2;
            int beginY = baseY - safeRange / 2;
            for (int i = beginX; i < baseX + safeRange / 2; i++)
            {
                for (int j = beginY; j < baseY + safeRange / 2; j++)
                {
                    int absX = i;
                    int absY = j;
                    StructureArea data = GetCurData(ref absX, ref absY);
                    if ((data.TileData(absX, absY).IsPlayerChange & 4) != 0)
                    {
                        int id = data.TileData(absX, absY).Placement;
                        if (id != 0)
                        {
                            if (SafeMapTile(DataBase.ConfigPlacement.getType(id)))
                            {
                                map[i - beginX, j - beginY] = 1;//障碍物的3*3区域都不能放                          
                            }
                        }
                    }
                }
            }
            // Box accumulators start inverted: MinX at 70 and MaxX at 0 for X, while the Y pair is
            // named the other way round, MinY tracking the largest j and MaxY the smallest.
            int sumNextLeftMinX = safeRange;
            int sumNextLeftMaxX = 0;
            int sumNextLeftMinY = 0;
            int sumNextLeftMaxY = safeRange;
            for (int i = 0; i < safeRange; i++)
            {
                for (int j = 0; j < safeRange; j++)
                {
                    // Each marked cell gains one for every marked orthogonal neighbour, so its
                    // final value is 1 plus that count; neighbours already raised still count
                    // because the test is > 0.
                    if (map[i, j] == 1)
                    {
                        for (int t = 0; t < nearPos2.Length / 2; t++)
                        {
                            int tempX = i + nearPos2[t, 0];
                            int tempY = j + nearPos2[t, 1];
                            if (tempX >= 0 && tempY >= 0 && tempX < safeRange && tempY < safeRange)
                            {
                                if (map[tempX, tempY] > 0)
                                {
                                    map[i, j]++;//强度增加
                                }
                            }
                        }
                    }
                    // Cells with at least two barrier neighbours, value 3 or more, widen the box;
                    // an isolated post or the end cell of a line does not.
                    if (map[i, j] >= 3)
                    {
                        sumNextLeftMinX = (i < sumNextLeftMinX ? i : sumNextLeftMinX);
                        sumNextLeftMaxX = (i > sumNextLeftMaxX ? i : sumNextLeftMaxX);
                        sumNextLeftMaxY = (j < sumNextLeftMaxY ? j : sumNextLeftMaxY);
                        sumNextLeftMinY = (j > sumNextLeftMinY ? j : sumNextLeftMinY);
                    }
                }
            }
            // Grid index minus 35 is the tile offset from the base, halved to world units with
            // half a unit of padding outward. Example: a wall at i 10 over j 20..30 gives j 21..29
            // value 3, so SafeRange[1] = homeX + (10 - 35) / 2 - 0.5 = homeX - 13. With no
            // qualifying cell, left is homeX + 17 and right homeX - 17.
            SafeRange[0] = homeY + (sumNextLeftMinY - safeRange / 2f) / 2f + 0.5f;
            SafeRange[1] = homeX + (sumNextLeftMinX - safeRange / 2f) / 2f - 0.5f;
            SafeRange[2] = homeY + (sumNextLeftMaxY - safeRange / 2f) / 2f - 0.5f;
            SafeRange[3] = homeX + (sumNextLeftMaxX - safeRange / 2f) / 2f + 0.5f;
        }

        public static bool CheckAnimalCanProduct(int creatureId, float wx, float wy)
        {
            // Config supplies the cap, the ids counted as the same kind and the warn range used as
            // the scan half-width; no minimum is required.
            int maxSameKindCount = DataBase.ConfigCreature.getMultiplyMax(creatureId);
            //取得同类的id
            int[] sameKindIds = DataBase.ConfigCreature.getSameKindId(creatureId);
            int width = (int)DataBase.ConfigCreature.getWarnRange(creatureId);
            int minSameKindCount = 0;
            return CheckCanProduct(width, wx, wy, maxSameKindCount, sameKindIds, minSameKindCount);
        }

        public static bool CheckEggCanProduct(int placementId, float wx, float wy)
        {
            // Egg variant: the egg's max value is the cap and its refresh area the scan
            // half-width.
            int maxSameKindCount = DataBase.ConfigMonsterEgg.getMaxValue(placementId);
            //取得同类的id
            int[] sameKindIds = DataBase.ConfigMonsterEgg.getSameCreatureId(placementId);
            return CheckCanProduct(DataBase.ConfigMonsterEgg.getRefreshArea(placementId), wx, wy, maxSameKindCount, sameKindIds, 0);
        }

        static bool CheckCanProduct(int width, float wx, float wy, int maxSameKindCount, int[] sameKindIds, int minSameKindCount = 0)
        {
            // Scans a square of 2 * width tiles per side, from x - width to x + width - 1, on the
            // current floor; each lookup may create and cache areas.
            int x = WorldPosToAbsPos(wx);
            int y = WorldPosToAbsPos(wy);
            int totalMaxCount = 100;
            int totalCount = 0;
            int sameCount = 0;
            for (int i = x - width; i < x + width; i++)
            {
                for (int j = y - width; j < y + width; j++)
                {
                    int absX = i;
                    int absY = j;
                    StructureArea data = GetCurData(ref absX, ref absY);
                    List<AnimalData> animals = data.TileData(absX, absY).Animals;
                    if (animals.Count > 0)
                    {
                        totalCount += animals.Count;
                        for (int t = 0; t < animals.Count; t++)
                        {
                            int id = animals[t].CreatureId;
                            if (Array.IndexOf(sameKindIds, id) >= 0)
                            {
                                sameCount++;
                            }
                        }
                    }
                }
            }
            // The checks are independent: reaching the same-kind cap, reaching 100 animals of any
            // kind or falling below minSameKindCount each returns false. Example: cap 3 with three
            // same-kind animals in range blocks. With width 0 nothing is scanned and the result is
            // true whenever the cap is above 0.
            if (sameCount >= maxSameKindCount)
            {
                return false;
            }
            if (totalCount >= totalMaxCount)
            {
                return false;
            }
            if (sameCount < minSameKindCount)
            {
                return false;
            }
            return true;
        }

        public static int CheckFeedingtrough(int width, float wx, float wy, int feedType)
        {
            // Returns the hunger value of the food in slot 0 of the first type 32 placement found,
            // scanning columns from x - width, or 0 when none holds meat or vegetarian food.
            int x = WorldPosToAbsPos(wx);
            int y = WorldPosToAbsPos(wy);
            for (int i = x - width; i < x + width; i++)
            {
                for (int j = y - width; j < y + width; j++)
                {
                    int absX = i;
                    int absY = j;
                    StructureArea data = GetCurData(ref absX, ref absY);
                    int placementId = data.TileData(absX, absY).Placement;
                    if (placementId > 0 && DataBase.ConfigPlacement.getType(placementId) == 32)
                    {
                        int chestId = data.TileData(absX, absY).ChestId;                        
                        if (chestId != 0 && BaseBag.GetBagItems(chestId).TryGetValue(0,out ItemData item))
                        {
                            if (ItemData.meatSubTypes.IndexOf(item.subType) >= 0 || ItemData.vegetarianSubTypes.IndexOf(item.subType) >= 0)
                            {
                                int value = DataBase.ConfigFood.getFeedAnimalHunger(item.id);
                                // The value is returned whether or not EadFeed consumed the item
                                // on this call.
                                EadFeed(chestId, item);
                                // In multiplayer outside the player's space floor the updated
                                // chest is sent with the absolute tile i, j.
                                if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                                {
                                    ItemDatas itemDatas = ItemsDatas.Bag(chestId);
                                    Config.Messages.CmdUpdateChest(Config.FloorIndex, i, j, chestId, Messages.Serialize(itemDatas));
                                }
                                return value;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        public static void EadFeed(int chestId, ItemData item)
        {
            // Random.Range with int bounds excludes the upper one, so 15 of the 100 outcomes
            // consume one item; at zero the stack in slot 0 is removed, and an open chest UI
            // refreshes.
            if (UnityEngine.Random.Range(0, 100) < 15)
            {
                item.count -= 1;
                if (item.count <= 0)
                {
                    BaseBag.GetBagItems(chestId).Remove(0);
                }

                if (Config.SmallChestUIScript != null)
                    Config.SmallChestUIScript.UpdateFeed();
            }
        }

        public static int GetMonsterId(float homeX, float homeY)
        {
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            int structureIdFourSide = 0;
            StructureArea curData = GetCurData(ref baseX, ref baseY);
            // Reads the StructureId stored on the tile at the home position on the current floor;
            // an id missing from the structure table gives -1.
            structureIdFourSide = curData.TileData(baseX, baseY).StructureId;
            if (!DataBase.ConfigStructure.Table.ContainsKey(structureIdFourSide))
                return -1;

            int[] monsterIdList = DataBase.ConfigStructure.getMonsterList(structureIdFourSide);
            // A first entry of -1 or 0 is returned directly without a roll; otherwise a weighted
            // pick over the list with the matching chances.
            if (monsterIdList[0] == -1 || monsterIdList[0] == 0)
                return monsterIdList[0];
            int[] chances = DataBase.ConfigStructure.getAppearChance(structureIdFourSide);
            return Utility.RandomIn<int>(monsterIdList, chances);
        }

        //判断是否在structure上或者放置物上
        public static bool CheckCanSpawnCreature(float homeX, float homeY)
        {
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            // Each placement in the 3x3 tiles from base - 2 to base is treated as a square of side
            // prop growing toward higher x and y; spawning is blocked when that square reaches the
            // base tile.
            for (int x = baseX - 2; x <= baseX; x++)
            {
                for (int y = baseY - 2; y <= baseY; y++)
                {
                    int absX = x;
                    int absY = y;
                    StructureArea curData = GetCurData(ref absX, ref absY);
                    int id = curData.TileData(absX, absY).Placement;
                    if (id > 0)
                    {
                        int[] result = DataBase.ConfigPlacement.getTextureSize(id);
                        int prop = Mathf.Max(result[0], result[1]);
                        // Example: a placement at base - 2 with size 3 covers base - 2 through
                        // base and blocks; with size 2 it stops at base - 1 and does not.
                        if (prop + x - 1 >= baseX && prop + y - 1 >= baseY)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        //homeRange
        public static bool CheckHasCornerWall(float homeX, float homeY)
        {
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            // Walks the four diagonals from the base for 0 to 40 tiles each and returns true at
            // the first barrier type; the base tile itself is tested on every diagonal.
            for (int i = 0; i <= homeRange; i++)
            {
                int tempX = baseX + i;
                int tempY = baseY + i;
                if (HasWall(ref tempX, ref tempY))
                {
                    return true;
                }
            }
            for (int i = -homeRange; i <= 0; i++)
            {
                int tempX = baseX + i;
                int tempY = baseY + i;
                if (HasWall(ref tempX, ref tempY))
                {
                    return true;
                }
            }
            for (int i = 0; i <= homeRange; i++)
            {
                int tempX = baseX + i;
                int tempY = baseY - i;
                if (HasWall(ref tempX, ref tempY))
                {
                    return true;
                }
            }
            for (int i = -homeRange; i <= 0; i++)
            {
                int tempX = baseX + i;
                int tempY = baseY - i;
                if (HasWall(ref tempX, ref tempY))
                {
                    return true;
                }
            }
            return false;
        }

        static bool CheckHasNotWall(int x, int y, int min, int max, bool isXRange)
        {
            for (int i = min; i <= max; i++)
            {
                int tempX = 0, tempY = 0;
                if (isXRange)
                {
                    tempX = x + i;
                    tempY = y;
                }
                else
                {
                    tempX = x;
                    tempY = y + i;
                }
                if (HasWall(ref tempX, ref tempY))
                {
                    return false;
                }
            }
            return true;
        }

        //是否在基地里面
        public static bool IsInHome(float homeX, float homeY)
        {
            // True only when each of the four rays from the base, +x, -x, +y and -y, meets a
            // player-placed object within homeRange; the first empty ray returns false without
            // testing the rest.
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            //door-left
            bool result = false;
            result = CheckHasWall(baseX, baseY, 0, homeRange, true);
            if (!result) { return result; }
            //door-right
            result = CheckHasWall(baseX, baseY, -homeRange, 0, true);
            if (!result) { return result; }
            //door-up
            result = CheckHasWall(baseX, baseY, 0, homeRange, false);
            if (!result) { return result; }
            //door-down
            result = CheckHasWall(baseX, baseY, -homeRange, 0, false);
            return result;
        }
        public static bool IsInPlayerChangePlace(float homeX, float homeY)
        {
            // True as soon as two of the four rays hit; the first ray can only raise count to 1,
            // so later checks stop at the first pair found.
            int baseX = WorldPosToAbsPos(homeX);
            int baseY = WorldPosToAbsPos(homeY);
            int count = 0;
            if (CheckHasWall(baseX, baseY, 0, homeRange, true))
            {
                count++;
            }
            if (CheckHasWall(baseX, baseY, -homeRange, 0, true))
            {
                count++;
                if (count >= 2)
                {
                    return true;
                }
            }
            if (CheckHasWall(baseX, baseY, 0, homeRange, false))
            {
                count++;
                if (count >= 2)
                {
                    return true;
                }
            }
            if (CheckHasWall(baseX, baseY, -homeRange, 0, false))
            {
                count++;
                if (count >= 2)
                {
                    return true;
                }
            }
            return false;
        }

        static bool CheckHasWall(int x, int y, int min, int max, bool isXRange)
        {
            bool result = false;
            // Tests tiles from min to max - 1 along one axis, so (0, 40) covers base through base
            // + 39 and (-40, 0) covers base - 40 through base - 1; unlike HasWall, any positive
            // placement with the player flag counts, whatever its type.
            for (int i = min; i < max; i++)
            {
                int tempX = 0;
                int tempY = 0;
                if (isXRange)
                {
                    tempX = x + i;
                    tempY = y;
                }
                else
                {
                    tempX = x;
                    tempY = y + i;
                }
                StructureArea curData = GetCurData(ref tempX, ref tempY);
                int pc = curData.TileData(tempX, tempY).IsPlayerChange;
                if ((pc & 1 << 11) == 1)
                {
                    // 自己放置的不算
                    result = true;
                    break;
                }
                if ((pc & 4) != 0)
                {
                    int id = curData.TileData(tempX, tempY).Placement;
                    if (id > 0)
                    {
                        int type = DataBase.ConfigPlacement.getType(id);
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public static void DeletePlacementInRange(int floor, float pX, float pY, int width, int height, int placementID)
        {
            int x = WorldPosToAbsPos(pX);
            int y = WorldPosToAbsPos(pY);
            // Bounds are inclusive and width / 2 truncates, so width 3 spans x - 1 to x + 1 and
            // width 4 spans x - 2 to x + 2, five tiles.
            for (int i = x - width / 2; i <= x + width / 2; i++)
            {
                for (int j = y - height / 2; j <= y + height / 2; j++)
                {
                    int absX = i;
                    int absY = j;
                    StructureArea tempData = GetCurData(ref absX, ref absY, floor);
                    // Only tiles holding exactly placementID are cleared, each broadcast because
                    // isServerChange defaults to false.
                    if (tempData.TileData(absX, absY).Placement == placementID)
                    { SetPlacementData(absX, absY, 0, tempData, 0); }
                }
            }
        }

        static bool HasWall(ref int dx, ref int dy)
        {
            // dx and dy are rewritten into area offsets, so callers pass throwaway copies; true
            // only for a player-placed barrier type.
            StructureArea curData = GetCurData(ref dx, ref dy);
            if ((curData.TileData(dx, dy).IsPlayerChange & 4) > 0)
            {
                int id = curData.TileData(dx, dy).Placement;
                if (id > 0)
                {
                    if (SafeMapTile(DataBase.ConfigPlacement.getType(id)))
                        return true;
                }
            }
            return false;
        }

        public void SetExStructureByStructureId(int x, int y, int id, int floor)
        {
            int structureId = id;
            BuildMapInfo value = BuildMapInfo.dictStructure[structureId];
            int width = value.width;
            int height = value.height;
            // x and y go through WorldPosToAbsPos, so they are doubled into tile units before the
            // footprint is laid out.
            int sx = WorldPosToAbsPos(x);
            int sy = WorldPosToAbsPos(y);


            int beginxx = GetStructurePos(sx, StructureArea.width);
            int beginyy = GetStructurePos(sy, StructureArea.height);
            int endxx = GetStructurePos(sx + width, StructureArea.width);
            int endyy = GetStructurePos(sy + height, StructureArea.height);
            // Every area from the one holding sx to the one holding sx + width, and likewise in y,
            // is rebuilt.
            for (int i = beginxx; i <= endxx; i++)
            {
                for (int j = beginyy; j <= endyy; j++)
                {
                    // Removing the key first makes GetAreaByStructurePos build a new area object
                    // instead of returning the cached one.
                    StructureDatas.Remove(GetStructureAreaKey(i, j, floor));
                    StructureArea data = GetAreaByStructurePos(i, j, floor);
                    int postmpX = data.left;
                    // Only the first column and row start at sx or sy; later areas start at their
                    // own left or botton edge, and count and countpy are how far into the
                    // structure that start lies.
                    if (i == beginxx)
                    {
                        postmpX = sx;
                    }
                    int postmpY = data.botton;
                    if (j == beginyy)
                    {
                        postmpY = sy;
                    }
                    int count = postmpX - sx;
                    int countpy = postmpY - sy;
                    // countx is the span from sx to this area's right edge, capped at the
                    // structure width. Example with area width 200, sx 150 and width 100: the area
                    // at left 0 starts at 150 with offset 0 and countx 50; the one at left 200
                    // starts at 200 with offset 50 and countx 250 capped to 100.
                    int countx = data.left + StructureArea.width - sx;//这个区域的地块的宽
                    if (countx > width)
                    {
                        countx = width;
                    }
                    int county = data.botton + StructureArea.height - sy;//这个区域的地块的高
                    if (county > height)
                    {
                        county = height;
                    }

                    data.isCreatedStructure = false;

                    // The start becomes an offset inside the area, computed as in GetCurData,
                    // before SetMapData receives the layout.
                    postmpX = Mathf.Abs((postmpX - data.left) % StructureArea.width);
                    postmpY = Mathf.Abs((postmpY - data.botton) % StructureArea.height);
                    data.SetMapData(postmpX, postmpY, count, countpy, countx, county, id, value, false);
                }
            }
        }
        public void SetDungeon(DungeonData newDungeonData)
        {
            // Picks a map at random from the config list for the dungeon's structure id and
            // records it; area indices times width and height give the tile coordinates of the
            // area corner.
            int[] arr = DataBase.ConfigStructure.getStructureId(newDungeonData.StructureId);
            int id = arr[Utility.Range(0, arr.Length)];
            BuildMapInfo info = BuildMapInfo.dictStructure[id];
            int startx = newDungeonData.StructureX * StructureArea.width;
            int startY = newDungeonData.StructureY * StructureArea.height;
            newDungeonData.MapId = id;
            newDungeonData.BornX = startx;
            newDungeonData.BornY = startY;
            // Born and exit default to the area corner and keep that value when the map holds no
            // matching marker.
            newDungeonData.ExitX = startx;
            newDungeonData.ExitY = startY;
            bool isBornSet = false;
            bool isDoorSet = false;
            for (int x = 0; x < info.width; x++)
            {
                for (int y = 0; y < info.height; y++)
                {
                    // Layer 2 of the map is searched column by column for marker placement ids;
                    // depending on the id a marker sets born, exit or both, and id 8051 sets born
                    // when DungeonFloor is -200 and exit otherwise.
                    int pid = info.ids[2][x][y];
                    int px = startx + 100 + x;
                    int py = startY + 100 + y;
                    if (pid == 8049)
                    {
                        newDungeonData.BornX = px;
                        newDungeonData.BornY = py;
                        newDungeonData.ExitX = px;
                        newDungeonData.ExitY = py;
                        isBornSet = true;
                        isDoorSet = true;
                    }
                    else if (pid == 8058)
                    {
                        newDungeonData.BornX = px;
                        newDungeonData.BornY = py;
                        isBornSet = true;
                        isDoorSet = true;
                    }
                    else if (pid == 8053)
                    {
                        newDungeonData.BornX = px;
                        newDungeonData.BornY = py;
                        isBornSet = true;
                    }
                    else if (pid == 8052)
                    {
                        newDungeonData.ExitX = px;
                        newDungeonData.ExitY = py;
                        isDoorSet = true;
                    }
                    else if (pid == 8051)
                    {
                        if (newDungeonData.DungeonFloor == -200)
                        {
                            newDungeonData.BornX = px;
                            newDungeonData.BornY = py;
                            isBornSet = true;
                        }
                        else
                        {
                            newDungeonData.ExitX = px;
                            newDungeonData.ExitY = py;
                            isDoorSet = true;
                        }
                    }
                    // Both breaks end the scan once born and exit are set, so later markers are
                    // ignored; until then a later marker can overwrite a value set earlier.
                    if (isBornSet && isDoorSet)
                    {
                        break;
                    }
                }
                if (isBornSet && isDoorSet)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// 放置地块
        /// </summary>
        /// <param name="x">放置点X</param>
        /// <param name="y">放置点Y</param>
        /// <param name="id">structure类型</param>
        /// <param name="floor">structure所在层</param>
        public void SetExStructure(int x, int y, int id, int floor)
        {                        
            // Picks one structure layout at random from the config list for id and lays it out
            // through SetExStructureByStructureId.
            int[] arr = DataBase.ConfigStructure.getStructureId(id);
            int structureId = arr[Utility.Range(0, arr.Length)];
            SetExStructureByStructureId(x, y, structureId, floor);
        }
        public static void GetMapData(int x, int y, ref uint terrian, ref uint placement, ref uint floor, ref int director, ref int isPlayerChange,ref int chestId, ref long growTime, ref long disableTime, ref int default1,ref int default2)
        {
            // The ref parameters carry the caller's default tile in and the merged tile out;
            // outputs the rules below do not touch keep the caller's values, and a null tile
            // leaves every output unchanged.
            StructureArea curData = GetCurData(ref x, ref y);
            OneTileData tileData = curData.TileData(x, y);
            if (tileData == null)
            {
                return;
            }
            isPlayerChange = tileData.IsPlayerChange;
            int terrianTemp = tileData.Terrain;
            // Stored terrain wins only when positive; on the player's space floors a tile with no
            // stored terrain reads as terrain 2.
            if (terrianTemp > 0)
            {
                terrian = (uint)terrianTemp;
            }
            if (terrianTemp <= 0 && PlayerSpace.IsInSpaceFloor(curData.FloorIndex))
            {
                terrian = 2;
            }
            int floorTemp = tileData.Floor;
            // Stored floor 0 keeps the caller's floor, -1 forces 0, and any other value replaces
            // it.
            floor = floorTemp == 0 ? floor : (uint)floorTemp;
            if (floorTemp == -1)//表示对方镶嵌上去的一块底板为空
            {
                floor = 0;
            }
            int placementTemp = tileData.Placement;
            // Terrain 2 on a player space floor, from either source, makes the stored placement
            // read as 1000.
            if (terrian == 2 && PlayerSpace.IsInSpaceFloor(curData.FloorIndex))
            {
                placementTemp = 1000;
            }
            director = tileData.FurnitureDirector;
            // Placement priority: the player flag (bit 2) makes the stored value win; a stored
            // mine id replaces the caller's placement only when that one is type 2 and listed in
            // CanReplace; any other positive stored id wins outright.
            if (placementTemp > 0)
            {
                if ((isPlayerChange & 4) == 4)
                {
                    placement = (uint)placementTemp;
                }
                else if (IsMine(placementTemp))
                {
                    if (placement != 0 && DataBase.ConfigPlacement.getType((int)placement) == 2 && CanReplace((int)placement))
                    {
                        placement = (uint)placementTemp;
                    }
                }
                else
                {
                    placement = (uint)placementTemp;
                }
            }
            else if (placementTemp == -1)//表示对方镶嵌上去的一块物体的数据为空
            {
                placement = 0;
            }
            else if ((isPlayerChange & 4) == 4)
            {
                // A player flag with no positive stored id means the player removed the object, so
                // the caller's placement is cleared; with neither flag nor stored id the caller's
                // value stays.
                placement = 0;
            }
            if (placement > 0)
            {
                // Ids missing from the placement table become 0; directors above the texture
                // count, or 0 when textures exist, become 1.
                if (!DataBase.ConfigPlacement.Table.ContainsKey((int)placement))
                {
                    placement = 0;
                }
                else
                {
                    int textureNumber = DataBase.ConfigPlacement.getTextureNumber((int)placement);
                    if (director > textureNumber)
                    {
                        director = 1;
                    }
                    if (director == 0 && textureNumber > 0)
                    {
                        director = 1;
                    }
                }
            }
            chestId = tileData.ChestId;
            if (placement > 0 && DataBase.ConfigPlacement.getType((int)placement) == 1)
            {
                // Type 1 placements report growth as ticks since DisableTime divided by 50 plus
                // stored GrowTime, then disableTime is set to now; example: now 1000, DisableTime
                // 500 and GrowTime 3 give 13.
                long worldTicks = Config.WorldTicks;
                if (PlayerSpace.IsInSpaceFloor(curData.FloorIndex))
                {
                    worldTicks = Config.PlayerTicks;
                }
                //地产的成熟时间=现在的时间-上一次healp改变的时间点+原来已经经过的时间
                growTime = (worldTicks - tileData.DisableTime) / 50 + tileData.GrowTime;
                disableTime = worldTicks;
            }
            if (placement == 3411)
            {
                // Placement 3411 reports its stored DisableTime instead of the caller's value.
                disableTime = tileData.DisableTime;
            }
            default1 = tileData.Default1;
            default2 = tileData.Default2;
            // Minimap updates happen only for areas on floor 0 and up; HasMiniMapId is a one-shot
            // flag, cleared after pushing markers for animals whose icon string is longer than one
            // character.
            if (curData.MiniMapData.FloorIndex >= 0)
            {
                Config.MiniMapManagerScript.SetMiniMap(curData.MiniMapData, x, y, (int)terrian, (int)placement, (int)floor);
                if (tileData.HasMiniMapId)
                {
                    foreach (var animal in tileData.Animals)
                    {
                        if (DataBase.ConfigCreature.getMiniMapIcon(animal.CreatureId).Length > 1)
                        {
                            Config.MiniMapManagerScript.CreatureUpdatePos(animal.BronTime, animal.CreatureId, Config.PlayerCharacter.CurFloor, animal.TransPosX, animal.TransPosY);
                        }
                    }
                    tileData.HasMiniMapId = false;
                }
            }
            // 鴨籠被破壞後、黑鴨被删除
            if (placement > 0 && tileData.Animals.Count > 0)
            {
                // On a type 2 placement the tile's animals are all cleared unless one has
                // OnwerType 1 or creature id 2301.
                if (DataBase.ConfigPlacement.@get((int)placement)!=null && DataBase.ConfigPlacement.getType((int)placement) == 2)
                {
                    bool result = true;
                    foreach (var animal in tileData.Animals)
                    {
                        if (animal.OnwerType == 1 || animal.CreatureId == 2301)
                        {
                            result = false;
                            break;
                        }
                    }
                    if (result)
                    {
                        tileData.Animals.Clear();
                    }
                }                
            }
        }
        public static bool IsMine(int id)
        {
            if (Array.IndexOf(StructureArea.allMineArr, id) >= 0)
            {
                return true;
            }
            return false;
        }

        public static bool CanReplace(int id)
        {
            // Caller-supplied placement ids that GetMapData lets a stored mine replace; every
            // other id returns false.
            switch (id)
            {
                case 1001://铜矿
                case 1003://铁矿
                case 1004://金矿
                case 1010://金银矿
                case 1018://铁银矿
                case 1019://铜银矿
                case 1020://铜金矿
                case 1021://铁金矿
                case 1022://钴矿
                case 1023://银矿
                case 1024://紫晶矿
                case 1025://铀矿
                    return true;
            }
            return false;
        }
        //坐标除以2
        public static int WorldPosToAbsPos(float pos)
        {
            // Multiplies by 2 and floors, so one world unit spans two tiles and negatives round
            // down: 1.6 gives 3 and -0.25 gives -1.
            return Mathf.FloorToInt(pos * 2);
        }

        // 发送数据改变给其他玩家
        public static void SendTileChange(int floor, int x, int y, OneTileData tile, StructureType changeType)
        {
            // Only multiplayer sends; a change is dropped when its floor is the player's current
            // space floor and sent for every other floor.
            if (KNetworkManager.IsMultiple())
            {                
                if (!PlayerSpace.IsInSpaceFloor(floor) || PlayerSpace.SpaceFloorIndex() != floor)
                {
                    SendTile(floor, x, y, tile, changeType);
                }
            }
        }
        static void SendTile(int floor, int x, int y, OneTileData tile, StructureType changeType)
        {
            // The message carries a fresh tile holding only the fields of the change type; other
            // fields keep OneTileData's defaults.
            TileChangeMsg message = new TileChangeMsg
            {
                floor = floor,
                x = x,
                y = y,
                changeType = changeType,
                tile = new OneTileData()
            };
            OneTileData mTile = message.tile;
            switch (changeType)
            {
                case StructureType.Terrain:
                    mTile.Terrain = tile.Terrain;
                    break;
                case StructureType.Floor:
                    mTile.Floor = tile.Floor;
                    break;
                case StructureType.Placement:
                    mTile.Placement = tile.Placement;
                    mTile.FurnitureDirector = tile.FurnitureDirector;
                    // Type 49 placements also carry DisableTime and Default2.
                    if (mTile.Placement > 0 && DataBase.ConfigPlacement.getType(mTile.Placement) == 49)
                    {
                        mTile.DisableTime = tile.DisableTime;
                        mTile.Default2 = tile.Default2;
                    }
                    break;
                case StructureType.Creature:
                    // The tile's animal list itself goes into the message and is serialized by the
                    // command below.
                    mTile.Animals = tile.Animals;
                    break;
                case StructureType.FurnitureDirector:
                    mTile.Placement = tile.Placement;
                    mTile.FurnitureDirector = tile.FurnitureDirector;
                    break;
                case StructureType.DisableTime:
                    mTile.DisableTime = tile.DisableTime;
                    break;
                case StructureType.GrowTime:
                    mTile.GrowTime = tile.GrowTime;
                    break;
                case StructureType.ChestId:
                    mTile.ChestId = tile.ChestId;
                    break;
                case StructureType.Default1:
                    mTile.Default1 = tile.Default1;
                    break;
                case StructureType.Default2:
                    mTile.Default2 = tile.Default2;
                    break;
                case StructureType.HideSurvey:
                    mTile.HideSurvey = tile.HideSurvey;
                    break;
                case StructureType.UsingChestConnId:
                    mTile.UsingChestConnId = tile.UsingChestConnId;
                    break;
            }
            // Serializes the whole message and sends it through Config.Messages; a change type
            // without a case sends the empty tile.
            Config.Messages.CmdTileChange(Messages.Serialize<TileChangeMsg>(message));
        }
    }
}
