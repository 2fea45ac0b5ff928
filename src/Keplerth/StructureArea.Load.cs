/*
 * Applies saved per-tile deltas over a freshly generated area. Each saved OneTileData is matched
 * by its X and Y to the area's tile through TileData, which creates the tile when it is absent.
 * Only the fields whose bits are set in the saved IsPlayerChange mask are copied, so generated
 * values stay wherever nothing was recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using DataBase;

namespace Keplerth
{
    public partial class StructureArea
    {
        /// <summary>
        /// Used by protobuf-net when a saved area is deserialized; it runs no generation.
        /// </summary>
        public StructureArea() { }

        /// <summary>
        /// Tests bit number (int)type of the mask: for a type value of 3 the mask is 8, and 13
        /// (binary 1101) &amp; 8 = 8 gives true.
        /// </summary>
        public static bool CheckIsChange(int isPlayerChange, StructureType type)
        {
            return (isPlayerChange & ((int)1 << (int)type)) == (int)(1 << (int)type);
        }

        /// <summary>
        /// The dictionary key is ignored; the position comes from each tile's own X and Y.
        /// </summary>
        public void LoadData(Dictionary<int, OneTileData> data)
        {
            foreach (var item in data)
            {
                SetTileData(item.Value);
            }
        }

        public void LoadData(List<OneTileData> data)
        {
            foreach (var item in data)
            {
                SetTileData(item);
            }
        }

        /// <summary>
        /// Changes the saved item as well as the target before copying from it.
        /// </summary>
        private void SetTileData(OneTileData item)
        {
            int x = item.X, y = item.Y;
            OneTileData target = TileData(x, y);
            target.X = x;
            target.Y = y;
            target.IsPlacement = item.IsPlacement;
            target.Animals = item.Animals;
            // Read before the bit changes below, so those changes affect only the mask stored at
            // the end, not which fields this call copies.
            int changeType = item.IsPlayerChange;
            if (CheckIsChange(changeType, StructureType.Placement))
            {
                int newPlacement = item.Placement;
                // A negative saved placement is compared with the generated one. If the generated
                // placement has config type 22 and its FurnitureDirector equals the negated value,
                // the tile is emptied and both flag bits are set. Otherwise the generated
                // placement is kept and the two bits are toggled.
                if (newPlacement < 0)
                {
                    if (target.Placement > 0 && ConfigPlacement.getType(target.Placement) == 22
                        && target.FurnitureDirector == -newPlacement)
                    {
                        item.Placement = 0;
                        item.FurnitureDirector = 0;
                        item.IsPlayerChange |= (int)StructureType.FurnitureDirector;
                        item.IsPlayerChange |= (int)StructureType.ClueOnly;
                    }
                    else
                    {
                        item.Placement = target.Placement;
                        item.IsPlayerChange ^= (int)StructureType.FurnitureDirector;
                        item.IsPlayerChange ^= (int)StructureType.ClueOnly;
                    }
                }
                target.Placement = item.Placement;
            }
            if (CheckIsChange(changeType, StructureType.Terrain))
            {
                target.Terrain = item.Terrain;
            }
            if (CheckIsChange(changeType, StructureType.Floor))
            {
                target.Floor = item.Floor;
            }
            if (CheckIsChange(changeType, StructureType.DisableTime))
            {
                target.DisableTime = item.DisableTime;
            }
            if (CheckIsChange(changeType, StructureType.GrowTime))
            {
                target.GrowTime = item.GrowTime;
            }
            if (CheckIsChange(changeType, StructureType.ChestId))
            {
                target.ChestId = item.ChestId;
            }
            if (CheckIsChange(changeType, StructureType.Default1))
            {
                target.Default1 = item.Default1;
            }
            if (CheckIsChange(changeType, StructureType.Default2))
            {
                target.Default2 = item.Default2;
            }
            if (CheckIsChange(changeType, StructureType.HideSurvey))
            {
                target.HideSurvey = item.HideSurvey;
            }
            if (CheckIsChange(changeType, StructureType.HasMiniMapId))
            {
                target.HasMiniMapId = item.HasMiniMapId;
            }
            // Saves before version 9 copy FurnitureDirector unconditionally.
            if (Version < 9)
            {
                target.FurnitureDirector = item.FurnitureDirector;
            }
            else
            {
                if (CheckIsChange(changeType, StructureType.FurnitureDirector))
                {
                    target.FurnitureDirector = item.FurnitureDirector;
                }
            }

            target.IsPlayerChange = item.IsPlayerChange;
        }
    }
}
