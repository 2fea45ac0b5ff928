using System.Collections.Generic;
using DataBase;
using Quavora;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// The live tile map of the running world (Config.TiledMap). The tiles live in TiledMapData
    /// (pieces of 8x8 per floor); this component shows the pieces around the camera as TiledPiece
    /// displays, changes tiles and redraws them, and keeps the A* view of the shown area.
    /// Saving a change is the caller's part (Structure); the map only holds and shows it.
    /// </summary>
    public class TiledMap : MonoBehaviour
    {
        /// <summary>
        /// One cell of the view: the renderer of the tile shown there.
        /// </summary>
        public class _Tile
        {
            public TileRenderer Value;
        }

        /// <summary>
        /// The items of one chest, serialized as the network sends them.
        /// </summary>
        public class BagData
        {
            public int ChestId;
            public byte[] Data;
        }

        /// <summary>
        /// Walkability of the view for AStar, indexed [row, column]: 1 walkable, -1 blocked. Cell
        /// (x, y) is tile (viewLeft + x, viewTop + y).
        /// </summary>
        public static int[,] AStartMap;
        public static int viewWidth;
        public static int viewHeight;
        private static int viewLeft;
        private static int viewTop;
        /// <summary>
        /// Off while the floor changes: the view and the A* map are then left as they are.
        /// </summary>
        public static bool IsUpdateMap = true;

        private const int DeepWaterTerrainId = 2;
        /// <summary>
        /// CompleteStatus of a TiledPiece whose nine regions are all drawn.
        /// </summary>
        private const int AllRegions = 0x1FF;

        /// <summary>
        /// Pieces shown on each side of the centre piece at least; a larger camera view shows more.
        /// </summary>
        public int PieceRange = 2;
        private TiledMapData mapData;
        private TileSprites sprites;

        private Dictionary<ulong, TiledPiece> shownPieces = new Dictionary<ulong, TiledPiece>();
        private Stack<TiledPiece> freePieces = new Stack<TiledPiece>();
        private _Tile[,] view = new _Tile[0, 0];
        private int rangeX, rangeY;
        private int centreX = int.MinValue, centreY = int.MinValue;
        private bool needBuild;

        void Awake()
        {
            mapData = GetComponent<TiledMapData>();
            sprites = GetComponentInChildren<TileSprites>();
            mapData.OnPieceLoaded += OnPieceLoaded;
        }

        void Start()
        {
            ResetMap(false);
        }

        void Update()
        {
            if (!IsUpdateMap)
                return;
            UpdateView();
        }

        #region View

        /// <summary>
        /// Sizes the view from the camera and shows it anew, in this call when immediately is set,
        /// otherwise on the next frame.
        /// </summary>
        public void ResetMap(bool immediately)
        {
            rangeX = rangeY = PieceRange;
            Camera cam = Camera.main;
            if (cam != null)
            {
                // Half the camera view in tiles (two per world unit), in whole pieces, plus one
                // piece so the tiles at the screen edge have their neighbours drawn.
                float halfHeight = cam.orthographicSize * 2;
                float halfWidth = halfHeight * Screen.width / Screen.height;
                rangeX = Mathf.Max(PieceRange, Mathf.CeilToInt(halfWidth / TiledPiece.Width) + 1);
                rangeY = Mathf.Max(PieceRange, Mathf.CeilToInt(halfHeight / TiledPiece.Height) + 1);
            }
            int width = (rangeX * 2 + 1) * TiledPiece.Width;
            int height = (rangeY * 2 + 1) * TiledPiece.Height;
            view = new _Tile[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    view[y, x] = new _Tile();
            AStartMap = new int[height, width];
            viewWidth = width;
            viewHeight = height;
            // The next UpdateView moves the view wherever the centre is.
            centreX = int.MinValue;
            if (immediately)
                UpdateView();
        }

        /// <summary>
        /// Hides every shown piece and drops the tiles of the current floor; they are built again
        /// (from the generator and Structure, or the server) when shown.
        /// </summary>
        public void ClearData()
        {
            foreach (TiledPiece piece in shownPieces.Values)
                HidePiece(piece);
            shownPieces.Clear();
            foreach (_Tile tile in view)
                tile.Value = null;
            mapData.Pieces.Clear();
            centreX = int.MinValue;
        }

        private void UpdateView()
        {
            Vector3 centre;
            if (!GetViewCentre(out centre))
                return;
            int indexX, indexY;
            TileUtil.PieceIndexOf(Structure.WorldPosToAbsPos(centre.x), Structure.WorldPosToAbsPos(centre.y), out indexX, out indexY);
            if (indexX != centreX || indexY != centreY)
                MoveView(indexX, indexY);
            if (needBuild)
            {
                needBuild = false;
                foreach (TiledPiece piece in shownPieces.Values)
                {
                    if (piece.CompleteStatus != AllRegions)
                        piece.Build(mapData);
                }
            }
        }

        private bool GetViewCentre(out Vector3 centre)
        {
            Camera cam = Camera.main;
            if (cam != null)
            {
                centre = cam.transform.position;
                return true;
            }
            if (Config.PlayerObj != null)
            {
                centre = Config.PlayerObj.transform.position;
                return true;
            }
            centre = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Shows the pieces within range of piece (indexX, indexY), hides the others and asks for
        /// the tiles of the new ones.
        /// </summary>
        private void MoveView(int indexX, int indexY)
        {
            centreX = indexX;
            centreY = indexY;
            viewLeft = (indexX - rangeX) * TiledPiece.Width;
            viewTop = (indexY - rangeY) * TiledPiece.Height;

            List<ulong> gone = new List<ulong>();
            foreach (var pair in shownPieces)
            {
                if (Mathf.Abs(pair.Value.IndexX - indexX) > rangeX || Mathf.Abs(pair.Value.IndexY - indexY) > rangeY)
                    gone.Add(pair.Key);
            }
            foreach (ulong key in gone)
            {
                HidePiece(shownPieces[key]);
                shownPieces.Remove(key);
            }

            for (int iy = indexY - rangeY; iy <= indexY + rangeY; iy++)
            {
                for (int ix = indexX - rangeX; ix <= indexX + rangeX; ix++)
                {
                    ulong key = TileUtil.KeyOfIndex(ix, iy);
                    TiledPiece piece;
                    if (!shownPieces.TryGetValue(key, out piece))
                    {
                        piece = ShowPiece(ix, iy);
                        shownPieces.Add(key, piece);
                    }
                    for (int y = 0; y < TiledPiece.Height; y++)
                        for (int x = 0; x < TiledPiece.Width; x++)
                            view[piece.Top + y - viewTop, piece.Left + x - viewLeft].Value = piece.Tiles[y, x];
                }
            }
            // Loaded once every piece is shown. A piece that comes later from the server is built
            // when it arrives (OnPieceLoaded).
            for (int iy = indexY - rangeY; iy <= indexY + rangeY; iy++)
                for (int ix = indexX - rangeX; ix <= indexX + rangeX; ix++)
                    mapData.LoadPiece(ix, iy);
            needBuild = true;
        }

        private TiledPiece ShowPiece(int indexX, int indexY)
        {
            TiledPiece piece = freePieces.Count > 0 ? freePieces.Pop() : new TiledPiece { Map = this, Sprites = sprites };
            piece.Reset(indexX, indexY);
            piece.Clear();
            foreach (TileRenderer tile in piece.Tiles)
            {
                tile.AttachTerrain();
                tile.AttachPlacement();
            }
            return piece;
        }

        private void HidePiece(TiledPiece piece)
        {
            foreach (TileRenderer tile in piece.Tiles)
            {
                tile.DetachTerrain();
                tile.DetachPlacement();
            }
            freePieces.Push(piece);
        }

        private void OnPieceLoaded(int indexX, int indexY, int floor)
        {
            // The new piece and the edges of its shown neighbours can now be drawn.
            if (floor == Config.FloorIndex)
            {
                needBuild = true;
                // The creatures kept in the piece's tiles (placed by a structure, or saved there)
                // come to life with it.
                for (int y = 0; y < TiledPiece.Height; y++)
                    for (int x = 0; x < TiledPiece.Width; x++)
                        Structure.CreateCreature(indexX * TiledPiece.Width + x, indexY * TiledPiece.Height + y, floor);
            }
        }

        private TiledPiece GetShownPiece(int x, int y, out int localX, out int localY)
        {
            TiledPiece piece;
            localX = localY = 0;
            if (!shownPieces.TryGetValue(TileUtil.KeyOfTileIndex(x, y), out piece))
                return null;
            localX = x - piece.Left;
            localY = y - piece.Top;
            return piece;
        }

        /// <summary>
        /// The shown piece of tile (x, y) if the tile is drawn already. A tile that is not drawn
        /// yet gets its current data when TiledPiece.Build reaches its region.
        /// </summary>
        private TiledPiece GetDrawnPiece(int x, int y, out int localX, out int localY)
        {
            TiledPiece piece = GetShownPiece(x, y, out localX, out localY);
            if (piece == null)
                return null;
            // Region 1..9 in keypad order as TiledPiece.Build numbers them: edge column/row or
            // inside.
            int column = localX == 0 ? 0 : localX == TiledPiece.Width - 1 ? 2 : 1;
            int row = localY == 0 ? 0 : localY == TiledPiece.Height - 1 ? 2 : 1;
            return (piece.CompleteStatus & (1 << (row * 3 + column))) != 0 ? piece : null;
        }

        private void RedrawPlacements(int x, int y)
        {
            foreach (TileUtil.Point p in TileUtil.AroundOffset)
            {
                int localX, localY;
                TiledPiece piece = GetDrawnPiece(x + p.X, y + p.Y, out localX, out localY);
                if (piece == null)
                    continue;
                // Connected placements (walls, fences) around the tile change their shape too.
                if (p.X == 0 && p.Y == 0)
                    piece.UpdateSelfPlacement(mapData, localX, localY);
                else
                    piece.UpdateAroundPlacement(mapData, localX, localY);
            }
        }

        private void RedrawTerrains(int x, int y)
        {
            // Ground edges blend with the eight tiles around.
            foreach (TileUtil.Point p in TileUtil.AroundOffset)
            {
                int localX, localY;
                TiledPiece piece = GetDrawnPiece(x + p.X, y + p.Y, out localX, out localY);
                if (piece != null)
                    piece.UpdateTerrain(mapData, localX, localY);
            }
        }

        #endregion

        #region Tiles

        private TiledPieceData GetPieceData(int x, int y, int floor)
        {
            return mapData.GetPiece(TileUtil.KeyOfTileIndex(x, y), floor);
        }

        /// <summary>
        /// Puts tile on the placement layer at (x, y) of floor and redraws it on the current floor.
        /// A tile whose piece is not loaded is left to Structure, which the piece reads when it
        /// loads. isServerChange marks a change that came from the network; the map shows it alike.
        /// </summary>
        public void SetPlacement(int x, int y, Tile tile, int floor = int.MaxValue, bool isServerChange = false)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;
            TiledPieceData data = GetPieceData(x, y, floor);
            if (data == null)
                return;
            data.SetPlacement(x - data.Left, y - data.Top, tile);
            if (floor == Config.FloorIndex)
                RedrawPlacements(x, y);
        }

        /// <summary>
        /// Puts tile (a ground tile, or Tile.Empty) on the ground layer of the current floor.
        /// </summary>
        public void SetTerrain(int x, int y, Tile tile, bool isServerChange = false)
        {
            TiledPieceData data = GetPieceData(x, y, int.MaxValue);
            if (data == null)
                return;
            data.SetTerrain(x - data.Left, y - data.Top, tile);
            RedrawTerrains(x, y);
        }

        /// <summary>
        /// Puts tile (a floor tile, or Tile.Empty) on the floor layer of the current floor; a floor
        /// hides the ground under it.
        /// </summary>
        public void SetFloor(int x, int y, Tile tile, bool isServerChange = false)
        {
            TiledPieceData data = GetPieceData(x, y, int.MaxValue);
            if (data == null)
                return;
            data.SetFloor(x - data.Left, y - data.Top, tile);
            RedrawTerrains(x, y);
        }

        /// <summary>
        /// The placement at (x, y) of floor. Where the piece is not loaded here (another floor on
        /// the server, or far away) the tile is built from the saved Structure data.
        /// </summary>
        public Tile GetPlacementTile(int x, int y, int floor = int.MaxValue)
        {
            if (floor == int.MaxValue)
                floor = Config.FloorIndex;
            TiledPieceData data = GetPieceData(x, y, floor);
            if (data != null)
                return data.GetPlacement(x - data.Left, y - data.Top);

            OneTileData saved = Structure.GetOneTileData(x, y, floor);
            if (saved.Placement <= 0 || !ConfigPlacement.Table.ContainsKey(saved.Placement))
                return Tile.Empty;
            Tile tile = saved.FurnitureDirector > 0
                ? Tile.Tiles.GetFurniture((uint)saved.Placement, saved.FurnitureDirector)
                : Tile.Tiles.GetThing((uint)saved.Placement);
            tile.ChestId = saved.ChestId;
            tile.GrowTime = saved.GrowTime;
            tile.DisableTime = saved.DisableTime;
            tile.Default1 = saved.Default1;
            tile.Default2 = saved.Default2;
            return tile;
        }

        /// <summary>
        /// The ground tile at (x, y) of the current floor, without the floor layer; Tile.Empty
        /// where the piece is not loaded.
        /// </summary>
        public Tile GetBaseTile(int x, int y)
        {
            TiledPieceData data = GetPieceData(x, y, int.MaxValue);
            if (data == null)
                return Tile.Empty;
            return data.GetBase(x - data.Left, y - data.Top);
        }

        public GameObject GetPlacementGameObject(int x, int y)
        {
            int localX, localY;
            TiledPiece piece = GetShownPiece(x, y, out localX, out localY);
            if (piece == null)
                return null;
            TiledObject display = piece.Tiles[localY, localX].PlacementDisplay;
            return display == null ? null : display.gameObject;
        }

        public GameObject GetTerrainGameObject(int x, int y)
        {
            int localX, localY;
            TiledPiece piece = GetShownPiece(x, y, out localX, out localY);
            if (piece == null)
                return null;
            return piece.GetTerrainGameObject(localX, localY);
        }

        public OneTileData GetOneTileData(int x, int y, int floor)
        {
            return Structure.GetOneTileData(x, y, floor);
        }

        /// <summary>
        /// The chest at (x, y) of floor with its items, or null when the tile has no chest yet.
        /// </summary>
        public BagData GetBagData(int x, int y, int floor)
        {
            int chestId = GetPlacementTile(x, y, floor).ChestId;
            if (chestId == 0)
                return null;
            return new BagData { ChestId = chestId, Data = Messages.Serialize(ItemsDatas.Bag(chestId, floor)) };
        }

        /// <summary>
        /// The placement id of the floor layer at (x, y), 0 for none.
        /// </summary>
        public int ExistsFloor(int x, int y)
        {
            return mapData.GetFloor(x, y).PlacementId;
        }

        /// <summary>
        /// The id of the first placement in the width x height cells from (x, y) up and right, 0
        /// when they are all free.
        /// </summary>
        public int ExistsPlacement(int x, int y, int width, int height, bool isLog = false)
        {
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    int id = mapData.GetPlacement(i, j).PlacementId;
                    if (id != 0)
                    {
                        if (isLog)
                            Debug.Log("ExistsPlacement " + i + "," + j + ": " + id);
                        return id;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The placement a covering placement would meet in the cells: the first one that cannot
        /// be replaced, else the first replaceable one (grass, flowers), else 0.
        /// </summary>
        public int ExistsSmallPlacement(int x, int y, int width, int height, bool isLog = false)
        {
            int small = 0;
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    Tile tile = mapData.GetPlacement(i, j);
                    if (tile.PlacementId == 0)
                        continue;
                    if (isLog)
                        Debug.Log("ExistsSmallPlacement " + i + "," + j + ": " + tile.PlacementId);
                    if (!tile.CanReplace)
                        return tile.PlacementId;
                    if (small == 0)
                        small = tile.PlacementId;
                }
            }
            return small;
        }

        /// <summary>
        /// Whether any of the cells shows water (a floor laid over water hides it).
        /// </summary>
        public bool ExistsWater(int x, int y, int width, int height, bool isLog = false)
        {
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    if (PlacementSetup.IsWater(mapData.GetTerrain(i, j).TerrainId))
                    {
                        if (isLog)
                            Debug.Log("ExistsWater " + i + "," + j);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The tiles of deep water around (x, y), as flat pairs x0, y0, x1, y1, ...
        /// </summary>
        public List<int> AroundDeepWater(int x, int y)
        {
            List<int> deep = new List<int>();
            foreach (TileUtil.Point p in TileUtil.AroundOffset2)
            {
                if (GetBaseTile(x + p.X, y + p.Y).TerrainId == DeepWaterTerrainId)
                {
                    deep.Add(x + p.X);
                    deep.Add(y + p.Y);
                }
            }
            return deep;
        }

        #endregion

        #region A*

        /// <summary>
        /// Starts the path search of onwer's AI towards its lastTargetPos. The server thread fills
        /// AStartMap (UpdateAStarMap), searches, and leaves the points in onwer.aiCon.astarPath.
        /// </summary>
        public static void GetAStarPath(Character onwer)
        {
            Vector3 from = onwer.transform.position;
            Vector3 to = onwer.aiCon.lastTargetPos;
            PointData start = new PointData { X = Structure.WorldPosToAbsPos(from.x) - viewLeft, Y = Structure.WorldPosToAbsPos(from.y) - viewTop };
            PointData end = new PointData { X = Structure.WorldPosToAbsPos(to.x) - viewLeft, Y = Structure.WorldPosToAbsPos(to.y) - viewTop };
            Config.TiledMap.mapData.server.GetAStarData(start, end, onwer);
        }

        /// <summary>
        /// Fills AStartMap from the tiles shown in the view for a search of source: a tile is
        /// walkable when its ground has speed and its placement lets creatures through. The tiles
        /// source stands on and heads for stay open, so a position rounded into a blocked tile
        /// still has a path.
        /// </summary>
        public void UpdateAStarMap(Character source)
        {
            if (!IsUpdateMap)
                return;
            _Tile[,] tiles = view;
            int[,] map = AStartMap;
            int height = Mathf.Min(tiles.GetLength(0), map.GetLength(0));
            int width = Mathf.Min(tiles.GetLength(1), map.GetLength(1));
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    TileRenderer tile = tiles[y, x].Value;
                    map[y, x] = tile != null && IsWalkable(tile.Terrain, tile.Placement) ? 1 : -1;
                }
            }
            OpenCell(map, source.transform.position);
            OpenCell(map, source.aiCon.lastTargetPos);
        }

        private static bool IsWalkable(Tile terrain, Tile placement)
        {
            if (terrain == Tile.Empty)
                return false;
            if (terrain.Type == TileType.Terrain && ConfigTerrain.getSpeedEffect(terrain.TerrainId) == 0)
                return false;
            return placement.CheckCanGo();
        }

        private static void OpenCell(int[,] map, Vector3 pos)
        {
            int x = Structure.WorldPosToAbsPos(pos.x) - viewLeft;
            int y = Structure.WorldPosToAbsPos(pos.y) - viewTop;
            if (x >= 0 && y >= 0 && y < map.GetLength(0) && x < map.GetLength(1))
                map[y, x] = 1;
        }

        #endregion
    }
}
