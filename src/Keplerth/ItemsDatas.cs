/*
 * Keeps two static bag collections, one for the player's character and one for the world map, and
 * routes each bag index to one of them. Bag and GetItemsData pick the collection through
 * GetItemsDatas and create an empty bag on first access, so callers never hit a missing key.
 * LoadData replaces the player collection, and on a host or in single-player also the world one,
 * running Init on every stored item. SaveData writes them back under the same host rule. New bag
 * ids come from counters in PlayerState or WorldState.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Mirror;

namespace Keplerth
{
    [ProtoContract]
    public class ItemsDatas
    {
        /// <summary>
        /// These fields stay null until their property is first read; GetItemsDatas reads the
        /// fields directly.
        /// </summary>
        private static ItemsDatas playerItemsData;
        private static ItemsDatas worldItemsData;

        public static ItemsDatas PlayerItemData
        {
            get
            {
                if (playerItemsData == null)
                {
                    playerItemsData = new ItemsDatas();
                }
                return ItemsDatas.playerItemsData;
            }
            set
            {
                ItemsDatas.playerItemsData = value;
            }
        }

        public static ItemsDatas WorldItemData
        {
            get
            {
                if (worldItemsData == null)
                {
                    worldItemsData = new ItemsDatas();
                }
                return ItemsDatas.worldItemsData;
            }
            set
            {
                ItemsDatas.worldItemsData = value;
            }
        }


        /// <summary>
        /// Keyed by bag id; each ItemDatas holds the slots of one container.
        /// </summary>
        [ProtoMember(1)]
        Dictionary<int, ItemDatas> bagsData = new Dictionary<int, ItemDatas>();//背包数据
        public Dictionary<int, ItemDatas> BagsData
        {
            get
            {
                return bagsData;
            }
            set
            {
                bagsData = value;
            }
        }

        /// <summary>
        /// 道具冷却数据
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, float> ItemCds = new Dictionary<int, float>();  //(道具id，冷却时间)


        public static void SaveData(bool isCreateBackUp = false)
        {
            // The world collection is written only on a single-player game or on the multiplayer
            // server.
            if ((KNetworkManager.IsMultiple() && NetworkServer.active) || !KNetworkManager.IsMultiple())
            {
                Data.SaveToMap(Config.ItemsDataFileName, worldItemsData, isCreateBackUp);
            }
            // Player data is written only when it holds at least one bag, so an empty collection
            // is never saved to the character.
            if (PlayerItemData.BagsData.Count != 0)
            {
                Data.SaveToCharacter(Config.ItemsDataFileName, PlayerItemData, isCreateBackUp);
            }
           
        }

        public static void LoadData()
        {
            PlayerItemData = Data.LoadFromCharacter<ItemsDatas>(Config.ItemsDataFileName);

            // Init recomputes type, subtype, attack and defence from config for each loaded item;
            // null slots are skipped.
            foreach (var bags in PlayerItemData.BagsData)
            {
                foreach (var item in bags.Value.items)
                {
                    if (item.Value != null)
                    {
                        item.Value.Init();

                    }
                }
            }
            //服务器或者单机
            if (!KNetworkManager.IsMultiple() || (KNetworkManager.IsMultiple() && NetworkServer.active))
            {
                WorldItemData = Data.LoadFromMap<ItemsDatas>(Config.ItemsDataFileName, WorldStates.CurrentState().IsLoadFromBackup);
                foreach (var bags in WorldItemData.BagsData)
                {
                    foreach (var item in bags.Value.items)
                    {
                        if (item.Value != null)
                        {
                            item.Value.Init();
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// 获得背包的物品数据
        /// </summary>
        /// <param name="index">背包索引</param>  
        /// <param name="floor">玩家当前所在楼层，不传自动为客户端当前楼层，玩家界面不应传入以外的值</param>  
        /// <returns></returns>  
        public static ItemDatas Bag(int index, int floor = Int32.MaxValue)
        {
            var data = GetItemsDatas(index, floor);
            if (!data.BagsData.ContainsKey(index))
            {
                data.CreateNewItemsData(index);
            }
            return data.BagsData[index];
        }

        private static ItemsDatas GetItemsDatas(int index, int floor = Int32.MaxValue)
        {
            // Indices below BaseBagCount always belong to the player. Other indices belong to the
            // player while the floor is a space floor, and to the world otherwise. The default
            // floor is the client's current floor.
            if (floor == Int32.MaxValue)
            {
                floor = Config.FloorIndex;
            }
            ItemsDatas data;
            if (index < WorldState.BaseBagCount)
            {
                data = playerItemsData;
            }
            else
            {
                if (PlayerSpace.IsInSpaceFloor(floor))
                {
                    return playerItemsData;
                }
                data = worldItemsData;
            }

            return data;
        }

        /// <summary>
        /// 获得背包的物品数据
        /// </summary>
        /// <param name="index">背包索引</param>  
        /// <param name="floor">玩家当前所在楼层，不传自动为客户端当前楼层，玩家界面不应传入以外的值</param>  
        /// <returns></returns>  
        public static Dictionary<int, ItemData> GetItemsData(int index, int floor = Int32.MaxValue)
        {
            if (floor == Int32.MaxValue)
            {
                floor = Config.FloorIndex;
            }
            var data = GetItemsDatas(index, floor);
            if (!data.BagsData.ContainsKey(index))
            {
                data.CreateNewItemsData(index);
            }
            return data.BagsData[index].Items;

        }

        /// <summary>
        /// 创建新的物品容器
        /// </summary>
        /// <param name="id">ID</param>  
        public int CreateNewItemsData(int id)
        {
            // Dictionary.Add throws if the id already exists, so the callers above check
            // ContainsKey first.
            ItemDatas bagData = new ItemDatas(id);

            BagsData.Add(id, bagData);
            return id;
        }

        /// <summary>
        /// 创建新的物品容器
        /// </summary>
        public int CreateNewItemsData()
        {
            // Keeps drawing from the counter until it finds an unused id; each draw raises the
            // stored BagCount.
            int newBagId = GetNewBagId();
            while (BagsData.ContainsKey(newBagId))
            {
                newBagId = GetNewBagId();
            }
            return CreateNewItemsData(newBagId);
        }

        private int GetNewBagId()
        {
            // Uses the client's current floor, not a passed one: space floors take the id from
            // PlayerState and other floors from WorldState. PlayerState.BagCount starts at
            // BaseBagCount, so the first id there is BaseBagCount+1.
            if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                PlayerState state = PlayerStates.CurrentState();
                return ++state.BagCount;
            }
            else
            {
                WorldState state = WorldStates.CurrentState();
                return ++state.BagCount;
            }
        }
    }

    
}
