/*
 * Builds and runs a full-screen map of the player's current floor. On enable it stitches per-area
 * textures under one scrolling content object and spawns marks for the player, deaths, respawn,
 * placements, creatures, pets, user points, the waypoint and other network players; most marks
 * also get a matching row in a side list. Every map coordinate becomes a content-local position
 * through GetLocalPosition, which scales by curScale, so zooming rescales parts, marks and the
 * content offset together. Each frame Update closes, zooms, pages the list, recentres, adds a
 * point or toggles the waypoint; otherwise it pans and reports the map point under the sight. On
 * disable every spawned object except user point marks and their rows is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
/// <summary>
/// A single live instance is published through the static This, which is set in Awake.
/// </summary>
public class MiniMapUI : MonoBehaviour
{
    public GameObject MiniMapPartPrefeb;//小地图小快预制体
    public GameObject ScrollViewContent;//小地图小快父对象
    public GameObject Location;//定位小地图位置
    /// <summary>
    /// Snapshot of the player's position and floor, taken in OnEnable. Moving the character while
    /// the map is open does not change these values.
    /// </summary>
    private float playerCurX;
    private float playerCurY;
    private int playerCurFloor;
    public Text CharName;        // 角色名
    public Image DifficultImage; //难度
    public Text Time;            // 时间
    public Text Day;             // 天数
    public Text Floor;           // 楼层

    public Sprite[] DifficultImageList;

    public MiniMapSight sight;//小地图视线
    public Text SightText;

    private Vector3 ScrollViewStartPos;//小地图初始位置;

    public MiniMapMouse miniMapMouse;//小地图鼠标
    public MiniMapItem mouseOnItem;

    /// <summary>
    /// -1 never matches a real hour or day, so the first FixedUpdate after enabling always writes
    /// both labels.
    /// </summary>
    private int lastTime = -1;
    private int lastDay = -1;

    /// <summary>
    /// Bounds of the floor's area offsets, filled through ref by GetFloorMiniMapDataList in
    /// OnEnable. width and height are these spans plus one StructureArea, in unscaled content
    /// units.
    /// </summary>
    private int minLeft;
    private int maxLeft;
    private int minBotton;
    private int maxBotton;
    private int width;
    private int height;

    List<MiniMapData> list;

    /// <summary>
    /// Zoom stays within 1..10 and moves in whole steps from the wheel or keys. It restarts at 4 on
    /// every enable.
    /// </summary>
    const float minScale = 1;
    const float maxScale = 10;
    float curScale = 4;
    public Image scaleBar;
    public Text minScaleText;
    public Text maxScaleText;

    /// <summary>
    /// Other players' marks, keyed by network player id. Emptied in OnDisable.
    /// </summary>
    Dictionary<uint, GameObject> OtherPlayerMarkDict = new Dictionary<uint, GameObject>();

    public GameObject OtherPlayersItemPanel;
    public GameObject OtherPlayerItemPrefeb;
    public GameObject OtherPlayerMarkPrefeb;
    public MiniMapTipBar miniMapTipBar;

    public GameObject MarkItemBar;
    public ScrollRect ItemList;

    public GameObject DeathPointItemPrefeb;
    public GameObject DeathPointMarkPrefeb;

    public GameObject PetItemPrefeb;
    public GameObject PetMarkPrefeb;
    public GameObject PetPlaceHolder;

    public GameObject RespawnPointItem;
    public GameObject RespawnPointMark;
    private Image RespawnPointImage;

    public GameObject WaypointItem;
    public GameObject WaypointMark;

    public GameObject AddPointButton;
    public GameObject PointItemPrefeb;
    public GameObject PointMarkPrefeb;
    

    public GameObject WM69Item;
    public GameObject WM69Mark;
    private Image WM69Image;
    public Text WM69Text;

    public GameObject Page;
    public Text PageText;

    /// <summary>
    /// Point marks keyed by PointMarkData.Index. It holds marks of every floor, so UpdateSight
    /// checks each mark's Floor against playerCurFloor.
    /// </summary>
    public Dictionary<int, PointMark> curFloorPointMarkDict;

    /// <summary>
    /// Index of the last visible list row. It never drops below ListItemShowLimit, and once
    /// totalListItem exceeds that limit it never goes above totalListItem.
    /// </summary>
    public int curListItem = ListItemShowLimit;
    private const int ListItemShowLimit = 16;
    /// <summary>
    /// Creature marks are keyed by creature data Id and placement marks by
    /// MiniMapManager.GetPlacementKey. Both are walked by UpdateToggleMarkShow and ResortMarks and
    /// emptied in OnDisable.
    /// </summary>
    private Dictionary<int, GameObject> creatureDict = new Dictionary<int, GameObject>();
    private Dictionary<string, GameObject> placementDict = new Dictionary<string, GameObject>();

    public MiniMapBlack miniMapBlack;
    /// <summary>
    /// Active MiniMapItem rows under MarkItemBar plus one. Set by ResetPage and incremented by
    /// AddPoint.
    /// </summary>
    private int totalListItem;

    public MiniMapMenu miniMapMenu;

    /// <summary>
    /// Stays true after OnDisable, because point marks are not destroyed there; reopening reuses
    /// them and only refreshes their floor state.
    /// </summary>
    private bool isSetPoints = false;//防止再次设置地图标识点

    /// <summary>
    /// Set true on enable, so held direction keys do nothing until one is newly pressed; a key
    /// still held while opening the map therefore does not pan it.
    /// </summary>
    bool keyMoveLock;//地图在键盘拖动上锁
    /// <summary>
    /// The floor for which point marks were last refreshed. -1 lets the first RefreshPoints call
    /// run.
    /// </summary>
    int tmpParamRefreshPoints = -1;

    public GameObject MiniMapCreatureMarkPrefeb;
    public GameObject MiniMapPlacementMarkPrefeb;
    public MiniMapToggle[] toggleList;
    public Color DefaultFloorColor;
    public Color DungeonFloorColor;
    public Color DefaultGColor;

    /// <summary>
    /// Caches the two Images whose tint shows the other-floor state, and publishes this instance
    /// through This.
    /// </summary>
    private void Awake()
    {
        RespawnPointImage = RespawnPointMark.GetComponent<Image>();
        WM69Image = WM69Mark.GetComponent<Image>();
        This = this;
    }

    /// <summary>
    /// Paging limits: the list is at the top when the last visible row is within the first page,
    /// and at the bottom once that row reaches totalListItem.
    /// </summary>
    public bool IsListItemTop()
    {
        return curListItem <= ListItemShowLimit;
    }
    public bool IsListItemBotton()
    {
        return curListItem >= totalListItem;
    }

    public int PlayerCurFloor
    {
        get { return playerCurFloor; }
        set { playerCurFloor = value; }
    }

    public float PlayerCurY
    {
        get { return playerCurY; }
        set { playerCurY = value; }
    }

    public float PlayerCurX
    {
        get { return playerCurX; }
        set { playerCurX = value; }
    }

    public void OnEnable()
    {
        keyMoveLock = true;
        MouseManager.UiState = UIState.MiniMapUIOpen;
        // The current mouse mode is saved on the keyboard manager before being cleared to None
        // while the map is open.
        Config.KeyboardManagerScript.lastMouseState = MouseManager.mouseState;
        MouseManager.mouseState = MouseState.None;
        //显示的参数
        curScale = 4;
        playerCurFloor = Config.PlayerCharacter.CurFloor;
        playerCurX = Config.PlayerCharacter.CurPosX;
        playerCurY = Config.PlayerCharacter.CurPosY;
        //状态重置
        lastTime = -1;
        lastDay = -1;
        //窗口显示
        CharName.text = Config.PlayerCharacter.Name;
        WM69Text.text = Config.GetLangText(DataBase.ConfigCreature.getName(2301));
        //拼接地图
        minLeft = maxLeft = minBotton = maxBotton = 0;
        // The four bounds are zeroed, then filled by the manager through ref; the returned list
        // holds the floor's area data.
        list = Config.MiniMapManagerScript.GetFloorMiniMapDataList(playerCurFloor, ref minLeft, ref maxLeft, ref minBotton, ref maxBotton);
        width = maxLeft - minLeft + StructureArea.width;
        height = maxBotton - minBotton + StructureArea.height;
        minScaleText.text = minScale + "x";
        maxScaleText.text = maxScale + "x";
        // Each area is applied before its texture is read, and areas left without a texture get no
        // part object. Part position and scale are set later by ResizeMiniMap.
        foreach (MiniMapData data in list)
        {
            data.Apply();
            if (data.Texture == null)
            {
                continue;
            }
            GameObject prefeb = Instantiate(MiniMapPartPrefeb);
            prefeb.GetComponent<RawImage>().texture = data.Texture;
            prefeb.transform.SetParent(ScrollViewContent.transform);
            prefeb.name = data.Key;
            prefeb.GetComponent<MiniMapPart>().SetMiniMapData(data);
        }
        // Order matters. The Set calls mostly assign only Points, ResortMarks fixes draw order
        // once every mark exists, and ResizeMiniMap then positions every MiniMapMark child from
        // its Point.
        ShowCurFloor();
        ShowCurrentDifficult();
        SetLocationPoint();//设置定位点
        SetDeathPoints();//设置死亡点
        SetRespawnPoint();
        SetPlacements();//设置各种Placement
        SetCreatures();//设置各种NPC
        SetPets();//设置宠物点
        SetPoints();//设置标记点
        SetWaypointPoint();//设置路径点
        SetOtherPlayers();
        ResortMarks();//需放在最后
        ResizeMiniMap(curScale);
        miniMapBlack.Hide();
        miniMapTipBar.SetKeyTipBarState();
    }
    private void SetOtherPlayers()
    {
        // Runs only in multiplayer. Ids are sorted so rows are created in ascending id order, and
        // the local player's id is skipped.
        if (KNetworkManager.IsMultiple())
        {
            List<uint> playerUintKeyList = new List<uint>();
            foreach (var key in PlayerSync.playerDict.Keys)
            {
                playerUintKeyList.Add(key);
            }
            playerUintKeyList.Sort();
            foreach (var uintKey in playerUintKeyList)
            {
                if (uintKey != KNetworkManager.LocalPlayerId())
                {
                    Character player = PlayerSync.playerDict[uintKey];
                    GameObject itemGo = Instantiate(OtherPlayerItemPrefeb);
                    itemGo.transform.SetParent(OtherPlayersItemPanel.transform);
                    itemGo.transform.localScale = Vector3.one;
                    itemGo.GetComponent<OtherPlayerItem>().Init(player, this);

                    GameObject mark = Instantiate(OtherPlayerMarkPrefeb);
                    mark.transform.SetParent(ScrollViewContent.transform);
                    mark.transform.localScale = Vector3.one;
                    mark.GetComponent<OtherPlayerMark>().Init(player, this);
                    // The indexer overwrites an existing entry for the same id rather than
                    // throwing.
                    OtherPlayerMarkDict[uintKey] = mark;
                }
            }
        }
    }

    /// <summary>
    /// Later siblings draw on top, so each SetAsLastSibling lifts a group above those moved before
    /// it. Placements end lowest, then creatures, then the WM69 mark, then user points, then the
    /// important marks.
    /// </summary>
    public void ResortMarks()
    {
        foreach (var kvp in placementDict)
        {
            kvp.Value.transform.SetAsLastSibling();//地图点
        }
        foreach (var kvp in creatureDict)
        {
            kvp.Value.transform.SetAsLastSibling();
        }
        WM69Mark.transform.SetAsLastSibling();
        PointMark[] pointMarks = ScrollViewContent.GetComponentsInChildren<PointMark>();
        // Walking backwards leaves pointMarks[0] last, which reverses the found order: a, b, c
        // ends as c, b, a, with a on top.
        for (int i = pointMarks.Length - 1; i >= 0; i--)
        {
            pointMarks[i].transform.SetAsLastSibling();
        }
        ResortImportantMarks();
    }

    /// <summary>
    /// Restacks the marks that must stay above everything else, ending with Location topmost.
    /// AddPoint also calls this so a newly spawned point mark does not cover them.
    /// </summary>
    public void ResortImportantMarks()
    {
        RespawnPointMark.transform.SetAsLastSibling();
        MiniMapPetMark[] petMarks = ScrollViewContent.GetComponentsInChildren<MiniMapPetMark>();
        foreach (MiniMapPetMark pet in petMarks)
        {
            pet.transform.SetAsLastSibling();
        }
        DeathPointMark[] deathPointMarks = ScrollViewContent.GetComponentsInChildren<DeathPointMark>();
        foreach (var dpm in deathPointMarks)
        {
            dpm.transform.SetAsLastSibling();
        }
        WaypointMark.transform.SetAsLastSibling();//路线点
        Location.transform.SetAsLastSibling();////定位点
    }

    public void DelayResetPage(float delay)
    {
        // Invoke finds the method by its name string, so renaming ResetPage breaks this delay
        // silently.
        Invoke("ResetPage", delay);
    }
    
    public void ResetPage()
    {
        // GetComponentsInChildren skips inactive objects, so hidden rows such as an inactive
        // waypoint or WM69 row are not counted.
        MiniMapItem[] itemArray = MarkItemBar.GetComponentsInChildren<MiniMapItem>();
        totalListItem = itemArray.Length + 1;
        Page.SetActive(totalListItem > ListItemShowLimit);
        // The upper clamp runs first and the lower clamp last. With 10 rows (total 11),
        // curListItem ends at 16, above totalListItem, and the page control is hidden.
        if (curListItem > totalListItem)
        {
            curListItem = totalListItem;
        }
        if (curListItem < ListItemShowLimit)
        {
            curListItem = ListItemShowLimit;
        }
        ResetPageText();
    }

    private void ResetPageText()
    { 
        PageText.text = curListItem + "/" + totalListItem;
        // At one page or less, the list is returned to normalized scroll position 0 and no offset
        // is applied.
        if (totalListItem <= ListItemShowLimit)
        {
            ItemList.verticalNormalizedPosition = 0;
            return;
        }
        // Otherwise the bar is placed directly at 50 units per row. With total 20, y is -500 at
        // curListItem 16 and -300 at curListItem 20.
        MarkItemBar.transform.localPosition = new Vector3(0, -25 * totalListItem + (curListItem - ListItemShowLimit) * 50, 0);
    }

    /// <summary>
    /// Mirrors the stored waypoint: when active it shows and places the mark and row, otherwise it
    /// hides both. It then recounts the list, since the row's active state may have changed.
    /// </summary>
    private void SetWaypointPoint()
    {
        WaypointData data = Config.MiniMapManagerScript.GetWaypointData();
        if (data.IsActive)
        {
            WaypointItem.SetActive(true);
            WaypointMark.SetActive(true);
            Vector3 p = new Vector3(data.X, data.Y);
            MiniMapMark mark = WaypointMark.GetComponent<MiniMapMark>();
            MiniMapItem item = WaypointItem.GetComponent<MiniMapItem>();
            mark.Point = p;
            item.Point = p;
            // Positioned here because this also runs after opening (from AddWaypoint, or delayed
            // after RemoveWaypoint), when no resize follows.
            WaypointMark.transform.localPosition = GetLocalPosition(new Vector3(data.X, data.Y));
        }
        else
        {
            WaypointItem.SetActive(false);
            WaypointMark.SetActive(false);
        }
        ResetPage();
        miniMapTipBar.SetKeyTipBarState();
    }

    private void SetLocationPoint()
    {
        Location.GetComponent<MiniMapMark>().Point = new Vector2(playerCurX, playerCurY);
        // Centres the view on the player by moving the content to the negated local position. The
        // resulting offset is the origin GetSightPoint measures from.
        ScrollViewContent.transform.localPosition = -GetLocalPosition(playerCurX, playerCurY);
        ScrollViewStartPos = ScrollViewContent.transform.localPosition;
    }

    private void SetRespawnPoint()
    {
        Vector3 p = new Vector3(Config.PlayerCharacter.RelivePosX, Config.PlayerCharacter.RelivePosY);
        MiniMapMark mark = RespawnPointMark.GetComponent<MiniMapMark>();
        MiniMapItem item = RespawnPointItem.GetComponent<MiniMapItem>();
        mark.Point = p;
        item.Point = p;
        item.SetFloor(Config.PlayerCharacter.ReliveFloor);
        // Full white on the viewed floor, invisible when ReliveFloor is negative, and 60% alpha on
        // any other floor.
        if (Config.PlayerCharacter.ReliveFloor == playerCurFloor)
        {
            RespawnPointImage.color = Color.white;
        }
        else if (Config.PlayerCharacter.ReliveFloor < 0)
        {
            RespawnPointImage.color = Color.clear;
        }
        else
        {
            RespawnPointImage.color = new Color(1, 1, 1, 0.6f);
        }
    }

    private void SetPlacements()
    {
        List<MiniMapPlacementData> placementList = Config.MiniMapManagerScript.GetMiniMapPlacementDataList(playerCurFloor);
        foreach (MiniMapPlacementData data in placementList)
        {
            // Placement grid coordinates become map coordinates by halving and adding 0.25; for
            // example, PlacementX 7 gives 3.75.
            float x = data.PlacementX / 2f + 0.25f;
            float y = data.PlacementY / 2f + 0.25f;
            GameObject mark = Instantiate(MiniMapPlacementMarkPrefeb);
            mark.transform.SetParent(ScrollViewContent.transform);
            mark.transform.localScale = Vector3.one;
            placementDict[MiniMapManager.GetPlacementKey(data.Floor, data.PlacementX, data.PlacementY)] = mark;
            MiniMapMark miniMapMark = mark.GetComponent<MiniMapMark>();
            Vector3 p = new Vector3(x, y);
            miniMapMark.Point = p;
            string name = Config.GetLangText(DataBase.ConfigPlacement.getName(data.PlacementId));
            // For placements of type 42, a non-empty name from the portal manager replaces the
            // configured name.
            if (DataBase.ConfigPlacement.getType(data.PlacementId) == 42)
            {
                string portalName = Config.PortalManager.GetPortalName(data.Floor, data.PlacementX, data.PlacementY);
                if(portalName.Length>0)
                {
                    name = portalName;
                }
            }
            
            miniMapMark.SetName(name);
            var icon = DataBase.ConfigPlacement.getMiniMapIcon(data.PlacementId);
            // Sprites are the configured icon name plus b for mouse-over and plus a for normal.
            // The mark starts with the normal sprite.
            miniMapMark.MouseIn = CustomResources.Load<Sprite>(icon + "b");
            miniMapMark.MouseOut = CustomResources.Load<Sprite>(icon + "a");
            miniMapMark.Icon.sprite = miniMapMark.MouseOut;
            MiniMapToggleMark toggleMark = mark.GetComponent<MiniMapToggleMark>();
            // Binds the mark to its toggle category and applies that toggle's current visibility
            // straight away.
            toggleMark.SetToggleByPlacementId(data.PlacementId);
            toggleMark.UpdateShow();
        }
    }

    private void SetCreatures()
    {
        List<MiniMapCreatureData> list = Config.MiniMapManagerScript.GetMiniMapCreaturDataList();
        // The WM69 mark and row are hidden first and shown only if creature 2301 is in the list.
        // That creature is shown from any floor, dimmed off the viewed floor; other creatures get
        // a spawned mark only on the viewed floor.
        WM69Item.SetActive(false);
        WM69Mark.SetActive(false);
        foreach (MiniMapCreatureData data in list)
        {
            if (data.CreatureId == 2301)
            {
                WM69Item.SetActive(true);
                WM69Mark.SetActive(true);
                Vector3 p = new Vector3(data.X, data.Y);
                MiniMapMark mark = WM69Mark.GetComponent<MiniMapMark>();
                MiniMapItem item = WM69Item.GetComponent<MiniMapItem>();
                mark.Point = p;
                item.Point = p;
                item.SetFloor(data.Floor);
                if (data.Floor == playerCurFloor)
                {
                    WM69Image.color = Color.white;
                }
                else
                {
                    WM69Image.color = new Color(1, 1, 1, 0.6f);
                }
            }
            else if (data.Floor == playerCurFloor)
            {
                GameObject mark = Instantiate(MiniMapCreatureMarkPrefeb);
                mark.transform.SetParent(ScrollViewContent.transform);
                mark.transform.localScale = Vector3.one;
                // Keyed by data Id so OnDisable and the toggle updates can reach the mark later.
                creatureDict[data.Id] = mark;
                MiniMapMark miniMapMark = mark.GetComponent<MiniMapMark>();
                Vector3 p = new Vector3(data.X, data.Y);
                miniMapMark.Point = p;
                miniMapMark.SetName(Config.GetLangText(DataBase.ConfigCreature.getName(data.CreatureId)));
                var icon = DataBase.ConfigCreature.getMiniMapIcon(data.CreatureId);
                miniMapMark.MouseIn = CustomResources.Load<Sprite>(icon + "b");
                miniMapMark.MouseOut = CustomResources.Load<Sprite>(icon + "a");
                miniMapMark.Icon.sprite = miniMapMark.MouseOut;
                MiniMapToggleMark toggleMark = mark.GetComponent<MiniMapToggleMark>();
                toggleMark.SetToggleByCreatureId(data.CreatureId);
                toggleMark.UpdateShow();
            }
        }
    }

    public void UpdateToggleMarkShow(MiniMapToggleType toggleType)
    {
        // Only Lift, Spirit and Stairs are matched against placement marks, and only Blacksmith,
        // Doctor, Miner and Farmer against creature marks. Any other toggle type changes nothing
        // here.
        if (toggleType == MiniMapToggleType.Lift || toggleType == MiniMapToggleType.Spirit || toggleType == MiniMapToggleType.Stairs)
        {
            foreach (var kvp in placementDict)
            {
                MiniMapToggleMark toggleMark = kvp.Value.GetComponent<MiniMapToggleMark>();
                if (toggleMark != null)
                {
                    if (toggleMark.Toggle == toggleType)
                    {
                        toggleMark.UpdateShow();
                    }
                }
            }
        }
        else if (toggleType == MiniMapToggleType.Blacksmith || toggleType == MiniMapToggleType.Doctor
            || toggleType == MiniMapToggleType.Miner || toggleType == MiniMapToggleType.Farmer)
        {
            foreach (var kvp in creatureDict)
            {
                MiniMapToggleMark toggleMark = kvp.Value.GetComponent<MiniMapToggleMark>();
                if (toggleMark != null)
                {
                    if (toggleMark.Toggle == toggleType)
                    {
                        toggleMark.UpdateShow();
                    }
                }
            }
        }
    }

    private void SetDeathPoints()
    {
        foreach (DeadData deadData in Config.PlayerCharacter.DeadDatas)
        {
            Vector3 p = new Vector3(deadData.DeadPosX, deadData.DeadPosY);
            //死亡地点标记
            GameObject mark = Instantiate(DeathPointMarkPrefeb);
            mark.transform.SetParent(ScrollViewContent.transform);
            mark.transform.localScale = Vector3.one;
            DeathPointMark deathPointMark = mark.GetComponent<DeathPointMark>();
            deathPointMark.SetTime(deadData.DeadWorldTick);
            // The mark receives both its own floor and the viewed floor, so it can tell whether
            // the death happened elsewhere.
            deathPointMark.SetFloor(deadData.DeadFloor, playerCurFloor);
            MiniMapMark miniMapMark = mark.GetComponent<MiniMapMark>();
            miniMapMark.SetFloor(deadData.DeadFloor);
            miniMapMark.Point = p;
            //死亡地点列表项
            GameObject item = Instantiate(DeathPointItemPrefeb);
            item.transform.SetParent(MarkItemBar.transform);
            // Each row is moved first, so rows end in reverse of DeadDatas order. No position is
            // set here, because ResizeMiniMap in OnEnable places the mark.
            item.transform.SetAsFirstSibling();
            item.transform.localScale = Vector3.one;
            DeathPointItem deathPointItem = item.GetComponent<DeathPointItem>();
            deathPointItem.data = deadData;
            deathPointItem.mark = deathPointMark;
            deathPointItem.miniMapUI = this;
            deathPointItem.SetTime(deadData.DeadWorldTick);
            MiniMapItem miniMapItem = item.GetComponent<MiniMapItem>();
            miniMapItem.Point = p;
            miniMapItem.miniMapUI = this;
            miniMapItem.SetFloor(deadData.DeadFloor);
        }
    }

    private void SetPets()
    {
        List<MiniMapPetData> list = Config.MiniMapManagerScript.GetMiniMapPetDataList();
        foreach (MiniMapPetData miniMapPetData in list)
        {
            Vector3 point = new Vector3(miniMapPetData.X, miniMapPetData.Y);
            GameObject mark = Instantiate(PetMarkPrefeb);
            mark.transform.SetParent(ScrollViewContent.transform);
            mark.transform.localScale = Vector3.one;
            MiniMapPetMark miniMapPetMark = mark.GetComponent<MiniMapPetMark>();
            miniMapPetMark.miniMapUI = this;
            miniMapPetMark.SetData(miniMapPetData);
            MiniMapMark miniMapMark = mark.GetComponent<MiniMapMark>();
            miniMapMark.miniMapUI = this;
            miniMapMark.SetName(miniMapPetData.Name);
            miniMapMark.Point = point;
            GameObject item = Instantiate(PetItemPrefeb);
            item.transform.SetParent(MarkItemBar.transform);
            // Each row takes the placeholder's current index and pushes the placeholder down, so
            // pet rows keep list order just above it.
            item.transform.SetSiblingIndex(PetPlaceHolder.transform.GetSiblingIndex());
            item.transform.localScale = Vector3.one;
            MiniMapPetItem miniMapPetItem = item.GetComponent<MiniMapPetItem>();
            miniMapPetItem.miniMapUI = this;
            miniMapPetItem.SetData(miniMapPetData);
            MiniMapItem miniMapItem = item.GetComponent<MiniMapItem>();
            miniMapItem.SetName(miniMapPetData.Name);
            miniMapItem.SetFloor(miniMapPetData.Floor);
            miniMapItem.Point = point;
            miniMapItem.miniMapUI = this;
            // Row and mark hold references to each other, so either one can reach its partner.
            miniMapPetItem.miniMapPetMark = miniMapPetMark;
            miniMapPetMark.miniMapPetItem = miniMapPetItem;
        }
    }

    public void SetPoints()
    {
        if (!isSetPoints)
        {
            isSetPoints = true;
            curFloorPointMarkDict = new Dictionary<int, PointMark>();
            List<PointMarkData> pointMarkDataList = Config.MiniMapManagerScript.GetPointMarkDataList();
            foreach (PointMarkData data in pointMarkDataList)
            {
                AddPoint(data);
            }
        }
        else
        {
            // Later calls only refresh existing marks; no new marks are spawned from manager data.
            RefreshPoints();
        }
    }
    private void RefreshPoints()//当玩家的楼层发生改变时会重新渲染Point
    {
        // Compares against the character's live floor and re-runs only when it differs from the
        // last refreshed floor. Reopening twice on the same floor therefore refreshes once.
        if(tmpParamRefreshPoints== Config.PlayerCharacter.CurFloor)
        {
            return;
        }
        tmpParamRefreshPoints = Config.PlayerCharacter.CurFloor;
        foreach (PointMark pm in ScrollViewContent.GetComponentsInChildren<PointMark>())
        {
            pm.RefreshFloor();
        }
        foreach (PointItem it in MarkItemBar.GetComponentsInChildren<PointItem>())
        {
            it.SetNameColor();
        }
    }

    private PointItem AddPoint(PointMarkData data)
    {
        Vector3 p = new Vector3(data.X, data.Y);
        string name = data.GetDisplayName();
        //标记小地图标记点
        GameObject mark = Instantiate(PointMarkPrefeb);
        mark.transform.SetParent(ScrollViewContent.transform);
        mark.transform.localScale = Vector3.one;
        PointMark pointMark = mark.GetComponent<PointMark>();
        pointMark.SetColor(data.Color);
        pointMark.SetName(name);
        pointMark.PointMarkData = data;
        pointMark.miniMapUI = this;
        pointMark.SetFloor(data.Floor);
        MiniMapMark miniMapMark = mark.GetComponent<MiniMapMark>();
        miniMapMark.SetFloor(data.Floor);
        miniMapMark.Point = p;
        miniMapMark.miniMapUI = this;
        // Positioned immediately, because points can also be added after OnEnable's resize has
        // run.
        miniMapMark.transform.localPosition = GetLocalPosition(miniMapMark.Point);
        //标记列表项
        GameObject item = Instantiate(PointItemPrefeb);
        item.transform.SetParent(MarkItemBar.transform);
        // Inserted at the add button's index, which pushes the button down, so new point rows sit
        // just above it in creation order.
        item.transform.SetSiblingIndex(AddPointButton.transform.GetSiblingIndex());
        item.transform.localScale = Vector3.one;
        PointItem pointItem = item.GetComponent<PointItem>();
        pointItem.SetColor(data.Color);
        pointItem.pointMark = pointMark;
        pointItem.miniMapUI = this;
        pointMark.pointItem = pointItem;
        pointItem.PointMarkData = data;
        pointItem.SetName(name);
        pointItem.SetNameColor();
        MiniMapItem miniMapItem = item.GetComponent<MiniMapItem>();
        miniMapItem.Point = p;
        miniMapItem.miniMapUI = this;
        miniMapItem.SetFloor(data.Floor);

        // Dictionary.Add throws on a repeated key, so each PointMarkData reaching here needs a
        // distinct Index.
        curFloorPointMarkDict.Add(data.Index, pointMark);

        return pointItem;
    }



    /// <summary>
    /// Doubles the map coordinates, subtracts half a StructureArea, adds half of (minLeft -
    /// maxLeft, maxBotton - minBotton), then scales by curScale. With bounds 0, 100, 0, 60 that
    /// shift is (-50, 30). The result is linear in curScale, which lets ResizeMiniMap rescale
    /// offsets by a ratio.
    /// </summary>
    public Vector3 GetLocalPosition(float x, float y)
    {
        return (new Vector3(x * 2 - StructureArea.width / 2, y * 2 - StructureArea.height / 2) + new Vector3(minLeft - maxLeft, maxBotton - minBotton) / 2) * curScale;
    }

    public Vector3 GetLocalPosition(Vector3 point)
    {
        return GetLocalPosition(point.x, point.y);
    }

    public void SightOnMark(MiniMapItem mmi)
    {
        SightOnMark(mmi.Point);
    }

    public void SightOnMark(MiniMapMark mmm)
    {
        SightOnMark(mmm.Point);
    }

    public void SightOnMark(Vector3 point)
    {
        SightOnMark(point.x, point.y);
    }

    /// <summary>
    /// Recentres the view the same way SetLocationPoint does, but leaves ScrollViewStartPos
    /// unchanged, so GetSightPoint reports the new centre.
    /// </summary>
    private void SightOnMark(float x, float y)
    {
        ScrollViewContent.transform.localPosition = -GetLocalPosition(x, y);
    }

    private void ResizeMiniMap(float scale)
    {
        // Does nothing while the black overlay is active or when the requested scale is outside
        // 1..10, so zooming in at 10 leaves the scale at 10.
        if (miniMapBlack.gameObject.activeSelf)
        {
            return;
        }
        if (scale < minScale || scale > maxScale)
        {
            return;//不能比minScale小，比maxScale大
        }
        // delta is the ratio of new scale to old; going from 4 to 5 gives 1.25.
        float delta = scale / curScale;
        curScale = scale;
        ScrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height) * curScale;
        foreach (MiniMapPart part in ScrollViewContent.GetComponentsInChildren<MiniMapPart>())
        {
            // Parts are placed from their area Left and Botton, shifted by half the bound spans,
            // and scaled uniformly by curScale.
            part.transform.localPosition = new Vector3(part.Data.Left + (minLeft - maxLeft) / 2, part.Data.Botton + (maxBotton - minBotton) / 2) * curScale;
            part.transform.localScale = Vector3.one * curScale;
        }
        // Bar width grows by 256/12 units per scale step; it is 64 at the default scale of 4 and
        // 192 at scale 10.
        scaleBar.GetComponent<RectTransform>().sizeDelta = new Vector2((float)((curScale - 1) * 256 / 12), 16);
        foreach (MiniMapMark mark in ScrollViewContent.GetComponentsInChildren<MiniMapMark>())
        {
            mark.transform.localPosition = GetLocalPosition(mark.Point);
        }
        // The content offset and start position are scaled by the same ratio. Because every local
        // position is proportional to curScale, the map point at screen centre stays put.
        ScrollViewContent.transform.localPosition *= delta;
        ScrollViewStartPos *= delta;
    }

    public void OnDisable()
    {
        // Destroys everything spawned for this opening. User point marks and rows, plus the fixed
        // respawn, waypoint, WM69 and Location objects, are kept for the next open.
        foreach (MiniMapPart mmp in ScrollViewContent.GetComponentsInChildren<MiniMapPart>())
        {
            Destroy(mmp.gameObject);
        }
        foreach (DeathPointMark dpp in ScrollViewContent.GetComponentsInChildren<DeathPointMark>())
        {
            Destroy(dpp.gameObject);
        }
        foreach (MiniMapPetMark mpp in ScrollViewContent.GetComponentsInChildren<MiniMapPetMark>())
        {
            Destroy(mpp.gameObject);
        }
        foreach (DeathPointItem dpp in MarkItemBar.GetComponentsInChildren<DeathPointItem>())
        {
            Destroy(dpp.gameObject);
        }
        foreach (MiniMapPetItem mpp in MarkItemBar.GetComponentsInChildren<MiniMapPetItem>())
        {
            Destroy(mpp.gameObject);
        }
        foreach (var kvp in creatureDict)
        {
            Destroy(kvp.Value.gameObject);
        }
        creatureDict.Clear();
        foreach (var kvp in placementDict)
        {
            Destroy(kvp.Value.gameObject);
        }
        placementDict.Clear();
        //清除其他玩家
        foreach(var kvp in OtherPlayerMarkDict)
        {
            Destroy(kvp.Value.gameObject);
        }
        OtherPlayerMarkDict.Clear();
        foreach (OtherPlayerItem op in OtherPlayersItemPanel.transform.GetComponentsInChildren<OtherPlayerItem>())
        {
            Destroy(op.gameObject);
        }

        miniMapMenu.Hide();
        //回复ui布局状态
        MouseManager.UiState = UIState.None;
        Config.GlobalDataMgr.ItemShortInfoNoScale.SetActive(false);
    }

    public void ResetSight()
    {
        SightOnMark(playerCurX, playerCurY);
    }

    public void Update()
    {
        // Input is ignored unless the black overlay reports the Default state.
        if (GetTipBarState() != KeyTipBarState.Default)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape) || KeyBindings.GetKeyDown(KeyBindingType.MiniMapClose))
        {
            CloseMiniMapUI();
            return;
        }
        // The branches are exclusive and checked in order. The wheel zooms only when no list item
        // is under the mouse and pages the list otherwise; the zoom keys work either way.
        if ((mouseOnItem == null && Input.GetAxis("Mouse ScrollWheel") < 0)|| KeyBindings.GetKeyDown(KeyBindingType.MiniMapZoomOut))
        {
            ResizeMiniMap(curScale - 1);
            miniMapMenu.Hide();
        }
        else if ((mouseOnItem == null && Input.GetAxis("Mouse ScrollWheel") > 0)|| KeyBindings.GetKeyDown(KeyBindingType.MiniMapZoomIn))
        {
            ResizeMiniMap(curScale + 1);
            miniMapMenu.Hide();
        }
        else if (mouseOnItem != null && Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            PageUp();
            miniMapMenu.Hide();
        }
        else if (mouseOnItem != null && Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            PageDown();
            miniMapMenu.Hide();
        }
        else if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapCurrentLocation))
        {
            ResetSight();
            miniMapMenu.Hide();
        }
        else if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapAddMarker))
        {
            AddPoint();
            miniMapMenu.Hide();
        }
        else if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapSetWaypoint))
        {
            // The screen centre maps to the sight point, so this toggles the waypoint at the
            // sight.
            DoubleClick(Screen.width / 2, Screen.height / 2);
            miniMapMenu.Hide();
        }
        else
        {
            if(keyMoveLock)
            {
                // Only a fresh key press releases the lock; after that, holding the keys pans
                // every frame.
                if(KeyBindings.GetKeyDown(KeyBindingType.MiniMapUp) || KeyBindings.GetKeyDown(KeyBindingType.MiniMapDown) ||
                    KeyBindings.GetKeyDown(KeyBindingType.MiniMapLeft) || KeyBindings.GetKeyDown(KeyBindingType.MiniMapRight))
                {
                    keyMoveLock = false;
                }
            }
            if (!keyMoveLock)
            {
                if (KeyBindings.GetKey(KeyBindingType.MiniMapUp))
                {
                    MiniMapUp();
                    miniMapMenu.Hide();
                }
                if (KeyBindings.GetKey(KeyBindingType.MiniMapDown))
                {
                    MiniMapDown();
                    miniMapMenu.Hide();
                }
                if (KeyBindings.GetKey(KeyBindingType.MiniMapLeft))
                {
                    MiniMapLeft();
                    miniMapMenu.Hide();
                }
                if (KeyBindings.GetKey(KeyBindingType.MiniMapRight))
                {
                    MiniMapRight();
                    miniMapMenu.Hide();
                }
            }
            // The position label and the sight highlight update only on frames where none of the
            // actions above fired.
            var sightPoint = GetSightPoint();
            SightText.text = CameraManager.GetGpsText(sightPoint.x, sightPoint.y);
            UpdateSight();
        }
    }
    /// <summary>
    /// Finds the point mark on the viewed floor nearest the sight in world space and highlights it
    /// if it is closer than 0.23 units. With no mark on the floor, sightMinDis stays at MaxValue
    /// and the dictionary is never indexed.
    /// </summary>
    private void UpdateSight()
    {
        int sightIndex = 0;
        float sightMinDis = float.MaxValue;
        foreach(var kvp in curFloorPointMarkDict)
        {
            // Every mark is cleared first, so at most one mark is highlighted at a time.
            kvp.Value.IsSightAt = false;
            if(kvp.Value.Floor == playerCurFloor)
            {
                Vector2 pointPos = kvp.Value.transform.position;
                Vector2 sightPos = sight.transform.position;
                float dis = Vector2.Distance(pointPos, sightPos);
                if(dis < sightMinDis)
                {
                    sightMinDis = dis;
                    sightIndex = kvp.Key;
                }
            }
        }
        if(sightMinDis<0.23)
        {
            curFloorPointMarkDict[sightIndex].IsSightAt = true;
            sight.SetSight(true);
        }
        else
        {
            sight.SetSight(false);
        }
    }
    private void FixedUpdate()
    {
        long ticks = Config.WorldTicks;
        // time is the zero-based day index and day is the hour: the day's elapsed fraction times
        // 24, plus 6, wrapped below 24. A tick three quarters into a day gives 18 + 6 = 24, which
        // wraps to 0.
        long time = ticks / LightManager.OneDayFrames;
        int day = Mathf.FloorToInt(ticks % LightManager.OneDayFrames * 24f / LightManager.OneDayFrames) + 6;
        if (day >= 24)
        {
            day -= 24;
        }
        ShowCurTime(day);
        // The day label is 1-based, so the first day shows as 1.
        ShowCurDay((int)time + 1);
    }
    /// <summary>
    /// Uses the same hour and day formulas as FixedUpdate and the same 12-hour labelling as
    /// ShowCurTime, returned as one string with a leading space. A tick 1.5 days in gives day 2 and
    /// hour 18, shown as 6 with the second suffix key.
    /// </summary>
    public static string GetDayTime(long deadTick)
    {
        long deadTime = deadTick / LightManager.OneDayFrames;
        int deadDay = Mathf.FloorToInt(deadTick % LightManager.OneDayFrames * 24f / LightManager.OneDayFrames) + 6;
        if (deadDay >= 24)
        {
            deadDay -= 24;
        }
        string deadTimeText;
        if (deadDay == 0)
        {
            deadTimeText = "12 " + Config.GetLangText("UIStartGame63");
        }
        else if (deadDay < 12)
        {
            deadTimeText = deadDay.ToString() + " " + Config.GetLangText("UIStartGame63");
        }
        else if (deadDay == 12)
        {
            deadTimeText = "12 " + Config.GetLangText("UIStartGame64");
        }
        else
        {
            deadTimeText = (deadDay - 12).ToString() + " " + Config.GetLangText("UIStartGame64");
        }
        string day = Config.GetLangText("UIStartGame65") + (deadTime + 1).ToString() + Config.GetLangText("UIStartGame66");
        return " " + day + " " + deadTimeText;
    }

    public void CloseMiniMapUI()
    {
        Config.SoundsPublicScript.ButtonClick.Play();
        // Deactivating the object triggers OnDisable, which performs the cleanup.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Converts hours 0..23 to 12-hour text. 0 and 12 both show as 12; 1..11 use the first suffix
    /// key, and 13..23 subtract 12 and use the second, so 15 shows 3. A repeat of the last hour
    /// skips the update.
    /// </summary>
    public void ShowCurTime(int time)
    {
        if (lastTime == time)
        {
            return;
        }
        lastTime = time;
        if (time == 0)
        {
            Time.text = "12 " + Config.GetLangText("UIStartGame63");
        }
        else if (time < 12)
        {
            Time.text = time.ToString() + " " + Config.GetLangText("UIStartGame63");
        }
        else if (time == 12)
        {
            Time.text = "12 " + Config.GetLangText("UIStartGame64");
        }
        else
        {
            Time.text = (time - 12).ToString() + " " + Config.GetLangText("UIStartGame64");
        }
    }

    public void ShowCurDay(int day)
    {
        // Skips the text rebuild when the day has not changed since the last call.
        if (lastDay == day)
        {
            return;
        }
        lastDay = day;
        Day.text = Config.GetLangText("UIStartGame65") + "  " + day.ToString() + "  " + Config.GetLangText("UIStartGame66");
    }

    public void ShowCurFloor()
    {
        // Floor 0 has its own label; any other floor number is wrapped in prefix and suffix texts.
        if (playerCurFloor == 0)
        {
            Floor.text = Config.GetLangText("UIStartGame67");
        }
        else
        {
            Floor.text = Config.GetLangText("UIStartGame68") + playerCurFloor.ToString() + Config.GetLangText("UIStartGame69");
        }
    }

    public void DoubleClick(PointerEventData eventData)
    {
        DoubleClick(eventData.position.x, eventData.position.y);
    }

    /// <summary>
    /// The content's offset from the player-centred origin, divided by twice curScale, is the map
    /// offset of the screen centre. Content moved +80 in x at scale 4 puts the sight at playerCurX
    /// - 10.
    /// </summary>
    public Vector2 GetSightPoint()
    {
        Vector3 center = (ScrollViewContent.transform.localPosition - ScrollViewStartPos) / curScale / 2;
        float centerX = playerCurX - center.x;
        float centerY = playerCurY - center.y;
        return new Vector2(centerX, centerY);
    }

    /// <summary>
    /// Takes the pixel offset from the screen centre, divides it by 2 * curScale and the canvas
    /// scale, and adds it to the sight point. At 1920x1080 and scale 4, x = 1060 adds 12.5.
    /// </summary>
    public Vector2 GetPoint(float x, float y)
    {
        float delta = GetCanvasAutoScale();
        float deltaX = (x - Screen.width / 2) / curScale / 2 / delta;
        float deltaY = (y - Screen.height / 2) / curScale / 2 / delta;
        return GetSightPoint() + new Vector2(deltaX, deltaY);
    }

    public void RemoveWaypoint()
    {
        WaypointData data = Config.MiniMapManagerScript.GetWaypointData();

        // Acts only on an active waypoint. It stores the inactive state, asks the mark to hide,
        // and lets SetWaypointPoint deactivate the mark and row 0.125 s later.
        if (data.IsActive)
        {
            data.IsActive = false;
            Config.MiniMapManagerScript.SetWaypoint(data);
            WaypointMark.GetComponent<WaypointMark>().HideMark();
            Invoke("SetWaypointPoint", 0.125f);
        }
    }

    /// <summary>
    /// Overwrites any stored waypoint position, then shows and places the mark at once.
    /// </summary>
    public void AddWaypoint(float x, float y)
    {
        WaypointData data = Config.MiniMapManagerScript.GetWaypointData();
        data.X = x;
        data.Y = y;
        data.IsActive = true;
        Config.MiniMapManagerScript.SetWaypoint(data);
        WaypointMark.GetComponent<WaypointMark>().ShowMark();
        SetWaypointPoint();
    }

    /// <summary>
    /// Toggles the waypoint: an active one is removed wherever the click lands; otherwise a new one
    /// is placed at the clicked map point.
    /// </summary>
    public void DoubleClick(float x, float y)
    {
        if (Config.MiniMapManagerScript.GetWaypointData().IsActive)
        {
            RemoveWaypoint();
        }
        else
        {
            Vector2 pointAdd = GetPoint(x, y);
            AddWaypoint(pointAdd.x, pointAdd.y);
        }
    }
    
    public void AddPoint(float x, float y)
    {
        PointMarkData data = Config.MiniMapManagerScript.AddPointMarkData(playerCurFloor, x, y);
        // An Index of 0 from the manager is treated as no point created, so nothing is spawned and
        // the counters stay unchanged.
        if(data.Index == 0)
        {
            return;
        }
        ContentSizeFitter contentSizeFitter = AddPoint(data).GetComponent<ContentSizeFitter>();
        contentSizeFitter.SetLayoutVertical();
        ResortImportantMarks();
        // Both counters move together, so the view keeps its page. A list that was scrolled to the
        // bottom stays there, and that case takes the delayed reset.
        curListItem ++;
        totalListItem ++;
        if (curListItem >= totalListItem)//因为contentSizeFitter影响不会立刻改变，必须要到下一帧
        {
            DelayResetPage(0.02f);
        }
        else
        {
            ResetPageText();
        }
    }

    /// <summary>
    /// Adds a point at the sight point on the viewed floor, which is what the add-marker key uses.
    /// </summary>
    public void AddPoint()
    {
        Vector2 point = GetSightPoint();
        AddPoint(point.x, point.y);
    }

    public KeyTipBarState GetTipBarState()
    {
        return miniMapBlack.GetState();
    }

    private float GetCanvasAutoScale()
    {
        // Averages width/1920 and height/1080; this is 1 at 1920x1080 and 2/3 at 1280x720.
        return Screen.width / 1920f * 0.5f + Screen.height / 1080f * 0.5f;
    }

    public void PageUp()
    {
        // Moves the last visible row up by one, stopping at ListItemShowLimit.
        if (curListItem > ListItemShowLimit)
        {
            curListItem --;
            ResetPageText();
        }
    }

    public void PageDown()
    {
        // Moves the last visible row down by one, stopping at totalListItem.
        if (curListItem < totalListItem)
        {
            curListItem ++;
            ResetPageText();
        }
    }

    private void MiniMapUp()
    {
        // Each frame a key is held, the content moves 0.1 units in its own space, opposite to the
        // named direction, so the view travels the named way.
        ScrollViewContent.transform.Translate(Vector3.down * 0.1f);
    }
    private void MiniMapDown()
    {
        ScrollViewContent.transform.Translate(Vector3.up * 0.1f);
    }
    private void MiniMapLeft()
    {
        ScrollViewContent.transform.Translate(Vector3.right * 0.1f);
    }
    private void MiniMapRight()
    {
        ScrollViewContent.transform.Translate(Vector3.left * 0.1f);
    }

    //显示当前游戏难度
    public void ShowCurrentDifficult()
    {
        // DifficultyLevel is a 1-based index into DifficultImageList. A level of 0 is logged as an
        // error and the sprite is left unchanged.
        if (WorldStates.CurrentState().DifficultyLevel != 0)
        {
            int level = WorldStates.CurrentState().DifficultyLevel;
            DifficultImage.sprite = DifficultImageList[level-1];
        }
        else
        {
            Debug.LogError("地图难度未初始化");
        }
    }

    /// <summary>
    /// Assigned in Awake; holds the last MiniMapUI to wake.
    /// </summary>
    public static MiniMapUI This;
}
}
