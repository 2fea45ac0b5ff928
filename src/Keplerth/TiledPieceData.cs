/*
 * Stores the tiles of one 8×8 chunk in three row-major layers: Base ground, Floors laid over it,
 * and Placements on top. Offsets are y * Width + x with chunk-local x and y, and Left and Top give
 * the chunk's world tile origin.
 */
namespace Keplerth
{
    public class TiledPieceData
    {
        public const int Width = 8;
        public const int Height = 8;
        public const int TileWidth = 50;
        public const int TileHeight = 50;
        public const float IndexToLeft = 4;
        public const float IndexToTop = 4;
        public const int LayerTileCount = Width * Height;
        /// <summary>
        /// 256 bytes: one uint per tile for a single layer.
        /// </summary>
        public const int DataSize = sizeof(uint) * LayerTileCount;
        
        public const int ToBytesLength = DataSize;

        public readonly int IndexX;
        public readonly int IndexY;

        public readonly int Left;
        public readonly int Top;

        public readonly Tile[] Base = new Tile[LayerTileCount];
        public readonly Tile[] Floors = new Tile[LayerTileCount];
        public readonly Tile[] Placements = new Tile[LayerTileCount];

        /// <summary>
        /// Returns the floor tile when one is set and the base tile otherwise; TiledPiece renders
        /// this result as the terrain.
        /// </summary>
        public Tile GetTerrain(int offset)
        {
            var floor = Floors[offset];
            var ground = Base[offset];
            if (floor != Tile.Empty) return floor;
            return ground;
        }
        public Tile GetTerrain(int x, int y)
        {
            return GetTerrain(y * Width + x);
        }

        public TiledPieceData(int indexX, int indexY)
        {
            IndexX = indexX;
            IndexY = indexY;

            Left = indexX * Width;
            Top = indexY * Height;
        }

        public Tile GetBase(int x, int y)
        {
            return Base[y * Width + x];
        }

        public Tile GetFloor(int x, int y)
        {
            return Floors[y * Width + x];
        }

        public Tile GetPlacement(int x, int y)
        {
            return Placements[y * Width + x];
        }

        /// <summary>
        /// No bounds checks: (8, 0) gives offset 8, which is tile (0, 1), and offsets past 63
        /// throw.
        /// </summary>
        public void SetFloor(int x, int y, Tile tile)
        {
            var offset = y * Width + x;
            Floors[offset] = tile;
        }
        /// <summary>
        /// Writes the Base layer, so the new tile shows through GetTerrain only where the floor at
        /// that spot is Empty.
        /// </summary>
        public void SetTerrain(int x, int y, Tile tile)
        {
            var offset = y * Width + x;
            Base[offset] = tile;
        }
        public void SetPlacement(int x, int y, Tile tile)
        {
            var offset = y * Width + x;
            Placements[offset] = tile;
        }
    }
}
