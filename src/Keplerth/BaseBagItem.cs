/*
 * Holds the state and logic that inventory slots share: which bag (dataId) and cell (index) a slot
 * shows, how it draws an item, and how it swaps, merges, moves or destroys the item carried in
 * BaseBag.PickItem. Item data lives in dictionaries from ItemsDatas keyed by cell index, so an
 * absent key means an empty cell. Static fields record the hovered cell and the drag state for all
 * slots at once. ShowItemInfo redraws a slot and notifies the open crafting, plating, repair or
 * foundry panel. For equipment cells it also updates the player model.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Keplerth;
using UnityEngine.UI;
using Quavora;


namespace Keplerth
{
    public class BaseBagItem : MonoBehaviour
    {
        public GameObject selfImage;
        public GameObject imageHighLight;
        public GameObject itemCount;
        public GameObject NewItemPoint;
        // equip
        /// <summary>
        /// 耐久度显示
        /// </summary>
        public Slider DurabilityBar;
        /// <summary>
        /// 装备损坏图标
        /// </summary>
        public GameObject EquipBrokenImage;
        /// <summary>
        /// Cooldown overlay, shown or hidden by ShowItemInfo and filled by BagItem.SetItemCD.
        /// </summary>
        public Slider ItemCDSlider;
        public Text ItemCDText;
        /// <summary>
        /// 每个物品的编号
        /// </summary>
        public int index;
        /// <summary>
        /// 鼠标所在index
        /// </summary>
        public static int MouseOnIndex;
        /// <summary>
        /// 鼠标在哪个背包
        /// </summary>
        public static int MouseOnBagIndex;
        /// <summary>
        /// 鼠标是否在物品格子上
        /// </summary>
        public static bool MouseOnBagButton;
        /// <summary>
        /// 拖拽中
        /// </summary>
        public static bool IsOnDragItem;
        /// <summary>
        /// 开始拖拽物品时的编号
        /// </summary>
        public static int StartDragIndex;
        /// <summary>
        /// 物品是在哪个背包里（bag id）；__id== 0 ? 物品栏 ：__id == 1 ? 装备栏
        /// </summary>
        public int dataId;
        /// <summary>
        /// 装备镶嵌节点
        /// </summary>
        public GameObject PlatingNode;
        /// <summary>
        /// 装备镶嵌图片节点
        /// </summary>
        public Image[] PlatingImgs;
        /// <summary>
        /// 限制物品类型
        /// </summary>
        public ItemSubType[] LimitItemSubTypeList;

        public virtual BagInfo GetBag()
        {
            return null;
        }
        /// <summary>
        /// Subclasses return the bag script that moves go through; the base returns null.
        /// </summary>
        public virtual BaseBag Bag
        {
            get { return null; }
        }

        public void AddNewItem()
        {
            UpdateInfo();
        }

        public void UpdateInfo()
        {
            ShowItemInfo();
        }

        public virtual void DeleteItem()
        {
        }

        /// <summary>
        /// Subtracts count from the slot's stack and removes the entry once it reaches zero or
        /// below, so 3 minus 5 empties the cell. The slot has to hold an item first.
        /// </summary>
        public void ItemCountReduce(int count)
        {
            GetItem().count -= count;
            if (GetItem().count <= 0)
            {
                GetBagItems(dataId).Remove(index);
            }
            ShowItemInfo();
        }

        public virtual void ShowBackImage()
        {
        }

        /// <summary>
        /// Puts the carried item into the cell and deletes what the cell held. ChangeItem hands the
        /// old content to the cursor before DeletePickItem runs.
        /// </summary>
        public void DestroyItem(Dictionary<int, ItemData> bagItems)
        {
            ChangeItem(bagItems);
            BaseBag.DeletePickItem();
            ShowItemInfo();
        }

        /// <summary>
        /// Drops the carried item on an occupied cell. In an equipment cell (bag 1) the fit is
        /// checked first, and nothing changes if it fails.
        /// </summary>
        public void ExchangeItem(Dictionary<int, ItemData> bagItems)
        {
            #region 放下物品校验类型
            bool isCanMove = true;
            if (dataId == 1)//是装备栏
            {
                IsCanPutEquipIn(out isCanMove, BaseBag.PickItem.id);
            }
            if (!isCanMove)
                return;
            #endregion

            #region 放下物品, 同类物品重叠
            // With the same id, single-item stacks swap and a full cell swaps counts. Otherwise
            // the cell fills up and the rest stays on the cursor. With a limit of 20, cell 15 plus
            // cursor 8 gives 23, so the cell gets 20 and the cursor keeps 3; cell 10 plus 8 fits
            // as 18 and the cursor count becomes 0.
            if (BaseBag.PickItem.id == bagItems[index].id)//同类物品
            {
                int totalCount = DataBase.ConfigItem.getMaxCount(bagItems[index].id);
                if (totalCount == 1)//如果每个格子只能放一个
                {
                    ChangeItem(bagItems);
                }
                else if (bagItems[index].count == totalCount)//放下物品满格
                {
                    //数量 交换
                    bagItems[index].count = BaseBag.PickItem.count;
                    // The cursor takes the full count: cell 20 and cursor 5 end as cell 5 and
                    // cursor 20.
                    BaseBag.PickItem.count = totalCount;
                }
                else//放下物品数量不满
                {
                    int count = bagItems[index].count + BaseBag.PickItem.count;
                    if (count <= totalCount)//鼠标上物品加格子物品 <= 数量上限 
                    {
                        bagItems[index].count = count;
                        BaseBag.PickItem.count = 0;
                    }
                    else
                    {
                        bagItems[index].count = totalCount;
                        BaseBag.PickItem.count = count - totalCount;
                    }
                }
            }
            #endregion
            else  //放下物品不同类
            {
                ChangeItem(bagItems);//互换物品
            }
            // Runs after every branch that gets this far, so the cursor display follows its new
            // item or count.
            BaseBag.ShowPickItem();
            ShowItemInfo();
        }

        /// <summary>
        /// Swaps the cell's item with the cursor item. bagItems must contain index, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        void ChangeItem(Dictionary<int, ItemData> bagItems)
        {
            ItemData itemInCell = bagItems[index];
            bagItems[index] = BaseBag.PickItem;
            BaseBag.PickItem = itemInCell;
        }

        /// <summary>
        /// Moves the carried item into empty cell curIndex of the hovered bag. It refuses the craft
        /// result cell and, in the equipment bag, items that do not fit that cell.
        /// </summary>
        public void MoveItemTo(int curIndex)
        {
            if (BaseBag.CurOpenBag != null && BaseBag.CurOpenBag.resultButton != null && curIndex == BaseBag.CurOpenBag.resultButton.index)
                return;

            bool isCanMove = true;
            if (MouseOnBagIndex == 1)
            {
                // The fit is checked against the target slot, so the index is set to it for the check.
                int selfIndex = index;
                // The fit rule reads index, so index is pointed at the target cell for the check
                // and restored afterwards.
                index = curIndex;
                IsCanPutEquipIn(out isCanMove, BaseBag.PickItem.id);
                index = selfIndex;
            }
            if (isCanMove)
            {
                Bag.MoveItemTo(curIndex, MouseOnBagIndex);
                ShowItemInfo();
            }
        }

        /// <summary>
        /// Equipment cell rules, by index: cells 0 and 4 take Weapon, 1 takes Helmet, 2 takes
        /// Armor, 3 takes Ship or Pet, and 5 and above take Azure. Anything else is refused, so a
        /// Helmet dropped on cell 2 gives false.
        /// </summary>
        void IsCanPutEquipIn(out bool isCanMove, int id)
        {
            int type = DataBase.ConfigItem.getItemType(id);
            {
                if (index == 0 && type == (int)ItemSubType.Weapon)
                {
                    isCanMove = true; return;
                }

                if (index == 4 && type == (int)ItemSubType.Weapon)
                {
                    isCanMove = true; return;
                }

                if (index == 1 && type == (int)ItemSubType.Helmet)
                {
                    isCanMove = true; return;
                }

                if (index == 2 && type == (int)ItemSubType.Armor)
                {
                    isCanMove = true; return;
                }

                if (index == 3)
                {
                    if (type == (int)ItemSubType.Ship || type == (int)ItemSubType.Pet)
                    {
                        isCanMove = true; return;
                    }
                }
                if (index >= 5 && type == (int)ItemSubType.Azure)
                {
                    isCanMove = true; return;
                }
            }
            isCanMove = false;
        }

        // show
        public virtual void ShowItemInfo()
        {
            ShowItemInfo(index);
        }

        /// <summary>
        /// Draws the item stored at targetIndex of this slot's bag, which lets one slot render
        /// another cell's content.
        /// </summary>
        public void ShowItemInfo(int targetIndex)
        {
            ItemData curShowItem = GetItem(targetIndex);
            ShowItemInfo(curShowItem, targetIndex);
        }

        /// <summary>
        /// Draws item into this slot's visuals; int.MaxValue means the slot's own index. In the
        /// equipment bag it also dresses the player: cell 4 sets the clothing, cell 3 is skipped,
        /// and other cells go to SetEquip as an EquipTypeIndex.
        /// </summary>
        void ShowItemInfo(ItemData item, int targetIndex = int.MaxValue)
        {
            if (targetIndex == int.MaxValue)
            {
                targetIndex = index;
            }

            if (dataId == 1)
            {
                if (index == 4)
                {
                    Config.PlayerCharacter.SetCloth(item);
                }
                else if (targetIndex != 3)
                {
                    Config.PlayerCharacter.SetEquip((EquipTypeIndex)targetIndex, item);
                }
            }

            // Plating badges start hidden and are shown again only for plated equipment.
            if (PlatingNode != null)
                PlatingNode.SetActive(false);

            // An empty cell hides the visuals and still notifies the panels with isAdd false, so
            // crafting can react to the removal.
            if (item == null)
            {
                DeleteItem();
                // Plating and repair panels are only told about cells numbered above MaxBagCount.
                if (targetIndex > Config.BagInfoScript.MaxBagCount)
                {
                    CheckPlaing(false);
                    CheckRepairItem(false);
                }
                CheckCraft(false);
                CheckWorkbenchFoundry();
                if (NewItemPoint != null)
                    NewItemPoint.SetActive(false);
                return;
            }
            if (index == -1)
            {
                ShowBackImage();
            }
            selfImage.SetActive(true);
            itemCount.SetActive(true);
            selfImage.GetComponent<Image>().sprite = item.Icon();
            // The count text shows only for stackable items, those with a max count above 1.
            itemCount.SetActive(DataBase.ConfigItem.getMaxCount(item.id) > 1);
            itemCount.GetComponent<TextMeshProUGUI>().text = item.count.ToString();

            SetDurability(item);

            if (item.type == ItemType.Equip || item.type == ItemType.Weapon)
            {
                // One badge per plating id is filled from the first image onward, with its sprite
                // chosen by plating level, so level 1 uses LevelImgs[0].
                if (item.platingIds != null && PlatingNode != null)
                {
                    PlatingNode.SetActive(true);
                    for (int i = 0; i < PlatingImgs.Length; i++)
                    {
                        PlatingImgs[i].gameObject.SetActive(false);
                    }
                    for (int i = 0; i < item.PlatingIds.Count; i++)
                    {
                        int level = DataBase.ConfigPlating.getLevel(item.PlatingIds[i]) - 1;
                        PlatingImgs[i].gameObject.SetActive(true);
                        PlatingImgs[i].sprite = PlatingPool.This.LevelImgs[level];
                    }
                }
            }

            // Food and usable items show the overlay only if their configured cooldown is above
            // zero.
            if (item.type == ItemType.Food || item.type == ItemType.Usable)
            {
                var cd = DataBase.ConfigFood.getUseCD(item.id);
                if (ItemCDSlider != null)
                    ItemCDSlider.gameObject.SetActive(cd > 0);
                if (ItemCDText != null)
                    ItemCDText.gameObject.SetActive(cd > 0);
            }
            else
            {
                if (ItemCDSlider != null)
                    ItemCDSlider.gameObject.SetActive(false);
                if (ItemCDText != null)
                    ItemCDText.gameObject.SetActive(false);
            }

            if (targetIndex > Config.BagInfoScript.MaxBagCount)
            {
                CheckPlaing(false);
                CheckRepairItem(false);
            }
            CheckCraft(true);
            CheckWorkbenchFoundry();
        }

        /// <summary>
        /// The broken icon shows while the durability bar is visible and under a quarter full, so
        /// 20 of 100 gives 0.2 and the icon shows.
        /// </summary>
        public void SetDurability(ItemData item)
        {
            if (DurabilityBar != null)
            {
                item.SetShowDurabilityBar(DurabilityBar);
                if (EquipBrokenImage != null)
                    EquipBrokenImage.SetActive(DurabilityBar.gameObject.activeSelf && DurabilityBar.value / DurabilityBar.maxValue < 0.25f);
            }
        }

        public void CheckWorkbenchFoundry()
        {
            if (MouseManager.UiState == UIState.BagAndWorkbenchFoundryUIOpen)
            {
                WorkbenchFoundryUI.This.OnRefreshUI();
            }
        }

        public void CheckRepairItem(bool isAdd)
        {
            if (MouseManager.UiState != UIState.BagAndRepairUIOpen)
                return;
            RepairEquip.This.OnEquipChange();
        }

        public void CheckPlaing(bool isAdd)
        {
            if (MouseManager.UiState != UIState.BagAndPlatingUIOpen)
                return;
            PlatingPool.This.CheckIsCanPlating();
        }

        /// <summary>
        /// Keeps craft panels in step with a slot change while a craft or chest panel is open. A
        /// non-inventory cell whose open bag is not a chest and fails IsCanOpenPlacement rechecks
        /// its recipe when an item is added. On removal, cells below that bag's MaxBagCount cancel
        /// the craft instead. The last argument tells CheckCanCraft whether the changed cell is the
        /// fuel cell.
        /// </summary>
        public void CheckCraft(bool isAdd)
        {
            if (MouseManager.UiState != UIState.BagAndCarftUIOpen && MouseManager.UiState != UIState.BagAndChestUIOpen)
                return;

            if (dataId != 0 && BaseBag.CurOpenBag != null &&  BaseBag.CurOpenBag.craftType != TileType.Chest && !MouseManager.IsCanOpenPlacement(BaseBag.CurOpenBag.craftType))
            {
                if (isAdd)
                {
                    BaseBag.CurOpenBag.CheckCanCraft(true, true, BaseBag.CurOpenBag.fuelButton != null && this.index == BaseBag.CurOpenBag.fuelButton.index);
                }
                else
                {
                    if (index < BaseBag.CurOpenBag.MaxBagCount)
                    {
                        BaseBag.CurOpenBag.CancelCraft();
                    }
                    else
                    {
                        BaseBag.CurOpenBag.CheckCanCraft(true, true, BaseBag.CurOpenBag.fuelButton != null && this.index == BaseBag.CurOpenBag.fuelButton.index);
                    }
                }
            }
            else if (dataId == 0 && index > Bag.MaxBagCount)
            {
                if (isAdd)
                {
                    Config.BagInfoScript.ShowResultImg();
                }
                else
                {
                    Config.BagInfoScript.CraftCellId = 0;
                    Config.BagInfoScript.ShowResultImg(CraftResultType.NotFull);
                }
            }
        }

        /// <summary>
        /// Bag 0 is the default.
        /// </summary>
        public Dictionary<int, ItemData> GetBagItems(int bagIndex = 0)
        {
            return ItemsDatas.GetItemsData(bagIndex);
        }

        /// <summary>
        /// Looks in this slot's own bag (dataId); a missing key means an empty cell and returns
        /// null.
        /// </summary>
        public ItemData GetItem(int targetIndex)
        {
            ItemData curShowItem=null;
            if (GetBagItems(dataId).TryGetValue(targetIndex, out curShowItem))
            {
                return curShowItem;
            }
            return null;
        }

        public ItemData GetItem()
        {
            return GetItem(index);
        }

        /// <summary>
        /// An empty or missing limit list allows any item; otherwise the item's sub type has to be
        /// in the list.
        /// </summary>
        public bool CheckItemSubTypeAllow(int id)
        {
            if (LimitItemSubTypeList == null || LimitItemSubTypeList.Length == 0)
                return true;
             
            int subType = DataBase.ConfigItem.getItemType(id);
            foreach (var item in LimitItemSubTypeList)
            { 
                if (subType == (int)item)
                    return true;
            }  
            return false;
        }
    }
}
