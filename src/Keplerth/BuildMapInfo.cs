/*
 * Keeps structure layouts as five stacked width-by-height grids of ids, one grid per BuildModeType
 * layer, and stores them in Structure.txt as JSON. Saving flattens the grids into dataIds: only
 * the Placement layer for layouts marked as mine, and all five layers otherwise. Loading calls
 * InitIds to reallocate the grids and then refills them from dataIds. The static MapInfo is the
 * layout being edited: SaveMineData and SaveData flatten it, SaveToFile merges it into
 * dictStructure and rewrites the whole file from that dictionary, and then the "Init" scene object
 * rebuilds its structure list. TextMapData checks the stored layouts against the placement
 * configuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class BuildMapInfo
    {
        private static BuildMapInfo mapInfo;
        
        /// <summary>
        /// Static accessor for the layout being edited. Every static save method reads and writes
        /// through it, so it must be set before any of them runs.
        /// </summary>
        public static BuildMapInfo MapInfo { get => mapInfo; set => mapInfo = value; }

        public int id;
        public int width;
        public int height;
        //存储几何
        public int[][][] ids;
        public bool isMine;

        public static Dictionary<int, BuildMapInfo> dictStructure = new Dictionary<int, BuildMapInfo>();
        public static Dictionary<int, BuildMapInfo> dictMine = new Dictionary<int, BuildMapInfo>();

        /// <summary>
        /// Flat copy of the grids that goes into the JSON. With isMine it holds only Placement at h
        /// * width + w; otherwise it holds all five layers at type * width * height + h * width +
        /// w.
        /// </summary>
        public int[] dataIds;

        /// <summary>
        /// Walks the Placement layer of every stored layout and logs errors in three cases: a
        /// column or row shorter than width or height, a positive placement id missing from
        /// ConfigPlacement, and a RandomSprite value larger than that placement's texture count.
        /// Cells with zero or negative ids are skipped.
        /// </summary>
        public static void TextMapData()
        {
            foreach (var item in dictStructure)
            {
                for (int w = 0; w < item.Value.width; w++)
                {
                    for (int h = 0; h < item.Value.height; h++)
                    {
                        if (w >= item.Value.ids[(int)BuildModeType.Placement].Length)
                        {
                            Debug.LogError("结构配置出错：" + item.Key);
                            Debug.LogError("w：" + w);
                            Debug.LogError("h：" + h);
                            Debug.LogError("item.Value.ids[(int)BuildModeType.Placement].Length：" + item.Value.ids[(int)BuildModeType.Placement].Length);
                        }
                        if (h >= item.Value.ids[(int)BuildModeType.Placement][w].Length)
                        {
                            Debug.LogError("结构配置出错：" + item.Key);
                            Debug.LogError("w：" + w);
                            Debug.LogError("h：" + h);
                            Debug.LogError("item.Value.ids[(int)BuildModeType.Placement].Length：" + item.Value.ids[(int)BuildModeType.Placement].Length);
                        }

                        int placement = item.Value.ids[(int)BuildModeType.Placement][w][h];

                        if (placement > 0)
                        {
                            if (!DataBase.ConfigPlacement.Table.ContainsKey(placement))
                            {
                                Debug.LogError("ConfigPlacement 配置出错 不存在Id：" + placement);
                                Debug.LogError("w：" + w);
                                Debug.LogError("h：" + h);
                            }

                            if (DataBase.ConfigPlacement.getTextureNumber(placement) < item.Value.ids[(int)BuildModeType.RandomSprite][w][h])
                            {
                                Debug.LogError("结构配置出错：" + item.Key);
                                Debug.LogError("ConfigPlacement Id：" + placement);
                                Debug.LogError("w：" + w);
                                Debug.LogError("h：" + h);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allocates five layers, each with width columns of height cells, so a cell is addressed
        /// as ids[layer][w][h]. Every layer except RandomSprite and MapColor is filled with -1;
        /// those two stay at 0.
        /// </summary>
        public void InitIds()
        {
            ids = new int[5][][]
               {
                new int[width][],
                new int[width][],
                new int[width][],
                new int[width][],
                new int[width][]
               };

            for (int i = 0; i < ids.Length; i++)
            {
                for (int j = 0; j < ids[i].Length; j++)
                {
                    ids[i][j] = new int[height];
                }
            }

            for (int type = 0; type < 5; type++)
            {
                if (type != (int)BuildModeType.RandomSprite && type != (int)BuildModeType.MapColor)
                {
                    for (int h = 0; h < height; h++)
                    {
                        for (int w = 0; w < width; w++)
                        {
                            ids[type][w][h] = -1;
                        }
                    }
                }
            }
        }


        public BuildMapInfo(int id, int width, int height)
        {
            this.id = id;
            this.width = width;
            this.height = height;
            InitIds();
            // isMine still holds its default of false at this point, so dataIds is sized for all
            // five layers.
            if (isMine)
            {
                dataIds = new int[width * height];
            }
            else
            {
                dataIds = new int[5 * width * height];
            }


        }
        /// <summary>
        /// Marks the edited layout as mine and flattens only its Placement layer. Example: with
        /// width 4, the cell at w 3, h 2 goes to index 2 * 4 + 3 = 11.
        /// </summary>
        public static void SaveMineData()
        {
            MapInfo.isMine = true;

            int placementId = (int)BuildModeType.Placement;

            MapInfo.dataIds = new int[MapInfo.width * MapInfo.height];

            for (int h = 0; h < MapInfo.height; h++)
            {
                for (int w = 0; w < MapInfo.width; w++)
                {
                    int id = MapInfo.ids[placementId][w][h];

                    MapInfo.dataIds[h * MapInfo.width + w] = id;
                }
            }

            SaveToFile();

            //重新加载数据
            GameObject.Find("Init").GetComponent<InitBuildMode>().SetStructureDataList();
        }

        /// <summary>
        /// Stores all five layers in order, each as one width * height block. Example: with width 4
        /// and height 3, layer 2 at h 1, w 3 lands at 2 * 12 + 1 * 4 + 3 = 31, the same index
        /// LoadData reads back.
        /// </summary>
        public static void SaveData()
        {
            MapInfo.isMine = false;

            MapInfo.dataIds = new int[5 * MapInfo.width * MapInfo.height];

            for (int type = 0; type < 5; type++)
            {
                for (int h = 0; h < MapInfo.height; h++)
                {
                    for (int w = 0; w < MapInfo.width; w++)
                    {
                        int id = MapInfo.ids[type][w][h];

                        //没有摆放物的格子不保存随机图片数据
                        if ((int)BuildModeType.RandomSprite == type && MapInfo.ids[(int)BuildModeType.Placement][w][h] <= 0)
                        {
                            id = 0;
                        }

                        MapInfo.dataIds[type * MapInfo.width * MapInfo.height + h * MapInfo.width + w] = id;
                    }
                }
            }

            SaveToFile();

            //重新加载数据
            GameObject.Find("Init").GetComponent<InitBuildMode>().SetStructureDataList();
        }

        /// <summary>
        /// 必须把MapInfo的数据全部设置完成
        /// </summary>
        static void SaveToFile()
        {
            // Inserts or replaces by id, so saving a layout again overwrites its previous entry
            // instead of adding a second one.
            if (dictStructure.ContainsKey(MapInfo.id))
            {
                dictStructure[MapInfo.id] = MapInfo;
            }
            else
            {
                dictStructure.Add(MapInfo.id, MapInfo);
            }

            // The file is deleted and then CreateFile is called once per stored layout with its
            // JSON. Every layout in dictStructure is written this way, not only the edited one.
            Config.DeleteFile("Assets/StreamingAssets/", "Structure.txt");
            foreach (var item in dictStructure)
            {
                string json = JsonUtility.ToJson(item.Value);
                Config.CreateFile("Assets/StreamingAssets/", "Structure.txt", json);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public static void LoadData()
        {
            // Each string in the returned list is parsed as one JSON layout.
            ArrayList textList = Config.LoadFileInPhone(Config.filepath, "Structure.txt");

            foreach (string read in textList)
            {
                BuildMapInfo mapInfo = JsonUtility.FromJson<BuildMapInfo>(read);

                // The JSON supplies width, height, isMine and dataIds. InitIds then builds fresh
                // grids of that size, which the loops below refill.
                mapInfo.InitIds();

                // For a mine layout only Placement is restored; the other layers keep the InitIds
                // defaults of -1, or 0 for RandomSprite and MapColor.
                if (mapInfo.isMine)
                {
                    int placementId = (int)BuildModeType.Placement;
                    for (int h = 0; h < mapInfo.height; h++)
                    {
                        for (int w = 0; w < mapInfo.width; w++)
                        {
                            mapInfo.ids[placementId][w][h] = mapInfo.dataIds[h * mapInfo.width + w];
                        }
                    }
                }
                else
                {
                    for (int type = 0; type < 5; type++)
                    {
                        for (int h = 0; h < mapInfo.height; h++)
                        {
                            for (int w = 0; w < mapInfo.width; w++)
                            {
                                mapInfo.ids[type][w][h] = mapInfo.dataIds[type * mapInfo.width * mapInfo.height + h * mapInfo.width + w];
                            }
                        }
                    }
                }


                // An id already present in dictStructure keeps its existing layout, and a later
                // entry with the same id is dropped.
                if (!dictStructure.ContainsKey(mapInfo.id))
                {
                    dictStructure.Add(mapInfo.id, mapInfo);
                }

            }
        }
    }
}
