using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// The server's work on the world's chests for Messages' chest commands.
    /// </summary>
    public static class ChestUtils
    {
        /// <summary>
        /// Empties the chest of tile (x, y) onto the ground around pos, each item at most 0.2
        /// away, and leaves the tile without a chest.
        /// </summary>
        public static void DropChestItem(int x, int y, int floor, Vector3 pos)
        {
            OneTileData tileData = Structure.GetOneTileData(x, y, floor);
            if (tileData.ChestId <= 0)
            {
                return;
            }
            Dictionary<int, ItemData> bagItems = BaseBag.GetBagItems(tileData.ChestId, floor);
            foreach (ItemData item in bagItems.Values)
            {
                Vector3 targetPos = new Vector3(pos.x + Random.Range(-0.2f, 0.2f), pos.y + Random.Range(-0.2f, 0.2f), 0);
                item.dropItemData = new DropItemData { PosX = targetPos.x, PosY = targetPos.y, FloorIndex = floor, TimeSecs = 0 };
                DropItems.This.DoSetDropItem(item, targetPos, DropType.None);
            }
            bagItems.Clear();
            tileData.ChestId = 0;
        }

        /// <summary>
        /// The chests within radius tiles of world position (x, y) that nobody has open, with their
        /// contents, serialized as a list of ChestData.
        /// </summary>
        public static byte[] GetNearbyChests(float x, float y, int floor, int radius)
        {
            List<ChestData> chests = new List<ChestData>();
            // world position to tile: a quarter unit back, then two tiles per unit
            int centerX = (int)((x - 0.25f) * 2f);
            int centerY = (int)((y - 0.25f) * 2f);
            for (int a = -radius; a <= radius; a++)
            {
                for (int b = -radius; b <= radius; b++)
                {
                    OneTileData tileData = Structure.GetOneTileData(centerX + a, centerY + b, floor);
                    // placement type 8: a chest
                    if (tileData.Placement > 0
                        && DataBase.ConfigPlacement.getType(tileData.Placement) == 8
                        && tileData.ChestId != 0
                        && tileData.UsingChestConnId == int.MaxValue)
                    {
                        chests.Add(new ChestData
                        {
                            Floor = floor,
                            X = centerX + a,
                            Y = centerY + b,
                            ChestId = tileData.ChestId,
                            ItemDatas = ItemsDatas.Bag(tileData.ChestId, floor)
                        });
                    }
                }
            }
            return Messages.Serialize(chests);
        }
    }
}
