/*
 * Runs the ghost preview for an item being placed on a tile map. It snaps the preview to the
 * half-unit grid under the mouse, tints it or swaps its sprite to show whether the spot is
 * allowed, and then writes the chosen placement into the map and its stored structure data. Nearly
 * all state is static. Each Update calls SetPlacementImgPosition, which on every move recomputes
 * the target cell, the shovel mode and the allowed flags through ExistsPlacement. SetPlacement
 * reads those flags and either builds at once, starts a timed progress bar, or spawns a caged
 * creature. ShowPlacementImage must run first, because it sets curPlacementId, curDirector and the
 * footprint size that the grid maths relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    /// <summary>
    /// Scene component whose Start creates the shared preview mesh and whose Update drives the
    /// preview every frame. Most other members are static so other scripts can call them directly.
    /// </summary>
    public class PlacementSetup : MonoBehaviour
    {
        //当前正准备放置的装饰物方向
        public static int curDirector = 1;

        //当前正准备放置的装饰物
        public static int curPlacementId = 0;

        /// <summary>
        /// Translucent white tint with alpha 0.65, applied to the preview when the spot is allowed.
        /// </summary>
        private static Color normalColor = new Color(1, 1, 1, 0.65f);

        /// <summary>
        /// Same alpha as normalColor but with reduced green and blue, applied when the spot is
        /// blocked.
        /// </summary>
        private static Color redColor = new Color(1, 0.6f, 0.6f, 0.65f);
        /// <summary>
        /// Last snapped world position of the preview. SetPlacementImgPosition redoes its checks
        /// only when a new snap differs from this. ShowPlacementImage resets both values to 0, so
        /// the next snap is treated as a move unless it lands exactly on the origin.
        /// </summary>
        public static float lastPlacementX = 0;

        public static float lastPlacementY = 0;

        /// <summary>
        /// Cached reference filled lazily by the property below.
        /// </summary>
        private static GameObject placementImage;
        /// <summary>
        /// GameObject.Find only returns active objects, so the first read succeeds only while the
        /// preview object is active, unless a reference was assigned through the setter.
        /// </summary>
        public static GameObject PlacementImage
        {
            get
            {
                if (placementImage == null)
                {
                    placementImage = GameObject.Find("PlacementPlanImage");
                }
                return placementImage;
            }
            set
            {
                placementImage = value;
            }
        }

        private static GameObject subImage;
        /// <summary>
        /// Child sprite used as an extra layer for type 22 placements; its sprite is chosen from
        /// subImageName in ExistsPlacement.
        /// </summary>
        public static GameObject SubImage
        {
            get
            {
                if (subImage == null)
                {
                    // If the plain lookup fails, the getter briefly activates the parent, looks
                    // again, and deactivates the parent afterwards.
                    subImage = GameObject.Find("PlacementPlanImage/SubImage");
                    if (subImage == null)
                    {
                        PlacementImage.SetActive(true);
                        subImage = GameObject.Find("PlacementPlanImage/SubImage");
                        PlacementImage.SetActive(false);
                    }
                }
                return subImage;
            }
            set
            {
                subImage = value;
            }
        }

        /// <summary>
        /// Holds the rotate-key hint object. ShowPlacementImage shows it only for placements with
        /// more than one texture direction, and it uses the same lazy lookup as SubImage.
        /// </summary>
        public static GameObject placementQE;
        public static GameObject PlacementQE
        {
            get
            {
                if (placementQE == null)
                {
                    placementQE = GameObject.Find("PlacementPlanImage/PlacementQE");
                    if (placementQE == null)
                    {
                        PlacementImage.SetActive(true);
                        placementQE = GameObject.Find("PlacementPlanImage/PlacementQE");
                        PlacementImage.SetActive(false);
                    }
                }
                return placementQE;
            }
            set
            {
                placementQE = value;
            }
        }

        //是否在可以放置物品的情况下
        public static bool isCanPlace = true;

        /// <summary>
        /// True only when a type 22 placement targets a spot that already holds a type 22
        /// placement. In that case SetPlacement starts a delete progress instead of a build.
        /// </summary>
        public static bool isExistStairs = false;

        /// <summary>
        /// Set by IsTooFar each frame from the distance to the player. When it is false,
        /// SetPlacement does nothing and the preview alpha drops to 0.25.
        /// </summary>
        public static bool isNearBy = true;

        // 如果目标点附近有位置有可以被挖掘的装饰物，是否为能挖掘装饰物的锹形类型
        public static bool canClearFloor = false;

        // 挖掘类型 0 挖地块 1挖底板
        public static int shovelType = 0;

        // 挖掘类型是底板的时候，清除类型提示
        public static DigStairTips digStairTips = DigStairTips.None;

        /// <summary>
        /// In each -a/-b pair, ExistsPlacement shows the -a sprite when the action is allowed and
        /// the -b sprite when it is not.
        /// </summary>
        public static string ClearFloorImagePath = "GameUI/UI-Dungeons-05-a";

        public static string ClearFloorImagePath2 = "GameUI/UI-Dungeons-05-b";

        public static string DigTerrain = "GameUI/UI-Dungeons-04-a";

        public static string DigTerrain2 = "GameUI/UI-Dungeons-04-b";

        public static string BaseTerrain = "GameUI/UI-Dungeons-Rockfill-06-a";

        public static string BaseTerrain2 = "GameUI/UI-Dungeons-Rockfill-06-b";

        /// <summary>
        /// Created in Start and rebuilt by CreateMesh for the cell under the preview. RenderMesh
        /// draws it with mat, which GetTerrainImage loads.
        /// </summary>
        public static Mesh mesh;
        public static Material mat;

        /// <summary>
        /// Indexed by curDirector - 1 for a new stair preview; index 2 is used when stairs already
        /// exist at the spot.
        /// </summary>
        public static string[] subImageName = new string[3] { "GameUI/UI-Dungeons-01-a", "GameUI/UI-Dungeons-02-a", "GameUI/UI-Dungeons-03-a" };
        public static float BuildTimeSecs = 3;

        /// <summary>
        /// True while a build or delete progress bar is running. Update then returns early, which
        /// freezes the preview on the chosen spot. StopBuild, DoBuild and DeletePlacement clear it.
        /// </summary>
        public static bool IsSettingPlacement = false;
        /// <summary>
        /// 放置物的图片实际长宽
        /// </summary>
        private static int imgWidth;

        /// <summary>
        /// Height counterpart of imgWidth, also in cells.
        /// </summary>
        private static int imgHeight;

        // 要放置的地板位置
        private static int placementX;

        /// <summary>
        /// Together with placementX, this is the lower-left cell of the footprint, computed by
        /// GetPlacementRealPos from the preview position.
        /// </summary>
        private static int placementY;

        // Start is called before the first frame update
        void Start()
        {
            // The static CreateMesh clears and refills this instance, so this must run before any
            // type 0 preview is checked.
            mesh = new Mesh();
        }

        /// <summary>
        /// 根据ID获取对应图片
        /// </summary>
        /// <param name="id"></param>
        public static void GetTerrainImage(int id)
        {
            // Unknown ids leave mat unchanged. The texture path has every "Terrain" replaced by
            // "Terrain/Terrain3X"; for example "Tiles/Terrain/Grass" becomes
            // "Tiles/Terrain/Terrain3X/Grass".
            if (DataBase.ConfigTerrain.Table.ContainsKey(id))
            {
                mat = CustomResources.Load<Material>(DataBase.ConfigTerrain.getTexture(id).Replace("Terrain","Terrain/Terrain3X").Trim());
            }
        }
        private void CreateAloneMesh(TiledObject TiledObject)
        {
            mesh.Clear();
            float deep = (-TiledObject.sortingOrder) / 1000.0f - 1;
            Vector3[] stars =
              {
                new Vector3(0.25f, 0.25f, deep),
                new Vector3(-0.25f, 0.25f, deep),
                new Vector3(0.25f, -0.25f, deep),
                new Vector3(-0.25f, -0.25f, deep),
            };
            mesh.vertices = stars;
            float size = (1 / 14f);
            float numX = (TiledObject.xsi / 14f) * 3;
            float numY = (TiledObject.ysi / 14f) * 3;
            size = size / 3;
            Vector2[] midResult =
              {
                new Vector2(numX + size, numY + size),
                new Vector2(numX, numY + size),
                new Vector2(numX + size, numY),
                new Vector2(numX,numY)
              };
            mesh.uv = midResult;
            int[] sum = { 0, 3, 1, 0, 2, 3 };
            mesh.triangles = sum;
        }
        /// <summary>
        /// Builds a 1.5 by 1.5 world-unit quad whose UVs select one cell of a 12 by 12 texture
        /// grid, at column xsi and row ysi. Depth is -sortingOrder/1000, so a sortingOrder of 250
        /// gives z = -0.25. With xsi 3 and ysi 5, the UVs span (0.25, 0.4167) to (0.3333, 0.5).
        /// </summary>
        private static void CreateMesh(TiledObject TiledObject)
        {
            // Drops the previous quad's data before the new vertices, UVs and triangles are
            // assigned.
            mesh.Clear();
            float deep = (-TiledObject.sortingOrder) / 1000.0f;
            Vector3[] stars =
              {
                new Vector3(0.75f, 0.75f, deep),
                new Vector3(-0.75f, 0.75f, deep),
                new Vector3(0.75f, -0.75f, deep),
                new Vector3(-0.75f, -0.75f, deep),
            };
            mesh.vertices = stars;
            float numX = (TiledObject.xsi / 12f);
            float numY = (TiledObject.ysi / 12f);
            float size2 = (1f / 12f);
            // UV order matches the vertex order (top-right, top-left, bottom-right, bottom-left),
            // so the two triangles below map the cell upright onto the quad.
            Vector2[] midResult =
              {
                new Vector2(numX + size2, numY + size2),
                new Vector2(numX, numY + size2),
                new Vector2(numX + size2, numY),
                new Vector2(numX,numY)
              };
            mesh.uv = midResult;
            int[] sum = { 0, 3, 1, 0, 2, 3 };
            mesh.triangles = sum;
        }
        /// <summary>
        /// 把要放置的位置渲染一下
        /// </summary>
        private void RenderMesh()
        {
            // Graphics.DrawMesh draws for a single frame only, so this runs from every Update. It
            // draws only for type 0 placements, at the preview position with z forced to -10 on
            // layer 1.
            if(PlacementImage.activeSelf&& curPlacementId > 0)
            {
                if(DataBase.ConfigPlacement.getType(curPlacementId) == 0)
                {
                    Vector3 pos = PlacementImage.GetComponent<RectTransform>().position;
                    Graphics.DrawMesh(mesh, new Vector3(pos.x, pos.y, -10), Quaternion.identity, mat, 1);
                }
               
            }
        }

        /// <summary>
        /// 取消截流的放置
        /// </summary>
        public static void CancelBuild()
        {
            // Hides the preview and leaves placement mode before stopping any running progress.
            PlacementImage.SetActive(false);
            MouseManager.mouseState = MouseState.None;
            StopBuild();
        }

        /// <summary>
        /// 停止开始放置
        /// </summary>
        public static void StopBuild()
        {
            IsSettingPlacement = false;
            // Cancels only the build and delete progress types, so a progress bar of any other
            // type keeps running.
            if (Config.PlayerObj.GetComponent<SliderControler>().CurProgressType == ProgressType.BuildingPlacement || Config.PlayerObj.GetComponent<SliderControler>().CurProgressType == ProgressType.DeletePlacement)
            {
                Config.PlayerObj.GetComponent<SliderControler>().CancleProgress(true);
            }
        }

        /// <summary>
        /// 改变放置物图片
        /// </summary>
        public static void ChangePlacementImage(bool turnLeftOrRight)
        {
            // Goes through ShowPlacementImage, so rotating also stops any running build and resets
            // the last position, which forces a fresh check with the rotated size.
            CalcCurDirector(turnLeftOrRight);
            ShowPlacementImage(curPlacementId, curDirector);
        }

        /// <summary>
        /// 计算方向
        /// </summary>
        public static void CalcCurDirector(bool turnLeftOrRight)
        {
            // Example with 4 directions: turning right from 4 gives 5, which wraps to 1; turning
            // left from 1 gives 0, which wraps to 4. With a single texture, the direction always
            // stays 1.
            int maxDirector = DataBase.ConfigPlacement.getTextureNumber(curPlacementId);
            curDirector = turnLeftOrRight ? curDirector + 1 : curDirector - 1;
            if (curDirector > maxDirector)
            {
                curDirector = 1;
            }
            else if (curDirector < 1)
            {
                curDirector = maxDirector;
            }
        }

        /// <summary>
        /// Order matters here. Any running build is stopped first, then the id and direction are
        /// stored, then the sprite and size are loaded. Resetting the last position at the end
        /// makes the next Update redo the checks.
        /// </summary>
        public static void ShowPlacementImage(int placementId, int dicector = 1)
        {
            StopBuild();
            curPlacementId = placementId;
            curDirector = dicector;
            PlacementImage.SetActive(true);

            // Type 0 placements normally hide the sprite and load the terrain material so that
            // RenderMesh draws the textured quad instead. When the selected item has subtype 50 or
            // 997, the sprite stays on because ExistsPlacement swaps its image.
            if (DataBase.ConfigPlacement.getType(placementId) == 0 && Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType != 50 && Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType != 997)
            {
                GetTerrainImage(DataBase.ConfigPlacement.getSubType(curPlacementId));
                PlacementImage.GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                PlacementImage.GetComponent<SpriteRenderer>().enabled = true;
            }
            SetPlacementImgPosition();
            SetPlacementImage(dicector);
            GetPlacementSize();
            lastPlacementX = 0;
            lastPlacementY = 0;
            if (DataBase.ConfigPlacement.getTextureNumber(curPlacementId) > 1) //方向数大于1，说明那个东西是装饰物，为了额外设两个函数左右旋转放置地板
            {
                PlacementQE.SetActive(true);
            }
            else
            {
                PlacementQE.SetActive(false);
            }
        }

        /// <summary>
        /// 修改装置贴图
        /// </summary>
        /// <param name="dicector"></param>
        private static void SetPlacementImage(int dicector)
        {
            // The property returns null when no object named PlacementPlanImage can be found.
            if (PlacementImage == null)
            {
                return;
            }

            string filePath;
            // A hold texture of "0" means none is set, so the normal texture path is used.
            string strTexture = DataBase.ConfigPlacement.getHoldTexture(curPlacementId) == "0" ? DataBase.ConfigPlacement.getTexture(curPlacementId) : DataBase.ConfigPlacement.getHoldTexture(curPlacementId);
            //choose sprite by Direction
            if (DataBase.ConfigPlacement.getType(curPlacementId) == 2)
            {
                filePath = strTexture + "/4";
            }
            else if (
                DataBase.ConfigPlacement.getType(curPlacementId) == 15 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 54 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 26 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 33 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 304 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 305 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 310 ||
                DataBase.ConfigPlacement.getType(curPlacementId) == 35 )
            {
                filePath = strTexture + "/1";
            }
            else if (DataBase.ConfigPlacement.getTextureNumber(curPlacementId) > 1)
            {
                filePath = strTexture + "/" + dicector;
            }
            else
            {
                filePath = strTexture;
            }

            // The extra stair layer is visible only for type 22.
            SubImage.SetActive(DataBase.ConfigPlacement.getType(curPlacementId) == 22);

            Sprite sprite = CustomResources.Load<Sprite>(filePath);
            // The RectTransform size is set to the sprite's texture size in pixels.
            PlacementImage.GetComponent<RectTransform>().sizeDelta = new Vector2(
             sprite.texture.width,
                sprite.texture.height);
            //门的长宽不同方向长宽是必定奇数偶数变化的，设成0就好，就不用考虑方向
            if (DataBase.ConfigPlacement.getType(curPlacementId) == 1)
            {
                // A bottom-centre pivot is used for type 1; every other type pivots at the centre.
                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);
            }
            else
            {
                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            }
            PlacementImage.GetComponent<SpriteRenderer>().sprite = sprite;
        }

        /// <summary>
        /// 是不是装饰物，包括装饰物和雕像，雕像类型必定有八个方向
        /// </summary>
        /// <returns></returns>
        public static bool IsFurniture(int placementId)
        {
            return DataBase.ConfigPlacement.getTextureNumber(placementId) > 1;
        }

        // Update is called once per frame
        void Update()
        {
            // While a progress bar runs, the preview keeps its position and its checks.
            if (IsSettingPlacement)
            {
                return;
            }
            SetPlacementImgPosition();
            IsTooFar();
            // The null check skips the quad when no item is selected. Subtypes 50 and 997 show
            // swapped sprites, so they are skipped as well.
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex) != null && Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType != 50 && Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType != 997)
            {
                RenderMesh();
            }
        }


        /// <summary>
        /// 设置放置物图片
        /// </summary>
        public static void SetPlacementImgPosition()
        {
            // Only acts in UsePlacement mode. When the mouse stays in the same cell, the only work
            // each frame is the snap.
            if (MouseManager.mouseState == MouseState.UsePlacement)
            {
                GetNewPos(out float gostPlacementX, out float gostPlacementY);

                if (lastPlacementX != gostPlacementX || lastPlacementY != gostPlacementY)
                {
                    lastPlacementX = gostPlacementX;
                    lastPlacementY = gostPlacementY;
                    PlacementImage.GetComponent<RectTransform>().position = new Vector3(lastPlacementX, lastPlacementY, 0);
                    // Order is required here. The cell is computed first; IsCanClearFloor reads
                    // it; shovelType is derived from canClearFloor; and ExistsPlacement then reads
                    // shovelType.
                    GetPlacementRealPos();
                    IsCanClearFloor();
                    if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 50 && !Input.GetMouseButton(0))
                    {
                        if (canClearFloor)
                        {
                            shovelType = 1;
                        }
                        else
                        {
                            shovelType = 0;
                        }
                    }
                    ExistsPlacement();
                    // Placement 3411 shows the BeeHiveRange node, all green, at the preview
                    // position with z = -15. For any other id the node is hidden.
                    if (curPlacementId == 3411)
                    {
                        MouseManager.BeeHiveRange.GetComponent<BeeHiveRange>().Node.SetActive(true);
                        MouseManager.BeeHiveRange.GetComponent<BeeHiveRange>().PlacedSetAllGreen();
                        MouseManager.BeeHiveRange.transform.position = new Vector3(lastPlacementX, lastPlacementY, -15);
                    }
                    else
                    {
                        MouseManager.BeeHiveRange.GetComponent<BeeHiveRange>().Node.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 返回新的图片位置
        /// </summary>
        /// <param name="gostPlacementX"></param>
        /// <param name="gostPlacementY"></param>
        private static void GetNewPos(out float gostPlacementX, out float gostPlacementY)
        {
            // Converts the mouse's screen position to world space with the main camera before
            // snapping it.
            float mouseWorldX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float mouseWorldY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            GetPlacementPos(mouseWorldX, mouseWorldY, out float x, out float y);
            gostPlacementX = x;
            gostPlacementY = y;
        }

        /// <summary>
        /// Snaps to the 0.5-unit grid, adding 0.25 when the footprint dimension is even. Example:
        /// targetX 3.7 with width 1 gives floor(7.4) = 7, so x = 0.25 + 3.5 = 3.75, the centre of
        /// cell 7. With width 2 it gives x = 4.0, the centre of cells 7 and 8 together.
        /// </summary>
        public static void GetPlacementPos(float targetX, float targetY,out float x,out float y)
        {
            int extraX = (1 + imgWidth) % 2;

            int extraY = (1 + imgHeight) % 2;
            x = 0.25f + (Mathf.FloorToInt(targetX * 2) / 2f) + (extraX * 0.25f);

            y = 0.25f + (Mathf.FloorToInt(targetY * 2) / 2f) + (extraY * 0.25f);
        }

        /// <summary>
        /// 如果想要放置的位置离人物太远
        /// </summary>
        private void IsTooFar()
        {
            // Compares the world distance from the preview to the player with PlacedDistance. Only
            // the alpha is changed; the colour channels from ExistsPlacement are kept. This runs
            // after the snap each frame, so the alpha set here replaces the one from the tint.
            if (MouseManager.mouseState == MouseState.UsePlacement)
            {
                Vector2 gost = new Vector2(PlacementImage.GetComponent<RectTransform>().position.x, PlacementImage.GetComponent<RectTransform>().position.y);

                Vector2 player = new Vector2(Config.PlayerObj.transform.position.x, Config.PlayerObj.transform.position.y);

                if ((gost - player).magnitude > Config.PlayerCharacter.PlacedDistance)
                {
                    isNearBy = false;
                }
                else
                {
                    isNearBy = true;
                }
                Color color = PlacementImage.GetComponent<SpriteRenderer>().color;
                if (!isNearBy)
                {
                    color.a = 0.25f;
                    PlacementImage.GetComponent<SpriteRenderer>().color = color;
                    return;
                }
                  // Subtype 997, and subtype 50 in dig mode, show their swapped sprites at full
                  // opacity; everything else uses 0.65.
                  if ((Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 50 && shovelType == 0) || Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 997) //除去lv2的铲子
                {
                    color.a = 1f;
                }
                else
                {
                    color.a = 0.65f;
                }
               
                PlacementImage.GetComponent<SpriteRenderer>().color = color;
            }
        }
        /// <summary>
        /// 判断放置的地块能不能放置装饰物
        /// </summary>
        public static void ExistsPlacement()
        {
            // Decides isCanPlace, isExistStairs, digStairTips and the preview look for the cell at
            // placementX/Y. Checks run in this order: the dungeon flag blocks everything; a
            // missing terrain object blocks; water blocks unless the item's subtype is 998. After
            // that the method branches on the placement type.
            if (Config.PlayerCharacter.PlayerInfo.IsInDungeons == 1)
            {
                PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                isCanPlace = false;
                isExistStairs = false;
                digStairTips = DigStairTips.None;
                return;
            }
            GetPlacementRealPos();
            digStairTips = DigStairTips.None;
            isExistStairs = false;
            // A null terrain object means there is no ground tile under the target cell.
            GameObject gameObjectTerrain = Config.TiledMap.GetTerrainGameObject(placementX, placementY);
            int terrainId = 0;
            if (gameObjectTerrain == null) //首先判断下面有没有地块
            {
                isCanPlace = false;
                PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                isExistStairs = false;
                digStairTips = DigStairTips.None;
                return;
            }
            else //下面有地块
            {
                terrainId = Config.TiledMap.GetBaseTile(placementX, placementY).TerrainId; //获取地块的Id
                if (IsWater(terrainId) && DataBase.ConfigPlacement.getSubType(curPlacementId) != 998)
                {
                    isCanPlace = false;
                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                    isExistStairs = false;
                    digStairTips = DigStairTips.None;
                    return;
                }
            }

            if (DataBase.ConfigPlacement.getType(curPlacementId) == 6)
            {
                // Floors of type 6 are blocked only when the same floor id already lies there. For
                // example, with floor 120 present, placing 120 is blocked but placing 121 replaces
                // it.
                int floorResult = Config.TiledMapObj.GetComponent<TiledMap>().ExistsFloor(placementX, placementY);
                if (floorResult == 0) //如果没有地板
                {
                    isCanPlace = true;
                }
                else
                {
                    isCanPlace = curPlacementId != floorResult; //有地板但是可以放置
                }
                PlacementImage.GetComponent<SpriteRenderer>().color = isCanPlace ? normalColor : redColor;
                isExistStairs = false;
                return;
            }
            else if (DataBase.ConfigPlacement.getType(curPlacementId) == 0) //想要放置的item是地块
            {
                //清除地面装饰物模块
                PlacementImage.GetComponent<SpriteRenderer>().color = Color.white;
                Vector3 placePos = PlacementImage.GetComponent<RectTransform>().position; //获取要放置的位置
                GetPlacementRealPos();
                // The terrain object is read again to get its TiledObject, which provides the
                // atlas cell and sorting order for the preview quad.
                GameObject gameObject = Config.TiledMap.GetTerrainGameObject(placementX, placementY);
                if (gameObject == null || gameObject.GetComponent<TiledObject>() == null)
                {
                    return;
                }
                CreateMesh(gameObject.GetComponent<TiledObject>());
                // Ordinary terrain is blocked only when the target already has the same terrain
                // id. This branch uses opaque red or white rather than the translucent tints.
                if (DataBase.ConfigPlacement.getSubType(curPlacementId) != 998)
                {
                    if (DataBase.ConfigPlacement.getSubType(curPlacementId) == terrainId)
                    {
                        isCanPlace = false;
                        PlacementImage.GetComponent<SpriteRenderer>().color = Color.red;
                    }
                    else
                    {
                        isCanPlace = true;
                        PlacementImage.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                }
                else //深水图块图块
                {
                    // For subtype 998 the result is shown by swapping the sprite rather than by
                    // tinting, and which sprite depends on the selected item.
                    if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 50) //如果是lv2的铲子
                    {
                        if (shovelType == 0)
                        {
                            // Digging is allowed only on non-water terrain that has a drop item
                            // configured.
                            if (!IsWater(terrainId) && DataBase.ConfigTerrain.getDropItem(terrainId) != 0) //地块可以被挖
                            {
                                isCanPlace = true;
                                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                                PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(DigTerrain);
                            }
                            else //地块不可以被挖
                            {
                                isCanPlace = false;
                                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                                PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(DigTerrain2);
                            }
                        }
                        else
                        {
                            if (canClearFloor) //有装饰物可以消除
                            {
                                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                                PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(ClearFloorImagePath);
                                isCanPlace = true;
                            }
                            else //没有装饰物可以消除
                            {
                                PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                                PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(ClearFloorImagePath2);
                                isCanPlace = false;
                            }
                        }
                    }
                    else if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 997) //找基石的方法
                    {
                        // Allowed only on water, the reverse of the digging rule.
                        if (IsWater(terrainId))
                        {
                            isCanPlace = true;
                            PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                            PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(BaseTerrain);
                        }
                        else
                        { 
                            isCanPlace = false;
                            PlacementImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                            PlacementImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(BaseTerrain2);
                        }
                    }
                }
                return;
            }
            else
            {
                if (DataBase.ConfigPlacement.getIsReplace(curPlacementId) == 1) //如果想要放置的东西需要覆盖下面的东西
                {
                    // Looks for a small placement anywhere in the footprint. The spot is blocked
                    // when that placement cannot itself be replaced, when it has the same id, or
                    // when both it and the new item are type 50.
                    int replacedResult = Config.TiledMapObj.GetComponent<TiledMap>().ExistsSmallPlacement(placementX, placementY, imgWidth, imgHeight, false);
                    if (replacedResult != 0) //下面有装饰物，需要清除，但是清除的东西不能是无法清除的东西
                    {
                        if (DataBase.ConfigPlacement.getIsReplace(replacedResult) == 0 || curPlacementId == replacedResult) //有想放置的装饰物，而且想放置的装饰物是无法覆盖的东西
                        {
                            isCanPlace = false;

                        }
                        else
                        {
                            isCanPlace = true;

                        }
                        if (DataBase.ConfigPlacement.getType(curPlacementId) == 50 && DataBase.ConfigPlacement.getType(replacedResult) == 50)
                        {
                            isCanPlace = false;
                        }
                    }
                    else
                    {
                        isCanPlace = true;
                    }
                    PlacementImage.GetComponent<SpriteRenderer>().color = isCanPlace ? normalColor : redColor;
                    return;
                }
                else
                {
                    // Non-replacing items need a footprint with no placement and no water at all.
                    int placementResult = Config.TiledMapObj.GetComponent<TiledMap>().ExistsPlacement(placementX, placementY, imgWidth, imgHeight, false);
                    bool waterResult = Config.TiledMapObj.GetComponent<TiledMap>().ExistsWater(placementX, placementY, imgWidth, imgHeight, false);
                    if (placementResult != 0 || waterResult) //有装饰物或者有水
                    {
                        isCanPlace = false;

                    }
                    else
                    {
                        isCanPlace = true;
                    }

                    // Type 212 is blocked on space floors, and the tip is shown again on every
                    // move that reaches this point.
                    if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                    {
                        if (DataBase.ConfigPlacement.getType(curPlacementId) == 212)
                        {
                            isCanPlace = false;
                            SysytemTips.Script.ShowTips("HelpInfos27");
                        }
                    }

                    if (DataBase.ConfigPlacement.getType(curPlacementId) == 22) //楼梯判断
                    {
                        if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                        {
                            isCanPlace = false;
                            PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                            return;
                        }
                        // Existing stairs switch to delete mode. The main preview becomes fully
                        // transparent and the sub-image shows the third sprite.
                        if (placementResult != 0 && DataBase.ConfigPlacement.getType(placementResult) == 22)
                        {
                            SubImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(subImageName[2]);
                            PlacementImage.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0); //如果下面已经有楼梯了
                            isExistStairs = true;
                            digStairTips = DigStairTips.None;
                        }
                        else
                        {
                            SubImage.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(subImageName[curDirector - 1]);
                            PlacementImage.GetComponent<SpriteRenderer>().color = isCanPlace ? normalColor : redColor;
                            isExistStairs = false;
                        }

                        // Floor 0 is the top, so going up is impossible there. Ids 3173, 3174 and
                        // 3175 may only join floors numbered at most 4, 9 and 14 respectively.
                        // Going up from floor F joins F-1 and F, so it is blocked when F exceeds
                        // the limit; for example, 3173 on floor 5 is blocked.
                        if (curDirector == 2 && !isExistStairs) //往上走
                        {
                            if (Config.FloorIndex == 0)
                            {
                                PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                isCanPlace = false;
                                digStairTips = DigStairTips.Top;
                                return;
                            }
                            else
                            {
                                if (curPlacementId == 3173 && Config.FloorIndex > 4)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }
                                if (curPlacementId == 3174 && Config.FloorIndex > 9)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }
                                if (curPlacementId == 3175 && Config.FloorIndex > 14)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }

                                //电梯
                                int velocityX = placementX;
                                int velocityY = placementY;
                               int id =  Structure.GetCurData(ref velocityX, ref velocityY, Config.FloorIndex - 1, null)
                                                .TileData(velocityX, velocityY).Placement;
                                if (id > 0 && DataBase.ConfigPlacement.getType(id) == 46)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.StairsCannotReplaceLift;
                                    return;
                                }
                                else
                                {
                                    digStairTips = DigStairTips.None;
                                }
                            }
                        }
                        else if (curDirector == 1 && !isExistStairs)//往下走
                        {
                            // The last floor, MaxFloors - 1, is the bottom. Going down from floor
                            // F joins F and F+1, so the limits apply as F >= 4, 9 or 14; for
                            // example, 3173 on floor 4 is blocked going down.
                            if (Config.FloorIndex == TiledMapCreate.MaxFloors - 1)
                            {
                                PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                isCanPlace = false;
                                digStairTips = DigStairTips.Bottom;
                                return;
                            }
                            else
                            {
                                if (curPlacementId == 3173 && Config.FloorIndex >= 4)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }
                                if (curPlacementId == 3174 && Config.FloorIndex >= 9)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }
                                if (curPlacementId == 3175 && Config.FloorIndex >= 14)
                                {
                                    PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                                    isCanPlace = false;
                                    digStairTips = DigStairTips.NeedGoodShovel;
                                    return;
                                }
                                else
                                {
                                    digStairTips = DigStairTips.None;
                                }
                            }
                        }
                    }

                    else if (DataBase.ConfigPlacement.getType(curPlacementId) == 46) //电梯
                    {

                        // Type 46 may only be built on floor 0.
                        if (Config.FloorIndex != 0)
                        {
                            PlacementImage.GetComponent<SpriteRenderer>().color = redColor;
                            isCanPlace = false;
                            digStairTips = DigStairTips.LiftOnlyBuildInTop;
                        }
                        else
                        {
                            PlacementImage.GetComponent<SpriteRenderer>().color = isCanPlace ? normalColor : redColor;
                            digStairTips = DigStairTips.None;
                        }
                    }
                    else
                    {
                        PlacementImage.GetComponent<SpriteRenderer>().color = isCanPlace ? normalColor : redColor;
                        isExistStairs = false;
                        digStairTips = DigStairTips.None;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 获取放置物图片的宽高
        /// </summary>
        public static void GetPlacementSize()
        {
            // Example: a texture size of {2, 3} gives a 2x3 footprint for direction 1 and a 3x2
            // footprint for direction 2.
            if (curDirector % 2 == 1)
            {
                imgWidth = DataBase.ConfigPlacement.getTextureSize(curPlacementId)[0];
                imgHeight = DataBase.ConfigPlacement.getTextureSize(curPlacementId)[1];
            }
            else
            {
                imgWidth = DataBase.ConfigPlacement.getTextureSize(curPlacementId)[1];
                imgHeight = DataBase.ConfigPlacement.getTextureSize(curPlacementId)[0];
            }
        }

        public static void GetPlacementRealPos()
        {
            // Inverse of GetPlacementPos. It subtracts half the footprint (0.25 world units per
            // cell) to reach the lower-left corner, then doubles the value to get a cell index.
            // For a snapped preview the corner is a multiple of 0.5, so the int cast lands exactly
            // on the cell; for example, x 4.0 with width 2 gives 3.5, which is cell 7.
            float worldX = PlacementImage.GetComponent<RectTransform>().position.x - 0.25f * imgWidth;

            float worldY = PlacementImage.GetComponent<RectTransform>().position.y - 0.25f * imgHeight;

            placementX = (int)(worldX * 2);

            placementY = (int)(worldY * 2);
        }

        /// <summary>
        /// 放置装饰物
        /// </summary>
        public static void SetPlacement()
        {
            // Floor clearing with a subtype 50 item happens before, and independently of, the
            // isCanPlace check below.
            if (isNearBy && DataBase.ConfigPlacement.getType(curPlacementId) == 0 && canClearFloor && shovelType == 1)//如果要清除地面的装饰物
            {
                DoClearFloor();
            }
            // Proceeds only when near the player and either placement is allowed or existing
            // stairs are being removed.
            if (!isCanPlace && !isExistStairs || !isNearBy) //不在放置距离
            {
                return;
            }
            // Every cell of the footprint is visited. A replaceable tile is removed from both the
            // map and the structure data, except flower tiles under a type 50 item, empty tiles,
            // stairs, and any tile when the item is type 6 or type 0.
            for (int i = placementX; i < placementX + imgWidth; i++) //自动消除下面的装饰物
            {
                for (int j = placementY; j < placementY + imgHeight; j++)
                {
                    Tile placedTile = Config.TiledMap.GetPlacementTile(i, j);
                    if (placedTile.CanReplace)
                    {
                        if (DataBase.ConfigPlacement.getType(curPlacementId) != 50 || placedTile.Type != TileType.Flower) //不是移除花cube
                        {
                            if (DataBase.ConfigPlacement.getType(curPlacementId) != 6 && DataBase.ConfigPlacement.getType(curPlacementId) != 0 && placedTile != Tile.Empty && placedTile.Type != TileType.Stairs) //不是放置地面花类型，不是地块，要放置的不是空，目标位置不是楼梯的情况下
                            {
                                Config.TiledMap.SetPlacement(i, j, Tile.Empty); //消除之前的装饰物
                                Structure.SetPlacementData(i, j, 0); //消除之前的装饰物
                            }
                        }
                    }
                }
            }
            // Existing stairs start a delete progress; new stairs start a build progress unless
            // HoldClearFloor is set; type 31 spawns a creature first; everything else builds
            // immediately.
            if (isExistStairs)
            {
                BeginDelete();
            }
            else if (DataBase.ConfigPlacement.getType(curPlacementId) == 22)
            {
                if (MouseManager.HoldClearFloor)
                {
                    return;
                }
                BeginBuild();
            }
            else if (DataBase.ConfigPlacement.getType(curPlacementId) == 31)
            {
                CageData cageData = Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).cageData;
                if (cageData == null)
                {
                    Debug.LogError("笼中生物信息为空！");
                    return;
                }
                // The world position of the cell centre is taken before GetCurData rewrites x and
                // y into area coordinates; for example, cell 7 gives 3.75. The AnimalData then
                // holds the area coordinates together with that world position.
                int x = placementX;
                int y = placementY;
                float transPosX = (float)x / 2 + 0.25f;
                float transPosY = (float)y / 2 + 0.25f;
                StructureArea area = Structure.GetCurData(ref x, ref y);
                AnimalData animalData = new AnimalData
                {
                    X = x,
                    Y = y,
                    TransPosX = transPosX,
                    TransPosY = transPosY,
                    DataFloor = area.FloorIndex,
                    CreatureId = cageData.CreatureId,
                    BodyId = cageData.BodyId,
                    HairId = cageData.HairId,
                    WeaponId = cageData.WeaponId,
                    ArmourId = cageData.ArmourId,
                    HorseId = -1,
                    PetId = -1,
                };
                animalData.BronTime = Config.GetCreatureIndex();
                Config.MonsterSpawn.DoCreateAnimal(animalData);
                OneTileData tile = area.TileData(x, y);
                // The creature is also recorded in the tile's Animals list for the area that
                // GetCurData returned.
                tile.Animals.Add(animalData);
                DoBuild();
            }
            else
            {
                DoBuild();
            }

        }

        /// <summary>
        /// 开始放置地块
        /// </summary>
        private static void BeginBuild()
        {
            // The flag freezes the preview in Update while the build progress bar runs.
            IsSettingPlacement = true;
            Config.PlayerObj.GetComponent<SliderControler>().BeginProgress(ProgressType.BuildingPlacement);
        }

        /// <summary>
        /// 开始挖掘地块
        /// </summary>
        private static void BeginDelete()
        {
            // Same as BeginBuild, but starts the delete progress that is used for existing stairs.
            IsSettingPlacement = true;
            Config.PlayerObj.GetComponent<SliderControler>().BeginProgress(ProgressType.DeletePlacement);
        }

        /// <summary>
        /// 执行放置
        /// </summary>
        public static void DoBuild()
        {
            // Writes the placement first, then counts it for achievements and AI. It then charges
            // the item: subtype 53 loses 5 durability, subtype 50 loses its default amount, and
            // anything else consumes one item. The final ExistsPlacement call refreshes the
            // preview against the new map state.
            SetPlacementToMap();
            Achievement.SetAchievement(curPlacementId, AchievementType.PlacePlacement, 1);
            AiController.CheckMap(curPlacementId);
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 53) //可旋转锤子
            {
                Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).DecDurabilityWhenAttack(Config.BagInfoScript.curChooseItemIndex, 5); //减少耐久度
                Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).DurabilityJudge(Config.BagInfoScript.curChooseItemIndex); //判定耐久
            }
            else if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 50) //如果使用的是铲子
            {
                Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).DecDurabilityWhenAttack(Config.BagInfoScript.curChooseItemIndex); //减少耐久度
                Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).DurabilityJudge(Config.BagInfoScript.curChooseItemIndex); //判定耐久
            }
            else
            {
               
                Config.BagInfoScript.ConsumeItem(Config.BagInfoScript.curChooseItemIndex, 1);

            }
            IsSettingPlacement = false; //放置完成
            var audios = Config.SoundsPublicScript.PlaceSomething;
            // Random.Range with integer bounds excludes the upper bound, so any clip in the array
            // can be chosen.
            SoundsPublic.PlaySound(audios[UnityEngine.Random.Range(0, audios.Length)], PlacementImage.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            ExistsPlacement();
        }

        /// <summary>
        /// 放置地面装饰物
        /// </summary>
        private static void SetPlacementToMap()
        {
            // The cell is recomputed from the current preview position before anything is written.
            GetPlacementRealPos();
            if (DataBase.ConfigPlacement.getType(curPlacementId) == 6)
            {
                DropFloorItem(placementX, placementY); //掉落地板的东西
                SetFloor(placementX, placementY, curPlacementId); //设置数据
            }
            else if (DataBase.ConfigPlacement.getType(curPlacementId) == 0) //如果使用的是地块
            {
                if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType == 50)//如果是铲子
                {
                    // Dig mode drops the terrain's item at the terrain object and replaces the
                    // terrain with its configured base terrain. In clear-floor mode nothing
                    // happens here, because SetPlacement has already cleared the floor.
                    if (shovelType == 0)
                    {
                        //铲掉地块然后掉落物品
                        GameObject terrainObj = Config.TiledMap.GetTerrainGameObject(placementX, placementY);

                        if (terrainObj != null)
                        {
                            int terrainId = Config.TiledMap.GetBaseTile(placementX, placementY).TerrainId; //获取地块的Id
                            int dropItemId = DataBase.ConfigTerrain.getDropItem(terrainId);
                            if (dropItemId != 0)  //有物品可以被掉落
                            {
                                ItemData itemData = new ItemData(dropItemId, 1);
                                Config.DropItems.DropItem(itemData, terrainObj.transform.position);
                                int baseTerrainId = DataBase.ConfigTerrain.getBaseTerrain(terrainId);
                                SetTerrain(placementX, placementY, baseTerrainId);
                            }
                        }
                    }
                }
                else //设置深水
                {
                    if (DataBase.ConfigPlacement.getSubType(curPlacementId) == 998)
                    {
                        SetThing(placementX, placementY, 0);//除去深水必须要放置的消失每帧的东西
                        // AroundDeepWater returns a flat list of x, y pairs, and each surrounding
                        // deep-water cell becomes terrain 1. The loop steps by 2 and stops before
                        // Count - 1, so [3, 4, 5, 4] converts cells (3, 4) and (5, 4), and an odd
                        // trailing value is ignored.
                        List<int> deep = Config.TiledMapObj.GetComponent<TiledMap>().AroundDeepWater(placementX, placementY);
                        Debug.Log(deep);
                        if (deep.Count > 0)
                        {
                            for (int i = 0; i < deep.Count - 1; i += 2)
                            {
                                SetTerrain(deep[i], deep[i + 1], 1);
                                SetThing(deep[i], deep[i + 1], 0);
                            }
                        }
                    }
                    // Every non-shovel type 0 item, including subtype 998, finally sets the target
                    // cell's terrain to the item's subtype.
                    SetTerrain(placementX, placementY, DataBase.ConfigPlacement.getSubType(curPlacementId));
                }
            }
            else
            {
                if (IsFurniture(curPlacementId)) //装饰物，多方向
                {
                   // Multi-direction items store their direction with the tile.
                   SetFurniture(placementX, placementY, curPlacementId, curDirector);
                }
                else if (DataBase.ConfigPlacement.getType(curPlacementId) == 46) //电梯帧
                {
                    SetThing(placementX, placementY, curPlacementId);
                    SimpleLift.OpenSimpleLiftFloors(placementX, placementY, Config.FloorIndex, Config.FloorIndex);
                }
                else if (DataBase.ConfigPlacement.getType(curPlacementId) == 49)
                {
                    TilePlacement.SaveFlowerAround(placementX, placementY);
                    // In both branches the thing is set; in multiplayer, outside space floors, a
                    // chest command is also sent with the floor and cell.
                    if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                    {
                        SetThing(placementX, placementY, curPlacementId);
                        Config.Messages.CmdNewChest(Config.FloorIndex, placementX, placementY, curPlacementId); //还要发个额外的包，让服务器准备开启该箱子
                    }
                    else
                    {
                        SetThing(placementX, placementY, curPlacementId);

                    }
                }
                else //放置其他id的装饰物
                {
                    SetThing(placementX, placementY, curPlacementId);
                }
            }
        }

        /// <summary>
        /// Writes the structure data first and then the map. An id of 0 puts Tile.Empty on the map
        /// instead of a looked-up tile. int.MaxValue is passed as the floor, which matches
        /// SetThing's default.
        /// </summary>
        public static void SetTerrain(int x, int y, int id, bool isServerChange = false)
        {
            Tile curTile = Tile.Tiles.GetBase((uint)id);

            Structure.SetData(x, y, id, StructureType.Terrain, int.MaxValue, isServerChange);
            if (id == 0)
            {
                curTile = Tile.Empty;
            }
            Config.TiledMap.SetTerrain(x, y, curTile, isServerChange);
        }

        /// <summary>
        /// Same pattern as SetTerrain, but for the floor layer; placementID 0 clears the floor on
        /// the map.
        /// </summary>
        public static void SetFloor(int x, int y, int placementID, bool isServerChange = false)
        {
            Tile curTile = Tile.Tiles.GetFloor((uint)placementID);
            Structure.SetData(x, y, placementID, StructureType.Floor, int.MaxValue, isServerChange);
            if (placementID == 0)
            {
                curTile = Tile.Empty;
            }
            Config.TiledMap.SetFloor(x, y, curTile, isServerChange);
        }

        /// <summary>
        /// Converts world coordinates with Structure.WorldPosToAbsPos before delegating, and always
        /// returns true.
        /// </summary>
        public static bool SetFurniture(float x, float y, int placementID, int director, bool isServerChange = false)
        {
            int transX = Structure.WorldPosToAbsPos(x);
            int transY = Structure.WorldPosToAbsPos(y);
            SetFurniture(transX, transY, placementID, director, isServerChange);
            return true;
        }
        public static void SetFurniture(int x, int y, int placementID, int director, bool isServerChange = false)
        {
            // The tile looked up for this direction supplies Default1, which is stored under
            // StructureType.Default1 next to the furniture data before the map is updated.
            Tile curTile = Tile.Tiles.GetFurniture((uint)placementID, director);
            Structure.SetFurnitureData(x, y, placementID, director, int.MaxValue, isServerChange);
            Structure.SetData(x, y, curTile.Default1, StructureType.Default1, int.MaxValue, isServerChange);
            Config.TiledMap.SetPlacement(x, y, curTile, int.MaxValue, isServerChange);
        }
        /// <summary>
        /// 设置特殊装饰物
        /// </summary>
        /// <param name="pos">世界坐标</param>
        /// <param name="placementID">装置id</param>
        public static bool SetThing(Vector2 pos, int placementID)
        {
            // World-coordinate overload of SetThing. It converts like the SetFurniture overload
            // and always returns true.
            int transX = Structure.WorldPosToAbsPos(pos.x);
            int transY = Structure.WorldPosToAbsPos(pos.y);
            SetThing(transX, transY, placementID);
            return true;
        }
        public static void SetThing(int x, int y, int placementID, int floor = int.MaxValue, bool isServerChange = false, int chestId = 0)
        {
            // Writes Default1, then the placement id, then the map tile, all for the given floor.
            // ChestId is set on the looked-up tile before it is stored.
            Tile curTile = Tile.Tiles.GetThing((uint)placementID);
            curTile.ChestId = chestId;
            Structure.SetData(x, y, curTile.Default1, StructureType.Default1, floor, isServerChange);
            Structure.SetPlacementData(x, y, placementID, floor, isServerChange);
            Config.TiledMap.SetPlacement(x, y, curTile, floor, isServerChange);
        }
        /// <summary>
        /// 拆除装饰物
        /// </summary>
        public static void DeletePlacement()
        {
            // Uses the cell from the last GetPlacementRealPos, that is, the spot where the delete
            // progress started. It then clears the progress flag, rechecks the spot and refreshes
            // the mouse state.
            CollectPlacement(placementX, placementY);
            IsSettingPlacement = false;
            ExistsPlacement();

            //刷新鼠标状态
            Config.MouseManagerScript.OnMouseExit();
            if(MouseManager.tagItemType == TileType.Stairs)
            {
                MouseManager.tagItemType = TileType.Unknow;
            }
        }

        /// <summary>
        /// 回收放置物
        /// </summary>
        public static void CollectPlacement(int x, int y)
        {
            // Clears the structure data before the map; no item is dropped here.
            Structure.SetPlacementData(x, y, 0);
            Config.TiledMapObj.GetComponent<TiledMap>().SetPlacement(x, y, Tile.Empty);
        }

        /// <summary>
        /// 清除地面的装饰物
        /// </summary>
        public static void DeleteFloor()
        {
            // Drops the floor's item before the floor is cleared, since DropFloorItem reads the
            // floor id. The two checks afterwards refresh the flags, so canClearFloor becomes
            // false now that no floor remains.
            DropFloorItem(placementX, placementY);
            SetFloor(placementX, placementY, 0);
            ExistsPlacement();
            IsCanClearFloor();
        }

        /// <summary>
        /// 是否可以清除地面装饰物
        /// </summary>
        public static void IsCanClearFloor()
        {
            // Any item other than subtype 50, or any mouse state other than UsePlacement, turns
            // the flag off.
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).subType != 50 || MouseManager.mouseState != MouseState.UsePlacement)//如果目前不是最高等级的锹状类型工具
            {
                canClearFloor = false;
                return;
            }
            else //如果是锹状物体
            {
                if (Config.TiledMapObj.GetComponent<TiledMap>().ExistsFloor(placementX, placementY) == 0) //未发现这个位置有地板
                {
                    canClearFloor = false;
                    return;
                }
                else
                {
                    canClearFloor = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 执行清除地面装饰物
        /// </summary>
        public static void DoClearFloor()
        {
            // Plays a random clip from the same set that DoBuild uses, then clears the floor.
            var audios = Config.SoundsPublicScript.PlaceSomething;
            SoundsPublic.PlaySound(audios[UnityEngine.Random.Range(0, audios.Length)], PlacementImage.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            DeleteFloor();
        }

        /// <summary>
        /// 是不是苔藓
        /// </summary>
        /// <returns></returns>
        public static bool IsMecoTerrain(int id)
        {
            if (id == 306)
            {
                return true; //苔藓
            }
            return false;
        }

        /// <summary>
        /// 是不是水
        /// </summary>
        /// <returns></returns>
        public static bool IsWater(int id)
        {
            // The five water ids block most placements and digging, and are the only terrain where
            // subtype 997 is allowed.
            if (id == 1 || id == 2 || id == 209 || id == 213 || id == 214)
            {
                return true; //不能放置
            }
            return false;
        }

        public static void DropFloorItem(int X, int Y)//根据地表被清除或替换掉落地表物品
        {
            // Only the first entry of the floor's drop list is used, with 0 meaning no drop. The
            // item falls at the preview position rather than at the cell.
            int floorResult = Config.TiledMapObj.GetComponent<TiledMap>().ExistsFloor(X, Y);
            if (floorResult != 0)
            {
                int placementGetItem = DataBase.ConfigPlacement.getDropItem(floorResult)[0];
                if (placementGetItem != 0) //如果掉地板东西
                {
                    ItemData itemData = new ItemData(placementGetItem, 1);
                    Config.DropItems.DropItem(itemData, PlacementImage.transform.position);//掉落物品
                }
            }
        }
    }
}
