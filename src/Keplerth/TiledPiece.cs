/*
 * Renders one 8×8 chunk of the tile map through a grid of TileRenderer objects, choosing terrain
 * blend flags and wall or fence connection flags from each tile's eight neighbors. Build fetches
 * the chunk and its eight surrounding chunks from TiledMapData. It then draws the interior and
 * each edge or corner region once, as soon as the chunks that region reads from are available, and
 * CompleteStatus records which regions are done. Edge tiles find their neighbors through the
 * static Quick tables, which map each neighbor slot to a source chunk and a local coordinate
 * shift. The Update methods re-render single tiles from world coordinates and assume Prepare or
 * Reset has already created the renderers.
 */
using Mirror;
using System.Runtime.CompilerServices;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class TiledPiece
    {
        /// <summary>
        /// Chunk size in tiles; Build's region loops (1..6 for the interior, 0 and 7 for the edges)
        /// and the Quick coordinate shifts assume 8.
        /// </summary>
        public const int Width = 8;
        public const int Height = 8;

        /// <summary>
        /// Chunk coordinates; Left and Top below are these times Width and Height, the world tile
        /// coordinate of local (0,0).
        /// </summary>
        public int IndexX;
        public int IndexY;

        public int Left;
        public int Top;

        /// <summary>
        /// Bit mask of drawn regions: bit n-1 is set once Build has drawn region n (numbered like
        /// the neighbor directions, 5 being the interior). Clear resets it to 0.
        /// </summary>
        public int CompleteStatus = 0;

        public TileSprites Sprites;
        private bool prepared;
        /// <summary>
        /// Tiles per chunk layer, 64.
        /// </summary>
        public static int LayerTileCount = Width * Height;

        /// <summary>
        /// Neighbor offsets indexed by direction minus one for directions 1 to 9; entry 4
        /// (direction 5) gives this chunk itself, so the eight-neighbor loops skip it.
        /// </summary>
        private static TileUtil.Point[] pieceOffset = TileUtil.AroundOffset;

        /// <summary>
        /// Neighbor lookup for one edge or corner region: for each of the eight neighbor slots, the
        /// chunk in Build's pieces array that holds the neighbor (NearPieces, default 5) and the
        /// offset added to the tile's local x,y to address it inside that chunk (NearPoint).
        /// </summary>
        private class Quick
        {
            public int[] NearPieces = new int[8];
            public TileUtil.Point[] NearPoint = new TileUtil.Point[8];
        }

        /// <summary>
        /// Redirects neighbor slot pieceDirection of region quickDirection to chunk direction and
        /// shifts its offset by one chunk width or height, so the coordinate lands inside that
        /// chunk. The slot index skips direction 5: directions 1–4 map to 0–3 and 6–9 map to 4–7.
        /// Direction 4 adds Width, turning local x = -1 into x = 7, and direction 8 subtracts
        /// Height, turning y = 8 into y = 0.
        /// </summary>
        private static void setNearPiece(Quick[] quicks, int quickDirection, int pieceDirection, int direction)
        {
            var quick = quicks[quickDirection - 1];
            var index = pieceDirection >= 5 ? pieceDirection - 2 : pieceDirection - 1;
            quick.NearPieces[index] = direction;

            var x = 0;
            var y = 0;
            switch (direction)
            {
                case 1: x = Width; y = Height; break;
                case 2: y = Height; break;
                case 3: x = -Width; y = Height; break;
                case 4: x = Width; break;
                case 6: x = -Width; break;
                case 7: x = Width; y = -Height; break;
                case 8: y = -Height; break;
                case 9: x = -Width; y = -Height; break;
            }
            quick.NearPoint[index].X += x;
            quick.NearPoint[index].Y += y;

        }
        /// <summary>
        /// Common case where the neighbor slot reads from the chunk lying in the same direction.
        /// </summary>
        private static void setNearPiece(Quick[] quicks, int quickDirection, int pieceDirection)
        {
            setNearPiece(quicks, quickDirection, pieceDirection, pieceDirection);
        }

        /// <summary>
        /// Built once and shared by all pieces; indexed by region number minus one.
        /// </summary>
        private static Quick[] quicks = createQuick();

        private static Quick[] createQuick()
        {
            // Every slot starts as "read chunk 5 at the plain neighbor offset"; the calls below
            // override only the slots that cross a chunk border for each region.
            var quicks = new Quick[9];

            for (var i = 0; i < quicks.Length; i++)
            {
                var quick = new Quick();
                for (int j = 0; j < quick.NearPieces.Length; j++)
                {
                    quick.NearPieces[j] = 0x5;
                    quick.NearPoint[j] = new TileUtil.Point(pieceOffset[j >= 4 ? j + 1 : j]);
                }
                quicks[i] = quick;
            }
            // Region 1 (tile (0,0)) has five neighbors outside the chunk: slots 1, 2 and 4 read
            // the chunks in those directions, while slots 3 and 7, whose neighbors share a row or
            // column with this chunk, read chunks 2 and 4.
            setNearPiece(quicks, 1, 1);
            setNearPiece(quicks, 1, 2);
            setNearPiece(quicks, 1, 4);
            setNearPiece(quicks, 1, 3, 2);
            setNearPiece(quicks, 1, 7, 4);

            // Region 2 (top row, x = 1..6) crosses only into chunk 2, for slots 1, 2 and 3; the
            // other regions follow the same pattern, and region 5 keeps all defaults.
            setNearPiece(quicks, 2, 2);
            setNearPiece(quicks, 2, 1, 2);
            setNearPiece(quicks, 2, 3, 2);

            setNearPiece(quicks, 3, 3);
            setNearPiece(quicks, 3, 2);
            setNearPiece(quicks, 3, 6);
            setNearPiece(quicks, 3, 1, 2);
            setNearPiece(quicks, 3, 9, 6);

            setNearPiece(quicks, 4, 4);
            setNearPiece(quicks, 4, 1, 4);
            setNearPiece(quicks, 4, 7, 4);


            setNearPiece(quicks, 6, 6);
            setNearPiece(quicks, 6, 3, 6);
            setNearPiece(quicks, 6, 9, 6);

            setNearPiece(quicks, 7, 7);
            setNearPiece(quicks, 7, 4);
            setNearPiece(quicks, 7, 8);
            setNearPiece(quicks, 7, 1, 4);
            setNearPiece(quicks, 7, 9, 8);

            setNearPiece(quicks, 8, 8);
            setNearPiece(quicks, 8, 7, 8);
            setNearPiece(quicks, 8, 9, 8);

            setNearPiece(quicks, 9, 6);
            setNearPiece(quicks, 9, 8);
            setNearPiece(quicks, 9, 9);
            setNearPiece(quicks, 9, 7, 8);
            setNearPiece(quicks, 9, 3, 6);

            return quicks;
        }

        /// <summary>
        /// Re-renders the terrain of local tile (x, y) from world data. Neighbors are read straight
        /// from TiledMapData at world coordinates, so no Quick table or chunk lookup is needed. The
        /// old display is removed before drawing.
        /// </summary>
        public void UpdateTerrain(TiledMapData data, int x, int y)
        {
            var tileX = x + Left;
            var tileY = y + Top;
            var tile = data.GetTerrain(tileX, tileY);
            Tiles[y, x].RemoveTerrainDisplay();
            if (tile.Alone)
            {
                setTerrain(x, y, tile);
                return;
            }
            var nears = new Tile[8];
            for (var i = 0; i < nears.Length; i++)
            {
                var p = TileUtil.AroundOffset2[i];
                nears[i] = data.GetTerrain(tileX + p.X, tileY + p.Y);
            }
            setTerrain(x, y, tile, nears);
        }

        /// <summary>
        /// Placement-layer version of UpdateTerrain; an Empty placement clears the renderer's
        /// placement instead of drawing one.
        /// </summary>
        public void UpdateSelfPlacement(TiledMapData data, int x, int y)
        {
            var tileX = x + Left;
            var tileY = y + Top;
            var tile = data.GetPlacement(tileX, tileY);
            Tiles[y, x].RemovePlacementDisplay(false);
            if (tile == Tile.Empty)
            {
                Tiles[y, x].ClearPlacement();
                return;
            }
            if (tile.Alone)
            {
                setPlacement(x, y, tile);
                return;
            }
            var nears = new Tile[8];
            for (var i = 0; i < nears.Length; i++)
            {
                var p = TileUtil.AroundOffset2[i];
                nears[i] = data.GetPlacement(tileX + p.X, tileY + p.Y);
            }
            setPlacement(x, y, tile, nears);
        }

        /// <summary>
        /// Meant for tiles around a changed one: only connected placements (neither Empty nor
        /// Alone) depend on their neighbors, so all others are left as they are.
        /// </summary>
        public void UpdateAroundPlacement(TiledMapData data, int x, int y)
        {
            var tileX = x + Left;
            var tileY = y + Top;
            var tile = data.GetPlacement(tileX, tileY);
            if (tile == Tile.Empty) return;
            if (tile.Alone) return;
            {
                Tiles[y, x].RemovePlacementDisplay(false);
                var nears = new Tile[8];
                for (var i = 0; i < nears.Length; i++)
                {
                    var p = TileUtil.AroundOffset2[i];
                    nears[i] = data.GetPlacement(tileX + p.X, tileY + p.Y);
                }
                setPlacement(x, y, tile, nears);
            }
        }

        /// <summary>
        /// Indexed [y, x]; entries stay null until Prepare runs.
        /// </summary>
        public TileRenderer[,] Tiles = new TileRenderer[Height, Width];

        /// <summary>
        /// Draws the regions of this chunk that can be drawn now and have not been drawn yet.
        /// pieces[1..9] hold the surrounding chunks (index 0 is unused), a null entry counts as
        /// unavailable, and a null center ends the call. setCompleteStatus comes last in each
        /// &amp;&amp; chain, so a region is claimed only after its required chunks are found, and a
        /// later Build call draws the remaining regions.
        /// </summary>
        public void Build(TiledMapData data)
        {
            Prepare();
            if (isAllCompleted()) return;
            var pieces = new TiledPieceData[10];
            for (int i = 1; i < pieces.Length; i++)
            {
                pieces[i] = data.GetPiece(IndexX + pieceOffset[i - 1].X, IndexY + pieceOffset[i - 1].Y, int.MaxValue);
            }
            if (pieces[5] == null)
            {
                return;
            }

            // Scratch buffer reused for every tile in this call; each use fills all eight slots
            // before reading them.
            var nearTiles = new Tile[8];

            // Left column (x = 0): rows 1–6 need only chunk 4, while the corners also need the
            // chunks reached diagonally, e.g. (0,7) needs chunks 7 and 8.
            if (pieces[4] != null)
            {
                if (pieces[7] != null
                    && pieces[8] != null
                    && setCompleteStatus(7))
                {
                    setTerrain(0, 7, pieces, 7, nearTiles);
                }
                if (pieces[1] != null && pieces[2] != null && setCompleteStatus(1))
                {
                    setTerrain(0, 0, pieces, 1, nearTiles);
                }
                if (setCompleteStatus(4))
                {
                    for (int i = 1; i < 7; i++)
                    {
                        setTerrain(0, i, pieces, 4, nearTiles);
                    }

                }

            }

            if (pieces[8] != null)
            {
                if (setCompleteStatus(8))
                {
                    for (int i = 1; i < 7; i++)
                    {
                        setTerrain(i, 7, pieces, 8, nearTiles);
                    }
                }
                if (pieces[9] != null && pieces[6] != null && setCompleteStatus(9))
                {
                    setTerrain(7, 7, pieces, 9, nearTiles);
                }
            }
            if (pieces[2] != null)
            {
                if (setCompleteStatus(2))
                {
                    for (int i = 1; i < 7; i++)
                    {
                        setTerrain(i, 0, pieces, 2, nearTiles);
                    }
                }
                if (pieces[6] != null && pieces[3] != null && setCompleteStatus(3))
                {
                    setTerrain(7, 0, pieces, 3, nearTiles);
                }
            }
            if (pieces[6] != null && setCompleteStatus(6))
            {
                for (int i = 1; i < 7; i++)
                {
                    setTerrain(7, i, pieces, 6, nearTiles);
                }
            }

            // Interior tiles (x and y in 1..6) have all their neighbors in the center chunk, so no
            // other chunk is required.
            if (setCompleteStatus(5))
            {
                for (int y = 1; y < 7; y++)
                {
                    for (int x = 1; x < 7; x++)
                    {
                        setTerrain(x, y, pieces[5], nearTiles);
                    }
                }
            }

        }

        /// <summary>
        /// Claims a region bit: returns true only the first time since the last Clear, and sets the
        /// bit either way. For example, bit 7 gives mask 0x40.
        /// </summary>
        private bool setCompleteStatus(int bit)
        {
            var mask = 1 << (bit - 1);
            var b = (CompleteStatus & mask) == 0;
            CompleteStatus |= mask;
            return b;
        }

        /// <summary>
        /// True only when bit 0x200 of CompleteStatus is set, which makes Build return before
        /// fetching any chunks.
        /// </summary>
        private bool isAllCompleted()
        {
            return (CompleteStatus & 0x200) == 0x200;
        }

        /// <summary>
        /// Collects the eight neighbors of an edge tile across chunks: slot i reads chunk
        /// NearPieces[i] at (x, y) plus NearPoint[i]. For tile (0,3) in region 4, a slot offset of
        /// (-1,0) shifted by +Width reads chunk 4 at (7,3).
        /// </summary>
        private void getNearTerrains(TiledPieceData[] pieces, Quick q, Tile[] nearTiles, int x, int y)
        {
            for (int i = 0, c = nearTiles.Length; i < c; i++)
            {
                var currentX = q.NearPoint[i].X + x;
                var currentY = q.NearPoint[i].Y + y;
                nearTiles[i] = pieces[q.NearPieces[i]].GetTerrain(currentY * Width + currentX);
            }
        }

        /// <summary>
        /// Placement-layer counterpart; it reads Placements directly, whereas terrain goes through
        /// GetTerrain's floor-over-base choice.
        /// </summary>
        private void getNearThings(TiledPieceData[] pieces, Quick q, Tile[] nearTiles, int x, int y)
        {
            for (int i = 0, c = nearTiles.Length; i < c; i++)
            {
                var currentX = q.NearPoint[i].X + x;
                var currentY = q.NearPoint[i].Y + y;
                nearTiles[i] = pieces[q.NearPieces[i]].Placements[currentY * Width + currentX];
            }
        }

        /// <summary>
        /// Index deltas of the eight neighbors in a row-major layer 8 tiles wide, row above first.
        /// They are valid only for tiles with 1 ≤ x, y ≤ 6; elsewhere they wrap into another row or
        /// leave the array.
        /// </summary>
        private static int[] quickNears = new int[] {
                -Width - 1,
                -Width,
                -Width + 1,
                -1,
                1,
                Width - 1,
                Width,
                Width + 1
            };

        /// <summary>
        /// Fast path for interior tiles: the neighbors are at center + quickNears[i]. For center 9,
        /// tile (1,1), this reads offsets 0, 1, 2, 8, 10, 16, 17 and 18.
        /// </summary>
        private void getNearTerrains(TiledPieceData piece, Tile[] nearTiles, int center)
        {
            for (int i = 0, c = nearTiles.Length; i < c; i++)
            {
                nearTiles[i] = piece.GetTerrain(center + quickNears[i]);
            }
        }

        private void getNearThings(TiledPieceData piece, Tile[] nearTiles, int center)
        {
            for (int i = 0, c = nearTiles.Length; i < c; i++)
            {
                nearTiles[i] = piece.Placements[center + quickNears[i]];
            }
        }

        /// <summary>
        /// Draws one edge or corner tile of the center chunk pieces[5], using the Quick table of
        /// region type for its neighbors. Terrain is drawn first. An Empty placement leaves the
        /// placement layer untouched, and Alone tiles skip the neighbor scan.
        /// </summary>
        private void setTerrain(int x, int y, TiledPieceData[] pieces, int type, Tile[] nearTiles)
        {
            var q = quicks[type - 1];
            var offset = y * Width + x;
            var tile = pieces[5].GetTerrain(offset);
            if (!tile.Alone)
            {
                getNearTerrains(pieces, q, nearTiles, x, y);
                setTerrain(x, y, tile, nearTiles);
            }
            else
            {
                setTerrain(x, y, tile);
            }
            var p = pieces[5].Placements[offset];
            if (p != Tile.Empty)
            {
                if (p.Alone)
                {
                    setPlacement(x, y, p);
                    return;
                }

                getNearThings(pieces, q, nearTiles, x, y);
                setPlacement(x, y, p, nearTiles);
            }
        }

        public GameObject GetTerrainGameObject(int x, int y)
        {
            return Tiles[y, x]?.TerrainDisplay?.gameObject;
        }

        /// <summary>
        /// Interior version of the method above, indexing neighbors inside the single center chunk.
        /// </summary>
        private void setTerrain(int x, int y, TiledPieceData piece, Tile[] nearTiles)
        {
            var offset = y * Width + x;
            var tile = piece.GetTerrain(offset);
            if (!tile.Alone)
            {
                getNearTerrains(piece, nearTiles, offset);
                setTerrain(x, y, tile, nearTiles);
            }
            else
            {
                setTerrain(x, y, tile);
            }
            var p = piece.Placements[offset];
            if (p != Tile.Empty)
            {
                if (p.Alone)
                {
                    setPlacement(x, y, p);
                    return;
                }

                getNearThings(piece, nearTiles, offset);
                setPlacement(x, y, p, nearTiles);
            }
        }

        /// <summary>
        /// Bit ni is set when neighbor ni has a SortIndex at or above this tile's. The remap keeps
        /// bits 0–3 and moves bits 4–7 up one place, leaving bit 4 empty for the center so the flag
        /// reads as a 3×3 grid: all eight set gives 0xFF → 0x0F | 0x1E0 = 0x1EF.
        /// </summary>
        private void setTerrain(int x, int y, Tile tile, Tile[] nearTiles)
        {
            var flag = 0x0;
            for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
            {
                if (tile.SortIndex <= nearTiles[ni].SortIndex)
                {
                    flag |= (1 << ni);
                }
            }
            flag = (flag & 0x0f) | ((flag & 0xf0) << 1);
            Tiles[y, x].RenderTerrain(tile, flag);
        }

        private void setTerrain(int x, int y, Tile tile)
        {
            Tiles[y, x].RenderTerrain(tile);
        }

        /// <summary>
        /// Connected placements pass an 8-bit neighbor mask to RenderWall, with no center gap
        /// unlike terrain. Walls and ramparts connect only to their own type, long tables to any
        /// long-table type, fences also to doors, and LinkSelfFence to its exact type; any other
        /// type is drawn without neighbor flags.
        /// </summary>
        private void setPlacement(int x, int y, Tile center, Tile[] nearTiles)
        {
            var type = center.Type;
            if (type == TileType.Wall)
            {
                var flag = 0x0;
                for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
                {
                    if (nearTiles[ni].Type == TileType.Wall)
                    {
                        flag |= (1 << ni);
                    }
                }

                Tiles[y, x].RenderWall(center, flag);
                return;
            }
            if (Keplerth.Tiles.IsLongTable(type))
            {
                var flag = 0x0;
                for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
                {
                    if (Keplerth.Tiles.IsLongTable(nearTiles[ni].Type))
                    {
                        flag |= (1 << ni);
                    }
                }

                Tiles[y, x].RenderWall(center, flag);
                return;
            }
            if (type == TileType.Fence)
            {
                var flag = 0x0;
                for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
                {
                    if (nearTiles[ni].Type == TileType.Fence || nearTiles[ni].Type == TileType.Door)
                    {
                        flag |= (1 << ni);
                    }
                }

                Tiles[y, x].RenderWall(center, flag);
                return;
            }

            if (type == TileType.LinkSelfFence)
            {
                var flag = 0x0;
                for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
                {
                    if (nearTiles[ni].Type == type)
                    {
                        flag |= (1 << ni);
                    }
                }

                Tiles[y, x].RenderWall(center, flag);
                return;
            }

			if (type == TileType.WallRampart)
			{
				var flag = 0x0;
				for (int ni = 0, c = nearTiles.Length; ni < c; ni++)
				{
					if (nearTiles[ni].Type == TileType.WallRampart)
					{
						flag |= (1 << ni);
					}
				}

				Tiles[y, x].RenderWall(center, flag);
				return;
			}

			Tiles[y, x].RenderPlacement(center);
        }

        /// <summary>
        /// Used for Alone placements, which ignore their neighbors.
        /// </summary>
        private void setPlacement(int x, int y, Tile center)
        {
            Tiles[y, x].RenderPlacementAt(center);
        }

        /// <summary>
        /// Creates one TileRenderer per tile at world position (Left + x, Top + y), so Left and Top
        /// must be set first; it runs only once per instance.
        /// </summary>
        public void Prepare()
        {
            if (Prepared) return;
            Prepared = true;
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Tiles[y, x] = new TileRenderer(this, Left + x, Top + y);
                }
            }
        }

        /// <summary>
        /// Moves this piece to another chunk index, reusing existing renderers by resetting their
        /// world positions. CompleteStatus is not cleared here; Clear does that.
        /// </summary>
        public void Reset(int indexX, int indexY)
        {
            IndexX = indexX;
            IndexY = indexY;

            Left = IndexX * Width;
            Top = IndexY * Height;

            if (!Prepared)
            {
                Prepare();
            }
            else
            {
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        Tiles[y, x].Reset(Left + x, Top + y);
                    }
                }
            }

        }

        public void Clear()
        {
            CompleteStatus = 0;
        }

        public bool Rendered = true;

        public bool Prepared { get => prepared; set => prepared = value; }
        public TiledMap Map;
    }
}
