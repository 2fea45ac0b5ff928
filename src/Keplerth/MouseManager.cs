using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// The mouse in the world and the state of the big panels. Static state: which panel is open
    /// (UiState), what a left click does (mouseState, set from the chosen item), the placement under
    /// the mouse (set by TilePlacement's mouse handlers), the placement being gathered and the NPC
    /// being dealt with. Each frame a left click places, eats/uses the held item or attacks, and a
    /// right click on a placement within reach interacts with it (CheckTarget). Config.MouseManagerScript
    /// is the scene's instance; it opens and closes the bag, craft, chest and shop panels.
    /// </summary>
    public class MouseManager : MonoBehaviour
    {
        #region Static state

        public static UIState UiState = UIState.None;
        public static MouseState mouseState = MouseState.None;

        /// <summary>The placement whose gathering (or boss-door activation) progress runs last.</summary>
        public static TilePlacement GatheringItem;

        /// <summary>The placement under the mouse; null when the mouse is over none.</summary>
        public static TilePlacement LastMouseInPlacement;

        /// <summary>The door picked with the open-door key, set only while CheckTarget runs.</summary>
        public static TilePlacement SpacePlacement;

        /// <summary>Type and tile of the placement under the mouse (Unknow / Tile.Empty: none).</summary>
        public static TileType tagItemType = TileType.Unknow;
        public static TileType tagItemTypeOld = TileType.Unknow;
        public static Tile tile = Tile.Empty;

        /// <summary>The NPC or creature whose panel is open (shop, doctor, repair, its chest).</summary>
        public static GameObject OperatingTarget;

        /// <summary>The range overlay of bee hives (a BeeHiveRange), shown over a hive or while placing one.</summary>
        public static GameObject BeeHiveRange;

        /// <summary>
        /// True while the left button stays down after a press in placement mode: dragging a shovel
        /// clears floors cell by cell but never starts digging stairs.
        /// </summary>
        public static bool HoldClearFloor;

        /// <summary>ConfigCraftTable row of crafting by hand; a placed table uses its placement id.</summary>
        public const int HandCraftTableId = 0;

        #endregion

        #region Scene objects

        /// <summary>The bee hive range overlay in the scene (becomes BeeHiveRange).</summary>
        public GameObject BeeHiveRangeObj;

        /// <summary>Full-screen cover shown for a moment while the player is moved far.</summary>
        public GameObject FakeLoadingUI;

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            BeeHiveRange = BeeHiveRangeObj;
            Config.MouseManagerScript = this;
        }

        void Update()
        {
            if (Config.PlayerObj == null || Config.PlayerCharacter == null)
            {
                return;
            }
            if (BeeHiveRange != null && tagItemType != TileType.BeeHive && mouseState != MouseState.UsePlacement)
            {
                BeeHiveRange.GetComponent<BeeHiveRange>().Node.SetActive(false);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HoldClearFloor = false;
            }
            // Clicks on a panel, or while a menu, text field or dialogue has the mouse, are not for
            // the world.
            if (!CanUseMouseInWorld() || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
            {
                return;
            }

            if (mouseState == MouseState.HoldPlacement)
            {
                ResumePlacement();
            }

            switch (mouseState)
            {
                case MouseState.UsePlacement:
                    if (PlacementSetup.IsSettingPlacement)
                    {
                        break;
                    }
                    if (Input.GetMouseButtonDown(0))
                    {
                        HoldClearFloor = false;
                        PlacementSetup.SetPlacement();
                    }
                    else if (Input.GetMouseButton(0) && PlacementSetup.shovelType == 1)
                    {
                        HoldClearFloor = true;
                        PlacementSetup.SetPlacement();
                    }
                    break;
                case MouseState.Food:
                case MouseState.Usable:
                case MouseState.NoneProgressUsable:
                    if (Input.GetMouseButtonDown(0))
                    {
                        UseChosenItem();
                    }
                    break;
                case MouseState.UseToCreature:
                    if (Input.GetMouseButtonDown(0))
                    {
                        UseItemToCreature(CreatureUnderMouse());
                    }
                    break;
            }
            // Attacking also runs to its end after the held item changed.
            if (mouseState == MouseState.None || Config.PlayerCharacter.IsAttacking())
            {
                Config.PlayerObj.GetComponent<PlayerController>().PlayerActionControl();
            }

            if (Input.GetMouseButtonDown(1))
            {
                Character creature = CreatureUnderMouse();
                if (creature != null)
                {
                    ClickCreature(creature);
                }
                else if (LastMouseInPlacement != null)
                {
                    CheckTarget(tagItemType);
                }
            }
        }

        #endregion

        #region Mouse in the world

        /// <summary>
        /// False while a menu, the confirm box, the minimap, the DNA editor, a text field, a dialogue
        /// or a scripted scene has the mouse.
        /// </summary>
        private static bool CanUseMouseInWorld()
        {
            switch (UiState)
            {
                case UIState.EscUIOpen:
                case UIState.SettingUIOpen:
                case UIState.KeyBindingUIOpen:
                case UIState.FontFamilyUIOpen:
                case UIState.MiniMapUIOpen:
                case UIState.DNAEditUIOpen:
                case UIState.ConfirmUIOpen:
                    return false;
            }
            if (IsFocusOnKeyboardBanGameObject() || Config.IsInFakeLoading || !Config.PlayerCharacter.Alive)
            {
                return false;
            }
            return !Config.PlayerObj.GetComponent<PlayerController>().IsInGuide;
        }

        /// <summary>
        /// Back over the world with a placement item chosen: its preview shows again. A slot that
        /// no longer holds a placement item is chosen again, which sets the right mode.
        /// </summary>
        private static void ResumePlacement()
        {
            BagInfo bag = Config.BagInfoScript;
            ItemData item = bag.GetItem(bag.curChooseItemIndex);
            if (item != null && item.type == ItemType.Placement)
            {
                bag.UsePlacement(bag.curChooseItemIndex);
            }
            else
            {
                bag.ChooseItem(bag.curChooseItemIndex);
            }
        }

        /// <summary>A left click with food or a usable item in hand uses it, as a right click on its slot does.</summary>
        private static void UseChosenItem()
        {
            BagInfo bag = Config.BagInfoScript;
            int index = bag.curChooseItemIndex;
            if (index >= 0 && index < bag.QuickItemButton.Length)
            {
                bag.QuickItemButton[index].GetComponent<BagItem>().UseItem();
            }
        }

        /// <summary>
        /// Interacts with the placement under the mouse (or the door picked with the open-door key)
        /// when the player stands within reach: doors open and close, beds are slept in, gathering
        /// spots, clues, harvesters and boss doors start their progress bar, portals start theirs,
        /// tables and containers open their panel, traps switch and explosives are lit.
        /// </summary>
        public void CheckTarget(TileType tileType)
        {
            TilePlacement target = SpacePlacement != null ? SpacePlacement : LastMouseInPlacement;
            if (target == null || !CheckStayTableArea(target))
            {
                return;
            }
            GlobalDataManger mgr = Config.GlobalDataMgr;
            SliderControler slider = Config.PlayerObj.GetComponent<SliderControler>();
            switch (tileType)
            {
                case TileType.Door:
                    target.GetComponent<Door>().ClickDoor();
                    return;
                case TileType.MatthewDoor:
                    Config.DialogueScript.ClickMatthewDoor();
                    return;
                case TileType.Bed:
                case TileType.MecoMedBed:
                    slider.SetPlayerSleepImg(target);
                    return;
                case TileType.Gathering:
                case TileType.GatheringCreature:
                case TileType.BrokenWM69:
                case TileType.Harvester:
                case TileType.WorldClue:
                    GatheringItem = target;
                    AudioSource sound = Config.PlayerObj.GetComponent<PlayerController>().SoundGathering;
                    sound.volume = Config.SoundEffectVolume;
                    sound.Play();
                    slider.BeginProgress(ProgressType.Gathering);
                    return;
                case TileType.BlackBossDoor:
                    GatheringItem = target;
                    slider.BeginProgress(ProgressType.ActiveBlackBoss);
                    return;
                case TileType.WhiteBossDoor:
                    GatheringItem = target;
                    slider.BeginProgress(ProgressType.ActiveWhiteBoss);
                    return;
                case TileType.InactivePortal:
                case TileType.ActivePortal:
                    Config.PortalManager.PortalItem = target;
                    mgr.CurTable = target;
                    slider.BeginProgress(ProgressType.Portaling);
                    return;
                case TileType.CraftTable:
                case TileType.Anvil:
                case TileType.ExplosiveTable:
                case TileType.FurnitureBench:
                case TileType.PotteryTable:
                case TileType.PaperTable:
                    OpenCraftUI(target);
                    return;
                case TileType.FoodTable:
                    OpenPlacementBag(target, mgr.foodTableUI);
                    return;
                case TileType.Furnace:
                    OpenPlacementBag(target, mgr.furnaceTableUI);
                    return;
                case TileType.Compfire:
                    OpenPlacementBag(target, mgr.oneFoodTableUI);
                    return;
                case TileType.BeeHive:
                    OpenPlacementBag(target, mgr.BeeHiveUI);
                    mgr.BeeHiveUI.GetComponent<BeeHiveUI>().InitUIInfo(target);
                    UiState = UIState.BagAndBeeHiveUIOpen;
                    return;
                case TileType.WorkbenchFoundry:
                    UIManager.CloseAllUI();
                    OpenBigUI();
                    mgr.workbenchFoundryUI.SetActive(true);
                    mgr.CurTable = target;
                    UiState = UIState.BagAndWorkbenchFoundryUIOpen;
                    return;
                case TileType.PlatingPool:
                    PlatingPool.This.ShowUI(true);
                    mgr.CurTable = target;
                    return;
                case TileType.Lift:
                    mgr.LiftUI.GetComponent<SimpleLift>().OpenUI(target);
                    mgr.CurTable = target;
                    return;
                case TileType.Explosive:
                    Explosive explosive = target.GetComponent<Explosive>();
                    if (!explosive.isTriggered)
                    {
                        explosive.StartExploedCountdown();
                    }
                    return;
            }
            if (tileType >= TileType.TrapItem1 && tileType < TileType.TrapMaxIndex)
            {
                target.GetComponent<Trap>().ClickTrap();
            }
            else if (TilePlacement.IsShopTable(tileType))
            {
                OpenBuyShop(target);
            }
            else if (tileType == TileType.Chest || tileType == TileType.IceChest || tileType == TileType.CoocoonChest)
            {
                OpenPlacementBag(target, mgr.chestUI);
            }
            else if (IsCanOpenPlacement(tileType))
            {
                OpenPlacementBag(target, mgr.smallChestUI);
            }
        }

        /// <summary>True while the player stands within reach of the table (always true without one).</summary>
        public bool CheckStayTableArea(TilePlacement table)
        {
            if (table == null)
            {
                return true;
            }
            return Vector2.Distance(table.transform.position, Config.PlayerObj.transform.position) <= UIManager.CloseUIDistance;
        }

        /// <summary>
        /// Refreshes the hover after the placement under the mouse changed without the mouse moving
        /// (it was dug up or replaced): a placement that is gone is no longer the one under the mouse.
        /// </summary>
        public void OnMouseExit()
        {
            if (LastMouseInPlacement == null || !LastMouseInPlacement.gameObject.activeInHierarchy)
            {
                LastMouseInPlacement = null;
                tagItemType = TileType.Unknow;
                tile = Tile.Empty;
            }
            if (BeeHiveRange != null && mouseState != MouseState.UsePlacement)
            {
                BeeHiveRange.GetComponent<BeeHiveRange>().Node.SetActive(false);
            }
        }

        /// <summary>True when the creature being dealt with is an NPC of this function.</summary>
        public static bool CheckOperatingTargetFunctionType(CreatureFunctionType functionType)
        {
            if (OperatingTarget == null)
            {
                return false;
            }
            Character character = OperatingTarget.GetComponent<Character>();
            return character != null && DataBase.ConfigCreature.getFunctionType(character.CreatureId) == (int)functionType;
        }

        /// <summary>True while a text field has the keyboard, so keys must not act in the game.</summary>
        public static bool IsFocusOnKeyboardBanGameObject()
        {
            if (EventSystem.current == null)
            {
                return false;
            }
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            return selected != null && selected.GetComponent<InputField>() != null;
        }

        /// <summary>True while the caret is in a text field.</summary>
        public static bool IsFocusOnInputText()
        {
            if (EventSystem.current == null)
            {
                return false;
            }
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }
            InputField input = selected.GetComponent<InputField>();
            return input != null && input.isFocused;
        }

        /// <summary>True while the item in this bag slot is cooling down after its last use.</summary>
        public static bool CheckIsInCD(int index)
        {
            ItemData item = Config.BagInfoScript.GetItem(index);
            if (item == null)
            {
                return false;
            }
            return ItemsDatas.PlayerItemData.ItemCds.ContainsKey(item.id) || ItemsDatas.WorldItemData.ItemCds.ContainsKey(item.id);
        }

        /// <summary>
        /// The harvester being gathered works (its state switch on) while the bar runs; in a shared
        /// world the server hears of it.
        /// </summary>
        public static void StartHarvesterLoading()
        {
            SetHarvesterLoading(true);
        }

        public static void EndHarvesterLoading()
        {
            SetHarvesterLoading(false);
        }

        private static void SetHarvesterLoading(bool isLoading)
        {
            if (GatheringItem == null || GatheringItem.TiledObject.Tile.Type != TileType.Harvester)
            {
                return;
            }
            TiledObject harvester = GatheringItem.TiledObject;
            if (harvester.Tile.StateSwtich == isLoading)
            {
                return;
            }
            harvester.Tile.SetStateSwtich(harvester, isLoading);
            if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                Config.Messages.CmdClickHarvester(Config.FloorIndex, harvester.X, harvester.Y, isLoading);
            }
        }

        #endregion

        #region Creatures

        /// <summary>
        /// The living creature (not a player) whose body is under the mouse, or null; of bodies on
        /// top of each other, the one nearest the camera.
        /// </summary>
        public static Character CreatureUnderMouse()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Vector3 point = cam.ScreenToWorldPoint(Input.mousePosition);
            Character found = null;
            foreach (Collider2D c in Physics2D.OverlapCircleAll(point, 0.01f, ~0))
            {
                Character creature = c.GetComponent<Character>();
                if (creature != null && !creature.IsPlayer && creature.Alive
                    && (found == null || creature.transform.position.z < found.transform.position.z))
                {
                    found = creature;
                }
            }
            return found;
        }

        /// <summary>
        /// A left click with a collar or a cage in hand on a creature within reach that takes it
        /// (IsCanUse, not a player's pet, no one using an item on it) starts the using bar; its end
        /// (PlayerController.UsingToCreatureResult) tames or cages the creature.
        /// </summary>
        private static void UseItemToCreature(Character target)
        {
            ItemData item = Config.BagInfoScript.GetItem(PlayerController.UsingItemIndex);
            if (target == null || item == null || !target.IsCanUse || target.InUsingType != ItemSubType.Other
                || (target.AnimalData != null && target.AnimalData.IsPlayerPet())
                || Vector2.Distance(target.transform.position, Config.PlayerObj.transform.position) > UIManager.CloseUIDistance)
            {
                return;
            }
            Config.PlayerCharacter.UsingTarget = target;
            target.InUsingType = (ItemSubType)item.subType;
            Config.PlayerCharacter.CharacterModel.LoadFoodSprite(item.id);
            Config.PlayerObj.GetComponent<SliderControler>().BeginProgress(ProgressType.UsingItemToCreature);
        }

        /// <summary>
        /// A right click on a creature within reach: a player's pet that lies dying is saved (the
        /// saving bar, unless someone saves it already); another pet of a player opens its menu.
        /// An NPC acts by its function (ConfigCreature functionType): a shop NPC opens its shop,
        /// where the player sells to it, and a doctor the doctor's panel; the NPC is the operating
        /// target while its panel is open.
        /// </summary>
        public void ClickCreature(Character target)
        {
            if (Vector2.Distance(target.transform.position, Config.PlayerObj.transform.position) > UIManager.CloseUIDistance)
            {
                return;
            }
            if (target.AnimalData != null && target.AnimalData.SelfAnimalData != null && target.AnimalData.IsPlayerPet())
            {
                if (!target.IsBeDying)
                {
                    Config.GlobalDataMgr.PetFunctionsUI.GetComponent<PetFucntionsUI>().OnUIOpen(target);
                }
                else if (target.SavedByWho == null)
                {
                    Config.PlayerCharacter.UsingTarget = target;
                    target.SavedByWho = Config.PlayerCharacter;
                    Config.PlayerObj.GetComponent<SliderControler>().BeginProgress(ProgressType.SavingPet);
                }
                return;
            }
            switch ((CreatureFunctionType)DataBase.ConfigCreature.getFunctionType(target.CreatureId))
            {
                case CreatureFunctionType.ShopNpc:
                    UIManager.CloseAllUI();
                    OperatingTarget = target.gameObject;
                    Config.GlobalDataMgr.npcShopUI.GetComponent<NpcShop>().OnUIOpen();
                    UiState = UIState.ShopUIOpen;
                    break;
                case CreatureFunctionType.Doctor:
                    Config.GlobalDataMgr.DoctorUI.GetComponent<DoctorUI>().OpenUI();
                    OperatingTarget = target.gameObject;
                    break;
            }
        }

        #endregion

        #region Containers

        /// <summary>
        /// Placement types that open as a small container (one or a few slots) and show what they
        /// hold: tables, shop tables, flower pots, armour stands, feeding troughs. Chests and the
        /// crafting benches are not among them.
        /// </summary>
        public static bool IsCanOpenPlacement(TileType type)
        {
            switch (type)
            {
                case TileType.LongTable:
                case TileType.SmallChestTable:
                case TileType.Flowerpot:
                case TileType.Model:
                case TileType.DamageTestModel:
                case TileType.Feedingtrough:
                case TileType.CoooHome1:
                case TileType.TableStation:
                    return true;
            }
            return TilePlacement.IsShopTable(type) || TilePlacement.IsRandomTable(type);
        }

        /// <summary>
        /// The bag id of a container placement. A container opened for the first time gets its chest
        /// now, and a chest or random table placed by the world is filled as it opens.
        /// </summary>
        public static int GetBagId(TiledObject tiledObject)
        {
            Tile t = tiledObject.Tile;
            if (t.ChestId == 0)
            {
                int chestId = t.CreateNewChest(tiledObject.X, tiledObject.Y, Config.FloorIndex);
                RandomChest(chestId, t.Type, t.Default1, Config.FloorIndex);
            }
            return t.ChestId;
        }

        /// <summary>
        /// Fills a new chest placed by the world. A random table gets its random item. A chest whose
        /// Default1 names a structure gets that structure's chest item list: flat triples of item id,
        /// count and chance per 1000, each rolled once, at most 40 items.
        /// </summary>
        public static void RandomChest(int chestId, TileType tableType, int default1, int floor)
        {
            if (TilePlacement.IsRandomTable(tableType))
            {
                TilePlacement.CreateRandomTable(chestId, tableType, floor);
                return;
            }
            if (tableType != TileType.Chest || default1 == 0)
            {
                return;
            }
            int[] itemList = DataBase.ConfigChestItemList.getItemList(DataBase.ConfigStructure.getChestItemListId(default1));
            Dictionary<int, ItemData> items = BaseBag.GetBagItems(chestId, floor);
            int slot = 0;
            for (int i = 0; i + 2 < itemList.Length && slot < 40; i += 3)
            {
                if (itemList[i] != 0 && Random.Range(0, 1000) < itemList[i + 2])
                {
                    items[slot] = new ItemData(itemList[i], itemList[i + 1], true, 0);
                    slot++;
                }
            }
        }

        /// <summary>
        /// Opens a container panel beside the big bag; the caller fills it (OnUIOpen, OnPetChestUIOpen).
        /// </summary>
        public static void ShowChestUI(GameObject chestUI)
        {
            UIManager.CloseAllUI();
            OpenBigUI();
            chestUI.SetActive(true);
            UiState = UIState.BagAndChestUIOpen;
        }

        /// <summary>Opens the chest panel, or closes it when it is open.</summary>
        public void ChestSwich(GameObject chestUI)
        {
            if (chestUI.activeSelf)
            {
                UIManager.CloseAllUI();
            }
            else
            {
                ShowChestUI(chestUI);
            }
        }

        /// <summary>
        /// Opens the container panel of the placement under the mouse. In a shared world, off the
        /// player's own space, the server sends the contents (BaseBag.OnMultipleOpen).
        /// </summary>
        private static void OpenPlacementBag(TilePlacement target, GameObject bagUI)
        {
            ShowChestUI(bagUI);
            Config.GlobalDataMgr.CurTable = target;
            BaseBag bag = bagUI.GetComponent<BaseBag>();
            if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                bag.OnMultipleOpen();
            }
            else
            {
                bag.OnUIOpen();
            }
        }

        private static void OpenBuyShop(TilePlacement target)
        {
            UIManager.CloseAllUI();
            OpenBigUI();
            GlobalDataManger mgr = Config.GlobalDataMgr;
            mgr.CurTable = target;
            mgr.buyShopUI.SetActive(true);
            mgr.buyShopUI.GetComponent<BuyShop>().InitBag();
            UiState = UIState.ShopUIOpen;
        }

        #endregion

        #region Panels

        /// <summary>Opens the big bag (the other panels open beside it).</summary>
        public static void OpenBigUI()
        {
            GlobalDataManger mgr = Config.GlobalDataMgr;
            if (!mgr.bigBagUI.activeSelf)
            {
                mgr.bigBagUI.SetActive(true);
                Config.BagInfoScript.OnBagOpen();
            }
            Config.BagInfoScript.BigBagButtonNewItemPoint.SetActive(false);
            UiState = UIState.BigBagUIOpen;
            SetToggle("ButtonBag", true);
        }

        /// <summary>Closes the big bag; an item held on the cursor goes back into the bag.</summary>
        public void CloseBigUI()
        {
            GlobalDataManger mgr = Config.GlobalDataMgr;
            BaseBag.MoveHoldItemIntoBag();
            mgr.itemShortInfo.SetActive(false);
            mgr.bigBagUI.SetActive(false);
            UiState = UIState.None;
            SetToggle("ButtonBag", false);
        }

        /// <summary>The bag button of the game screen: opens or closes the big bag.</summary>
        public void ClickBigBagButton(bool isOn)
        {
            if (isOn)
            {
                if (!Config.GlobalDataMgr.bigBagUI.activeSelf)
                {
                    OpenBigUI();
                }
            }
            else if (Config.GlobalDataMgr.bigBagUI.activeSelf)
            {
                UIManager.CloseAllUI();
            }
        }

        /// <summary>The craft button of the game screen: crafting by hand, beside the big bag.</summary>
        public void ClickCraftButton(bool isOn)
        {
            if (isOn)
            {
                if (!Config.GlobalDataMgr.craftUI.activeSelf)
                {
                    OpenCraftUI(null);
                }
            }
            else if (Config.GlobalDataMgr.craftUI.activeSelf)
            {
                ClickCloseCraftUI();
            }
        }

        /// <summary>Opens the craft panel with the recipes of this table, or by hand for null.</summary>
        private static void OpenCraftUI(TilePlacement table)
        {
            UIManager.CloseAllUI();
            OpenBigUI();
            GlobalDataManger mgr = Config.GlobalDataMgr;
            mgr.CurTable = table;
            OperatingTarget = null;
            Config.CraftInfoScript.IsPlacementUIOpen = table != null;
            mgr.craftUI.SetActive(true);
            Config.CraftInfoScript.SetCarftList(table != null ? table.TiledObject.Tile.PlacementId : HandCraftTableId);
            UiState = UIState.BagAndCarftUIOpen;
            SetToggle("ButtonCraft", true);
        }

        /// <summary>Closes the craft panel, its materials back in the bag; the big bag stays as it is.</summary>
        public void ClickCloseCraftUI()
        {
            GlobalDataManger mgr = Config.GlobalDataMgr;
            Config.BagInfoScript.PutAllCraftItemsBack();
            mgr.craftUI.SetActive(false);
            mgr.CurTable = null;
            Config.CraftInfoScript.IsPlacementUIOpen = false;
            ReleaseOperatingTarget();
            if (UiState == UIState.BagAndCarftUIOpen)
            {
                UiState = mgr.bigBagUI.activeSelf ? UIState.BigBagUIOpen : UIState.None;
            }
            SetToggle("ButtonCraft", false);
        }

        /// <summary>Closes the NPC's shop; the NPC goes back to what it did.</summary>
        public void ClickCloseNpcShopUI()
        {
            Config.GlobalDataMgr.npcShopUI.SetActive(false);
            ReleaseOperatingTarget();
            if (UiState == UIState.ShopUIOpen)
            {
                UiState = UIState.None;
            }
        }

        /// <summary>Closes the shop table's panel.</summary>
        public void ClickCloseBuyShopUI()
        {
            GlobalDataManger mgr = Config.GlobalDataMgr;
            mgr.buyShopUI.SetActive(false);
            mgr.CurTable = null;
            if (UiState == UIState.ShopUIOpen)
            {
                UiState = mgr.bigBagUI.activeSelf ? UIState.BigBagUIOpen : UIState.None;
            }
        }

        /// <summary>Closes the foundry workbench's panel.</summary>
        public void CloseWorkbenchFoundry()
        {
            GlobalDataManger mgr = Config.GlobalDataMgr;
            mgr.workbenchFoundryUI.SetActive(false);
            mgr.CurTable = null;
            if (UiState == UIState.BagAndWorkbenchFoundryUIOpen)
            {
                UiState = mgr.bigBagUI.activeSelf ? UIState.BigBagUIOpen : UIState.None;
            }
        }

        private static void ReleaseOperatingTarget()
        {
            if (OperatingTarget == null)
            {
                return;
            }
            Character character = OperatingTarget.GetComponent<Character>();
            if (character != null && character.aiCon != null)
            {
                character.aiCon.CurState = ActionStateType.DoNothing;
            }
            OperatingTarget = null;
        }

        /// <summary>Keeps a button toggle of the game screen in step with its panel.</summary>
        private static void SetToggle(string name, bool isOn)
        {
            GameObject button = GameObject.Find(name);
            if (button == null)
            {
                return;
            }
            Toggle toggle = button.GetComponent<Toggle>();
            if (toggle != null && toggle.isOn != isOn)
            {
                toggle.isOn = isOn;
            }
        }

        #endregion
    }
}
