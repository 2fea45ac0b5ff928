/*
 * Keeps track of teleport portals in two id-keyed tables. World portals live in PortalDict, which
 * is saved with the map and shared with other players. Portals in the player's space live in
 * SpacePortalDict, which is saved per character and never sent over the network. A third table
 * maps a "floor,x,y" key to a portal id so portals can be found by tile, and maxId and spaceMaxId
 * give the next free id in each table. Callers set PortalItem to the placement in use;
 * OpenPortalPlacement or ActivePortalPlacement then registers it through AddPortal and opens
 * PortalUI, which reads GetList and calls Teleport, SetStar and SetPortalName. LoadData has to run
 * before ids are handed out so the counters start above stored ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Portal record serialized with protobuf-net; the member numbers are the stored tags, so
    /// changing them breaks reading saved files. Because this is a struct, a copy taken from a
    /// dictionary must be written back after it is changed.
    /// </summary>
    [ProtoContract]
    public struct PortalData
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public bool IsStarred;

        [ProtoMember(3)]
        public string Name;
        
        [ProtoMember(4)]
        public float X;
        
        [ProtoMember(5)]
        public float Y;

        [ProtoMember(6)]
        public int FloorIndex;
        
        [ProtoMember(7)]
        public int Duogeons;

        public PortalData(int id, bool isStarred, string name, float x, float y, int floorIndex, int duogeons)
        {
            Id = id;
            IsStarred = isStarred;
            Name = name;
            X = x;
            Y = y;
            FloorIndex = floorIndex;
            Duogeons = duogeons;
        }
    }
    
    public class PortalManager : MonoBehaviour
    {
        /// <summary>
        /// Placement the player is currently using; it is set from outside and read by the Open and
        /// Active methods.
        /// </summary>
        TilePlacement portalItem;
        /// <summary>
        /// Id of the portal last opened, which GetList puts first.
        /// </summary>
        int curPortalId = 0;
        /// <summary>
        /// Space ids start at int.MinValue, which LoadData gives to the default home entry, so the
        /// first new space portal gets int.MinValue + 1.
        /// </summary>
        private int spaceMaxId = int.MinValue;
        /// <summary>
        /// Highest world id seen; a new world portal takes the next value, so the first is 1.
        /// </summary>
        private int maxId = 0;
        public GameObject PortalUI;

        Dictionary<int, PortalData> portalDict = new Dictionary<int, PortalData>();
        /// <summary>
        /// Position index filled in AddPortal; the keys come from getPortalKeyStr.
        /// </summary>
        Dictionary<string, int> floorPosToIdDict = new Dictionary<string, int>();

        Dictionary<int, PortalData> spacePortalDict = new Dictionary<int, PortalData>();

        /// <summary>
        /// Placement ids listed here take the name passed to OpenPortalUI instead of their
        /// configured name.
        /// </summary>
        int[] DefaultNamePortalPlacementIds = {3321, 3322, 4321, 4322};
        public TilePlacement PortalItem
        {
            get => portalItem;
            set => portalItem = value;
        }

        public Dictionary<int, PortalData> SpacePortalDict
        {
            get => spacePortalDict;
            set => spacePortalDict = value;
        }

        public Dictionary<int, PortalData> PortalDict
        {
            get => portalDict;
            set => portalDict = value;
        }

        public void LoadData()
        {
            PlayerState playerState = PlayerStates.CurrentState();
            var spaceValue = Data.LoadFromCharacter<Dictionary<int, PortalData>>(playerState.Key, Config.SpacePortalDataFileName, playerState.IsLoadFromBackup);
            if (spaceValue == null)
            {
                spaceValue = new Dictionary<int, PortalData>();
            }
            // A character with no space portals gets a default entry at id int.MinValue on the
            // space floor.
            if (spaceValue.Count == 0)
            {
                spaceValue[int.MinValue] = new PortalData(int.MinValue, false, Config.GetLangText(PlayerSpace.SpaceName), 3,11,PlayerSpace.SpaceFloorIndex(), 0);
            }

            foreach (var item in spaceValue)
            {
                // Passing isServerChange as true keeps loading from sending network messages and
                // from overwriting entries that already exist.
                AddPortal(item.Value, true);
            }
            
            // A multiplayer client takes world portals from the host: it asks for the list and
            // stops, and the answer arrives in DeserializePortalDatas.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.Messages.CmdRequestPoralList();
                return;
            }

            var value = Data.LoadFromMap<Dictionary<int, PortalData>>(Config.PortalDataFileName, WorldStates.CurrentState().IsLoadFromBackup);
            if (value == null) return;
            foreach (var item in value)
            {
                AddPortal(item.Value, true);
            }
        }

        public void SaveData(bool isCreateBackUp = false)
        {
            Data.SaveToCharacter(Config.SpacePortalDataFileName, SpacePortalDict, isCreateBackUp);
            // World portals are not written while the table is empty.
            if (PortalDict.Count == 0) return;
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                // Clients keep their own copy, which DeserializePortalDatas reads back to restore
                // names and stars.
                Data.SaveToMultiplayerFile(Config.PortalDataFileName, PortalDict);
                return;
            }
            Data.SaveToMap(Config.PortalDataFileName, PortalDict, isCreateBackUp);
        }

        public void AddStoryPortal(int storyX, int storyY, int storyFloorIndex, int duogeons)
        {
            // A portal with the same dungeon value reuses its id, so AddPortal only moves it;
            // otherwise a new world id is taken.
            int id = GetPortalIdByDuogeon(duogeons);
            if (id == 0)
            {
                id = ++maxId;
            }
            // The empty name lets the UI fall back to the dungeon's structure name.
            AddPortal(new PortalData(id, false, "", storyX, storyY, storyFloorIndex, duogeons), false);
        }
        public int GetPortalIdByDuogeon(int duogeons)
        {
            // 0 means no match, so a zero dungeon value never matches.
            if (duogeons == 0) return 0;
            foreach (var item in PortalDict.Values)
            {
                if (item.Duogeons == duogeons)
                {
                    return item.Id;
                }
            }
            return 0;
        }
        public void AddPortal(PortalData portalData, bool isServerChange = false)
        {
            var dict = PortalDict;
            // Space portals are stored with the fixed minimum space floor index, so all space
            // floors share one set of keys; Teleport puts the real floor back.
            if (PlayerSpace.IsInSpaceFloor(portalData.FloorIndex))
            {
                dict = SpacePortalDict;
                portalData.FloorIndex = PlayerSpace.SpaceMinFloorIndex;
            }
            
            // An id that is already present is never added twice; a server-driven change returns
            // before anything is updated.
            if (dict.ContainsKey(portalData.Id))
            {
                //已存在则更新位置
                if (isServerChange) return;
                // Read, change and store back, since PortalData is a struct; name, star and
                // dungeon value are kept.
                PortalData item = dict[portalData.Id];
                item.X = portalData.X;
                item.Y = portalData.Y;
                item.FloorIndex = portalData.FloorIndex;
                dict[portalData.Id] = item;
                return;
            }

            // Raising the matching counter keeps later ids above every loaded one, e.g. loading
            // ids 3 and 9 makes the next new world portal 10.
            if (PlayerSpace.IsInSpaceFloor(portalData.FloorIndex))
            {
                if (portalData.Id > spaceMaxId)
                    spaceMaxId = portalData.Id;
            }
            else
            {
                if (portalData.Id > maxId)
                    maxId = portalData.Id;
            }
            dict.Add(portalData.Id, portalData);

            // X and Y are truncated to whole numbers for the key.
            floorPosToIdDict[getPortalKeyStr(portalData.FloorIndex, (int) portalData.X, (int) portalData.Y)] =
                portalData.Id;
            
            // Registering a portal with the dungeon value that IsExistPortalKey checks grants the
            // achievement, but only while it is still unset.
            if (portalData.Duogeons == 997 && Achievement.GetSelfAchievement(8003, AchievementType.GatherItem) <= 0)
            {
                Achievement.SetAchievement(8003,AchievementType.GatherItem,1);
            }
            
            // Only local, non-space changes are sent, which keeps server-driven adds from being
            // sent back.
            if (KNetworkManager.IsMultiple() && !isServerChange && !PlayerSpace.IsInSpaceFloor(portalData.FloorIndex))
            {
                Config.Messages.CmdAddPortal(Messages.Serialize(portalData));
            }
        }

        /// <summary>
        /// Key example: floor 2, X 10, Y 20 gives "2,10,20". Any space floor is replaced by the
        /// minimum space index, matching how AddPortal stores those portals.
        /// </summary>
        string getPortalKeyStr(int floor, int X, int Y)
        {
            if (PlayerSpace.IsInSpaceFloor(floor))
            {
                floor = PlayerSpace.SpaceMinFloorIndex;
            }
            return string.Format("{0},{1},{2}",floor,X,Y);
        }
        int getPortalId(int floor, int X, int Y)
        {
            string portalKeyStr = getPortalKeyStr(floor, X, Y);
            if (floorPosToIdDict.ContainsKey(portalKeyStr))
            {
                return floorPosToIdDict[portalKeyStr];
            }

            // 0 means no portal at that tile.
            return 0;
        }

        public void RemovePortal(int floor, int X, int Y, bool isServerChange = false)
        {
            string portalKeyStr = getPortalKeyStr(floor, X, Y);
            if (floorPosToIdDict.ContainsKey(portalKeyStr))
            {
                int portalId = floorPosToIdDict[portalKeyStr];
                // The index entry is removed only when the table still holds the id.
                if (PlayerSpace.IsInSpaceFloor(floor))
                {
                    if (SpacePortalDict.ContainsKey(portalId))
                    {
                        SpacePortalDict.Remove(portalId);
                        floorPosToIdDict.Remove(portalKeyStr);
                    }
                }
                else
                {
                    if (PortalDict.ContainsKey(portalId))
                    {
                        PortalDict.Remove(portalId);
                        floorPosToIdDict.Remove(portalKeyStr);
                    }
                }
            }

            // The remove command is sent for world tiles even when no local entry was found.
            if (KNetworkManager.IsMultiple() && !isServerChange && !PlayerSpace.IsInSpaceFloor(floor))
            {
                Config.Messages.CmdRemovePortal(floor, X, Y);
            }
        }

        public void OpenPortalPlacement()
        {
            if (PortalItem == null) return;
            var item = DataBase.ConfigPlacement.get(PortalItem.TiledObject.Tile.PlacementId);
            // One placement type asks for confirmation to activate first, a portal placement opens
            // the list directly, and any other type does nothing.
            if (item.Type == (int)PlacementType.RelicActive2)
            {
                Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>()
                    .OpenConfirmUI(FunctionSourse.ActivePortal);
            }
            else if(item.Type == (int)PlacementType.Portal)
            {
                OpenPortalUI();
            }
        }

        public void ActivePortalPlacement()
        {
            if (PortalItem == null) return;
            var id = PortalItem.TiledObject.Tile.PlacementId;
            var item = DataBase.ConfigPlacement.get(id);
            if (item.Type != (int)PlacementType.RelicActive2)
            {
                return;
            }

            int x = PortalItem.TiledObject.X;
            int y = PortalItem.TiledObject.Y;
            // x and y are passed by ref, so TileData uses the values GetCurData leaves in them.
            var structure = Structure.GetCurData(ref x, ref y);
            int playerChange = structure.TileData(x, y).IsPlayerChange;
            bool isDefaultName = Array.IndexOf(DefaultNamePortalPlacementIds, id) != -1;
            // The achievement needs a listed default-name placement whose tile has the bit with
            // value 4 in IsPlayerChange clear.
            if (isDefaultName && (playerChange & 4) == 0)
            {
                Achievement.SetAchievement(AchievementType.ActivePortal, 1);
            }
            // OpenPortalUI below continues only if PortalItem now has the Portal type.
            DropItems.ChangePlacement(PortalItem);

            // Listed placements pass an empty name and others pass their configured name;
            // OpenPortalUI works the name out the same way for unlisted ids.
            string portalName = isDefaultName? "": Config.GetLangText(DataBase.ConfigPlacement.getName(id));
            OpenPortalUI(portalName);
        }

        public void OpenSpacePortalUI()
        {
            // Works as a toggle: a call made while the portal UI is open closes it.
            if (MouseManager.UiState == UIState.PortalUIOpen)
            {
                ClosePortalUI();
                return;
            }
            Config.GlobalDataMgr.PortalUI.GetComponent<PortalUI>().ShowUI();
        }


        public void OpenPortalUI(string name = "")
        {
            if (PortalItem == null) return;
            var id = PortalItem.TiledObject.Tile.PlacementId;
            var item = DataBase.ConfigPlacement.get(id);
            if (item.Type != (int)PlacementType.Portal)
            {
                return;
            }
            
            int x = PortalItem.TiledObject.X;
            int y = PortalItem.TiledObject.Y;

            // A portal already at this tile keeps its id. Otherwise the next id of the current
            // table is taken, and AddPortal below stores it.
            curPortalId = getPortalId(Config.FloorIndex, x, y);
            if (curPortalId == 0)
            {
                if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                {
                    curPortalId = ++spaceMaxId;
                }
                else
                {
                    curPortalId = ++maxId;
                }
            }

            name = Array.IndexOf(DefaultNamePortalPlacementIds, id) != -1
                ? name
                : Config.GetLangText(DataBase.ConfigPlacement.getName(id));

            // In the space the name is the space name plus a counter, e.g. spaceMaxId int.MinValue
            // + 2 gives suffix 2. AddPortal only updates position for a stored portal, so the
            // names worked out here apply only to new portals.
            if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                name = Config.GetLangText(PlayerSpace.SpaceName) + (spaceMaxId - int.MinValue);
            }

            AddPortal(new PortalData(curPortalId, false, name, x, y, Config.FloorIndex, 0), false);

            // The list opens when a key portal exists or the world version is below 6; otherwise a
            // confirm dialog asks for the portal key.
            if (IsExistPortalKey() || WorldStates.CurrentState().GetVersion() < 6)
            {
                Config.GlobalDataMgr.PortalUI.GetComponent<PortalUI>().ShowUI();
            }
            else
            {
                Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>()
                    .OpenConfirmUI(FunctionSourse.NeedPortalKey);
            }
        }
        public void ClosePortalUI()
        {
            Config.GlobalDataMgr.PortalUI.GetComponent<PortalUI>().CloseUI();
        }
        
        public List<PortalData> GetList(bool showAll, out int outPortalId, out int outCount)
        {
            // Output order: the current portal first, not counted in outCount, then the other
            // space portals, then world portals by ascending id. E.g. with showAll false and three
            // starred portals including the current one, the list has three entries and outCount
            // is 2.
            outPortalId = curPortalId;
            outCount = 0;
            List<PortalData> list = new List<PortalData>();

            if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex) &&  SpacePortalDict.ContainsKey(curPortalId))
            {
                PortalData item = SpacePortalDict[curPortalId];
                if (showAll || item.IsStarred)
                {
                    list.Add(item);
                }
            }

            if (PortalDict.ContainsKey(curPortalId))
            {
                PortalData item = PortalDict[curPortalId];
                if (showAll || item.IsStarred)
                {
                    list.Add(item);
                }
            }

            foreach (var item1 in SpacePortalDict)
            {
                PortalData item = item1.Value;
                if (item.Id == curPortalId) continue;
                if (showAll || item.IsStarred)
                {
                    list.Add(item);
                    ++outCount;
                }
            }
            // Walking ids 1 to maxId gives id order; ids below 1 are skipped.
            for (int portalId = 1; portalId <= maxId; portalId++)
            {
                if (!PortalDict.ContainsKey(portalId)) continue;
                PortalData item = PortalDict[portalId];
                if (item.Id == curPortalId) continue;
                if (showAll || item.IsStarred)
                {
                    list.Add(item);
                    ++outCount;
                }
            }

            return list;
        }

        /// <summary>
        /// The world table is checked first, then the space table; an unknown id is ignored.
        /// </summary>
        public void SetStar(int portalId, bool starred)
        {
            if (PortalDict.ContainsKey(portalId))
            {
                PortalData item = PortalDict[portalId];
                item.IsStarred = starred;
                PortalDict[portalId] = item;
            }
            else if (SpacePortalDict.ContainsKey(portalId))
            {
                PortalData item = SpacePortalDict[portalId];
                item.IsStarred = starred;
                SpacePortalDict[portalId] = item;
            }
        }

        public void SetPortalName(int portalId, string name)
        {
            if (PortalDict.ContainsKey(portalId))
            {
                PortalData item = PortalDict[portalId];
                item.Name = name;
                PortalDict[portalId] = item;
            }
            else if (SpacePortalDict.ContainsKey(portalId))
            {
                PortalData item = SpacePortalDict[portalId];
                item.Name = name;
                SpacePortalDict[portalId] = item;
            }
        }

        public void Teleport(int portalId)
        {
            PortalData item;
            // Space portals are checked first; their stored floor is replaced with the real space
            // floor.
            if (!SpacePortalDict.TryGetValue(portalId, out item))
            {
                // The default home id works even without a stored entry, using the same
                // coordinates LoadData gives it.
                if (portalId == int.MinValue)
                {
                    item.X = 3;
                    item.Y = 11;
                    item.FloorIndex = PlayerSpace.SpaceFloorIndex();
                }
                else if (!PortalDict.TryGetValue(portalId, out item))
                {
                    // Id 0 with no entry teleports to the origin of floor 0; any other unknown id
                    // does nothing.
                    if (portalId == 0)
                    {
                        item.X = 0;
                        item.Y = 0;
                        item.FloorIndex = 0;
                    }
                    else
                        return;
                }
            }
            else
            {
                item.FloorIndex = PlayerSpace.SpaceFloorIndex();
            }

            PortalData item1 = item;
            // Stored coordinates are halved and offset by 0.25, e.g. X 10 and Y 4 give 5.25 and
            // 2.25; z keeps the player's current depth.
            var tx = item1.X / 2 + 0.25f;
            var ty = item1.Y / 2 + 0.25f;
            var tz = Config.PlayerCharacter.transform.position.z;
            Vector3 npos = new Vector3(tx, ty, tz);
            Config.PlayerObj.GetComponent<PlayerController>().SetPlayerPosFar(npos, item1.FloorIndex);

            // Using a dungeon portal records progress under its dungeon value.
            if (item1.Duogeons != 0)
            {
                Achievement.SetAchievement(item1.Duogeons,AchievementType.DungeonPortal,1);
            }
        }
        public bool IsExistPortalKey()
        {
            // True once any world portal has the dungeon value checked here.
            return GetPortalIdByDuogeon(997) != 0;
        }
        /// <summary>
        /// Searches only world portals, by exact floor and truncated X and Y, with the same name
        /// fallback as PortalItem; returns empty when none matches.
        /// </summary>
        public string GetPortalName(int floor, int X, int Y)
        {
            foreach (var item1 in PortalDict)
            {
                var item = item1.Value;
                if (item.FloorIndex == floor && (int)item.X==X && (int)item.Y==Y )
                {
                    if (item.Name.Length > 0)
                    {
                        return item.Name;
                    }
                    if (item.Duogeons > 0)
                    {
                        return Config.GetLangText(DataBase.ConfigStructure.getName(item.Duogeons));
                    }
                    return Config.GetLangText("UIPortal13") + item.Id;
                }
            }

            return "";
        }

        #region Multiplayer

        public byte[] SerializePortalDatas()
        {
            // Only world portals are sent; space portals stay with the character.
            return Messages.Serialize(PortalDict);
        }

        public void DeserializePortalDatas(byte[] datas)
        {
            // Incoming portals arrive unstarred and are added without being sent back or
            // overwriting local entries with the same id. The star and name saved in the client's
            // own file are then restored for any portal at the same floor and coordinates.
            Dictionary<int, PortalData> list = Messages.Deserialize<Dictionary<int, PortalData>>(datas);
            var oldData = Data.LoadFromMultiplayerFile<Dictionary<int, PortalData>>(Config.PortalDataFileName);
            if (oldData == null)
            {
                oldData = new Dictionary<int, PortalData>();
            }
            foreach (var item in list)
            {
                PortalData cur = item.Value;
                cur.IsStarred = false;
                AddPortal(cur, true);

                //只修改名称和星标
                foreach (var oldItem in oldData)
                {
                    PortalData old = oldItem.Value;
                    if (old.FloorIndex == cur.FloorIndex && old.X == cur.X && old.Y == cur.Y)
                    {
                        // cur.IsStarred was cleared above, so this only restores a star that was
                        // set locally.
                        if (old.IsStarred != cur.IsStarred)
                        {
                            SetStar(cur.Id, old.IsStarred);
                        }
                        // A locally chosen name wins over the host's.
                        if (old.Name != cur.Name)
                        {
                            SetPortalName(cur.Id, old.Name);
                        }
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
