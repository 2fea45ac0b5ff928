/*
 * Keeps item containers in step with their UI buttons and moves item stacks between them. Bag 0 is
 * the player bag, whose slots 0–9 are also the quick bar, and bag 1 holds the equipment slots used
 * by EquipUI. Each slot lives in a dictionary from slot index to ItemData returned by GetBagItems
 * for a bag id, so an empty slot is just a missing key, and a change made by any method is seen by
 * all the others. Static helpers such as AddNewItem, PickUpItem and DeleteItemByCount edit those
 * dictionaries and then redraw the matching buttons, which are found by a path prefix plus "Button
 * (i)". The open container is tracked in static state that the chest transfer methods read for its
 * size and button path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    /// <summary>
    /// Mirror network behaviour behind one container panel. Id selects which item dictionary its
    /// buttons show, and buttonPath and MaxBagCount describe its button grid. Subclasses override
    /// Init, CheckCanCraft, CancelCraft and AutoMoveCraftItem.
    /// </summary>
    public class BaseBag : Mirror.NetworkBehaviour
    {
        /// <summary>
        /// Backing field for Id. InitBag sets it from the clicked tile or from the given chest id,
        /// and SetItem copies it into every slot button's dataId.
        /// </summary>
        public int id = 0;
        public int Id { get => id; set => id = value; }
        public TileType craftType = TileType.Unknow;
        /// <summary>
        /// Item held by the cursor. It is stored on the global data manager, so every bag instance
        /// shares it, and null means nothing is held.
        /// </summary>
        public static ItemData PickItem { get => Config.GlobalDataMgr.pickItem; set => Config.GlobalDataMgr.pickItem = value; }
        /// <summary>
        /// Prefix of the trash button. The trash is slot -1 of bag 0, so its full name is this
        /// prefix plus "Button (-1)".
        /// </summary>
        public static string theTrashButtonPath = "GlobalUI/Bag/BigBag/";
        public static string craftButtonPath = "GlobalUI/Bag/Craft/BaseItems/BaseItem";
        public static string petFeedButtonPath = "GlobalUI/PetUI/PetFeedUI/Feed";
        /// <summary>
        /// Number of slot buttons this container binds and redraws. It is also passed as bagCount
        /// when items are added into this container.
        /// </summary>
        public int MaxBagCount = 40;
        /// <summary>
        /// Name prefix for slot buttons: slot i is found as this prefix plus "Button (i)".
        /// GetButton matches this exact default value to use the cached big-bag button list instead
        /// of GameObject.Find.
        /// </summary>
        public string buttonPath = "GlobalUI/Bag/BigBag/Panel/";
        /// <summary>
        /// Cursor image for the held item. DeletePickItem hides it, and ShowPickItem shows it and
        /// fills in the icon and count.
        /// </summary>
        public static GameObject PickItemObj { get => Config.GlobalDataMgr.pickItemObj; set => Config.GlobalDataMgr.pickItemObj = value; }
        public GameObject ItemShortInfo { get => Config.GlobalDataMgr.itemShortInfo; set => Config.GlobalDataMgr.itemShortInfo = value; }
        public CraftFoodItem resultButton = null;
        /// <summary>
        /// Fuel slot of a container. When it is set, AutoMoveChestItem sends items whose id is in
        /// FuelIds straight to its index.
        /// </summary>
        public CraftFoodItem fuelButton = null;
        /// <summary>
        /// Starting contents for CreateBag. bornItemsId[i] goes to slot i with count
        /// bornItemsNum[i], so bornItemsNum must be at least as long as bornItemsId.
        /// </summary>
        public int[] bornItemsId;
        public int[] bornItemsNum;
        /// <summary>
        /// When true and a move into this container finds no room, the moving item swaps with the
        /// first stored item of the same sub-type.
        /// </summary>
        public bool IsItemSubTypeCheck = false;
        /// <summary>
        /// Item ids that AutoMoveChestItem routes only to a container's fuel slot.
        /// </summary>
        public static int[] FuelIds = new int[] { 3012, 9001, 9002 };
        public static Vector3Int MutipleLastOpenBagPos { get; set; }//多人模式下最近打开的盒子的位置
        public static BaseBag MutipleLastOpenBag { get; set; }//多人模式最近打开的盒子
        private static BaseBag curOpenBag;//当前打开的盒子
        public static BaseBag CurOpenBag//当前打开的盒子
        {
            // In multiplayer the local field can be null while a chest is open through the server,
            // so the getter falls back to the last chest opened by OnMultipleOpen.
            get
            {
                if (curOpenBag == null && KNetworkManager.IsMultiple())
                {
                    return MutipleLastOpenBag;
                }
                return curOpenBag;
            }
            set
            {
                // Clearing the open bag also clears the multiplayer fallback; otherwise the getter
                // would keep returning a closed chest.
                curOpenBag = value;
                if (value == null)
                {
                    MutipleLastOpenBag = null;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses. InitInfo calls it last, after all slot buttons are bound.
        /// </summary>
        public virtual void Init(int placementId = 0) { }

        /// <summary>
        /// Binds every slot button to this bag before Init runs, so subclass setup sees buttons
        /// already showing the current Id. The trash button is bound only for bag 0.
        /// </summary>
        public virtual void InitInfo(int placementId = 0)
        {
            for (int i = 0; i < MaxBagCount; i++)
            {
                AddItemToBag(i);
            }
            if (Id == 0)
            {
                AddTheTrashItem();
            }
            Init(placementId);
        }

        /// <summary>
        /// Empty hooks that crafting containers override.
        /// </summary>
        virtual public void CheckCanCraft(bool isStartCraft = true, bool isReset = false, bool isFuel = false)
        {
        }

        virtual public void CancelCraft()
        {
        }

        /// <summary>
        /// Closing the panel clears the open-bag state, so later chest transfers see no open
        /// container.
        /// </summary>
        private void OnDisable()
        {
            CurOpenBag = null;
        }
        /// <summary>
        /// Runs only in multiplayer, only for container ids 2 and up, and only off the space floor.
        /// It serializes the whole item set of this bag and sends it with the floor and the current
        /// table's tile position as the chest-close command.
        /// </summary>
        public void SendDataToServer()
        {
            if (KNetworkManager.IsMultiple() && Id >= 2 && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                ItemDatas itemDatas = ItemsDatas.Bag(Id);
                int x = Config.GlobalDataMgr.CurTable.TiledObject.X;
                int y = Config.GlobalDataMgr.CurTable.TiledObject.Y;
                Config.Messages.CmdCloseChest(Config.FloorIndex, x, y, Id, Messages.Serialize(itemDatas));
            }
        }
        /// <summary>
        /// Fills the bag from bornItemsId and bornItemsNum. diff rises by one on every pass, so it
        /// always equals i: entry i lands in slot i, and a zero id leaves that slot as it was.
        /// Example: ids {5, 0, 7} with counts {2, 0, 1} set slot 0 to id 5 count 2 and slot 2 to id
        /// 7 count 1.
        /// </summary>
        public void CreateBag()
        {
            int diff = 0;//两个数组大小不一样，需要计算差值
            for (int i = 0; i < bornItemsId.Length; i++)
            {
                int itemId = bornItemsId[i];
                if (itemId == 0)
                {
                    diff += 1;
                }
                else
                {
                    GetBagItems(Id)[diff] = new ItemData(itemId, bornItemsNum[i]);
                    diff += 1;
                }
            }
        }
        /// <summary>
        /// Redraws the first bagMaxCount slot buttons and the trash button from the data; zero
        /// means MaxBagCount. Each button is looked up by name, so a missing one throws.
        /// </summary>
        public void UpdateItems(int bagMaxCount = 0)
        {
            if (bagMaxCount == 0)
            {
                bagMaxCount = MaxBagCount;
            }
            for (int i = 0; i < bagMaxCount; i++)
            {
                GameObject.Find($"{buttonPath}Button ({i})").GetComponent<BagItem>().ShowItemInfo();
            }
            GameObject.Find(theTrashButtonPath + "Button (-1)").GetComponent<BagItem>().ShowItemInfo();
        }
        /// <summary>
        /// Looks up slot button index by name, and a missing button is only logged. A button with a
        /// ChestItem component gets its OnUIOpen call before it is bound and drawn.
        /// </summary>
        public void AddItemToBag(int index)
        {
            GameObject button = GameObject.Find($"{buttonPath}Button ({index})");
            if (button == null)
            {
                Debug.LogError($"{buttonPath}Button ({index}) is null");
            }
            else
            {
                if (button.GetComponent<ChestItem>() != null)
                {
                    button.GetComponent<ChestItem>().OnUIOpen();
                }
                SetItem(index, button);
            }
        }
        public void AddTheTrashItem()
        {
            GameObject button = GameObject.Find(theTrashButtonPath + "Button (-1)");
            SetItem(-1, button);
        }
        /// <summary>
        /// Binding is just index plus dataId, so the BagItem reads slot index of bag Id whenever it
        /// redraws.
        /// </summary>
        private void SetItem(int index, GameObject button)
        {
            BagItem bagItem = button.GetComponent<BagItem>();
            bagItem.index = index;
            bagItem.dataId = Id;
            bagItem.ShowItemInfo();
        }
        /// <summary>
        /// Empty slots have no key, so null is returned instead of throwing.
        /// </summary>
        public ItemData GetItem(int index)
        {
            if (GetBagItems(Id).ContainsKey(index))
            {
                return GetBagItems(Id)[index];
            }
            return null;
        }
        /// <summary>
        /// Both are cleared together: PickItem holds the data and PickItemObj is the cursor image.
        /// </summary>
        public static void DeletePickItem()
        {
            PickItem = null;
            PickItemObj.SetActive(false);
        }
        /// <summary>
        /// Puts the held item into the slot, replacing whatever the slot held, then clears the
        /// cursor item.
        /// </summary>
        public virtual void MoveItemTo(int index, int dataId)
        {
            GetBagItems(dataId)[index] = PickItem;
            DeletePickItem();
        }
        /// <summary>
        /// Takes number items from the slot onto the cursor, or the whole stack when number is zero
        /// or negative. The held item is built as a new ItemData from the slot's item, and only its
        /// count is changed. Example: a slot with 30 and number 12 leaves 18 in the slot and 12
        /// held; number -1 holds all 30 and removes the slot.
        /// </summary>
        public static void PickUpItem(int bagId, int index, int number = -1)
        {
            PickItem = new ItemData(GetBagItems(bagId)[index]);
            if (number > 0)
            {
                PickItem.count = number;
            }
            else
            {
                // number is set to the whole stack so that the subtraction below empties the slot
                // exactly.
                number = PickItem.count;//为了不影响使用物品的消耗
            }
            GetBagItems(bagId)[index].count -= number;
            if (GetBagItems(bagId)[index].count <= 0)
            {
                // An emptied slot loses its key. If it was the selected quick-bar slot of bag 0,
                // ChooseItem refreshes the selection.
                GetBagItems(bagId).Remove(index);
                if (bagId == 0 && index == Config.BagInfoScript.QuickItemIndex)
                {
                    Config.BagInfoScript.ChooseItem(index);
                }
            }
            ShowPickItem();
            if (Config.SmallChestUIScript != null)
            {
                Config.SmallChestUIScript.UpdateFeed();
            }
            // Slots 0 to 9 are mirrored on the quick bar. This check looks only at the index, not
            // the bag id.
            if (index >= 0 && index < 10)
            {
                QuickItemBar.This.UpdateItemInfo(index);
            }
        }
        /// <summary>
        /// A held stack of zero is removed instead of shown.
        /// </summary>
        public static void ShowPickItem()
        {
            if (PickItem.count == 0)
            {
                DeletePickItem();
                return;
            }
            // Shown first: GetComponentInChildren finds nothing under an inactive object.
            PickItemObj.SetActive(true);
            PickItemObj.GetComponent<Image>().sprite = PickItem.Icon();
            PickItemObj.GetComponentInChildren<Text>().text = PickItem.count.ToString();
        }
        /// <summary>
        /// All item access goes through here. floor defaults to int.MaxValue and is passed on
        /// unchanged to ItemsDatas.
        /// </summary>
        public static Dictionary<int, ItemData> GetBagItems(int index = 0, int floor = int.MaxValue)
        {
            return ItemsDatas.GetItemsData(index, floor);
        }
        #region 物品操作
        /// <summary>
        /// 查找物品，返回所有该物品所在的索引
        /// </summary>
        /// <param name="bagIndex"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static List<int> FindItems(int bagIndex, int itemId)
        {
            // Keys come back in the dictionary's enumeration order, not sorted by slot index.
            Dictionary<int, ItemData> bag = ItemsDatas.GetItemsData(bagIndex);
            List<int> results = new List<int>();
            foreach (KeyValuePair<int, ItemData> item in bag)
            {
                if (item.Value.id == itemId)
                {
                    results.Add(item.Key);
                }
            }
            return results;
        }
        /// <summary>
        /// 获取物品数量
        /// </summary>
        /// <param name="bagIndex"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static int GetItemCountSum(int bagIndex, int itemId)
        {
            // Adds up the counts of every slot holding itemId; the result is 0 when there is none.
            List<int> keys = FindItems(bagIndex, itemId);
            int num = 0;
            foreach (int key in keys)
            {
                ItemData item = GetBagItems(bagIndex)[key];
                num += item.count;
            }
            return num;
        }
        /// <summary>
        /// 从背包中删除对应数量的物品
        /// </summary>
        /// <param name="bagIndex"></param>
        /// <param name="itemId"></param>
        /// <param name="count"></param>
        public static void DeleteItemByCount(int bagIndex, int itemId, int count)
        {
            // Walks the stacks of itemId in enumeration order. It takes whole stacks while needDel
            // covers them and cuts down the first stack that is larger. Example: stacks of 10 and
            // 20 with count 25 remove the first and leave 5 in the second. If count exceeds the
            // total, every stack is removed and nothing reports the shortfall.
            Dictionary<int, ItemData> bag = GetBagItems(bagIndex);
            int needDel = count;
            List<int> delKeys = new List<int>();
            foreach (KeyValuePair<int, ItemData> item in bag)//遍历背包物品
            {
                if (item.Value.id == itemId)//物品匹配
                {
                    if (needDel >= item.Value.count)//标记待删除物品Id
                    {
                        needDel -= item.Value.count;
                        delKeys.Add(item.Key);
                    }
                    else//删除到此物品结束
                    {
                        item.Value.count -= needDel;
                        break;
                    }
                }
            }
            // Removal waits until here because removing keys from a Dictionary inside its foreach
            // throws InvalidOperationException.
            foreach (int key in delKeys)//删除背包里的物品
            {
                bag.Remove(key);
            }
            // The player bag and quick bar are redrawn even when bagIndex is not 0.
            Config.BagInfoScript.UpdateItems();
            QuickItemBar.This.UpdateItems();
        }
        /// <summary>
        /// Puts a crafting result into slot i of bagID. A slot holding the same id takes it only
        /// when the total fits within the item's max stack; otherwise false is returned and nothing
        /// changes. In every other case DoAddItem writes the item into slot i with the pick-up
        /// animation, and true is returned.
        /// </summary>
        public static bool CraftResultItem(int bagID, ItemData item, int i, string thisButtonPath)
        {
            if (GetBagItems(bagID).ContainsKey(i) && GetBagItems(bagID)[i].id == item.id)
            {
                //给item与a[i].item堆起来
                int maxCount = DataBase.ConfigItem.getMaxCount(item.id);
                int count = item.count + GetBagItems(bagID)[i].count;
                if (count <= maxCount)
                {
                    return MergeItem(bagID, count, i, thisButtonPath);
                }
                return false;
            }
            DoAddItem(bagID, item, i, thisButtonPath, true);
            return true;
        }
        /// <summary>
        /// 将新物品添加到某个格子
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="i"></param>
        /// <param name="item"></param>
        /// <param name="bagCount"></param>
        /// <param name="thisButtonPath"></param>
        /// <param name="newItemAni"></param>
        /// <returns></returns>
        public static bool AddNewItemToIndex(int bagID, int i, ref ItemData item, int bagCount, string thisButtonPath, bool newItemAni = false)
        {
            // Tries only slot i. With the same id and room left, a full fit sets item to null and
            // returns true, while an overflow fills the slot to max and leaves the rest in item
            // with false. Example with max 99: slot 90 plus item 20 gives slot 99, item 11, false.
            // A full stack returns false unchanged, and an empty slot takes the item and returns
            // true.
            if (GetBagItems(bagID).ContainsKey(i) && GetBagItems(bagID)[i].id == item.id)
            {
                //给item与a[i].item堆起来
                int maxCount = DataBase.ConfigItem.getMaxCount(item.id);
                if (GetBagItems(bagID)[i].count < maxCount)
                {
                    int count = item.count + GetBagItems(bagID)[i].count;
                    if (count <= maxCount)
                    {
                        // item becomes null so the caller can tell nothing is left over.
                        item = null;
                        return MergeItem(bagID, count, i, thisButtonPath, newItemAni);
                    }
                    else
                    {
                        MergeItem(bagID, maxCount, i, thisButtonPath, newItemAni);
                        item.count = count - maxCount;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            // A slot holding a different item is never overwritten here.
            if (GetBagItems(bagID).ContainsKey(i))
            {
                return false;
            }
            else
            {
                DoAddItem(bagID, item, i, thisButtonPath, newItemAni);
                return true;
            }
        }
        /// <summary>
        /// 添加新物品，成功返回true
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="item"></param>
        /// <param name="bagCount"></param>
        /// <param name="thisButtonPath"></param>
        /// <param name="newItemAni"></param>
        /// <param name="newItemPoint"></param>
        /// <returns></returns>
        public static bool AddNewItem(int bagID, ref ItemData item, int bagCount, string thisButtonPath, bool newItemAni = false, bool newItemPoint = false)
        {
            // The first pass tops up every same-id stack below its max, so the item spreads over
            // existing stacks before any empty slot is used. Example with max 99: stacks of 95 and
            // 50 with 30 incoming fill the first to 99, leave 26, then bring the second to 76 and
            // return true with item null.
            for (int i = 0; i < bagCount; i++)
            {
                if (GetBagItems(bagID).ContainsKey(i) && GetBagItems(bagID)[i].id == item.id)
                {
                    //给item与a[i].item堆起来
                    int maxCount = DataBase.ConfigItem.getMaxCount(item.id);
                    if (GetBagItems(bagID)[i].count < maxCount)
                    {
                        int count = item.count + GetBagItems(bagID)[i].count;
                        if (count <= maxCount)
                        {
                            item = null;
                            return MergeItem(bagID, count, i, thisButtonPath, newItemAni);
                        }
                        MergeItem(bagID, maxCount, i, thisButtonPath, newItemAni);
                        item.count = count - maxCount;
                    }
                }
            }
            // Whatever is left goes to the first empty allowed slot. On false, item still holds
            // the remainder, so the caller can write it back or drop it.
            return AddItem(bagID, ref item, bagCount, thisButtonPath, newItemAni, newItemPoint);
        }
        /// <summary>
        /// 添加新物品，成功返回true
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="item"></param>
        /// <param name="bagCount"></param>
        /// <param name="thisButtonPath"></param>
        /// <param name="newItemAni"></param>
        /// <param name="newItemPoint">是否有小红点</param>
        /// <returns></returns>
        private static bool AddItem(int bagID, ref ItemData item, int bagCount, string thisButtonPath, bool newItemAni = false, bool newItemPoint = false)
        {
            // A free slot is used only if its button has a BaseBagItem that allows the item's
            // sub-type. Slots are tried in index order.
            for (int i = 0; i < bagCount; i++)
            {
                if (!GetBagItems(bagID).ContainsKey(i))
                {
                    GameObject g = GetButton(i, thisButtonPath);
                    if (g.GetComponent<BaseBagItem>() != null && g.GetComponent<BaseBagItem>().CheckItemSubTypeAllow(item.id))
                    {
                        DoAddItem(bagID, item, i, thisButtonPath, newItemAni, newItemPoint);
                        if (Config.BagInfoScript.QuickItemIndex == i && bagID == 0)//当前手拿物品
                        {
                            Config.BagInfoScript.ChooseItem(i);
                            // Filling the selected quick slot re-selects it, and a placement in
                            // use drops back to being held.
                            if (MouseManager.mouseState == MouseState.UsePlacement)
                            {
                                MouseManager.mouseState = MouseState.HoldPlacement;
                            }
                        }
                        // Cleared on success so the caller's reference shows nothing remains.
                        item = null;
                        return true;
                    }
                }


            }
            return false;
        }
        /// <summary>
        /// Writes the item into slot i, replacing any item there, then redraws that slot's button.
        /// </summary>
        private static void DoAddItem(int bagID, ItemData item, int i, string thisButtonPath, bool newItemAni = false, bool newItemPoint = false)
        {
            item.dropItemData = null;//防止掉落后又拾起
            GetBagItems(bagID)[i] = item;
            UpdateInfo(i, thisButtonPath, newItemAni, newItemPoint);
            if (bagID == 0 && i < 10 && newItemAni)//拾起动画
            {
                GameObject g = Config.BagInfoScript.QuickItemButton[i];
                g.GetComponent<Animator>().enabled = true;
                g.GetComponent<Animator>().SetTrigger("GetNewItem");
            }
        }
        /// <summary>
        /// 交换两个格子里的物品
        /// </summary>
        /// <param name="fromBagID"></param>
        /// <param name="targetBagID"></param>
        /// <param name="fromBagIndex"></param>
        /// <param name="targetBagIndex"></param>
        /// <param name="fromBagPath"></param>
        /// <param name="targetBagPath"></param>
        private static void ExchangeItem(int fromBagID, int targetBagID, int fromBagIndex, int targetBagIndex, string fromBagPath, string targetBagPath)
        {
            // Both slots must hold items; the dictionary indexer throws KeyNotFoundException on an
            // empty one. Keeping the first item in a local lets the two references swap, and then
            // both buttons are redrawn.
            ItemData fromBagItem = GetBagItems(fromBagID)[fromBagIndex];
            GetBagItems(fromBagID)[fromBagIndex] = GetBagItems(targetBagID)[targetBagIndex];
            GetBagItems(targetBagID)[targetBagIndex] = fromBagItem;
            UpdateInfo(fromBagIndex, fromBagPath);
            UpdateInfo(targetBagIndex, targetBagPath);
        }
        /// <summary>
        /// Redraws one slot button and the whole quick bar. The animation runs only on an active
        /// button that has an Animator. The new-item dot appears on big-bag buttons, and also on
        /// the big bag's open button while the big bag panel is hidden.
        /// </summary>
        private static void UpdateInfo(int i, string thisButtonPath, bool newItemAni = false, bool newItemPoint = false)
        {
            GameObject g = GetButton(i, thisButtonPath);
            g.GetComponent<BagItem>().UpdateInfo();
            QuickItemBar.This.UpdateItems();
            if (g.activeInHierarchy && newItemAni && g.GetComponent<Animator>() != null)
            {
                g.GetComponent<Animator>().enabled = true;
                g.GetComponent<Animator>().SetTrigger("GetNewItem");
            }
            if (g.GetComponent<BigBagItem>() != null && newItemPoint)
            {
                g.GetComponent<BigBagItem>().NewItemPoint.SetActive(true);
                if (!Config.GlobalDataMgr.bigBagUI.activeSelf)
                {
                    Config.BagInfoScript.BigBagButtonNewItemPoint.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Sets the stack size with no max check, because callers pass a count that is already
        /// capped. It always returns true.
        /// </summary>
        private static bool MergeItem(int bagId, int count, int i, string thisButtonPath, bool newItemAni = false)
        {
            GetBagItems(bagId)[i].count = count;
            UpdateInfo(i, thisButtonPath, newItemAni);
            if (bagId == 0 && i < 10 && newItemAni)//拾起动画
            {
                GameObject g = Config.BagInfoScript.QuickItemButton[i];
                g.GetComponent<Animator>().enabled = true;
                g.GetComponent<Animator>().SetTrigger("GetNewItem");
            }
            return true;
        }
        /// <summary>
        /// Right-click move between a bag slot and an open crafting-type panel. A plain bag has
        /// no such panel, so nothing moves and false is returned; BagInfo overrides this with its
        /// craft, plating, repair and pet-feed targets.
        /// </summary>
        public virtual bool AutoMoveCraftItem(int index)
        {
            return false;
        }
        /// <summary>
        /// Moves the stack at index between the player bag (id 0) and the open container, reading
        /// CurOpenBag for the target's size and path, so a container must be open when fromBagId is
        /// 0. item is the same object stored in the source slot, so partial merges shrink the
        /// source in place, and on failure the remainder is written back.
        /// </summary>
        public bool AutoMoveChestItem(int fromBagId, int toBagId, int index)
        {
            if (GetBagItems(fromBagId).TryGetValue(index, out ItemData item))
            {
                if (fromBagId == 0)//背包物品到箱子
                {
                    // Items whose id is in FuelIds go only to the fuel slot when one exists; they
                    // never fall through to the ordinary slots.
                    if (CurOpenBag.fuelButton != null)
                    {
                        for (int i = 0; i < FuelIds.Length; i++)
                        {
                            if (item.id == FuelIds[i])
                            {
                                if (AddNewItemToIndex(toBagId, CurOpenBag.fuelButton.index, ref item, CurOpenBag.MaxBagCount, CurOpenBag.buttonPath))
                                {
                                    GetBagItems(fromBagId).Remove(index);
                                    return true;
                                }
                                else
                                {
                                    GetBagItems(fromBagId)[index] = item;
                                    return false;
                                }
                            }
                        }
                    }
                    if (AddNewItem(toBagId, ref item, CurOpenBag.MaxBagCount, CurOpenBag.buttonPath))
                    {
                        GetBagItems(fromBagId).Remove(index);
                        return true;
                    }
                    else if (CurOpenBag.IsItemSubTypeCheck)
                    {
                        foreach (KeyValuePair<int, ItemData> pair in GetBagItems(toBagId))
                        {
                            if (pair.Value.subType == item.subType)
                            {
                                ExchangeItem(fromBagId, toBagId, index, pair.Key, buttonPath, CurOpenBag.buttonPath);
                                return true;
                            }
                        }
                        GetBagItems(fromBagId)[index] = item;
                        return false;
                    }
                    else
                    {
                        GetBagItems(fromBagId)[index] = item;
                        return false;
                    }
                }
                else//箱子到背包
                {
                    // Moves from the container to the player bag, using the bag panel's size and
                    // path from BagInfoScript.
                    if (AddNewItem(toBagId, ref item, Config.BagInfoScript.MaxBagCount, Config.BagInfoScript.buttonPath))
                    {
                        GetBagItems(fromBagId).Remove(index);
                        return true;
                    }
                    GetBagItems(fromBagId)[index] = item;
                }
            }
            return false;
        }
        /// <summary>
        /// Moves the stack into slot -1 of bag 0, overwriting whatever the trash held. No button is
        /// redrawn here.
        /// </summary>
        public void AutoMoveItemToTheThash(int index)
        {
            if (!GetBagItems(0).TryGetValue(index, out ItemData item))
            {
                return;
            }
            GetBagItems(0)[-1] = item;
            GetBagItems(0).Remove(index);
        }
        /// <summary>
        /// Equips from bag 0, or unequips back into it. The target slot comes from the item's
        /// sub-type: helmet 0, chestplate 1, leggings 2, both bullet kinds 3, accessories the slot
        /// from FindAccessoriesIndex, and any other sub-type its value minus 16.
        /// </summary>
        public bool AutoMoveEquipItem(int fromBagId, int toBagId, int index)//此时fromBagId==0为从背包移动到装备栏
        {
            if (!GetBagItems(fromBagId).TryGetValue(index, out ItemData item))
            {
                return false;
            }
            if (fromBagId == 0)
            {
                int targetIndex;
                switch (item.subType)
                {
                    case ItemStruct.SubType.Equip_Helmet:
                        targetIndex = 0;
                        break;
                    case ItemStruct.SubType.Equip_Chestplate:
                        targetIndex = 1;
                        break;
                    case ItemStruct.SubType.Equip_Leggings:
                        targetIndex = 2;
                        break;
                    case ItemStruct.SubType.Equip_Bullet:
                        targetIndex = 3;
                        break;
                    case ItemStruct.SubType.Equip_SpacesuitBullet:
                        targetIndex = 3;
                        break;
                    case ItemStruct.SubType.Equip_Accessories:
                        targetIndex = FindAccessoriesIndex();
                        break;

                    default:
                        targetIndex = item.subType - 16;
                        break; ;
                }

                // For an occupied slot, only slot 3 stacks same-id items, up to max. Example with
                // max 99: 90 equipped and 20 moving gives slot 99 and leaves 11 in the bag. Every
                // other case swaps the two items.
                if (GetBagItems(toBagId).TryGetValue(targetIndex, out ItemData targetBagItem))//该装备栏已放置物品
                {
                    //可堆栈
                    if (targetIndex == 3 && item.id == targetBagItem.id)
                    {
                        int maxCount = DataBase.ConfigItem.getMaxCount(targetBagItem.id);
                        int count = item.count + targetBagItem.count;
                        if (count > maxCount)//能堆栈且堆栈过多
                        {
                            GetBagItems(fromBagId)[index].count = count - maxCount;
                            GetBagItems(toBagId)[targetIndex].count = maxCount;
                        }
                        else//能堆栈且堆栈不多
                        {
                            GetBagItems(fromBagId).Remove(index);
                            GetBagItems(toBagId)[targetIndex].count = count;
                        }
                        UpdateInfo(index, Config.BagInfoScript.buttonPath);
                        UpdateInfo(targetIndex, EquipUI.This.buttonPath);
                    }
                    else//不可堆栈交换物品
                    {
                        ExchangeItem(fromBagId, toBagId, index, targetIndex, Config.BagInfoScript.buttonPath, EquipUI.This.buttonPath);
                    }
                }
                else
                {
                    // For an empty slot, the stack moves whole.
                    GetBagItems(fromBagId).Remove(index);
                    DoAddItem(toBagId, item, targetIndex, EquipUI.This.buttonPath);
                }
            }
            else
            {
                // Unequipping adds to the player bag, and any remainder that did not fit is
                // written back into the equipment slot.
                if (AddNewItem(toBagId, ref item, Config.BagInfoScript.MaxBagCount, Config.BagInfoScript.buttonPath))
                {
                    GetBagItems(fromBagId).Remove(index);
                    return true;
                }
                else
                {
                    GetBagItems(fromBagId)[index] = item;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks an accessory slot in bag 1 among 5, 6 and 7. It takes the first slot with no key,
        /// then the first whose key holds null, and otherwise 5, which AutoMoveEquipItem then swaps
        /// out.
        /// </summary>
        public int FindAccessoriesIndex()
        {
            if (!GetBagItems(1).ContainsKey(5))
            {
                return 5;
            }
            if (!GetBagItems(1).ContainsKey(6))
            {
                return 6;
            }
            if (!GetBagItems(1).ContainsKey(7))
            {
                return 7;
            }
            if (GetBagItems(1)[5] == null)
            {
                return 5;
            }
            if (GetBagItems(1)[6] == null)
            {
                return 6;
            }
            if (GetBagItems(1)[7] == null)
            {
                return 7;
            }
            return 5;
        }

        /// <summary>
        /// 移动物品进背包
        /// </summary>
        /// <param name="index"></param>
        public bool MoveIntoBag(int index)
        {
            // Reads the slot directly, so the slot must hold an item. Anything AddNewItem cannot
            // place is dropped at the player's position, and the source slot is removed either
            // way, so true is always returned.
            ItemData item = GetBagItems(Id)[index];
            if (!AddNewItem(Id, ref item, MaxBagCount, buttonPath))
            {
                if (item != null)
                {
                    Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
                }
            }
            GetBagItems(Id).Remove(index);
            return true;
        }
        /// <summary>
        /// 移动手拿物品进背包
        /// </summary>
        public static void MoveHoldItemIntoBag()
        {
            // Puts the held item into the 40-slot player bag through the big bag path, which
            // GetButton resolves from the cached button list. A leftover is dropped at the player,
            // and the cursor item is cleared in both cases.
            if (PickItem != null)
            {
                ItemData item = PickItem;
                if (!AddNewItem(0, ref item, 40, "GlobalUI/Bag/BigBag/Panel/"))
                {
                    if (item != null)
                    {
                        Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
                    }
                }
                DeletePickItem();
            }
        }
        #endregion
        #region Bag Operator	
        /// <summary>
        /// Multiplayer open: records this bag and the clicked tile with the current floor, then
        /// sends the open-chest command. No slots are bound here.
        /// </summary>
        public void OnMultipleOpen()
        {
            CurOpenBag = this;
            TiledObject tile = MouseManager.LastMouseInPlacement.TiledObject;
            MutipleLastOpenBag = this;
            MutipleLastOpenBagPos = new Vector3Int(tile.X, tile.Y, Config.FloorIndex);
            Config.Messages.CmdOpenChest(Config.FloorIndex, tile.X, tile.Y);
        }
        /// <summary>
        /// Order matters here: CurOpenBag and the UI state are set and the panel is activated
        /// before InitBag reads the clicked tile and binds the buttons.
        /// </summary>
        public void OnUIOpen()
        {
            CurOpenBag = this;
            gameObject.SetActive(true);
            MouseManager.UiState = UIState.BagAndChestUIOpen;
            InitBag();
        }
        /// <summary>
        /// The bag id comes from the placement tile last under the mouse, so this fits only opens
        /// that start from clicking a placement.
        /// </summary>
        public void InitBag()
        {
            TiledObject tile = MouseManager.LastMouseInPlacement.TiledObject;
            Id = MouseManager.GetBagId(tile);
            InitInfo();
        }
        /// <summary>
        /// Takes the chest id directly instead of reading the mouse tile, and passes placementId on
        /// to Init through InitInfo.
        /// </summary>
        public virtual void InitBag(int floor, int x, int y, int chestId, int placementId)
        {
            Id = chestId;
            InitInfo(placementId);
        }
        /// <summary>
        /// Takes count from slot index of this bag, where -1 means the trash button. An empty slot
        /// returns before anything changes. Example: a stack of 3 consumed by 1 leaves 2, and for
        /// an item with a max durability, curDurability is reset to that max.
        /// </summary>
        public void ConsumeItem(int index, int count)
        {
            GameObject obj;
            if (index == -1)//垃圾桶
            {
                obj = GameObject.Find($"{theTrashButtonPath}Button ({index})");
            }
            else
            {
                obj = GameObject.Find($"{buttonPath}Button ({index})");
            }
            if (!GetBagItems(Id).TryGetValue(index, out ItemData item))
            {
                return;
            }
            item = GetBagItems(Id)[index];
            item.count -= count;
            if (item.count <= 0)
            {
                if (Id == 1 && index < 3)//装备耐久耗尽
                {
                    Config.GlobalDataMgr.ItemBrokenTipsUI.GetComponent<ItemBrokenTips>().NeedTips(item.id);
                }
                // The emptied slot is removed and the quick selection refreshed, and a placement
                // in use goes back to held, since the held stack may be gone.
                GetBagItems(Id).Remove(index);
                //如果是x快捷栏，要清除使用状态
                Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
                if (MouseManager.mouseState == MouseState.UsePlacement)//如果消耗物品
                {
                    MouseManager.mouseState = MouseState.HoldPlacement;
                }
            }
            else if (item.maxDurability > 0)//有最大耐久度就刷新
            {
                item.curDurability = item.maxDurability;
            }
            obj.GetComponent<BagItem>().UpdateInfo();
            if (Id == 0 && index >= 0 && index < 10)
            {
                QuickItemBar.This.UpdateItemInfo(index);
            }
        }
        #endregion
        /// <summary>
        /// The big bag's default path is served from BigBagButtonList, indexed directly by slot.
        /// Any other path falls back to a scene lookup by name.
        /// </summary>
        private static GameObject GetButton(int i, string thisButtonPath)
        {
            if (thisButtonPath == "GlobalUI/Bag/BigBag/Panel/")
            {
                return Config.BagInfoScript.BigBagButtonList[i];
            }
            else
            {
                return GameObject.Find($"{thisButtonPath}Button ({i})");
            }
        }



        #region 自动堆叠与整理

        /// <summary>
        /// 堆叠物品
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="bagCount"></param>
        private void MergeItems(int bagID, int bagCount)
        {
            // Combines partial stacks toward the front and turns item 9027 into Money. Bag 0 skips
            // slots 0–9. Each non-full slot i pulls same-id stacks from the end of the bag
            // backward. Example with max 99: slot 12 has 50, slot 25 has 40 and slot 30 has 30.
            // Slot 30 joins first to give 80 and is removed, then 80 + 40 fills slot 12 to 99 and
            // leaves 21 in slot 25.
            Dictionary<int, ItemData> bag = GetBagItems(bagID);
            bool sound = false;
            for (int i = 0; i < bagCount - 1; i++)//最后一个格子已有的物品不再检查
            {
                if (bagID == 0 && i < 10)//快捷使用栏不参与排序
                {
                    continue;
                }
                if (bag.ContainsKey(i))//有当前格子有物品
                {
                    ItemData currentItem = bag[i];
                    if (currentItem.id == 9027)//金币
                    {
                        PlayerStates.CurrentState().Money += currentItem.count;
                        bag.Remove(i);
                        sound = true;
                        continue;
                    }
                    int maxCount = DataBase.ConfigItem.getMaxCount(currentItem.id);//当前物品的最大堆叠数量
                    // Only stacks below max pull from later slots.
                    if (currentItem.count < maxCount)//当前物品第i格堆栈未满
                    {
                        for (int j = bagCount - 1; j > i; j--)
                        {
                            if (bag.ContainsKey(j))//有物品
                            {
                                ItemData itemj = bag[j];
                                if (currentItem.id == itemj.id)//是相同物品
                                {
                                    int sum = currentItem.count + itemj.count;
                                    // A sum exactly at max goes to the else branch, where slot j
                                    // ends at 0 and is removed.
                                    if (sum < maxCount)//物品可以完全堆叠且还没满
                                    {
                                        currentItem.count = sum;
                                        bag.Remove(j);
                                        continue;
                                    }
                                    else//物品可以填满第i格
                                    {
                                        currentItem.count = maxCount;
                                        itemj.count = sum - maxCount;
                                        if (itemj.count > 0)//物品填满第i格，且第j格还有剩余
                                        {
                                            // Slot i is full now, so the inner scan ends.
                                            break;//退出循环
                                        }
                                        else//物品填满第i格，第j格为0正好
                                        {
                                            bag.Remove(j);
                                            break;//退出循环
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The loop stops before the last slot, so a 9027 stack there is turned into Money
            // here, but only for bags other than 0. The pick-money sound is played only in this
            // branch.
            if (bagID != 0)//最后两个物品堆叠，快捷栏不参与排序
            {
                if (bag.ContainsKey(bagCount - 1))
                {
                    ItemData itemLast = bag[bagCount - 1];
                    if (itemLast.id == 9027)//金币
                    {
                        PlayerStates.CurrentState().Money += itemLast.count;
                        bag.Remove(bagCount - 1);
                        sound = true;
                    }
                }
                if (sound)
                {
                    SoundsPublic.PlaySound(Config.SoundsPublicScript.PickMoney, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
                }
            }
        }
        /// <summary>
        /// 整理物品，重新排列
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="bagCount"></param>
        private void SortItems(int bagID, int bagCount)
        {
            // Exchange sort over slot pairs i < i2. Empty slots are filled by pulling later items
            // forward, and occupied pairs are swapped into order of item type ascending, then id
            // ascending, then count descending for the same id. Example: ids 8 then 3 of the same
            // type swap to 3, 8, and two stacks of id 3 with 10 and 40 swap to 40, 10.
            Dictionary<int, ItemData> bag = GetBagItems(bagID);
            for (int i = 0; i < bagCount - 1; i++)//两两比较
            {
                if (bagID == 0 && i < 10)//已放置的物品不再检测,快捷使用栏永久不参与排序
                {
                    continue;
                }
                for (int i2 = i + 1; i2 < bagCount; i2++)
                {
                    if (bag.ContainsKey(i2))
                    {
                        if (!bag.ContainsKey(i))//i没东西
                        {
                            // Filling the gap at i first means every later i2 is compared against
                            // the moved item.
                            bag[i] = bag[i2];//把i2放到bag[i]
                            bag.Remove(i2);//清除原i
                        }
                        else
                        {
                            ItemData item1 = bag[i];
                            ItemData item2 = bag[i2];
                            int type1 = DataBase.ConfigItem.getItemType(item1.id);
                            int type2 = DataBase.ConfigItem.getItemType(item2.id);
                            bool isExchange;
                            if (type1 == type2)
                            {
                                isExchange = item1.id == item2.id ? item1.count < item2.count : item1.id > item2.id;//相同物品则比较数量，否则比较Id
                            }
                            else
                            {
                                isExchange = type1 > type2;//比较类型
                            }
                            if (isExchange)
                            {
                                bag[i] = item2;
                                bag[i2] = item1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 自动堆叠与整理
        /// </summary>
        /// <param name="bagID"></param>
        /// <param name="bagCount"></param>
        /// <param name="thisButtonPath"></param>
        public void MergeAndSortItems(int bagID, int bagCount, string thisButtonPath)
        {
            // Merging runs first so that sorting sees fewer stacks. Then every affected button is
            // redrawn, starting at slot 10 for bag 0, and bag 0's new-item dots are cleared.
            MergeItems(bagID, bagCount);
            SortItems(bagID, bagCount);
            //刷新整个页面
            int begin = bagID == 0 ? 10 : 0;//快捷栏不参与排序
            for (int i = begin; i < bagCount; i++)
            {
                GameObject g = GetButton(i, thisButtonPath);
                g.GetComponent<BagItem>().UpdateInfo();
                if (bagID == 0)
                {
                    g.GetComponent<BigBagItem>().NewItemPoint.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 背包物品向目标背包移动
        /// </summary>
        /// <param name="fromBagID"></param>
        /// <param name="targetBagID"></param>
        /// <param name="fromBagCount"></param>
        /// <param name="targetBagCount"></param>
        /// <param name="fromBagPath"></param>
        /// <param name="targetBagPath"></param>
        public void MoveItems(int fromBagID, int targetBagID, int fromBagCount, int targetBagCount, string fromBagPath, string targetBagPath)
        {
            // Moves every stack from one bag into another. Same-id stacks in the target are topped
            // up first, and any remainder goes to the first empty target slot.
            Dictionary<int, ItemData> fromBag = GetBagItems(fromBagID);
            Dictionary<int, ItemData> targetBag = GetBagItems(targetBagID);
            bool isQuickBarLock = Config.BagInfoScript.IsLockBar;
            bool sound = false;
            for (int i = 0; i < fromBagCount; i++)//移动物品
            {
                int fromIndex = i;
                if (fromBagID == 0)//向后移动快捷栏
                {
                    // For bag 0 the index is rotated so that slots 10 and up go first and quick
                    // slots come last. With 40 slots, i = 0..29 maps to 10..39 and i = 30..39 maps
                    // to 0..9, so a locked quick bar simply ends the loop.
                    fromIndex = (i + 10) % fromBagCount;
                    if (isQuickBarLock && fromIndex < 10)//快捷栏锁定
                    {
                        break;
                    }
                }
                if (fromBag.ContainsKey(fromIndex))
                {
                    ItemData fromItem = fromBag[fromIndex];
                    // Item 9027 never enters the target. It is added to the current player's
                    // Money, and its slot is cleared and redrawn right away.
                    if (fromItem.id == 9027)//金币
                    {
                        PlayerStates.CurrentState().Money += fromItem.count;
                        fromBag.Remove(fromIndex);
                        GetButton(fromIndex, fromBagPath).GetComponent<BagItem>().UpdateInfo();
                        sound = true;
                        continue;
                    }
                    int maxCount = DataBase.ConfigItem.getMaxCount(fromItem.id);
                    int firstEmptyIndex = -1;
                    for (int j = 0; j < targetBagCount; j++)//向每个格子测试
                    {
                        int targetIndex = j;
                        if (targetBagID == 0)//向后移动快捷栏
                        {
                            targetIndex = (j + 10) % targetBagCount;
                            if (isQuickBarLock && targetIndex < 10)//快捷栏锁定
                            {
                                break;
                            }
                        }
                        if (!targetBag.ContainsKey(targetIndex))
                        {
                            if (firstEmptyIndex == -1)//记录第一个空格子
                            {
                                firstEmptyIndex = targetIndex;
                                // A non-stackable item only needs the first empty slot, so the
                                // search stops there.
                                if (maxCount == 1)//发现不可叠加物品则提前结束
                                {
                                    break;
                                }
                            }
                            continue;
                        }
                        if (maxCount == 1)//不可叠加
                        {
                            continue;
                        }
                        ItemData targetItem = targetBag[targetIndex];
                        // Example with max 99: a target of 90 plus 20 moving fills the target to
                        // 99 and leaves 11 to keep searching. If no other stack takes them, the 11
                        // go to the first empty slot.
                        if (fromItem.id == targetItem.id && targetItem.count < maxCount)//局部堆叠
                        {
                            int sum = fromItem.count + targetItem.count;
                            if (sum <= maxCount)//堆叠完毕
                            {
                                targetItem.count = sum;
                                fromItem.count = 0;
                                break;//跳出targetBag循环
                            }
                            else//局部堆叠
                            {
                                targetItem.count = maxCount;
                                fromItem.count = sum - maxCount;
                            }
                        }
                    }
                    // A stack that finds no room and no empty slot stays where it was.
                    if (fromItem.count == 0)//完全堆叠完毕
                    {
                        fromBag.Remove(fromIndex);
                    }
                    else if (firstEmptyIndex != -1)//移动物品到第一个空格子
                    {
                        targetBag[firstEmptyIndex] = fromItem;
                        fromBag.Remove(fromIndex);
                    }
                    GameObject pre = GetButton(fromIndex, fromBagPath);
                    pre.GetComponent<BagItem>().UpdateInfo();
                    if (fromBagID == 0)
                    {
                        pre.GetComponent<BigBagItem>().NewItemPoint.SetActive(false);
                    }
                }
            }
            // Target buttons are redrawn after all moves, and a locked quick bar is skipped.
            for (int i = 0; i < targetBagCount; i++)//刷新
            {
                if (targetBagID == 0 && isQuickBarLock)//快捷物品栏锁定
                {
                    if (i < 10)
                    {
                        continue;
                    }
                }
                GameObject g = GetButton(i, targetBagPath);
                g.GetComponent<BagItem>().UpdateInfo();
                if (targetBagID == 0)
                {
                    g.GetComponent<BigBagItem>().NewItemPoint.SetActive(false);
                }
            }
            if (sound)
            {
                SoundsPublic.PlaySound(Config.SoundsPublicScript.PickMoney, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            }

            // The quick bar and held item are refreshed only when the quick bar was unlocked,
            // because otherwise its slots were not touched.
            if (!isQuickBarLock)
            {
                if (fromBagID == 0 || targetBagID == 0)//移动有关快捷物品栏
                {
                    QuickItemBar.This.UpdateItems();
                    Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
                    if (MouseManager.mouseState == MouseState.UsePlacement)//正在使用
                    {
                        MouseManager.mouseState = MouseState.HoldPlacement;//重置放置变量
                    }
                }
            }
        }



        /// <summary>
        /// 相同物品之间移动
        /// </summary>
        /// <param name="fromBagID"></param>
        /// <param name="targetBagID"></param>
        /// <param name="fromBagCount"></param>
        /// <param name="targetBagCount"></param>
        /// <param name="fromBagPath"></param>
        /// <param name="targetBagPath"></param>
        public void MoveSameItems(int fromBagID, int targetBagID, int fromBagCount, int targetBagCount, string fromBagPath, string targetBagPath, bool updateTargetBag = true, bool isQuickBarLock = true)
        {
            // Works like MoveItems but is limited to ids already present in the target bag, and
            // the target is scanned from slot 0 without rotation. isQuickBarLock is a parameter
            // here, defaulting to true, rather than the bag panel's lock state.
            Dictionary<int, ItemData> fromBag = GetBagItems(fromBagID);
            Dictionary<int, ItemData> targetBag = GetBagItems(targetBagID);
            Dictionary<int, int> targetItemsId = new Dictionary<int, int>();//记录目标背包里所有放置物品的物品Id
            foreach (KeyValuePair<int, ItemData> pair in targetBag)
            {
                // Only the keys are used later, so it does not matter which slot is stored for
                // each id.
                targetItemsId[pair.Value.id] = pair.Key;
            }
            // An empty target has no ids to match, so nothing moves.
            if (targetItemsId.Count == 0)//空背包
            {
                return;
            }
            for (int i = 0; i < fromBagCount; i++)//移动物品
            {
                int fromIndex = i;
                if (fromBagID == 0)//向后移动快捷栏
                {
                    fromIndex = (i + 10) % fromBagCount;
                    if (isQuickBarLock && fromIndex < 10)//快捷栏锁定
                    {
                        break;
                    }
                }
                if (fromBag.ContainsKey(fromIndex))
                {
                    ItemData fromItem = fromBag[fromIndex];
                    if (!targetItemsId.ContainsKey(fromItem.id))//目标背包没有此物品
                    {
                        continue;
                    }
                    int maxCount = DataBase.ConfigItem.getMaxCount(fromItem.id);
                    int firstEmptyIndex = -1;
                    for (int targetIndex = 0; targetIndex < targetBagCount; targetIndex++)//向每个格子测试
                    {
                        if (!targetBag.ContainsKey(targetIndex))
                        {
                            if (firstEmptyIndex == -1)//记录第一个空格子
                            {
                                firstEmptyIndex = targetIndex;
                                if (maxCount == 1)//发现不可叠加物品则提前结束
                                {
                                    break;
                                }
                            }
                            continue;
                        }
                        if (maxCount == 1)//不可叠加
                        {
                            continue;
                        }
                        ItemData targetItem = targetBag[targetIndex];
                        if (fromItem.id == targetItem.id && targetItem.count < maxCount)//局部堆叠
                        {
                            int sum = fromItem.count + targetItem.count;
                            if (sum <= maxCount)//堆叠完毕
                            {
                                targetItem.count = sum;
                                fromItem.count = 0;
                                break;//跳出targetBag循环
                            }
                            else//局部堆叠
                            {
                                targetItem.count = maxCount;
                                fromItem.count = sum - maxCount;
                            }
                        }
                    }
                    if (fromItem.count == 0)//完全堆叠完毕
                    {
                        fromBag.Remove(fromIndex);
                    }
                    else if (firstEmptyIndex != -1)//移动物品到第一个空格子
                    {
                        targetBag[firstEmptyIndex] = fromItem;
                        fromBag.Remove(fromIndex);
                    }
                    GameObject pre = GetButton(fromIndex, fromBagPath);
                    pre.GetComponent<BagItem>().UpdateInfo();
                    if (fromBagID == 0)
                    {
                        pre.GetComponent<BigBagItem>().NewItemPoint.SetActive(false);
                    }
                }
            }
            // Callers handling chests with no open panel pass false, since those chests have no
            // buttons to redraw.
            if (updateTargetBag)
            {
                for (int i = 0; i < targetBagCount; i++)//刷新
                {
                    if (targetBagID == 0 && isQuickBarLock)//快捷物品栏锁定
                    {
                        if (i < 10)
                        {
                            continue;
                        }
                    }
                    GameObject g = GetButton(i, targetBagPath);
                    g.GetComponent<BagItem>().UpdateInfo();
                    if (targetBagID == 0)
                    {
                        g.GetComponent<BigBagItem>().NewItemPoint.SetActive(false);
                    }
                }
            }
            if (!isQuickBarLock)
            {
                if (fromBagID == 0 || targetBagID == 0)//移动有关快捷物品栏
                {
                    QuickItemBar.This.UpdateItems();
                    Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
                    if (MouseManager.mouseState == MouseState.UsePlacement)//正在使用
                    {
                        MouseManager.mouseState = MouseState.HoldPlacement;//重置放置变量
                    }
                }
            }
        }





        /// <summary>
        /// 自动移动相同物品
        /// </summary>
        /// <param name="fromBagID"></param>
        /// <param name="fromBagCount"></param>
        /// <param name="fromBagPath"></param>
        public void AutoMoveSameItems(int fromBagID, int fromBagCount, string fromBagPath)
        {
            // Sends matching stacks to the open container first, then to chests within radius 3.
            // In multiplayer off the space floor, the nearby chests are requested from the server
            // and the local scan is skipped. The open container is left out of the scan so it is
            // not handled twice. For nearby chests, this bag's MaxBagCount serves as the chest
            // size, and the empty path is never looked up because redrawing is off.
            bool isBigBagOpen = CurOpenBag != null && CurOpenBag.gameObject.activeSelf;
            if (isBigBagOpen)
            {
                MoveSameItems(fromBagID, CurOpenBag.Id, MaxBagCount, CurOpenBag.MaxBagCount, buttonPath, CurOpenBag.buttonPath, true, true);
            }
            if (KNetworkManager.IsMultiple() && PlayerSpace.SpaceFloorIndex() != Config.FloorIndex)//发送多人请求
            {
                Config.Messages.CmdGetNearbyChests(Config.FloorIndex, Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY, 3);
                return;
            }
            List<int> chestIds = GetNearbyChestIds(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY, 3);
            foreach (int chestId in chestIds)
            {
                if (isBigBagOpen && CurOpenBag.Id == chestId)//排除已处理的大盒子
                {
                    continue;
                }
                MoveSameItems(fromBagID, chestId, MaxBagCount, MaxBagCount, buttonPath, "", false);
            }
        }

        /// <summary>
        /// 获取范围内的类型为盒子的所有盒子id
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="radius"></param>
        public List<int> GetNearbyChestIds(float x, float y, int radius)
        {
            // Converts the world position to tile coordinates as (value - 0.25) * 2 truncated
            // toward zero, so x = 3.5 gives 6. It then checks a square of (2 * radius + 1)² tiles,
            // 49 for radius 3, and collects the chest id of every chest-type placement in scan
            // order.
            List<int> result = new List<int>();
            int posX = (int)((x - 0.5f / 2) * 2);
            int posY = (int)((y - 0.5f / 2) * 2);
            for (int i = -radius; i <= radius; i++)
            {
                for (int j = -radius; j <= radius; j++)
                {
                    Tile tile = Config.TiledMap.GetPlacementTile(posX + i, posY + j, int.MaxValue);
                    if (tile != null && tile.PlacementId != 0 && DataBase.ConfigPlacement.getType(tile.PlacementId) == (int)PlacementType.CHEST && tile.ChestId != 0)
                    {
                        result.Add(tile.ChestId);
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
