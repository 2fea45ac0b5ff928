/*
 * Runs one inventory slot in the UI. Each frame it handles right-clicks and refreshes the cooldown
 * overlay, and Unity pointer and drag events send left-clicks and drops into the pick-up, swap and
 * move logic of BaseBagItem. The bag a slot reads is given by dataId and its cell by index. State
 * shared across slots lives in BaseBagItem's static mouse fields and in BaseBag.PickItem, the item
 * carried on the cursor. Pointer enter has to run before right-click or end-drag handling, because
 * it records MouseOnIndex, MouseOnBagIndex and isMouseInButton, which those paths read.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class BagItem : BaseBagItem, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        public bool isPlacement;
        public GameObject imageChoose;
        public int craftSpendCount;
        /// <summary>
        /// Set by OnPointerEnter and cleared by OnDisable; right-clicks are only handled while it
        /// is true.
        /// </summary>
        bool isMouseInButton;
        /// <summary>
        /// Slots of this class read and write through the bag script held in Config, whereas
        /// BaseBagItem's Bag returns null.
        /// </summary>
        public override BaseBag Bag => Config.BagInfoScript;

        /// <summary>
        /// Right-clicks are polled from Input every frame instead of coming through OnPointerClick,
        /// which only acts on the left button.
        /// </summary>
        void Update()
        {
            MouseRightClickItem();
            SetItemCD();
        }

        /// <summary>
        /// Shows the remaining cooldown of the slot's item as a slider fraction plus a countdown
        /// text. Slots without a slider are skipped.
        /// </summary>
        void SetItemCD()
        {
            if (ItemCDSlider == null)
                return;

            var data = GetItem(index);
            if (data == null)
            {
                ItemCDText.gameObject.SetActive(false);
                ItemCDSlider.gameObject.SetActive(false);
                return;
            }
            // Only food, usable and no-progress usable items, or items of sub type 19, drive the
            // overlay. For any other item the overlay is left as it is.
            if (data.type != ItemType.Food && data.type != ItemType.Usable
                && data.type != ItemType.NoneProgressUsable
                && data.subType != 19)
                return;

            float cd;
            // The world cooldown table is checked first, and a missing or zero entry falls back to
            // the player's table. A miss in both leaves cd at 0, which hides the overlay.
            ItemsDatas.WorldItemData.ItemCds.TryGetValue(data.id, out cd);
            if (cd == 0)
                ItemsDatas.PlayerItemData.ItemCds.TryGetValue(data.id, out cd);

            ItemCDText.gameObject.SetActive(cd > 0);
            ItemCDSlider.gameObject.SetActive(cd > 0);

            if (cd <= 0)
                return;

            // A configured total of zero or below would make the fraction meaningless, so the
            // slider and text are left unchanged.
            var totalCd = DataBase.ConfigFood.getUseCD(data.id);
            if (totalCd <= 0)
                return;

            // Example: 30 s left of a 120 s cooldown gives a slider value of 0.25.
            ItemCDSlider.value = cd / totalCd;

            string s;
            // Above a minute the text is mm:ss, so 75.4 s gives "01:15". A value of exactly 60 s
            // or less shows whole seconds, so 59.9 s gives "59s".
            if (cd > 60f)
                s = string.Format("{0:D2}:{1:D2}", Mathf.FloorToInt(cd / 60f), Mathf.FloorToInt(cd % 60f));
            else
                s = Mathf.FloorToInt(cd).ToString() + "s";
            ItemCDText.text = s;
        }

        /// <summary>
        /// Handles a right-click on the hovered slot. It cashes in the money item, then either
        /// auto-moves the item into the open side panel or equips or uses it, and finally refreshes
        /// the quick bar and the tooltip.
        /// </summary>
        void MouseRightClickItem()
        {
            // Index -1 marks a special slot (see ShowBackImage and DeleteItem), and it ignores
            // right-clicks.
            if (index == -1)
                return;

            // Captured before any action so that the tooltip step at the end can tell whether the
            // slot's content changed.
            ItemData oldClickItem = GetItem();
            if (isMouseInButton && Input.GetMouseButtonDown(1))
            {
                // 货币item
                if (oldClickItem !=null && oldClickItem.id == 9027)
                {
                    // The whole stack count is added to money, and the entry is removed from this
                    // slot's bag at MouseOnIndex, which matches index while the pointer is over
                    // this slot.
                    PlayerStates.CurrentState().Money += oldClickItem.count;
                    SoundsPublic.PlaySound(Config.SoundsPublicScript.PickMoney, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
                    GetBagItems(this.dataId).Remove(MouseOnIndex);
                }

                // With a craft, pet, plating or repair panel open, the item is auto-moved into
                // that panel, unless it sits in the bag whose id is EquipUI's.
                if (MouseManager.UiState == UIState.BagAndCarftUIOpen
                    || MouseManager.UiState == UIState.BagAndPetUIOpen
                    || MouseManager.UiState == UIState.BagAndPlatingUIOpen
                    || MouseManager.UiState == UIState.BagAndRepairUIOpen)
                {
                    if (this.dataId != EquipUI.This.Id)
                    {
                        // An eating or item-use progress bound to this cell is cancelled first, so
                        // it does not finish on an item that has been moved.
                        JudgeInterruptAction(index);
                        Bag.AutoMoveCraftItem(this.index);
                    }
                }
                else if (MouseManager.UiState == UIState.BagAndChestUIOpen || MouseManager.UiState == UIState.BagAndBeeHiveUIOpen)
                {
                    if (Bag == null)
                        return;

                    // A slot of a non-inventory bag passes its own bag id. An inventory slot (bag
                    // 0) passes 0 and gives the id of the currently open bag as the table id.
                    int _chestId = dataId;
                    int _tableId = 0;
                    if (_chestId == 0)
                        _tableId = BaseBag.CurOpenBag.Id;

                    JudgeInterruptAction(index);
                    Bag.AutoMoveChestItem(_chestId, _tableId, index);
                    ChestPlacementChangeImage();
                }
                else
                {
                    ItemData oldItem = GetItem();
                    if (oldItem != null && oldItem.type == ItemType.Equip)
                    {
                        if (Bag == null)
                            return;

                        // An equip item in the inventory (bag 0) is sent to bag 1, the equipment
                        // bag. From any other bag the target is bag 0.
                        int _equipId = dataId;
                        int _bagId = 0;
                        if (dataId == 0)
                            _bagId = 1;
                        Bag.AutoMoveEquipItem(_equipId, _bagId, index);
                    }
                    else
                    {
                        UseItem();
                    }
                }

                // The first ten inventory cells form the quick bar. If the right-clicked cell is
                // the selected quick item, it is selected again through the quick bar so the held
                // item matches its new content; the cell's quick-bar entry is redrawn either way.
                if (index >= 0 && index < 10 && dataId == 0)
                {
                    if (Config.BagInfoScript.QuickItemIndex == index)
                    {
                        GameObject.Find("GlobalUI/Bag/ItemBar").GetComponent<QuickItemBar>().OnLeftClickQuickBarItem(index);
                    }
                    GameObject.Find("GlobalUI/Bag/ItemBar").GetComponent<QuickItemBar>().UpdateItemInfo(index);
                }

                // The tooltip is replaced only when the slot now holds a different ItemData
                // instance, and hidden when the slot is empty.
                ShowItemInfo();
                {
                    ItemData newItem = GetItem();
                    if (newItem != null && newItem != oldClickItem)
                    {
                        Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(newItem, false);
                    }
                    else if (newItem == null)
                    {
                        Bag.ItemShortInfo.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the item in this slot by its type. Food and usable items start an eating
        /// progress, no-progress usables apply at once, and placement or creature-use items become
        /// the chosen item with the big UI closed. Other types do nothing.
        /// </summary>
        public void UseItem()
        {
            ItemData clickItem = Config.BagInfoScript.GetItem(index);
            if (clickItem == null)
                return;

            if (clickItem.type == ItemType.Food || clickItem.type == ItemType.Usable)
            {
                // Starting is skipped when an eating progress for this same cell is already
                // running, so repeated clicks do not restart it.
                if (Config.PlayerObj.GetComponent<SliderControler>().CurProgressType != ProgressType.Eating || PlayerHunger.EatFoodIndex != this.index)
                {
                    var eatItem = Config.BagInfoScript.GetItem(index);
                    if (eatItem == null)
                        return;
                    var eatItemId = eatItem.id;
                    if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                    {
                        // Items 18 and 902 cannot be used on a space floor; a tip is shown
                        // instead.
                        if (eatItemId == 18 || eatItemId == 902)
                        {
                            Keplerth.SysytemTips.Script.ShowTips("HelpInfos27");
                            return;
                        }
                    }

                    // A cell still in cooldown neither starts a progress nor changes EatFoodIndex.
                    if (MouseManager.CheckIsInCD(index))
                        return;

                    // EatFoodIndex marks the cell this progress belongs to. JudgeInterruptAction
                    // compares against it to cancel the progress when that cell's item is moved.
                    PlayerHunger.EatFoodIndex = index;

                    Config.PlayerCharacter.CharacterModel.LoadFoodSprite(-1);
                    Config.PlayerObj.GetComponent<SliderControler>().BeginProgress(ProgressType.Eating);

                    // Only food plays the eating sound, at the current effect volume; usable items
                    // start the progress without it.
                    if (clickItem.type == ItemType.Food)
                    {
                        Config.PlayerCharacter.GetComponent<SliderControler>().SoundEat.volume = Config.SoundEffectVolume;
                        Config.PlayerCharacter.GetComponent<SliderControler>().SoundEat.Play();
                    }
                }
            }
            else if (clickItem.type == ItemType.NoneProgressUsable)
            {
                if (MouseManager.CheckIsInCD(index))
                    return;

                // EatResult reads EatFoodIndex, so it is set to this slot for the call and then
                // given back to an eating progress that may still run.
                int eatFoodIndex = PlayerHunger.EatFoodIndex;
                PlayerHunger.EatFoodIndex = index;
                Config.PlayerCharacter.GetComponent<SliderControler>().EatResult();
                PlayerHunger.EatFoodIndex = eatFoodIndex;
            }
            else if (clickItem.type == ItemType.Placement)
            {
                // Placement and creature-use items are handled the same way: the cell becomes the
                // chosen item and the big UI is closed.
                Config.BagInfoScript.ChooseItem(index);
                Config.MouseManagerScript.CloseBigUI();
            }
            else if (clickItem.type == ItemType.UseToCreature)
            {
                Config.BagInfoScript.ChooseItem(index);
                Config.MouseManagerScript.CloseBigUI();

            }
        }

        public void OnClickMouseRightButton()
        {
        }


        /// <summary>
        /// Only the index -1 slot has a selection image. ShowItemInfo calls this when that slot
        /// gets an item, and DeleteItem hides the image again.
        /// </summary>
        public override void ShowBackImage()
        {
            if (index == -1 && imageChoose != null)
                imageChoose.SetActive(true);
        }

        /// <summary>
        /// Hides all of the slot's visuals; ShowItemInfo calls it when the drawn cell is empty.
        /// </summary>
        public override void DeleteItem()
        {
            if (index == -1 && imageChoose != null)
                imageChoose.SetActive(false);
            selfImage.SetActive(false);
            itemCount.SetActive(false);
            if (DurabilityBar != null)
            {
                DurabilityBar.gameObject.SetActive(false);
                if (EquipBrokenImage != null)
                    EquipBrokenImage.SetActive(false);
            }
        }

        /// <summary>
        /// Performs a left click or a drag start. The cell acted on is MouseOnIndex for a click or
        /// the given StartDragIndex for a drag. With an item on the cursor it drops, swaps, merges
        /// or destroys it. With an empty cursor it closes the split UI, trashes the item, opens the
        /// split UI or picks the item up. The quick bar is redrawn at the end unless the money case
        /// returns early.
        /// </summary>
        public void OnLeftClickItem(int StartDragIndex = -1)
        {
            Dictionary<int, ItemData> bagItems = GetBagItems(MouseOnBagIndex);
            int indexCenter = 0;
            if (StartDragIndex == -1)
            {
                indexCenter = MouseOnIndex;
            }
            else
            {
                indexCenter = StartDragIndex;
            }

            ItemData oldClickItem = GetItem(indexCenter);
            // 货币item
            if (oldClickItem !=null && oldClickItem.id == 9027)
            {
                PlayerStates.CurrentState().Money += oldClickItem.count;
                SoundsPublic.PlaySound(Config.SoundsPublicScript.PickMoney, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
                GetBagItems(this.dataId).Remove(indexCenter);
                ShowItemInfo();
                return;
            }

            if (BaseBag.PickItem != null)
            {
                // The crafting result cell cannot receive a dropped item.
                if (BaseBag.CurOpenBag != null && BaseBag.CurOpenBag.resultButton != null && indexCenter == BaseBag.CurOpenBag.resultButton.index)
                    return;

                // Slots with a LimitItemSubTypeList reject carried items of other sub types.
                if (!CheckItemSubTypeAllow(BaseBag.PickItem.id))
                    return;

                // An occupied cell swaps or merges with the cursor item. The index -1 slot instead
                // keeps the dropped item and discards what it held, through DestroyItem.
                if (bagItems.ContainsKey(indexCenter))
                {
                    JudgeInterruptAction(indexCenter);
                    if (index == -1)
                    {
                        DestroyItem(bagItems);
                    }
                    else
                    {
                        ExchangeItem(bagItems);
                    }
                }
                else
                {
                    // An empty cell receives the cursor item through MoveItemTo, which also checks
                    // whether it fits an equipment cell.
                    MoveItemTo(indexCenter);
                }

                ChestPlacementChangeImage();
                // If the drop landed on the selected quick-bar cell of the inventory, the held
                // item is chosen again, and a placement in use goes back to being only held.
                if (dataId == 0) 
                    if (Config.BagInfoScript.QuickItemIndex == indexCenter)
                    {
                        Config.BagInfoScript.ChooseItem(indexCenter);
                        if (MouseManager.mouseState == MouseState.UsePlacement)
                            MouseManager.mouseState = MouseState.HoldPlacement;
                    }
            }
            else
            {
                // With nothing carried, a click while the split-stack UI is open only closes it.
                if (Config.GlobalDataMgr.UnPackItemUI.activeSelf)
                {
                    Config.GlobalDataMgr.UnPackItemUI.GetComponent<UnPackItem>().OnClickCloseUI();
                }
                else if (bagItems.ContainsKey(indexCenter))
                {
                    // A placement preview in progress is cancelled and the quick item is chosen
                    // again before the slot's item is handled.
                    if (MouseManager.mouseState == MouseState.UsePlacement)
                    {
                        ItemData quickItem = Config.BagInfoScript.GetItem(Config.BagInfoScript.QuickItemIndex);
                        PlacementSetup.CancelBuild();
                        ChooseQuickItem();
                    }

                    // Holding the Unpack key over a stack of more than one opens the split UI.
                    // Holding Trash over a regular inventory cell (below MaxBagCount) sends the
                    // item to the trash slot. Otherwise the item is picked up onto the cursor.
                    if (KeyBindings.GetKey(KeyBindingType.Unpack) && GetBagItems(dataId)[indexCenter].count > 1)
                    {
                        Config.GlobalDataMgr.UnPackItemUI.GetComponent<UnPackItem>().OpenUnPackUI(dataId, indexCenter, this);
                    }
                    else if (KeyBindings.GetKey(KeyBindingType.Trash) && dataId==0 && this.index < this.Bag.MaxBagCount)
                    {
                         
                        this.Bag.AutoMoveItemToTheThash(this.index);
                        // The trash button is found by its object path and its cell -1 is redrawn.
                        // If the trashed cell was the selected quick item, the selection is
                        // refreshed.
                        GameObject.Find(BaseBag.theTrashButtonPath+"Button (-1)").GetComponent<BagItem>().ShowItemInfo(-1);
                        ShowItemInfo(indexCenter);
                        if (this.index == Config.BagInfoScript.QuickItemIndex)
                            Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
                    }
                    else
                    {
                        BaseBag.PickUpItem(dataId, indexCenter, -1);
                        ShowItemInfo(indexCenter);
                    }
                    // Runs after each of the three branches, so an eating or use progress tied to
                    // this cell stops once its item has changed.
                    JudgeInterruptAction(indexCenter);
                }
            }
            Config.BagInfoScript.QuickItemBar.GetComponent<QuickItemBar>().UpdateItems();
        }

        /// <summary>
        /// Resets what the player holds from the selected quick-bar cell. A placement item returns
        /// to the held-placement state, other items are chosen through the bag, and an empty cell
        /// clears the mouse state and the held item model.
        /// </summary>
        public static void ChooseQuickItem()
        {
            ItemData quickItem = Config.BagInfoScript.GetItem(Config.BagInfoScript.QuickItemIndex);
            if (quickItem != null)
            {
                if (quickItem.type == ItemType.Placement)
                {
                    MouseManager.mouseState = MouseState.HoldPlacement;
                }
                else
                {
                    Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
                }
            }
            else
            {
                MouseManager.mouseState = MouseState.None;
                Config.PlayerCharacter.GetComponentInChildren<CharacterModel>().SetHoldItem(0);
            }
        }

        /// <summary>
        /// Cancels the current eating or item-use progress only when it belongs to the given cell,
        /// so moving other items leaves it running.
        /// </summary>
        void JudgeInterruptAction(int index)
        {
            if (Config.PlayerCharacter.GetComponent<SliderControler>().CurProgressType == ProgressType.Eating && PlayerHunger.EatFoodIndex == index)
            {
                Config.PlayerCharacter.GetComponent<SliderControler>().CancleProgress(true);
            }
            else if (Config.PlayerCharacter.GetComponent<SliderControler>().CurProgressType == ProgressType.UsingItemToCreature && PlayerController.UsingItemIndex == index)
            {
                Config.PlayerCharacter.GetComponent<SliderControler>().CancleProgress(true);
            }
        }

        public void OnChooseQuickBar()
        {
            GameObject.Find("GlobalUI/Bag/ItemBar").GetComponent<QuickItemBar>().OnLeftClickQuickBarItem(index);
        }

        /// <summary>
        /// Records this slot as the hovered one in the shared static fields and shows its tooltip.
        /// The clothing cell (bag 1, index 4) passes true to ItemShowInfo, and an empty equipment
        /// cell shows that cell's own hint.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            isMouseInButton = true;
            if (imageHighLight != null)
                imageHighLight.SetActive(true);
            else
            {
                // Without a highlight object the icon is raised to full opacity instead; OnDisable
                // puts it back to 0.8.
                Color c = selfImage.GetComponent<Image>().color;
                c.a = 1;
                selfImage.GetComponent<Image>().color = c;
            }
            MouseOnIndex = index;
            MouseOnBagIndex = dataId;
            MouseOnBagButton = true;
            var curItem = GetItem();
            if (curItem != null)
            {
                if (dataId == 1 && index == 4)//表示是衣服栏位
                {
                    Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, true);
                }
                else
                {
                    Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, false);
                }
            }
            else
            {
                if (dataId == 1)
                    Bag.ItemShortInfo.GetComponent<SelectItem>().EquipBarShowInfo(index);
            }
            // Hovering clears the new-item marker.
            if (NewItemPoint != null)
                NewItemPoint.SetActive(false);
        }

        /// <summary>
        /// Acts only if this slot was hovered, so disabling a slot that was not hovered leaves the
        /// shared tooltip alone.
        /// </summary>
        void OnDisable()
        {
            if(isMouseInButton)
            {
                isMouseInButton = false;
                Bag.ItemShortInfo.SetActive(false);
                if (imageHighLight != null)
                    imageHighLight.SetActive(false);
                else
                {
                    Color c = selfImage.GetComponent<Image>().color;
                    c.a = 0.8f;
                    selfImage.GetComponent<Image>().color = c;
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Reuses OnDisable's teardown and also clears MouseOnBagButton, which OnEndDrag
            // checks.
            OnDisable();
            MouseOnBagButton = false;
        }

        /// <summary>
        /// True when state is 0 or one of the listed screens, none of which is a bag panel. The
        /// click and drag handlers return at once in these states.
        /// </summary>
        public bool CheckUIState()
        {
            return MouseManager.UiState == 0 ||
                    MouseManager.UiState == UIState.KeyBindingUIOpen ||
                    MouseManager.UiState == UIState.FontFamilyUIOpen ||
                    MouseManager.UiState == UIState.SettingUIOpen ||
                    MouseManager.UiState == UIState.EscUIOpen ||
                    MouseManager.UiState == UIState.PortalUIOpen ||
                    MouseManager.UiState == UIState.MiniMapUIOpen ||
                    MouseManager.UiState == UIState.DNAEditUIOpen ||
                    MouseManager.UiState == UIState.LiftUIOpen||
                    MouseManager.UiState == UIState.DoctorUIOpen ||
                    MouseManager.UiState == UIState.BossVRiftUIOpen
                    ;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CheckUIState())
                return;

            // Clicks are ignored while IsOnDragItem is set by OnDrag, and the pointer must be over
            // a UI object.
            if (eventData.button == PointerEventData.InputButton.Left && !IsOnDragItem && EventSystem.current.IsPointerOverGameObject())
            {
                // 左键拿起物品
                OnLeftClickItem();

                var curItem = GetItem();
                if (curItem != null)
                {
                    if (dataId == 1 && index == 4)//表示是衣服栏位
                    {
                        Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, true);
                    }
                    else
                    {
                        Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, false);
                    }
                }
                else
                {
                    Bag.ItemShortInfo.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A drag starts with the same action as a left click, using this slot's own index instead
        /// of MouseOnIndex.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (CheckUIState())
                return;

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnLeftClickItem(index);
            }
        }

        /// <summary>
        /// Marks a left drag in progress so that OnPointerClick ignores clicks until OnEndDrag
        /// clears the flag.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (CheckUIState())
                return;
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                IsOnDragItem = true;
            }
        }

        /// <summary>
        /// Drops the carried item on the slot under the pointer. Releasing away from any slot
        /// leaves the item on the cursor.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (CheckUIState())
                return;

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                IsOnDragItem = false;
                if (BaseBag.PickItem == null)
                {
                    return;
                }

                if (EventSystem.current.IsPointerOverGameObject())
                {
                    if (MouseOnBagButton)
                    {
                        GameObject mouseOn = null;
                        // Scans hovered from its last entry back and stops at the first object
                        // with a slot component.
                        for (int i = eventData.hovered.Count - 1; i >= 0; i--)
                        {
                            if (eventData.hovered[i].GetComponent<BaseBagItem>() != null)
                            {
                                mouseOn = eventData.hovered[i];
                                break;
                            }
                        }
                        if (mouseOn == null)
                            return;

                        // OnLeftClickItem acts on the shared MouseOnIndex and MouseOnBagIndex set
                        // by that slot's pointer enter, not on the object found here. The tooltip
                        // then follows the cell's new content.
                        mouseOn.GetComponent<BagItem>().OnLeftClickItem();
                        mouseOn.GetComponent<BaseBagItem>().ShowItemInfo();

                        var curItem = mouseOn.GetComponent<BaseBagItem>().GetItem();
                        {
                            if (curItem != null)
                            {
                                if (mouseOn.GetComponent<BagItem>().dataId == 1 && mouseOn.GetComponent<BagItem>().index == 4)//表示是衣服栏位
                                {
                                    Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, true);
                                }
                                else
                                {
                                    Bag.ItemShortInfo.GetComponent<SelectItem>().ItemShowInfo(curItem, false);
                                }
                            }
                        }
                        {
                            if (curItem == null)
                                Bag.ItemShortInfo.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a chest open, tells the open table's ChangeImage to set image 0 after its contents
        /// change.
        /// </summary>
        public void ChestPlacementChangeImage()
        {
            if (MouseManager.UiState == UIState.BagAndChestUIOpen)
            {
                if (Config.GlobalDataMgr.CurTable != null)
                    Config.GlobalDataMgr.CurTable.transform.gameObject.GetComponent<ChangeImage>().DoSetChangeImage(0);
            }
        }

        public void CloseNewItemAni()
        {
            // Disables the Animator on this slot's object.
            GetComponent<Animator>().enabled = false;
        }
    }
}
