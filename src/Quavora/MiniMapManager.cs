/*
 * Keeps the player's explored map as one texture record per cell, keyed by floor and cell origin,
 * along with saved side data: a waypoint, point marks, pet and creature icons, placements that
 * have an icon, and pet positions. LoadData must run before the rest is used. It reads toggles
 * from PlayerPrefs, loads the saved dictionaries and cell PNGs, builds the colour tables and
 * resyncs pets; files come from the multiplayer folder on a client and from the current world's
 * map folder otherwise. Tile edits go through SetMiniMap or ResetMiniMap, which recolour one cell
 * pixel, record placements and may raise a counter that makes Update redraw. Update redraws when
 * the doubled player position changes, refreshing the current cell and any neighbour near its
 * edges, then uploads the mask texture. SaveData writes the dictionaries back along the same
 * client-or-host split.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    /// <summary>
    /// 很多資料存目前的地圖上, miniMap也是 目前看起來會讀取目前地圖的保存資料
    /// 如果讀取地圖失敗, 就無法得到miniMap資料,
    /// </summary>
    public class MiniMapManager : MonoBehaviour
    {
        // UI相關
        public MiniMapUI MiniMapUI;
        public MiniMapGps MiniMapGps;

        /// <summary>
        /// Raw bytes of one transparent cell-sized RGBA32 texture, filled in Awake; being static,
        /// it is shared by every instance and set again by each Awake.
        /// </summary>
        public static byte[] emptyTextureBytes;

        // =================檔案資料=================
        private const string WaypointDataFilePath = "waypoint";
        /// <summary>
        /// Save-file names under the map or multiplayer folder; pet positions (MapPetDataFilePath)
        /// are read and written only on the host or single-player path.
        /// </summary>
        private const string PointMarkDataFilePath = "markpoint";
        private const string MiniMapPetDataFilePath = "miniMapPet";
        private const string MapPetDataFilePath = "mapPetData.dat";
        private const string MiniMapCreatureDataFilePath = "miniMapCreature";
        private const string MiniMapPlacementDataFilePath = "miniMapPlacement";
        /// <summary>
        /// Replaced wholesale by each load and by SetWaypoint, and handed out as-is by
        /// GetWaypointData.
        /// </summary>
        private WaypointData waypointData;

        /// <summary>
        /// Folder holding the per-cell PNGs, set by LoadMiniMapFiles to the minimap subfolder of
        /// either the multiplayer folder or the current world's map folder; it always ends with a
        /// slash.
        /// </summary>
        public string MiniMapFilePath { get; set; }

        // 大半徑
        public static int BigRadius = 36;

        public static int SmallRadius = 18;

        /// <summary>
        /// 地圖背後的MaskMiniMap半徑
        /// </summary>
        public static int MaskRadius = 36;

        /// <summary>
        /// Highest point-mark key seen so far; AddPointMarkData increments it before use, so new
        /// marks get keys above every loaded one.
        /// </summary>
        private int maxPointMarkDataIndex;
        /// <summary>
        /// Number of point-mark colours; a new mark's colour index wraps around at this count.
        /// </summary>
        private static int POINT_MARK_COLOR_COUNT = 6;
        /// <summary>
        /// Cell records keyed by "floor,left,botton". GetMiniMapData adds missing entries, so
        /// lookups grow this map. LoadMiniMapFiles replaces it with an empty one before reading the
        /// PNGs.
        /// </summary>
        private Dictionary<string, MiniMapData> miniMapDict = new Dictionary<string, MiniMapData>();

        // 轉換用 <placement Index, color>
        public Dictionary<int, Color> placementColorDict = new Dictionary<int, Color>();

        // 轉換用 <terrian Index, color>
        public Dictionary<int, Color> terrianColorDict = new Dictionary<int, Color>();

        // pointMark的儲存資料 <index, PointMarkData>
        private Dictionary<int, PointMarkData> pointMarkDataDict = new Dictionary<int, PointMarkData>();

        // 大地圖寵物圖示的儲存資料
        private Dictionary<int, MiniMapPetData> miniMapPetDataDict = new Dictionary<int, MiniMapPetData>();

        // 大地圖的怪物圖示儲存資料
        private Dictionary<int, MiniMapCreatureData> miniMapCreatureDataDict = new Dictionary<int, MiniMapCreatureData>();

        /// <summary>
        /// Placements that have a mini-map icon, keyed by GetPlacementKey; PlacementUpdate keeps it
        /// in step with tile edits.
        /// </summary>
        private Dictionary<string, MiniMapPlacementData> miniMapPlacementDataDict = new Dictionary<string, MiniMapPlacementData>();

        // 存取找寵物或是好友位置的方法,都存進「mapPetData.dat」
        private Dictionary<int, MapPetData> mapPetDataDict = new Dictionary<int, MapPetData>();
        //====================================================

        public void Awake()
        {
            // 該地圖大小的空資料
            var emptyTexture = new Texture2D(StructureArea.width, StructureArea.height, TextureFormat.RGBA32, false);
            emptyTexture.filterMode = FilterMode.Point; // 預設是雙性線Filter, 會導致地圖出現不該有的線段數值
            emptyTexture.wrapMode = TextureWrapMode.Repeat; // 也要設定邊緣超出後的重複
            // Every pixel is set to transparent before the raw bytes are taken, so the shared
            // bytes describe an unexplored cell.
            for (int x = 0; x < StructureArea.width; x++)
            for (int y = 0; y < StructureArea.width; y++)
                emptyTexture.SetPixel(x, y, Color.clear);

            // GetRawTextureData reads the CPU-side copy that SetPixel has already changed, so no
            // Apply is needed first; RGBA32 gives four bytes per pixel.
            emptyTextureBytes = emptyTexture.GetRawTextureData();

            // The mask buffer covers a square with sides of 2 × MaskRadius. With 36 that is 72 ×
            // 72 = 5184 colours, the same size as the texture made next, so SetPixels in
            // UpdateMiniMap matches it pixel for pixel.
            maskMiniMapColors = new Color[4 * MaskRadius * MaskRadius];
            maskMiniMapTextrue = new Texture2D(MaskRadius * 2, MaskRadius * 2);
            MaskMiniMap.texture = maskMiniMapTextrue;
        }

        private Color[] maskMiniMapColors;
        private Texture2D maskMiniMapTextrue;
        public RawImage MaskMiniMap;

        // =================toggle顯示=================
        public Dictionary<MiniMapToggleType, bool> miniMapToggleDict;

        // 當前位置
        private int tmpCurX, tmpCurY, tmpCurFloor;

        // 重製次數, 單純判斷是否在player旁邊
        private int tmpResetCount;

        // 座標要先放大 *2, 位置或重製次數有變才更新小地圖
        public void Update()
        {
            // Frames with no player character, or during fake loading, are skipped and the
            // position cache is left untouched, so the first frame afterwards redraws if anything
            // moved.
            if (!Config.PlayerCharacter || Config.IsInFakeLoading)
                return;

            // Doubling before truncating makes the cache change every half unit: a position of
            // 10.3 becomes 20.6 and is stored as 20, while 10.6 is stored as 21.
            var floor = Config.PlayerCharacter.CurFloor;
            var curX = Config.PlayerCharacter.CurPosX * 2f;
            var curY = Config.PlayerCharacter.CurPosY * 2f;
            // A non-zero tmpResetCount, raised by ResetMiniMap for edits near the player, forces a
            // redraw even when the player has not moved.
            if (tmpCurFloor == floor && tmpCurX == (int) curX && tmpCurY == (int) curY && tmpResetCount == 0)
                return;

            // The cache and counter are reset before drawing, so one redraw covers every edit
            // counted up to now.
            tmpCurX = (int) curX;
            tmpCurY = (int) curY;
            tmpCurFloor = floor;
            tmpResetCount = 0;
            UpdateMiniMap();
        }

        //如果是當前位置, update
        private void UpdateMiniMapResetCount(int floor, int x, int y)
        {
            // 判斷是否為同一層
            if (floor != Config.FloorIndex)
                return;

            // 判斷是否距離過遠
            if (Mathf.Abs(x - tmpCurX) > BigRadius || Mathf.Abs(y - tmpCurY) > BigRadius)
                return;

            // Only edits on the current floor within BigRadius of the cached position on both axes
            // raise the counter. The test is a square, not a circle, and edits elsewhere cause no
            // redraw.
            tmpResetCount++;
        }

        /// <summary>
        /// Refreshes each cell that a circle of radius BigRadius around the player can reach. The
        /// player's own cell is always refreshed, and an edge neighbour is refreshed when the
        /// offset inside the cell is within BigRadius of that edge. A diagonal neighbour is
        /// refreshed only when the straight-line distance to that corner is also within BigRadius.
        /// </summary>
        public void UpdateMiniMap()
        {
            var floor = tmpCurFloor;
            // A negative floor means there is no map to draw, and the mask texture is not
            // re-uploaded either.
            if (floor < 0) return;
            // left and botton are the world origin of the cell holding the cached position, and
            // posX and posY are the offset from it. For example, with left 200, tmpCurX 230 and a
            // width of 100, posX is |(200 - 230) % 100| = 30.
            var left = Structure.GetStructurePos(tmpCurX, StructureArea.width) * StructureArea.width;
            var botton = Structure.GetStructurePos(tmpCurY, StructureArea.height) * StructureArea.height;
            var posX = Mathf.Abs((left - tmpCurX) % StructureArea.width);
            var posY = Mathf.Abs((botton - tmpCurY) % StructureArea.height);
            var pos = new Vector2(posX, posY);

            // 製作MiniMapData
            if (posX < BigRadius)
            {
                // Example of the corner test below: at posX 10 and posY 10 with BigRadius 36, the
                // distance to (0,0) is about 14.1, so the lower-left diagonal cell is refreshed as
                // well.
                if (posY < BigRadius)
                {
                    // 下左
                    if (Vector2.Distance(new Vector2(0, 0), pos) < BigRadius)
                    {
                        // 左下角
                        GetMiniMapData(tmpCurFloor, left - StructureArea.width, botton - StructureArea.height)
                            .UpdateAlpha(tmpCurX, tmpCurY);
                    }

                    // 下
                    GetMiniMapData(tmpCurFloor, left, botton - StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                }
                else if (posY < StructureArea.height - BigRadius)
                {
                    // 中左
                }
                else // posY >= Config.StructureArea.height - BigRadius
                {
                    // 上左
                    if (Vector2.Distance(new Vector2(0, StructureArea.height), pos) < BigRadius)
                    {
                        // 左上角
                        GetMiniMapData(tmpCurFloor, left - StructureArea.width, botton + StructureArea.height)
                            .UpdateAlpha(tmpCurX, tmpCurY);
                    }

                    GetMiniMapData(tmpCurFloor, left, botton + StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                } // 上

                // Being within BigRadius of the left edge always refreshes the left neighbour,
                // whatever the vertical band.
                GetMiniMapData(tmpCurFloor, left - StructureArea.width, botton).UpdateAlpha(tmpCurX, tmpCurY);
            } // 左
            else if (posX < StructureArea.width - BigRadius)
            {
                // 中間
                if (posY < BigRadius)
                {
                    // 下
                    GetMiniMapData(tmpCurFloor, left, botton - StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                }
                else if (posY < StructureArea.height - BigRadius)
                {
                    // 無需另外處理
                }
                else // posY >= StructureArea.height - BigRadius
                {
                    // 上
                    GetMiniMapData(tmpCurFloor, left, botton + StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                }
            } // 中
            else // posX >= Config.StructureArea.width - BigRadius
            {
                // 右側
                if (posY < BigRadius)
                {
                    // 下右
                    if (Vector2.Distance(new Vector2(StructureArea.width, 0), pos) < BigRadius)
                    {
                        // 右下角
                        GetMiniMapData(tmpCurFloor, left + StructureArea.width, botton - StructureArea.height)
                            .UpdateAlpha(tmpCurX, tmpCurY);
                    }

                    // 下
                    GetMiniMapData(tmpCurFloor, left, botton - StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                }
                else if (posY < StructureArea.height - BigRadius)
                {
                    // 中右
                }
                else // posY >= StructureArea.height - BigRadius
                {
                    // 上右
                    if (Vector2.Distance(new Vector2(StructureArea.width, StructureArea.height), pos) <= BigRadius)
                    {
                        // 右上角
                        GetMiniMapData(tmpCurFloor, left + StructureArea.width, botton + StructureArea.height)
                            .UpdateAlpha(tmpCurX, tmpCurY);
                    }

                    GetMiniMapData(tmpCurFloor, left, botton + StructureArea.height).UpdateAlpha(tmpCurX, tmpCurY);
                } // 上

                // Likewise, being within BigRadius of the right edge always refreshes the right
                // neighbour.
                GetMiniMapData(tmpCurFloor, left + StructureArea.width, botton).UpdateAlpha(tmpCurX, tmpCurY);
            } // 右

            // The cell under the player is refreshed in every case, after any neighbours.
            GetMiniMapData(tmpCurFloor, left, botton).UpdateAlpha(tmpCurX, tmpCurY);


            // 套用到UI
            maskMiniMapTextrue.SetPixels(maskMiniMapColors);
            // Apply uploads the whole mask buffer on each redraw, including pixels not written
            // since the previous one.
            maskMiniMapTextrue.Apply();
        }

        /// <summary>
        /// 讀取存檔資料
        /// </summary>
        private void LoadMiniMapFiles()
        {
            // The cell map is emptied first so that cells from an earlier world are dropped;
            // GetMiniMapData recreates cells on demand.
            miniMapDict = new Dictionary<string, MiniMapData>();
            // A multiplayer client without an active server reads the copies kept in the
            // multiplayer folder, while a host or single-player game reads the world's own map
            // data.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                waypointData = Data.LoadFromMultiplayerFile<WaypointData>(WaypointDataFilePath);

                // 主機端沒資料時, 不會產生這個資料夾
                if (System.IO.Directory.Exists(Config.MultiplayerFilePath))
                {
                    // If the folder is missing, these four dictionaries keep whatever they held
                    // before this load.
                    pointMarkDataDict =
                        Data.LoadFromMultiplayerFile<Dictionary<int, PointMarkData>>(PointMarkDataFilePath);

                    miniMapPetDataDict =
                        Data.LoadFromMultiplayerFile<Dictionary<int, MiniMapPetData>>(MiniMapPetDataFilePath);

                    miniMapCreatureDataDict =
                        Data.LoadFromMultiplayerFile<Dictionary<int, MiniMapCreatureData>>(MiniMapCreatureDataFilePath);

                    miniMapPlacementDataDict =
                        Data.LoadFromMultiplayerFile<Dictionary<string, MiniMapPlacementData>>(
                            MiniMapPlacementDataFilePath);
                } // if的結束

                MiniMapFilePath = Config.MultiplayerFilePath + "/minimap/";
            } // 如果是多人且是client
            else
            {
                waypointData = Data.LoadFromMap<WaypointData>(WaypointDataFilePath, false);
                pointMarkDataDict = Data.LoadFromMap<Dictionary<int, PointMarkData>>(PointMarkDataFilePath, false);
                miniMapPetDataDict = Data.LoadFromMap<Dictionary<int, MiniMapPetData>>(MiniMapPetDataFilePath, false);
                miniMapCreatureDataDict = Data.LoadFromMap<Dictionary<int, MiniMapCreatureData>>(MiniMapCreatureDataFilePath, false);
                miniMapPlacementDataDict = Data.LoadFromMap<Dictionary<string, MiniMapPlacementData>>(
                    MiniMapPlacementDataFilePath, false);
                // Pet positions are read only on this branch, so on a client mapPetDataDict keeps
                // its earlier contents.
                mapPetDataDict = Data.LoadFromMap<Dictionary<int, MapPetData>>(MapPetDataFilePath, false);
                MiniMapFilePath = Config.MapDataFilePath + WorldStates.CurrentState().Key + "/minimap/";
            }

            // The counter only rises here: it becomes the largest of its current value and every
            // loaded key.
            foreach (var pmi in pointMarkDataDict)
                if (pmi.Key > maxPointMarkDataIndex)
                    maxPointMarkDataIndex = pmi.Key;

            // The folder is created when missing, so GetFiles below does not fail on a first
            // visit.
            if (!System.IO.Directory.Exists(MiniMapFilePath))
                System.IO.Directory.CreateDirectory(MiniMapFilePath);

            // Only .png files are read. Each name must be "floor,left,botton" with integers, the
            // same form as GetMiniMapData's key; otherwise int.Parse throws and ends the load.
            foreach (var file in System.IO.Directory.GetFiles(MiniMapFilePath))
            {
                if (System.IO.Path.GetExtension(file) != ".png")
                    continue;

                var rawData = System.IO.File.ReadAllBytes(file);
                var texture = new Texture2D(StructureArea.width, StructureArea.height, TextureFormat.RGBA32, false);
                texture.filterMode = FilterMode.Point; // 預設是雙性線Filter, 會導致地圖出現不該有的線段數值
                texture.wrapMode = TextureWrapMode.Repeat; // 也要設定邊緣超出後的重複
                // LoadImage replaces the texture's size and format with those of the PNG, so the
                // size given to the constructor is only a starting value.
                texture.LoadImage(rawData);

                var fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                var info = fileName.Split(',');
                var floor = int.Parse(info[0]);
                var left = int.Parse(info[1]);
                var botton = int.Parse(info[2]);

                // The texture is loaded into the cell record for that floor and origin, creating
                // the record if needed.
                addMiniMap(floor, left, botton, texture);
            } // foreach
        } // 方法的結束

        /// <summary>
        /// 讀取顏色設定
        /// </summary>
        private void LoadMiniMapColorConfig()
        {
            // A colour entry needs at least seven characters. The first seven (a # and six hex
            // digits) are kept and "01" is appended as the alpha byte, so each table colour has
            // alpha 1/255.
            placementColorDict = new Dictionary<int, Color>();
            foreach (var cp in DataBase.ConfigPlacement.Table)
                if (cp.Value.MiniMapColor != null && cp.Value.MiniMapColor.Length >= 7)
                {
                    Color color = new Color();
                    ColorUtility.TryParseHtmlString(cp.Value.MiniMapColor.Substring(0, 7) + "01", out color);
                    placementColorDict.Add(cp.Key, color);
                }

            // Terrain colours follow the same rule as placement colours.
            terrianColorDict = new Dictionary<int, Color>();
            foreach (var cp in DataBase.ConfigTerrain.Table)
                if (cp.Value.MiniMapColor != null && cp.Value.MiniMapColor.Length >= 7)
                {
                    Color color = new Color();
                    ColorUtility.TryParseHtmlString(cp.Value.MiniMapColor.Substring(0, 7) + "01", out color);
                    terrianColorDict.Add(cp.Key, color);
                }
        } // load顏色的方法結束

        /// <summary>
        /// 主要是各個minimap讀取設定資料, ex:顏色設定
        /// </summary>
        public void LoadData()
        {
            // The order matters: toggles first, then saved data and textures, then the colour
            // tables, and last the pet resync, which needs both pet dictionaries loaded.
            LoadMiniMapToggle();
            LoadMiniMapFiles();
            LoadMiniMapColorConfig();
            FixMiniMapPetData();
        }

        /// <summary>
        /// 有存檔的時候，載入MiniMapPet的寵物資料。
        /// </summary>
        private void FixMiniMapPetData()
        {
            // Nothing is resynced if either pet dictionary came back null from loading.
            if (miniMapPetDataDict == null ||
                mapPetDataDict == null)
                return;

            // On a host or in single player, each marked pet with a stored position is moved there
            // through PetUpdatePos; passing a null name keeps the saved name.
            if (!KNetworkManager.IsMultiple() || NetworkServer.active)
            {
                var miniMapPetIndex = miniMapPetDataDict.Keys.ToList();
                for (int i = 0; i < miniMapPetIndex.Count; i++)
                {
                    int id = miniMapPetIndex[i];
                    if (mapPetDataDict.TryGetValue(id, out var container))
                    {
                        PetUpdatePos(container.Id, container.Floor, container.X, container.Y, null);
                    }
                }

                return;
            }

            if (Config.Messages == null)
            {
                // A client may reach this before the messaging object exists. It checks again one
                // second later, by method name, until the object is there, then asks the server
                // for each marked pet.
                Invoke("FixMiniMapPetData", 1.0f);
                return;
            }

            foreach (var miniMapPetData in miniMapPetDataDict)
            {
                Config.Messages.CmdMapPetQuery(miniMapPetData.Key);
            }
        }

        private void addMiniMap(int floor, int left, int botton, Texture2D texture)
        {
            // Goes through GetMiniMapData, so a cell read from disk is created if it has no record
            // yet.
            GetMiniMapData(floor, left, botton).Load(texture);
        } // addMiniMap的方法

        /// <summary>
        /// 存檔資料
        /// </summary>
        public void SaveData()
        {
            // The split mirrors LoadMiniMapFiles: a client writes to the multiplayer folder and
            // never writes pet positions.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Data.SaveToMultiplayerFile<WaypointData>(WaypointDataFilePath, waypointData);
                Data.SaveToMultiplayerFile<Dictionary<int, PointMarkData>>(PointMarkDataFilePath, pointMarkDataDict);
                Data.SaveToMultiplayerFile<Dictionary<int, MiniMapPetData>>(MiniMapPetDataFilePath, miniMapPetDataDict);
                Data.SaveToMultiplayerFile<Dictionary<int, MiniMapCreatureData>>(MiniMapCreatureDataFilePath,
                    miniMapCreatureDataDict);
                Data.SaveToMultiplayerFile<Dictionary<string, MiniMapPlacementData>>(MiniMapPlacementDataFilePath,
                    miniMapPlacementDataDict);
            } // 如果是多人且是client
            else
            {
                Data.SaveToMap<WaypointData>(WaypointDataFilePath, waypointData, false);
                Data.SaveToMap<Dictionary<int, PointMarkData>>(PointMarkDataFilePath, pointMarkDataDict, false);
                Data.SaveToMap<Dictionary<int, MiniMapPetData>>(MiniMapPetDataFilePath, miniMapPetDataDict, false);
                Data.SaveToMap<Dictionary<int, MiniMapCreatureData>>(MiniMapCreatureDataFilePath,
                    miniMapCreatureDataDict, false);
                Data.SaveToMap<Dictionary<string, MiniMapPlacementData>>(MiniMapPlacementDataFilePath,
                    miniMapPlacementDataDict, false);
                Data.SaveToMap<Dictionary<int, MapPetData>>(MapPetDataFilePath, mapPetDataDict, false);
            }
        } // 方法的結束

        /// <summary>
        /// /取得對應的miniMapData, 自動建立
        /// </summary>
        /// <param name="floorIndex"></param>
        /// <param name="left"></param>
        /// <param name="botton"></param>
        /// <returns></returns>
        public MiniMapData GetMiniMapData(int floorIndex, int left, int botton)
        {
            // The key joins floor, left and botton with commas. Floor 1, left -64 and botton 128
            // give "1,-64,128", the same form as the PNG names read at load.
            var id = floorIndex + "," + left + "," + botton;

            // Missing cells are created and stored, so the call never returns null and the
            // dictionary grows with each new coordinate requested.
            if (!miniMapDict.ContainsKey(id)) miniMapDict[id] = new MiniMapData(floorIndex, left, botton, id);

            return miniMapDict[id];
        } // 方法的結束

        /// <summary>
        /// 放置地板or物體時會執行
        /// </summary>
        public void SetMiniMap(MiniMapData data, int x, int y, int terrian, int placement, int floor)
        {
            // x and y are offsets inside the cell, while the placement record uses the world
            // position Left + x, Botton + y. It is updated before colouring, whether or not a
            // colour applies.
            if (data.FloorIndex < 0) return;
            PlacementUpdate(data.FloorIndex, data.Left + x, data.Botton + y, placement);

            // Colour priority is placement, then floor (looked up in the placement table), then
            // terrain. A zero id, or an id with no configured colour, falls through, and if
            // nothing matches the pixel is left unchanged.
            if (placement != 0 && placementColorDict.ContainsKey(placement))
            {
                data.SetColorData(x, y, placementColorDict[placement]);
                return;
            } // 	if

            if (floor != 0 && placementColorDict.ContainsKey(floor))
            {
                data.SetColorData(x, y, placementColorDict[floor]);
                return;
            } // 	if

            if (terrian != 0 && terrianColorDict.ContainsKey(terrian))
            {
                data.SetColorData(x, y, terrianColorDict[terrian]);
            }
        } // SetMiniMap的方法

        /// <summary>
        /// Unlike SetMiniMap, this always writes the pixel and may raise the redraw counter when
        /// the world position lies near the player.
        /// </summary>
        public void ResetMiniMap(MiniMapData data, int x, int y, int isPlayerChange, int terrian, int placement,
            int floor, bool isServerChange = false)
        {
            if (data.FloorIndex < 0) return;
            PlacementUpdate(data.FloorIndex, data.Left + x, data.Botton + y, placement);

            if (placement != 0 && placementColorDict.ContainsKey(placement))
            {
                var c = placementColorDict[placement];
                // Server-driven changes keep the table's alpha of 1/255, while other changes force
                // alpha to 1.
                data.SetColorData(x, y, isServerChange ? c : new Color(c.r, c.g, c.b, 1));
                UpdateMiniMapResetCount(data.FloorIndex, data.Left + x, data.Botton + y);
                return;
            } // 	if

            // A zero terrain is replaced by the terrain of the base tile at the world position, so
            // a call without a terrain id still gets a ground colour.
            if (terrian == 0) 
                terrian = Config.TiledMap.GetBaseTile(data.Left + x, data.Botton + y).TerrainId;
    
            if (terrian != 0 && terrianColorDict.ContainsKey(terrian))
            {
                var c = terrianColorDict[terrian];
                data.SetColorData(x, y, isServerChange ? c : new Color(c.r, c.g, c.b, 1));
                UpdateMiniMapResetCount(data.FloorIndex, data.Left + x, data.Botton + y);
                return;
            }

            // With neither a coloured placement nor a coloured terrain, the pixel is cleared to
            // transparent.
            data.SetColorData(x, y, Color.clear);
            UpdateMiniMapResetCount(data.FloorIndex, data.Left + x, data.Botton + y);
        } // ResetMiniMap的方法

        /// <summary>
        /// Que Demarccation專用
        /// </summary>
        /// <param name="floorIndex"></param>
        /// <param name="left"></param>
        /// <param name="botton"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="terrian"></param>
        /// <param name="placement"></param>
        /// <param name="floor"></param>
        public void SetMiniMap(int floorIndex, int left, int botton, int x, int y, int terrian, int placement, int floor)
        {
            // Looks up or creates the cell from its origin, then colours it the same way as the
            // overload above; negative floors are ignored.
            if (floorIndex < 0) return;
            SetMiniMap(GetMiniMapData(floorIndex, left, botton), x, y, terrian, placement, floor);
        }

        /// <summary>
        /// 大地圖專用
        /// </summary>
        /// <param name="floor"></param>
        /// <returns></returns>
        public List<MiniMapData> GetFloorMiniMapDataList(int floor, ref int minLeft, ref int maxLeft, ref int minBotton,
            ref int maxBotton)
        {
            // The four ref bounds only ever widen from the values passed in, so the caller's
            // starting values take part; for instance, a minLeft of 0 never ends above 0. With no
            // cells on the floor, the list is empty and the bounds are unchanged.
            var result = new List<MiniMapData>();
            foreach (var dict in miniMapDict)
            {
                if (dict.Value.FloorIndex == floor)
                {
                    int left = dict.Value.Left;
                    int botton = dict.Value.Botton;

                    minLeft = left < minLeft ? left : minLeft;
                    minBotton = botton < minBotton ? botton : minBotton;
                    maxLeft = left > maxLeft ? left : maxLeft;
                    maxBotton = botton > maxBotton ? botton : maxBotton;

                    result.Add(dict.Value);
                }
            }

            return result;
        }

        public WaypointData GetWaypointData()
        {
            return waypointData;
        }

        public void SetWaypoint(WaypointData wpd)
        {
            waypointData = wpd;
        }

        public void ClickMiniMapButton()
        {
            // All other UI is closed even when the toggle is then skipped because there is no
            // player or the floor is negative.
            Config.SoundsPublicScript.ButtonClick.Play();
            UIManager.CloseAllUI();
            if (!Config.PlayerCharacter || Config.PlayerCharacter.CurFloor < 0)
                return;
            MiniMapUI.gameObject.SetActive(!MiniMapUI.gameObject.activeSelf);
        }

        #region PointMarkData

        private int PointMarkSort(PointMarkData x, PointMarkData y)
        {
            // Never returns 0. Marks are ordered by ascending Index, which is distinct for each
            // mark because it is the dictionary key.
            if (y.Index < x.Index) return 1;
            return -1;
        }

        public List<PointMarkData> GetPointMarkDataList()
        {
            var list = new List<PointMarkData>();
            foreach (var v in pointMarkDataDict.Values) list.Add(v);

            list.Sort(PointMarkSort);

            return list;
        }

        public PointMarkData AddPointMarkData(int floor, float x, float y)
        {
            var pmd = new PointMarkData();

            // While the sight is on something, a blank mark that is not stored is returned, and
            // the index counter does not advance.
            if (MiniMapUI.sight.IsSightAt())
                return pmd;

            maxPointMarkDataIndex++;
            pmd.Index = maxPointMarkDataIndex;
            pmd.Floor = floor;
            pmd.X = x;
            pmd.Y = y;
            // The colour cycles through 0 to 5: mark index 7 gets colour 1, and index 12 gets 0.
            pmd.Color = maxPointMarkDataIndex % POINT_MARK_COLOR_COUNT;
            pointMarkDataDict.Add(pmd.Index, pmd);
            // MiniMapGps is told only after the mark is stored, so both hold the same record.
            MiniMapGps.AddPoint(pmd);
            return pmd;
        }

        public void RemovePointMarkData(int index)
        {
            // Removing an unknown index leaves the dictionary unchanged, but MiniMapGps is still
            // told.
            pointMarkDataDict.Remove(index);
            MiniMapGps.RemovePoint(index);
        }

        public void SavePointMarkData(PointMarkData pointMarkData)
        {
            // Inserts or replaces by Index, so a record that AddPointMarkData never made is stored
            // too, without moving the index counter.
            pointMarkDataDict[pointMarkData.Index] = pointMarkData;
            MiniMapGps.ChangePoint(pointMarkData);
        }

        #endregion

        public void SetMaskMiniMapColor(int x, int y, Color c)
        {
            // Row-major index into the (2 × MaskRadius)² buffer: with MaskRadius 36, (x 5, y 2)
            // maps to 5 + 2 × 72 = 149. x and y must lie in 0 to 71, or the array access throws.
            var index = x + y * MaskRadius * 2;
            maskMiniMapColors[index] = c;
        }

        #region Death

        public void AddDeadDataGps(DeadData deadData)
        {
            MiniMapGps.AddDeathGps(deadData);
        }

        #endregion

        #region PetData

        public List<MiniMapPetData> GetMiniMapPetDataList()
        {
            var list = new List<MiniMapPetData>();
            foreach (var v in miniMapPetDataDict.Values) list.Add(v);

            // The result is a new list sorted by ascending Id, so reordering it does not affect
            // the dictionary.
            list.Sort(MiniMapPetDataSort);

            return list;
        }

        private int MiniMapPetDataSort(MiniMapPetData x, MiniMapPetData y)
        {
            return x.Id.CompareTo(y.Id);
        }

        public Dictionary<int, MiniMapPetData> GetMiniMapPetDataDict()
        {
            // Hands out the live dictionary itself, so changes made through it affect what
            // SaveData writes.
            return miniMapPetDataDict;
        }

        public bool IsPetMark(int id)
        {
            return miniMapPetDataDict.ContainsKey(id);
        }

        /// <summary>
        /// <para>exist 是否已經存在</para>
        /// <para>floor 樓層</para>
        /// <para>x x座標</para>
        /// <para>y y座標</para>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="exist"></param>
        /// <param name="floor"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void GetMapPetData(int id, out bool exist, out int floor, out float x, out float y)
        {
            // With no stored position for the id, the outputs stay at not found, floor 0 and
            // position (0, 0).
            exist = false;
            floor = 0;
            x = y = 0;

            if (mapPetDataDict.TryGetValue(id, out var container))
            {
                exist = true;
                floor = container.Floor;
                x = container.X;
                y = container.Y;
            }
        }

        public void MapPetUpdate(int id, int floor, float x, float y, bool hasAuthority)
        {
            // In single player, or for a caller without authority, the position is only stored
            // locally.
            if (!KNetworkManager.IsMultiple() || !hasAuthority)
            {
                SetMapPetData(id, floor, x, y);
            }
            else if (mapPetDataDict.TryGetValue(id, out var container))
            {
                // With authority in multiplayer, the server is told only when the floor or a
                // rounded-up coordinate changes. x going from 3.2 to 3.9 keeps CeilToInt at 4 and
                // sends nothing, while 3.9 to 4.1 goes from 4 to 5 and sends.
                if (container.Floor != floor ||
                    Mathf.CeilToInt(container.X) != Mathf.CeilToInt(x) ||
                    Mathf.CeilToInt(container.Y) != Mathf.CeilToInt(y))
                {
                    SetMapPetData(id, floor, x, y);
                    Config.Messages.CmdMapPetUpdate(id, floor, x, y);
                }
            }
            else
            {
                // A pet with no stored position yet is stored and sent at once.
                SetMapPetData(id, floor, x, y);
                Config.Messages.CmdMapPetUpdate(id, floor, x, y);
            }
        }

        /// <summary>
        /// 不會unity即時update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="floor"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="name"></param>
        public void PetUpdatePos(int id, int floor, float x, float y, string name)
        {
            // Positions of pets that have no mark are ignored.
            if (IsPetMark(id))
            {
                var value = miniMapPetDataDict[id];
                // With no new name, a move of less than one unit on the same floor is dropped, and
                // MiniMapGps is not told.
                if (name == null && floor == value.Floor &&
                    Vector2.Distance(new Vector2(x, y), new Vector2(value.X, value.Y)) < 1f)
                {
                    return;
                }

                if (name != null)
                {
                    value.Name = name;
                }

                value.Floor = floor;
                value.X = x;
                value.Y = y;
                // The changed record is written back to the dictionary before MiniMapGps is told.
                miniMapPetDataDict[id] = value;
                MiniMapGps.UpdatePet(value);
            }
        }

        public void SetMapPetData(int id, int floor, float x, float y)
        {
            // Replaces any stored entry with a fresh record for the id.
            mapPetDataDict[id] = new MapPetData()
            {
                Id = id,
                Floor = floor,
                X = x,
                Y = y
            };
        }

        /// <summary>
        /// 不會unity即時update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="BeDyingTime"></param>
        public void PetUpdateDying(int id, float BeDyingTime)
        {
            if (IsPetMark(id))
            {
                var value = miniMapPetDataDict[id];
                value.BeDyingTime = BeDyingTime;
                // The current world tick is stored with the dying time.
                value.WorldTick = Config.WorldTicks;
                miniMapPetDataDict[id] = value;
                MiniMapGps.UpdatePet(value);

                // A mark of type 1 whose dying time is 0 is removed, after MiniMapGps has already
                // received the update.
                if (value.MarkType == 1 && value.BeDyingTime == 0)
                {
                    PetRemove(id);
                }
            }
        }

        public void PetAdd(int id, int floor, float x, float y, string name, int markType)
        {
            // An id that is already marked is left as it is; its position, name and type are not
            // changed.
            if (!IsPetMark(id))
            {
                var value = new MiniMapPetData();
                value.Id = id;
                value.Floor = floor;
                value.X = x;
                value.Y = y;
                value.Name = name;
                value.MarkType = markType;
                miniMapPetDataDict.Add(id, value);
                MiniMapGps.AddPet(value);
            }
        }

        public void PetRemove(int id)
        {
            // Unknown ids are ignored, and MiniMapGps is told only when a mark was actually
            // removed.
            if (IsPetMark(id))
            {
                miniMapPetDataDict.Remove(id);
                MiniMapGps.RemovePet(id);
            }
        }

        #endregion

        #region Creature

        public List<MiniMapCreatureData> GetMiniMapCreaturDataList()
        {
            var list = new List<MiniMapCreatureData>();
            foreach (var v in miniMapCreatureDataDict.Values) list.Add(v);

            // A new list sorted by ascending Id.
            list.Sort((MiniMapCreatureData x, MiniMapCreatureData y) => { return x.Id.CompareTo(y.Id); });
            
            return list;
        }

        #endregion

        #region Placement

        public List<MiniMapPlacementData> GetMiniMapPlacementDataList(int floor)
        {
            // Only placements on the given floor are kept, ordered by PlacementY and then
            // PlacementX; for example, (x 5, y 1) comes before (x 2, y 3).
            var list = new List<MiniMapPlacementData>();
            foreach (var v in miniMapPlacementDataDict.Values)
                if (v.Floor == floor)
                    list.Add(v);
            list.Sort((MiniMapPlacementData x, MiniMapPlacementData y) =>
            {
                if (x.PlacementY != y.PlacementY)
                    return x.PlacementY.CompareTo(y.PlacementY);
                else
                    return x.PlacementX.CompareTo(y.PlacementX);
            });
            return list;
        }
        /// <summary>
        /// 不會unity即時update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="creatureId"></param>
        /// <param name="floor"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void CreatureUpdatePos(int id, int creatureId, int floor, float x, float y)
        {
            // 避免怪物檔案還在, 但是怪物已經死掉unity仍然算在圖上
            if (floor < 0) return;
            
            // Each call replaces the whole record for the id and stamps it with the current world
            // tick.
            var value = new MiniMapCreatureData()
            {
                Floor = floor,
                X = x,
                Y = y,
                CreatureId = creatureId,
                Id = id,
                WorldTicks = Config.WorldTicks
            };
            miniMapCreatureDataDict[id] = value;
        }

        public void CreatureRemove(int id)
        {
            if (miniMapCreatureDataDict.ContainsKey(id))
            {
                miniMapCreatureDataDict.Remove(id);
            }
        }

        public static string GetPlacementKey(int floor, int placementX, int placementY)
        {
            // Key form "floor,x,y"; floor 0 at (12, -3) gives "0,12,-3".
            return $"{floor},{placementX},{placementY}";
        }

        /// <summary>
        /// 「小地圖專用」是否要show出來
        /// 這個icon不是空字串
        /// </summary>
        /// <param name="placementId"></param>
        /// <returns></returns>
        private bool isShowPlacementType(int placementId)
        {
            // An icon string of one character or fewer counts as no icon, so that placement is not
            // listed.
            string icon = DataBase.ConfigPlacement.getMiniMapIcon(placementId);
            return icon.Length > 1;
        }

        public bool IsMapFog(int floor, int X, int Y)
        {
            // Uses the same cell origin as UpdateMiniMap. GetMiniMapData creates the cell if it is
            // missing, so this query can add an empty record.
            int left = Structure.GetStructurePos(X, StructureArea.width) * StructureArea.width;
            int botton = Structure.GetStructurePos(Y, StructureArea.height) * StructureArea.height;
            var data = GetMiniMapData(floor, left, botton);

            // Fog is reported unless the cell has a texture whose pixel at the offset inside the
            // cell has alpha above 0.
            if (data.Texture != null && data.Texture.GetPixel(X - left, Y - botton).a > 0)
            {
                return false;
            }

            return true;
        }

        public void PlacementUpdate(int floor, int placementX, int placementY, int placementId)
        {
            if (floor < 0) return;

            var key = GetPlacementKey(floor, placementX, placementY);
            // Only positive ids that have an icon are stored. Anything else, including 0, removes
            // the entry for that position.
            if (placementId > 0 && isShowPlacementType(placementId))
            {
                if (miniMapPlacementDataDict.ContainsKey(key))
                {
                    var ins = miniMapPlacementDataDict[key];

                    // The same id at the same key is left alone, while a different id overwrites
                    // it.
                    if (ins.PlacementId == placementId) return;
                }

                miniMapPlacementDataDict[key] = new MiniMapPlacementData()
                {
                    Floor = floor,
                    PlacementX = placementX,
                    PlacementY = placementY,
                    PlacementId = placementId
                };
            }
            else
            {
                if (miniMapPlacementDataDict.ContainsKey(key))
                {
                    miniMapPlacementDataDict.Remove(key);
                }
            }
        }

        public bool IsExistPlacementData(int floor, int placementX, int placementY, int placementId)
        {
            // True only when the position has a record with exactly this id; negative floors
            // always give false.
            if (floor < 0) return false;

            var key = GetPlacementKey(floor, placementX, placementY);
            if (miniMapPlacementDataDict.ContainsKey(key))
            {
                return miniMapPlacementDataDict[key].PlacementId == placementId;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// 只有看得到同樣小地圖的時候才有更新
        /// </summary>
        public void UpdateOtherPlayerGps(Character player)
        {
            MiniMapGps.UpdateOtherPlayerGps(player);
        }

        #region MiniMapToggle

        private void LoadMiniMapToggle()
        {
            miniMapToggleDict = new Dictionary<MiniMapToggleType, bool>();
            // Each enum value with a non-negative number gets a flag from PlayerPrefs, keyed by
            // the value's name and defaulting to 1 (shown); negative values are left out.
            foreach (MiniMapToggleType e in System.Enum.GetValues(typeof(MiniMapToggleType)))
            {
                if ((int)e >= 0)
                {
                    miniMapToggleDict[e] = PlayerPrefs.GetInt(e + "", 1) != 0;
                }
            }
        }

        public void SetMiniMapToggle(MiniMapToggleType e, bool value)
        {
            miniMapToggleDict[e] = value;
            // Saved at once under the enum name, the same key that LoadMiniMapToggle reads.
            PlayerPrefs.SetInt(e + "", value ? 1 : 0);
        }

        public bool GetMiniMapToggle(MiniMapToggleType e)
        {
            // Types with no entry, such as negative enum values, read as shown.
            if (!miniMapToggleDict.ContainsKey(e)) return true;
            return miniMapToggleDict[e];
        }

        #endregion
    }
}
