// The game scene's map, travel, achievement and help parts, built as the engine loads them:
//   UI/GlobalUI/MiniMapGps          the mini map in the corner (MiniMapGps): the explored land around the player
//                                   (MaskMiniMap), marks, the waypoint arrow, the button that opens the big map
//   UI/GlobalUI/MiniMapUI           the big map (MiniMapUI, hidden; key M): the explored pieces under
//                                   ScrollView/Content, the list of marks (ItemList/MarkItemBar), the sight, the key
//                                   tips, the marker editor (Black) and the right-click menu (Menu)
//   UI/GlobalUI/PortalUI            the portal list (PortalUI; Content holds a PortalItem per portal, Teleport travels)
//   UI/GlobalUI/LiftUI              the lift (SimpleLift): SelectFloor/Floor (0..19) with Active (go) and Unactive
//                                   (build) buttons, the Build and Confirm (tear down) panels
//   UI/GlobalUI/AchievementButton   the achievements button (key O) and its tips (AchievementTip, WorldClueTip)
//   UI/GlobalUI/AchievementUI       the world clue and achievement grids (AchievementUI, hidden)
//   UI/GlobalUI/InGameGuidance      the guidance tasks (InGameGuidance: Panel/Task(Clone) per task)
//   UI/GlobalUI/HelpInfomation      the help log (HelpInfomation: ShowBtn/CloseBtn, ScrollView/Content)
//   UI/GlobalUI/SysytemTips         the one-line system tip (SysytemTips)
//   GlobalDataManger/MiniMapManager, PortalManager; MouseManager's FakeLoadingUI (FakeLoading) covers a teleport.
using System.Collections.Generic;
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The map, portal, lift, achievement, guidance and help parts of GlobalUI, with their managers.</summary>
        private static void MapPanels(Transform global, GlobalDataManger mgr)
        {
            var gps = GpsPanel(global);
            var big = BigMap(global);
            // The manager sits on its own object under GlobalDataManger (Config finds it there).
            var managerObj = Kit.Obj("MiniMapManager", mgr.transform);
            var manager = managerObj.AddComponent<MiniMapManager>();
            manager.MiniMapGps = gps;
            manager.MiniMapUI = big;
            manager.MaskMiniMap = gps.bg.GetComponent<RawImage>();

            mgr.PortalUI = PortalPanel(global).gameObject;
            Kit.Obj("PortalManager", mgr.transform).AddComponent<PortalManager>().PortalUI = mgr.PortalUI;
            mgr.LiftUI = LiftPanel(global).gameObject;
            LoadingCover(mgr.GetComponent<MouseManager>());

            var button = AchievementsButton(global);
            mgr.AchievementUI = AchievementsPanel(global, button).gameObject;
            Kit.Click(button.gameObject, mgr.AchievementUI.GetComponent<AchievementUI>().ClickAchievementButton);
            ClueAndAchievementTips(global, button);
            GuidancePanel(global);
            HelpPanel(global);
            SystemTipsPanel(global);
        }

        // ---- small pieces ----

        private static Text MapLabel(Transform parent, string name)
        {
            return Kit.Label(Kit.Ui(name, parent).AddComponent<Text>());
        }

        private static GameObject MapButton(Transform parent, string name, UnityAction handler)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            Kit.Click(go, handler);
            return go;
        }

        // ---- the mini map ----

        /// <summary>
        /// The mini map (144 pixels across): bg shows the explored land (the manager's mask texture),
        /// the marks are copies of the hidden templates (point, death, pet, creature, placement,
        /// other player) and the waypoint arrow; Open opens the big map.
        /// </summary>
        private static MiniMapGps GpsPanel(Transform global)
        {
            var go = Kit.Ui("MiniMapGps", global);
            go.SetActive(false);
            var gps = go.AddComponent<MiniMapGps>();
            gps.rect = (RectTransform)go.transform;
            gps.rect.sizeDelta = new Vector2(144, 144);
            gps.bg = Kit.Ui("bg", go.transform);
            gps.bg.AddComponent<RawImage>();
            gps.waypoint = Kit.Ui("waypoint", go.transform);
            gps.waypoint.AddComponent<Image>();
            gps.waypoint.SetActive(false);
            gps.point = GpsMark<MiniMapGpsPoint>(go.transform, "point");
            var point = gps.point.GetComponent<MiniMapGpsPoint>();
            point.rect = gps.rect;
            Art(point, ("colors", 6));
            gps.death = GpsMark<MiniMapGpsDeath>(go.transform, "death");
            gps.death.GetComponent<MiniMapGpsDeath>().rect = gps.rect;
            gps.pet = GpsMark<MiniMapGpsPet>(go.transform, "pet");
            var pet = gps.pet.GetComponent<MiniMapGpsPet>();
            pet.rect = gps.rect;
            Kit.Fill(pet);
            gps.WM69 = GpsMark<Image>(go.transform, "WM69");
            gps.Creature = GpsMark<MiniMapGpsCreature>(go.transform, "Creature");
            var creature = gps.Creature.GetComponent<MiniMapGpsCreature>();
            creature.Icon = gps.Creature.GetComponent<Image>();
            gps.Creature.AddComponent<MiniMapToggleMark>().Icon = creature.Icon;
            gps.Placement = GpsMark<MiniMapGpsPlacement>(go.transform, "Placement");
            var placement = gps.Placement.GetComponent<MiniMapGpsPlacement>();
            placement.Icon = gps.Placement.GetComponent<Image>();
            gps.Placement.AddComponent<MiniMapToggleMark>().Icon = placement.Icon;
            gps.OtherPlayer = GpsMark<MiniMapGpsOtherPlayer>(go.transform, "OtherPlayer");
            var other = gps.OtherPlayer.GetComponent<MiniMapGpsOtherPlayer>();
            other.rect = gps.rect;
            other.Icon = gps.OtherPlayer.GetComponent<Image>();
            var respawn = Kit.Ui("Respawn", go.transform);
            respawn.AddComponent<Image>();
            respawn.AddComponent<MiniMapGpsRespawn>().rect = gps.rect;
            gps.quickButton = MapButton(global, "MiniMapButton", () => Config.MiniMapManagerScript.ClickMiniMapButton());
            gps.DungeonBg = Kit.Ui("DungeonBg", global);
            gps.DungeonBg.SetActive(false);
            gps.PlayerSpacePortalBtn = MapButton(global, "PlayerSpacePortal", () => Config.PortalManager.OpenSpacePortalUI());
            gps.PlayerSpacePortalBtn.SetActive(false);
            Art(gps);
            // The arrow's picture is the near one until the waypoint leaves the map's rim.
            gps.waypoint.GetComponent<Image>().sprite = gps.waypointIn;
            go.SetActive(true);
            return gps;
        }

        /// <summary>A hidden mark template of the mini map: an image with the script.</summary>
        private static GameObject GpsMark<T>(Transform parent, string name) where T : Component
        {
            var go = Kit.Ui(name, parent);
            go.SetActive(false);
            go.AddComponent<Image>();
            if (typeof(T) != typeof(Image))
            {
                go.AddComponent<T>();
            }
            return go;
        }

        /// <summary>
        /// The big map: the explored pieces and marks under ScrollView/Content (MiniMapContent takes
        /// the clicks), the player's Location, respawn, waypoint and WM69 marks, the list of marks
        /// (ItemList/MarkItemBar with the respawn, waypoint, WM69 and pet rows, AddPoint) and its
        /// pages, the sight in the middle, the mouse tip, the key tips, the marker editor and the
        /// right-click menu; Close closes it.
        /// </summary>
        private static MiniMapUI BigMap(Transform global)
        {
            var go = Kit.Ui("MiniMapUI", global);
            go.SetActive(false);
            var ui = go.AddComponent<MiniMapUI>();
            ui.MiniMapPartPrefeb = GamePrefabs.MiniMapPart;
            ui.PointItemPrefeb = GamePrefabs.PointItem;
            ui.PointMarkPrefeb = GamePrefabs.PointMark;
            ui.DeathPointItemPrefeb = GamePrefabs.DeathPointItem;
            ui.DeathPointMarkPrefeb = GamePrefabs.DeathPointMark;
            ui.PetItemPrefeb = GamePrefabs.PetItem;
            ui.PetMarkPrefeb = GamePrefabs.PetMark;
            ui.OtherPlayerItemPrefeb = GamePrefabs.OtherPlayerItem;
            ui.OtherPlayerMarkPrefeb = GamePrefabs.OtherPlayerMark;
            ui.MiniMapCreatureMarkPrefeb = GamePrefabs.IconMark;
            ui.MiniMapPlacementMarkPrefeb = GamePrefabs.IconMark;

            var view = Kit.Ui("ScrollView", go.transform);
            ui.ScrollViewContent = Kit.Ui("Content", view.transform);
            ui.ScrollViewContent.AddComponent<Image>();
            ui.ScrollViewContent.AddComponent<MiniMapContent>().miniMapUI = ui;
            ui.Location = MapMark(ui, "Location");
            ui.RespawnPointMark = MapMark(ui, "RespawnPoint");
            ui.WaypointMark = MapMark(ui, "Waypoint");
            ui.WaypointMark.AddComponent<Animator>();
            ui.WaypointMark.AddComponent<WaypointMark>();
            ui.WM69Mark = MapMark(ui, "WM69");

            var list = Kit.Ui("ItemList", go.transform);
            ui.ItemList = list.AddComponent<ScrollRect>();
            ui.MarkItemBar = Kit.Ui("MarkItemBar", list.transform);
            ui.RespawnPointItem = MapItem(ui, "RespawnPoint");
            ui.WaypointItem = MapItem(ui, "Waypoint");
            var waypointItem = ui.WaypointItem.AddComponent<WaypointItem>();
            waypointItem.PlaceHolder = Kit.Ui("PlaceHolder", ui.WaypointItem.transform);
            waypointItem.Trash = MapButton(ui.WaypointItem.transform, "Trash", ui.RemoveWaypoint);
            waypointItem.Trash.SetActive(false);
            ui.WM69Item = MapItem(ui, "WM69");
            ui.PetPlaceHolder = Kit.Ui("PetPlaceHolder", ui.MarkItemBar.transform);
            ui.AddPointButton = MapButton(ui.MarkItemBar.transform, "AddPoint", ui.AddPoint);
            ui.Page = Kit.Ui("Page", go.transform);
            ui.PageText = MapLabel(ui.Page.transform, "PageText");
            MapButton(ui.Page.transform, "Up", ui.PageUp);
            MapButton(ui.Page.transform, "Down", ui.PageDown);
            ui.OtherPlayersItemPanel = Kit.Ui("OtherPlayers", go.transform);

            var sight = Kit.Ui("Sight", go.transform).AddComponent<MiniMapSight>();
            sight.miniMapUI = ui;
            sight.NotSightAt = Kit.Ui("NotSightAt", sight.transform);
            sight.SightAt = Kit.Ui("SightAt", sight.transform);
            sight.SightAt.SetActive(false);
            ui.sight = sight;
            ui.SightText = MapLabel(go.transform, "SightText");

            var mouse = Kit.Ui("Mouse", go.transform).AddComponent<MiniMapMouse>();
            mouse.miniMapUI = ui;
            Kit.Fill(mouse);
            ui.miniMapMouse = mouse;

            var tips = Kit.Ui("KeyTips", go.transform).AddComponent<MiniMapTipBar>();
            tips.miniMapUI = ui;
            Kit.Fill(tips);
            ui.miniMapTipBar = tips;

            var black = Kit.Ui("Black", go.transform);
            black.SetActive(false);
            ui.miniMapBlack = black.AddComponent<MiniMapBlack>();
            ui.miniMapBlack.miniMapUI = ui;
            Kit.Fill(ui.miniMapBlack);
            var name = ui.miniMapBlack.ItemInputField;
            name.onValueChanged.AddListener(_ => ui.miniMapBlack.OnValueChanged());
            MapButton(ui.miniMapBlack.Item.transform, "Left", ui.miniMapBlack.LeftSelectColor);
            MapButton(ui.miniMapBlack.Item.transform, "Right", ui.miniMapBlack.RightSelectColor);
            MapButton(ui.miniMapBlack.Item.transform, "Save", ui.miniMapBlack.Save);
            MapButton(ui.miniMapBlack.Item.transform, "Delete", ui.miniMapBlack.SetDeleteMode);
            MapButton(ui.miniMapBlack.Trash.transform, "Ok", ui.miniMapBlack.DeleteOk);
            MapButton(ui.miniMapBlack.Trash.transform, "Cancel", ui.miniMapBlack.DeleteCancel);

            var menu = Kit.Ui("Menu", go.transform);
            menu.SetActive(false);
            ui.miniMapMenu = menu.AddComponent<MiniMapMenu>();
            ui.miniMapMenu.miniMapUI = ui;
            ui.miniMapMenu.AddPoint = MapButton(menu.transform, "AddPoint", ui.miniMapMenu.ClickAddPoint);
            ui.miniMapMenu.RemovePoint = MapButton(menu.transform, "RemovePoint", ui.miniMapMenu.ClickRemovePoint);
            ui.miniMapMenu.AddWaypoint = MapButton(menu.transform, "AddWaypoint", ui.miniMapMenu.ClickAddWaypoint);
            ui.miniMapMenu.RemoveWaypoint = MapButton(menu.transform, "RemoveWaypoint", ui.miniMapMenu.ClickRemoveWaypoint);

            // One toggle per kind of mark that can be hidden.
            var toggles = Kit.Ui("Toggles", go.transform);
            var kinds = new[] { MiniMapToggleType.MecoPortal, MiniMapToggleType.Stairs, MiniMapToggleType.Lift, MiniMapToggleType.Blacksmith,
                MiniMapToggleType.Doctor, MiniMapToggleType.Miner, MiniMapToggleType.Farmer };
            ui.toggleList = new MiniMapToggle[kinds.Length];
            for (int i = 0; i < kinds.Length; i++)
            {
                var toggle = Kit.Ui(kinds[i].ToString(), toggles.transform).AddComponent<MiniMapToggle>();
                toggle.ToggleType = kinds[i];
                Kit.Fill(toggle);
                Art(toggle, ("toggleSprites", 3), ("iconSprites", kinds.Length));
                toggle.tip = toggle.gameObject.AddComponent<CustomTip>();
                Kit.Click(toggle.gameObject, toggle.OnClick);
                ui.toggleList[i] = toggle;
            }

            MapButton(go.transform, "Close", ui.CloseMiniMapUI);
            Kit.Fill(ui);
            Art(ui, ("DifficultImageList", 3));
            ui.DefaultFloorColor = Color.white;
            ui.DungeonFloorColor = Color.red;
            return ui;
        }

        /// <summary>A mark on the big map's content: an image, MiniMapMark with its hidden name.</summary>
        private static GameObject MapMark(MiniMapUI ui, string name)
        {
            var go = Kit.Ui(name, ui.ScrollViewContent.transform);
            var mark = go.AddComponent<MiniMapMark>();
            mark.Icon = go.AddComponent<Image>();
            mark.miniMapUI = ui;
            mark.Name = MapLabel(go.transform, "Name");
            mark.Name.gameObject.SetActive(false);
            mark.Floor = MapLabel(go.transform, "Floor");
            return go;
        }

        /// <summary>A row of the list of marks: MiniMapItem, clicked to look at its mark.</summary>
        private static GameObject MapItem(MiniMapUI ui, string name)
        {
            var go = Kit.Ui(name, ui.MarkItemBar.transform);
            var item = go.AddComponent<MiniMapItem>();
            item.miniMapUI = ui;
            item.Name = MapLabel(go.transform, "Name");
            item.Floor = MapLabel(go.transform, "Floor");
            Kit.Click(go, item.OnClick);
            return go;
        }

        // ---- portals, the lift and the loading cover ----

        /// <summary>The portal list: the All and Starred tabs, the list (Content) of PortalItem copies, Teleport and Close.</summary>
        private static PortalUI PortalPanel(Transform global)
        {
            var go = Kit.Ui("PortalUI", global);
            go.SetActive(false);
            var portal = go.AddComponent<PortalUI>();
            portal.PortalItemPrefeb = GamePrefabs.PortalItem;
            portal.TxtTitle = MapLabel(go.transform, "Title");
            // All is on from the start (its handler lists the portals when the panel opens).
            var all = Kit.Ui("All", go.transform);
            all.AddComponent<Toggle>().isOn = true;
            portal.TabAll = Kit.Toggle(all, portal.OnValueChanged);
            portal.TxtAll = MapLabel(portal.TabAll.transform, "TxtAll");
            portal.TabStarred = Kit.Toggle(Kit.Ui("Starred", go.transform), portal.OnValueChanged);
            portal.TxtStarred = MapLabel(portal.TabStarred.transform, "TxtStarred");
            var group = go.AddComponent<ToggleGroup>();
            portal.TabAll.group = group;
            portal.TabStarred.group = group;
            portal.Content = Kit.Ui("Content", go.transform);
            portal.Tip = Kit.Ui("Tip", go.transform);
            portal.TxtTip = MapLabel(portal.Tip.transform, "TxtTip");
            portal.BtnTeleport = MapButton(go.transform, "Teleport", portal.ClickTeleport).GetComponent<Button>();
            portal.TxtTeleport = MapLabel(portal.BtnTeleport.transform, "TxtTeleport");
            MapButton(go.transform, "Close", portal.CloseUI);
            return portal;
        }

        /// <summary>
        /// The lift: SelectFloor with the twenty floors "Floor (i)" (Active goes there, Unactive
        /// builds up to it), Teardown, Close; Build with its four costs, Build and Back; Confirm
        /// with Yes and No.
        /// </summary>
        private static SimpleLift LiftPanel(Transform global)
        {
            var go = Kit.Ui("LiftUI", global);
            go.SetActive(false);
            var lift = go.AddComponent<SimpleLift>();
            lift.SelectFloorPanel = Kit.Ui("SelectFloor", go.transform);
            lift.FloorButtonList = new List<SimpleLiftFloor>();
            for (int i = 0; i < 20; i++)
            {
                var floor = Kit.Ui("Floor (" + i + ")", lift.SelectFloorPanel.transform).AddComponent<SimpleLiftFloor>();
                floor.tip = floor.gameObject.AddComponent<CustomTip>();
                floor.active = MapButton(floor.transform, "Active", floor.ClickGoto);
                floor.activeText = MapLabel(floor.active.transform, "ActiveText");
                floor.unactive = MapButton(floor.transform, "Unactive", floor.ClickBuild);
                floor.unactiveText = MapLabel(floor.unactive.transform, "UnactiveText");
                floor.unactiveSelect = Kit.Ui("UnactiveSelect", floor.unactive.transform);
                floor.colors = new[] { Color.white, Color.white, Color.gray, Color.gray };
                lift.FloorButtonList.Add(floor);
            }
            lift.TeardownButton = MapButton(lift.SelectFloorPanel.transform, "Teardown", lift.ClickTeardownBtn).GetComponent<Button>();
            lift.TeardownText = MapLabel(lift.TeardownButton.transform, "TeardownText");
            lift.tip = lift.TeardownButton.gameObject.AddComponent<CustomTip>();
            MapButton(lift.SelectFloorPanel.transform, "Close", lift.CloseUI);

            lift.BuildPanel = Kit.Ui("Build", go.transform);
            lift.BuildDescText = MapLabel(lift.BuildPanel.transform, "BuildDesc");
            lift.CostItemList = new List<SimpleLiftCost>();
            for (int i = 0; i < 4; i++)
            {
                var cost = Kit.Ui("Cost (" + i + ")", lift.BuildPanel.transform).AddComponent<SimpleLiftCost>();
                Kit.Fill(cost);
                cost.colors = new[] { Color.red, Color.white };
                lift.CostItemList.Add(cost);
            }
            lift.BuildButton = MapButton(lift.BuildPanel.transform, "BuildButton", lift.ClickBuildBtn);
            lift.BuildText = MapLabel(lift.BuildButton.transform, "BuildText");
            lift.BackButton = MapButton(lift.BuildPanel.transform, "Back", lift.ClickBackBtn);
            lift.BackText = MapLabel(lift.BackButton.transform, "BackText");

            lift.ConfirmPanel = Kit.Ui("Confirm", go.transform);
            lift.YesButton = MapButton(lift.ConfirmPanel.transform, "Yes", lift.ClickTeardownYesBtn);
            lift.YesText = MapLabel(lift.YesButton.transform, "YesText");
            lift.NoButton = MapButton(lift.ConfirmPanel.transform, "No", lift.ClickTeardownNoBtn);
            lift.NoText = MapLabel(lift.NoButton.transform, "NoText");
            lift.colors = new[] { Color.gray, Color.white };
            return lift;
        }

        /// <summary>The loading cover a teleport shows (MouseManager.FakeLoadingUI): FakeLoading with its text, hidden until used.</summary>
        private static void LoadingCover(MouseManager mouse)
        {
            var cover = mouse.FakeLoadingUI;
            if (cover.GetComponent<FakeLoading>() != null)
            {
                return;
            }
            cover.SetActive(false);
            cover.AddComponent<Image>();
            cover.AddComponent<FakeLoading>().loadingText = Kit.Label(Kit.Obj("Text", cover.transform).AddComponent<Text>());
        }

        // ---- achievements, world clues, guidance and help ----

        /// <summary>The achievements button: New shows when something unread waits; On/Off are its open and closed looks.</summary>
        private static AchievementButton AchievementsButton(Transform global)
        {
            var go = Kit.Ui("AchievementButton", global);
            go.AddComponent<Image>();
            var button = go.AddComponent<AchievementButton>();
            button.anim = go.AddComponent<Animator>();
            button.New = Kit.Ui("New", go.transform);
            button.New.AddComponent<Image>();
            return button;
        }

        /// <summary>
        /// The achievements panel: the World and Achievement tabs over their panels, each grid
        /// (WorldPanel/Content, AchievementPanel/Content) holding its hidden item template, and the
        /// chosen clue's title, picture and text.
        /// </summary>
        private static AchievementUI AchievementsPanel(Transform global, AchievementButton button)
        {
            var go = Kit.Ui("AchievementUI", global);
            go.SetActive(false);
            var ui = go.AddComponent<AchievementUI>();
            ui.AchievementUIOnBtn = Kit.Ui("On", button.transform);
            ui.AchievementUIOnBtn.SetActive(false);
            ui.AchievementUIOffBtn = Kit.Ui("Off", button.transform);
            var world = Kit.Ui("WorldToggle", go.transform);
            world.AddComponent<Toggle>().isOn = true;
            ui.WorldToggle = Kit.Toggle(world, ui.OnValueChanged);
            ui.WorldToggleText = MapLabel(ui.WorldToggle.transform, "WorldToggleText");
            ui.WorldNew = Kit.Ui("New", ui.WorldToggle.transform);
            ui.AchievementToggle = Kit.Toggle(Kit.Ui("AchievementToggle", go.transform), ui.OnValueChanged);
            ui.AchievementToggleText = MapLabel(ui.AchievementToggle.transform, "AchievementToggleText");
            ui.AchievementNew = Kit.Ui("New", ui.AchievementToggle.transform);
            var group = go.AddComponent<ToggleGroup>();
            ui.WorldToggle.group = group;
            ui.AchievementToggle.group = group;

            ui.WorldPanel = Kit.Ui("WorldPanel", go.transform);
            ui.WorldContent = Kit.Ui("Content", ui.WorldPanel.transform);
            ui.WorldTitleText = MapLabel(ui.WorldPanel.transform, "Title");
            ui.WorldImage = Kit.Ui("Image", ui.WorldPanel.transform).AddComponent<Image>();
            ui.WorldDesc = MapLabel(ui.WorldPanel.transform, "Desc");
            var clue = Kit.Ui("WorldClueItem", ui.WorldContent.transform);
            clue.SetActive(false);
            var clueItem = clue.AddComponent<WorldClueItem>();
            clueItem.achievementUI = ui;
            clueItem.Bg = clue.AddComponent<Image>();
            clueItem.Icon = Kit.Ui("Icon", clue.transform).AddComponent<Image>();
            clueItem.New = Kit.Ui("New", clue.transform);
            Art(clueItem);
            Kit.Click(clue, clueItem.OnClick);
            ui.WorldClueItemPrefeb = clue;

            ui.AchievementPanel = Kit.Ui("AchievementPanel", go.transform);
            ui.AchievementContent = Kit.Ui("Content", ui.AchievementPanel.transform);
            var item = Kit.Ui("AchievementItem", ui.AchievementContent.transform);
            item.SetActive(false);
            var achievementItem = item.AddComponent<AchievementItem>();
            achievementItem.achievementUI = ui;
            achievementItem.Icon = Kit.Ui("Icon", item.transform).AddComponent<Image>();
            achievementItem.New = Kit.Ui("New", item.transform);
            Art(achievementItem);
            ui.AchievementItemPrefeb = item;
            ui.AchievementPanel.SetActive(false);
            MapButton(go.transform, "Close", ui.CloseUI);
            return ui;
        }

        /// <summary>
        /// The tips shown when an achievement is unlocked or a world clue found. Their "Show" clip
        /// (no asset brings it) flies the icon to the achievements button, refreshes it and ends.
        /// </summary>
        private static void ClueAndAchievementTips(Transform global, AchievementButton button)
        {
            var achievement = Kit.Ui("AchievementTip", global).AddComponent<AchievementTip>();
            achievement.Target = button.gameObject;
            achievement.Icon = Kit.Ui("Icon", achievement.transform).AddComponent<SpriteRenderer>();
            achievement.MoveIcon = Kit.Ui("MoveIcon", achievement.transform).AddComponent<SpriteRenderer>();
            achievement.Title = MapLabel(achievement.transform, "Title");
            achievement.Context = MapLabel(achievement.transform, "Context");
            achievement.gameObject.AddComponent<Animator>();
            achievement.gameObject.AddComponent<ClipEvents>().Add("Show", 1.5f, "MoveToTarget").Add("Show", 2.4f, "Refresh").Add("Show", 2.5f, "EndShowUI");

            var clue = Kit.Ui("WorldClueTip", global).AddComponent<WorldClueTip>();
            clue.Target = button.gameObject;
            clue.Icon = Kit.Ui("Icon", clue.transform).AddComponent<SpriteRenderer>();
            clue.MoveIcon = Kit.Ui("MoveIcon", clue.transform).AddComponent<SpriteRenderer>();
            clue.Context = MapLabel(clue.transform, "Context");
            clue.gameObject.AddComponent<Animator>();
            clue.gameObject.AddComponent<ClipEvents>().Add("Show", 1.5f, "MoveToTarget").Add("Show", 2.4f, "Refresh").Add("Show", 2.5f, "EndShowUI");
        }

        /// <summary>
        /// The guidance tasks: Panel holds a row per current task, copied from its hidden Task
        /// template (GuidanceItem; its "Hide" clip removes a done row); Close asks to turn guidance off.
        /// </summary>
        private static void GuidancePanel(Transform global)
        {
            var go = Kit.Ui("InGameGuidance", global);
            go.SetActive(false);
            var guidance = go.AddComponent<InGameGuidance>();
            guidance.Panel = Kit.Ui("Panel", go.transform);
            var task = Kit.Ui("Task", guidance.Panel.transform);
            task.SetActive(false);
            var item = task.AddComponent<GuidanceItem>();
            item.taskText = MapLabel(task.transform, "TaskText");
            item.Bg = task.AddComponent<Image>();
            item.animator = task.AddComponent<Animator>();
            task.AddComponent<ClipEvents>().Add("Hide", 1f, "Destroy");
            guidance.InGameGuidanceItemPrefeb = task;
            guidance.CloseBtn = MapButton(go.transform, "Close", guidance.ClickClose);
            guidance.CloseText = MapLabel(guidance.CloseBtn.transform, "CloseText");
            guidance.CloseBtn.SetActive(false);
            go.SetActive(true);
        }

        /// <summary>
        /// The help log: ShowBtn opens it and CloseBtn closes it; an entry (a copy of the InfoTypes
        /// prefab of its type) goes under ScrollView/Content.
        /// </summary>
        private static void HelpPanel(Transform global)
        {
            var go = Kit.Ui("HelpInfomation", global);
            go.SetActive(false);
            var help = go.AddComponent<HelpInfomation>();
            help.InfoTypes = new List<GameObject> { GamePrefabs.HelpInfoItem, GamePrefabs.HelpInfoItem };
            help.ScrollView = Kit.Ui("ScrollView", go.transform);
            help.Content = Kit.Ui("Content", help.ScrollView.transform);
            help.EmptyItem = Kit.Ui("EmptyItem", help.Content.transform);
            help.Scrollbar = Kit.Ui("Scrollbar", help.ScrollView.transform).AddComponent<Scrollbar>();
            help.ShowBtn = MapButton(go.transform, "ShowBtn", help.ShowContent);
            help.CloseBtn = MapButton(go.transform, "CloseBtn", help.CloseContent);
            help.CloseBtn.SetActive(false);
            help.ScrollView.SetActive(false);
            go.SetActive(true);
        }

        /// <summary>The one-line system tip (SysytemTips): TipsNode with its text, shown by its animator.</summary>
        private static void SystemTipsPanel(Transform global)
        {
            var tips = Kit.Ui("SysytemTips", global).AddComponent<SysytemTips>();
            tips.TipsNode = Kit.Ui("TipsNode", tips.transform);
            tips.LayoutGroup = (RectTransform)tips.TipsNode.transform;
            tips.TipsText = MapLabel(tips.TipsNode.transform, "TipsText");
            tips.TipsAnimator = tips.gameObject.AddComponent<Animator>();
            tips.TipsNode.SetActive(false);
        }
    }

    public static partial class GamePrefabs
    {
        public static GameObject MiniMapPart;
        public static GameObject PointMark;
        public static GameObject PointItem;
        public static GameObject DeathPointMark;
        public static GameObject DeathPointItem;
        public static GameObject PetMark;
        public static GameObject PetItem;
        public static GameObject OtherPlayerMark;
        public static GameObject OtherPlayerItem;
        public static GameObject IconMark;
        public static GameObject PortalItem;
        public static GameObject HelpInfoItem;

        /// <summary>The big map's pieces, marks and list rows, a portal row and a help entry.</summary>
        private static void MapPrefabs()
        {
            MiniMapPart = Kit.Prefab("MiniMapPart", typeof(RectTransform), typeof(RawImage), typeof(MiniMapPart));

            // A marker (PointMark with six colours, a chosen and a plain sprite each) and its row.
            PointMark = Kit.Prefab("PointMark", typeof(RectTransform));
            var name = Kit.Label(Kit.Obj("Name", PointMark.transform).AddComponent<Text>());
            var pointMark = PointMark.AddComponent<PointMark>();
            pointMark.Name = name;
            pointMark.Icon = PointMark.AddComponent<Image>();
            Fill(pointMark, ("colors", 12));
            PointMark.AddComponent<MiniMapMark>().Floor = Kit.Label(Kit.Obj("Floor", PointMark.transform).AddComponent<Text>());
            PointItem = Kit.Prefab("PointItem", typeof(RectTransform));
            var pointName = Kit.Label(Kit.Obj("PointName", PointItem.transform).AddComponent<Text>());
            var pointItem = PointItem.AddComponent<PointItem>();
            pointItem.PointName = pointName;
            Fill(pointItem, ("colors", 6));
            MapRow(PointItem, pointName);
            PointItem.AddComponent<ContentSizeFitter>();
            Kit.Click(pointItem.Setting, pointItem.SettingPoint);
            pointItem.Setting.SetActive(false);

            DeathPointMark = Kit.Prefab("DeathPointMark", typeof(RectTransform), typeof(Image));
            Fill(DeathPointMark.AddComponent<DeathPointMark>());
            Fill(DeathPointMark.AddComponent<MiniMapMark>());
            DeathPointItem = Kit.Prefab("DeathPointItem", typeof(RectTransform));
            var death = DeathPointItem.AddComponent<DeathPointItem>();
            death.button = DeathPointItem.AddComponent<CustomButton>();
            Fill(death);
            Kit.Click(death.Trash, death.ClickRemove);
            MapRow(DeathPointItem);

            PetMark = Kit.Prefab("PetMark", typeof(RectTransform), typeof(Image));
            Fill(PetMark.AddComponent<MiniMapPetMark>());
            Fill(PetMark.AddComponent<MiniMapMark>());
            PetItem = Kit.Prefab("PetItem", typeof(RectTransform));
            Fill(PetItem.AddComponent<MiniMapPetItem>());
            MapRow(PetItem);

            OtherPlayerMark = Kit.Prefab("OtherPlayerMark", typeof(RectTransform), typeof(Image));
            var otherMark = OtherPlayerMark.AddComponent<OtherPlayerMark>();
            otherMark.mark = OtherPlayerMark.AddComponent<MiniMapMark>();
            otherMark.Icon = OtherPlayerMark.GetComponent<Image>();
            Fill(otherMark);
            OtherPlayerItem = Kit.Prefab("OtherPlayerItem", typeof(RectTransform));
            Fill(OtherPlayerItem.AddComponent<OtherPlayerItem>());

            // A creature's or placement's mark: its icon (hidden by its kind's toggle) and name.
            IconMark = Kit.Prefab("IconMark", typeof(RectTransform));
            var icon = Kit.Obj("Icon", IconMark.transform).AddComponent<Image>();
            var mark = IconMark.AddComponent<MiniMapMark>();
            mark.Icon = icon;
            mark.Name = Kit.Label(Kit.Obj("Name", IconMark.transform).AddComponent<Text>());
            mark.Name.gameObject.SetActive(false);
            IconMark.AddComponent<MiniMapToggleMark>().Icon = icon;

            // A portal row: clicked to choose it; DisplayBox shows its name, place and floor, and
            // Edit swaps it for InputBox (the new name and Ok).
            PortalItem = Kit.Prefab("PortalItem", typeof(RectTransform), typeof(Image));
            var display = Kit.Obj("DisplayBox", PortalItem.transform);
            var input = Kit.Obj("InputBox", PortalItem.transform);
            var portal = PortalItem.AddComponent<PortalItem>();
            portal.DisplayBox = display;
            portal.InputBox = input;
            portal.TxtName = Kit.Label(Kit.Obj("TxtName", display.transform).AddComponent<Text>());
            portal.TxtPoint = Kit.Label(Kit.Obj("TxtPoint", display.transform).AddComponent<Text>());
            portal.TxtLevel = Kit.Label(Kit.Obj("TxtLevel", display.transform).AddComponent<Text>());
            portal.TxtDungeon = Kit.Label(Kit.Obj("TxtDungeon", display.transform).AddComponent<Text>());
            portal.Edit = Kit.Obj("Edit", display.transform);
            portal.InputName = Kit.Obj("InputName", input.transform).AddComponent<InputField>();
            portal.Ok = Kit.Obj("Ok", input.transform);
            Fill(portal);
            input.SetActive(false);
            portal.Edit.SetActive(false);
            Kit.Click(PortalItem, portal.ClickItem);
            Kit.Click(portal.Edit, portal.ClickEdit);
            Kit.Click(portal.Ok, portal.ClickOk);
            var tip = PortalItem.AddComponent<PortalTip>();
            tip.Item = portal;

            // A help entry: its text and icon over a background that lights up, and a close button.
            HelpInfoItem = Kit.Prefab("HelpInfoItem", typeof(RectTransform));
            var help = HelpInfoItem.AddComponent<HelpInfoItem>();
            help.Audio = HelpInfoItem.AddComponent<AudioSource>();
            Fill(help);
            help.IconImg.AddComponent<Image>();
            help.BackImg.AddComponent<Image>();
            var color = help.BackImg.AddComponent<UpdateColor>();
            color.DefaultMaterial = new Material((Shader)null);
            color.Material = new Material((Shader)null);
            color.ShowAniTime = 1f;
            color.HighLightColorScale = 1.5f;
            Kit.Click(help.CloseImg.gameObject, help.OnCloseInfo);
        }

        /// <summary>The list row's MiniMapItem (its background and floor), clicked to look at its mark.</summary>
        private static MiniMapItem MapRow(GameObject prefab, Text name = null)
        {
            var row = prefab.AddComponent<MiniMapItem>();
            row.Name = name;
            row.Bg = prefab.GetComponent<Image>() ?? prefab.AddComponent<Image>();
            row.Floor = Kit.Label(Kit.Obj("Floor", prefab.transform).AddComponent<Text>());
            Fill(row, ("bgList", 2));
            Kit.Click(prefab, row.OnClick);
            return row;
        }
    }
}
