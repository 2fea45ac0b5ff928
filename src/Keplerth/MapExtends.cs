using UnityEngine;

namespace Keplerth
{
    public static class MapExtends
    {
        /// <summary>
        /// World position of the centre of a tile key (tile x, tile y, floor); two tiles per world
        /// unit, as TileSprites lays them out.
        /// </summary>
        public static Vector2 ToV2(this Vector3Int tile)
        {
            return new Vector2(tile.x * 0.5f + 0.25f, tile.y * 0.5f + 0.25f);
        }
    }
}
