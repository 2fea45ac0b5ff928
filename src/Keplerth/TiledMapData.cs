/*
 * Holds generated map pieces in memory, keyed first by floor and then by a 64-bit piece key from
 * TileUtil, and reads and writes single tiles through them. A piece that is not held yet is loaded
 * in one of two ways: it is generated locally by SetPieceData, which stores it and raises
 * OnPieceLoaded, or in multiplayer it is requested over the network. Tile getters and setters turn
 * world tile coordinates into a piece key, look the piece up on the current floor, and pass
 * coordinates relative to the piece's Left and Top. A floor argument of int.MaxValue means
 * Config.FloorIndex.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class TiledMapData : MonoBehaviour
    {
        public const int UnknownTile = 255;
        public LocalServer server;
        /// <summary>
        /// Handlers receive piece indices, not tile coordinates.
        /// </summary>
        public delegate void PieceUpdated(int indexX, int indexY, int floor);
        public PieceUpdated OnPieceLoaded;
        public PieceUpdated OnPieceRemoved;

        public string DataDirectory;

        /// <summary>
        /// The current floor's pieces. The first access for a floor creates an empty dictionary, so
        /// this never returns null.
        /// </summary>
        public Dictionary<ulong, TiledPieceData> Pieces
        {
            get
            {
                if (!pieces.ContainsKey(Config.FloorIndex))
                    pieces.Add(Config.FloorIndex, new Dictionary<ulong, TiledPieceData>());
                return pieces[Config.FloorIndex];
            }
        }
        /// <summary>
        /// int.MaxValue goes through Pieces and so creates the current floor's dictionary if
        /// needed. Any other floor that is not held returns null and is not created.
        /// </summary>
        public Dictionary<ulong, TiledPieceData> GetPieces(int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                return Pieces;
            if (!pieces.ContainsKey(floor))
                return null;
            return pieces[floor];
        }
        //这个pieces 必须始终在内存中 哪怕是多人联机 也能保证附近瓷贴的始终存在
        private Dictionary<int, Dictionary<ulong, TiledPieceData>> pieces = new Dictionary<int, Dictionary<ulong, TiledPieceData>>();
        /// <summary>
        /// The key comes from the piece's own indices, and an existing piece under that key is
        /// replaced. With the default floor, GetPieces returns the non-null Pieces, so the Add
        /// branch runs only for explicit floors.
        /// </summary>
        public void PutPiece(TiledPieceData piece, int floor = int.MaxValue)
        {
            ulong key = TileUtil.KeyOfIndex(piece.IndexX, piece.IndexY);

            if (GetPieces(floor) == null)
                pieces.Add(floor, new Dictionary<ulong, TiledPieceData>());
            if (GetPieces(floor).ContainsKey(key))
                GetPieces(floor)[key] = piece;
            else
                GetPieces(floor).Add(key, piece);
        }
        /// <summary>
        /// Floor and piece-key pairs added while a piece waits for its structure area data; static,
        /// so shared across instances.
        /// </summary>
        public static List<Tuple<int, ulong>> WaitMapPieces = new List<Tuple<int, ulong>>();
        /// <summary>
        /// Returns false only when the piece is already held. True means it was generated, or
        /// queued with its area requested. Piece indices are scaled by 8 before snapping to a
        /// structure area, e.g. piece (3, -2) becomes (24, -16).
        /// </summary>
        public bool LoadPiece200X200(int indexX, int indexY, int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;

            //在这一区块的瓷贴 已经存在则返回重建失败
            if (GetPiece(indexX, indexY, floor) != null)
                return false;
            if (KNetworkManager.IsMultiple())
            {
                int indexXNew = indexX * 8;
                int indexYNew = indexY * 8;

                int x = Structure.GetStructurePos(indexXNew, StructureArea.width);
                int y = Structure.GetStructurePos(indexYNew, StructureArea.height);

                // Structure data for the area is already present, so the piece can be generated
                // now.
                if (CheckStructureLoaded(x, y, floor))
                    SetPieceData(indexX, indexY, floor);
                else
                {
                    ulong key = TileUtil.KeyOfIndex(indexX, indexY);

                    //有某个地图瓷贴存储在列表中，每次收到新的瓷贴信息时，将这些物品从将被删除的列表中移除
                    WaitMapPieces.Add(new Tuple<int, ulong>(floor, key));
                    // The first check for an area records it as requested and returns false. Only
                    // the first waiting piece in an area sends RequetMapData; later pieces in that
                    // area are only queued.
                    if (!CheckStructureRequested(x, y, floor))
                    {
                        Debug.Log("请求结构信息， X:" + x);
                        Debug.Log("请求结构信息， Y:" + y);
                        Messages.RequetMapData(floor, indexXNew, indexYNew);
                    }
                }
            }
            else   //单机
            {
                SetPieceData(indexX, indexY, floor);
            }

            return true;
        }
        public void LoadPiece(int indexX, int indexY, int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;

            //在这一区块的瓷贴 已经存在则返回重建失败
            if (GetPiece(indexX, indexY, floor) != null)
                return;
            // Only a multiplayer client outside the space floor asks the server. The server,
            // single player and the space floor generate locally. The request path stores nothing
            // here.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active && !PlayerSpace.IsInSpaceFloor(floor))
                Config.Messages.CmdRequestPieceData(floor, indexX, indexY, 0u);
            else
                SetPieceData(indexX, indexY, floor);
        }
        /// <summary>
        /// The default structureVersion is read from the area at indices times 8. The version
        /// selects the generator from Config.GetTiledMapCreate, which builds the piece for this
        /// floor. OnPieceLoaded is invoked directly, so it needs a handler before any piece is set.
        /// </summary>
        public void SetPieceData(int indexX, int indexY, int floor = int.MaxValue, int structureVersion = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;
            if (structureVersion == int.MaxValue)
                structureVersion = Structure.GetAreaVersion(indexX * 8, indexY * 8, floor);

            TiledPieceData piece = Config.GetTiledMapCreate(structureVersion).Create(indexX, indexY, floor);
            PutPiece(piece, floor);
            OnPieceLoaded(indexX, indexY, floor);
        }
        public bool CheckStructureLoaded(int x, int y, int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;

            ulong k = Structure.GetStructureAreaKey(x, y, floor);
            if (Structure.StructureDatas.ContainsKey(k))
                return true;
            return false;
        }
        /// <summary>
        /// This check has a side effect. The first call for an area stores true and returns false,
        /// so the caller sends a request; later calls return the stored flag.
        /// </summary>
        public bool CheckStructureRequested(int x, int y, int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;

            ulong k = Structure.GetStructureAreaKey(x, y, floor);
            if (!Structure.RequestStructureDatas.ContainsKey(k))
            {
                Structure.RequestStructureDatas.Add(k, true);
                return false;
            }
            return Structure.RequestStructureDatas[k];
        }

        public TiledPieceData GetPiece(int indexX, int indexY, int floor = int.MaxValue)
        {
            ulong key = TileUtil.KeyOfIndex(indexX, indexY);
            return GetPiece(key, floor);
        }
        /// <summary>
        /// Returns null when either the floor or the piece is not held. An explicit floor is not
        /// created here, which is why the lookup uses ?.
        /// </summary>
        public TiledPieceData GetPiece(ulong key, int floor = int.MaxValue)
        {
            TiledPieceData piece = null;
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;
            GetPieces(floor)?.TryGetValue(key, out piece);
            return piece;
        }
        /// <summary>
        /// Takes tile coordinates. A tile whose piece is not loaded counts as blocked; otherwise
        /// the tile blocks when its placement is a wall.
        /// </summary>
        public bool IsBlock(int x, int y)
        {
            ulong key = TileUtil.KeyOfTileIndex(x, y);
            TiledPieceData piece;
            if (!GetPieces().TryGetValue(key, out piece)) return true;
            int localX = x - piece.Left;
            int localY = y - piece.Top;
            return piece.GetPlacement(localX, localY).Type == TileType.Wall;
        }

        public bool SetFloor(int x, int y, Tile tile)
        {
            // Accepts floor tiles, or exactly the Tile.Empty instance so a floor can be cleared.
            // Any other tile throws.
            if (tile.Type != TileType.Floor && (object)tile != (object)Tile.Empty)
                throw new System.ArgumentException("不能在地板层设置其他瓷贴");
            // Returns false when the piece holding the tile is not loaded; nothing is loaded on
            // demand.
            ulong key = TileUtil.KeyPieceIndexOf(x, y, out _, out _);
            if (GetPieces().TryGetValue(key, out TiledPieceData pieceToSet))
            {
                pieceToSet.SetFloor((x - pieceToSet.Left), (y - pieceToSet.Top), tile);
                return true;
            }
            return false;
        }
        public bool SetTerrain(int x, int y, Tile tile)
        {
            if (tile.Type != TileType.Terrain)
                throw new System.ArgumentException("不能在地型层设置其他瓷贴");
            return _SetTerrain(x, y, tile);
        }
        /// <summary>
        /// Skips the type check, so FillTerrain can use it.
        /// </summary>
        private bool _SetTerrain(int x, int y, Tile tile)
        {
            ulong key = TileUtil.KeyPieceIndexOf(x, y, out _, out _);
            if (GetPieces().TryGetValue(key, out TiledPieceData pieceToSet))
            {
                pieceToSet.SetTerrain((x - pieceToSet.Left), (y - pieceToSet.Top), tile);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills a width by height block starting at (x, y). For example (10, 5, 3, 2) covers x 10
        /// to 12 and y 5 to 6. Tiles in unloaded pieces are skipped without notice.
        /// </summary>
        public void FillTerrain(int x, int y, int width, int height, Tile tile)
        {
            for (int ix = 0; ix < height; ix++)
                for (int iy = 0; iy < width; iy++)
                    _SetTerrain(x + iy, y + ix, tile);
        }
        /// <summary>
        /// Tiles in unloaded pieces read as Tile.Empty.
        /// </summary>
        public Tile GetTerrain(int x, int y)
        {
            ulong key = TileUtil.KeyPieceIndexOf(x, y, out _, out _);
            if (GetPieces().TryGetValue(key, out TiledPieceData piece))
                return piece.GetTerrain((x - piece.Left), (y - piece.Top));
            else
                return Tile.Empty;
        }
        public Tile GetFloor(int x, int y)
        {
            ulong key = TileUtil.KeyOfTileIndex(x, y);
            if (GetPieces().TryGetValue(key, out TiledPieceData piece))
                return piece.GetFloor((x - piece.Left), (y - piece.Top));
            else
                return Tile.Empty;
        }
        public Tile GetPlacement(int x, int y)
        {
            ulong key = TileUtil.KeyOfTileIndex(x, y);
            if (GetPieces().TryGetValue(key, out TiledPieceData piece))
                return piece.GetPlacement((x - piece.Left), (y - piece.Top));
            else
                return Tile.Empty;
        }
        /// <summary>
        /// Works like GetPlacement, but a missing piece also starts LoadPiece on the current floor
        /// and this call still returns Tile.Empty. Later calls see the tile once the piece arrives:
        /// at once when generated locally, after the server reply on a client.
        /// </summary>
        public Tile GetPlacementInBigRange(int x, int y)
        {
            ulong key = TileUtil.KeyOfTileIndex(x, y);
            if (GetPieces().TryGetValue(key, out TiledPieceData piece))
                return piece.GetPlacement((x - piece.Left), (y - piece.Top));
            else
            {
                TileUtil.PieceIndexOf(x, y, out int indexX, out int indexY);
                LoadPiece(indexX, indexY);
                return Tile.Empty;
            }
        }
    }
}
