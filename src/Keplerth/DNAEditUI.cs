/*
 * Drives a DNA card editor made of a scrollable list of card items, two hex-shaped formula grids
 * (the left one for cards of type 0, the right one for all other types), a quick-item bar and a
 * row of formula pages. OnEnable builds the items, the pages and the shared slot index map, then
 * refreshes every panel. Slot and item callbacks feed MouseInSlotIndex and StartDrag. Update moves
 * the drag image and periodically recomputes which slots the dragged shape would cover, and
 * EndDrag writes the result through DNAManager. EffectIndexs and SlotDict are the shared state the
 * panels read when redrawing slot states, and both a completed drop and a cancel end in
 * CancelDrag, which resets the drag fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavora;


namespace Keplerth
{
    /// <summary>
    /// Static This points to the most recently awakened or opened instance, so other components can
    /// reach it without a reference.
    /// </summary>
    public class DNAEditUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDropHandler
    {
        /// <summary>
        /// Keyed by card id; CreateDNAItem fills it once per id and nothing here removes entries.
        /// </summary>
        public Dictionary<uint, DNAItem> DNAItemDict = new Dictionary<uint, DNAItem>();
        public GameObject ScalePanel;
        public GameObject PagePrefeb;
        public GameObject PageContainer;
        public GameObject PageAddBtn;
        private List<DNAPage> Pages;
        private DNATypeButton[] TypeButtons;
        public DNAProperties Properties;

        /// <summary>
        /// Every slot index field uses ushort.MaxValue to mean none.
        /// </summary>
        public ushort LastSlotIndex = ushort.MaxValue;
        public ushort TargetSlotIndex = ushort.MaxValue;
        public ushort MouseInSlotIndex = ushort.MaxValue;
        /// <summary>
        /// Holds the slot indices the hovered or dragged shape would cover; it may contain
        /// ushort.MaxValue when a shape cell falls off its grid row.
        /// </summary>
        public HashSet<ushort> EffectIndexs = new HashSet<ushort>();
        public Dictionary<ushort, DNASlot> SlotDict = new Dictionary<ushort, DNASlot>();
        /// <summary>
        /// DragInSlotIndex is the slot under one cell of the dragged image, and DragPosIndex is
        /// that cell's index in the card's shape grid; EndDrag derives the placement from this
        /// pair.
        /// </summary>
        public ushort DragInSlotIndex = ushort.MaxValue;
        public ushort DragPosIndex = ushort.MaxValue;
        /// <summary>
        /// StartDrag sets these from the hovered slot or quick item, so EndDrag ignores the first
        /// release, which belongs to the click that began the drag.
        /// </summary>
        public ushort DragStartMouseSlotIndex = ushort.MaxValue;
        public ushort DragStartQuickIndex = ushort.MaxValue;

        /// <summary>
        /// Width and Heigth size each formula grid. Space only shifts the right grid's index range:
        /// its base is 8 * (7 + 7) = 112, so left indices stay within 0 to 55 and right ones start
        /// at 112.
        /// </summary>
        public static int Width = 8;
        public static int Heigth = 7;
        public static int Space = 7;

        /// <summary>
        /// -1 means no filter is chosen.
        /// </summary>
        public int SelectedDNAType = -1;
        public int SelectedDNAUnlock = -1;
        public int SelectedDNACount = -1;
        public float TypeTweenSpeed = 0.15f;

        public GameObject DNAItemPrefeb;
        public GameObject DNAItemContainer;
        public GameObject DNAPanel;

        /// <summary>
        /// Nonzero only while a drag is active; IsDrag tests this value.
        /// </summary>
        public uint DragCardId;
        /// <summary>
        /// Time of the last drag-coverage check, which Update uses to run that check at most once
        /// every 0.1 seconds.
        /// </summary>
        private float CheckEffectTime = 0f;

        /// <summary>
        /// Records which ordering ResortDNAItems last applied.
        /// </summary>
        private bool IsSortById = true;

        //DragImage参数
        public GameObject DragObject;
        public Image DragImage;

        public DNAPanel LeftFormulaPanel;
        public DNAPanel RightFormulaPanel;

        public GameObject SearchSortPanel;
        public DNADropDownMenu DropDownMenu;

        public DNAQuickItemPanel DNAQuickItemPanel;

        public ScrollRect ScrollView;

        /// <summary>
        /// State of a pending press on a list item that may turn into a drag; a DragCheckId of 0
        /// means no press is pending.
        /// </summary>
        private Vector3 DragCheckStartPosition;
        private float DragCheckStartTime;
        private uint DragCheckId;

        public static DNAEditUI This;

        private void Awake()
        {
            This = this;

            TypeButtons = SearchSortPanel.GetComponentsInChildren<DNATypeButton>();
        }

        /// <summary>
        /// Closes all other UI before activating this object, and activation runs OnEnable.
        /// </summary>
        public void OpenUI()
        {
            This = this;
	
			Config.SoundsPublicScript.ButtonClick.Play();
			UIManager.CloseAllUI();
            this.gameObject.SetActive(true);
        }

        public void CloseUI()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// No tip is shown for id 0 or while a drag is active.
        /// </summary>
        public void ShowDNACardTip(uint CardId)
        {
            if (CardId == 0 || IsDrag())
                return;
            Config.GlobalDataMgr.ItemShortInfoNoScale.GetComponent<SelectItem>().ShowDNAInfo(CardId);
        }

        public void CloseItemShortTip()
        {
            Config.GlobalDataMgr.ItemShortInfoNoScale.SetActive(false);
        }

        /// <summary>
        /// Scales the panel so a 1920x1080 layout fits the screen UI rect without distortion: a
        /// 2560x1080 rect gives min(1.33, 1) = 1, and a 1280x720 rect gives 0.667.
        /// </summary>
        private void ScreenResize()
        {
            GameObject temp = GameObject.Find("UI/NoScaleGlobalUI");
            float scale = Mathf.Min(temp.GetComponent<RectTransform>().sizeDelta.x / 1920, temp.GetComponent<RectTransform>().sizeDelta.y / 1080);
            this.ScalePanel.transform.localScale = new Vector3(scale, scale, 1);
        }

        /// <summary>
        /// Each enable resets the filters. Page buttons and the slot map are built only the first
        /// time, while CreateDNAItem runs for every card on every enable and creates only the items
        /// that are missing.
        /// </summary>
        public void OnEnable()
        {
            MouseManager.UiState = UIState.DNAEditUIOpen;
            SelectedDNAType = -1;
            SelectedDNAUnlock = -1;
            SelectedDNACount = -1;
            ScreenResize();

            // One page button is created for each formula stored in DNAManager.
            if (Pages == null || Pages.Count == 0)
            {
                Pages = new List<DNAPage>();

                int PageCount = DNAManager.This.DNAFormulas.Count;
                for (int i = 0; i < PageCount; i++)
                {
                    CreatePageButton();
                }
            }
            else
            {
                foreach (DNAPage InputPage in Pages)
                {
                    InputPage.Show();
                }
            }

            foreach (KeyValuePair<int, DataBase.ConfigCards> kv in DataBase.ConfigCards.Table)
            {
                // Cards with Shape 0 get no list item.
                if (kv.Value.Shape == 0)
                    continue;
                CreateDNAItem((uint)kv.Key);
            }

            // SlotDict is built once, so slot indices persist across enables.
            if (SlotDict.Count == 0)
            {
                DNASlot[] LeftSlots = LeftFormulaPanel.GetSlots();
                DNASlot[] RightSlots = RightFormulaPanel.GetSlots();
                int Count = 0;
                int LeftSlotBase = 0;
                int RightSlotBase = Width * (Heigth + Space);

                LeftFormulaPanel.SetIsRightPanel(false);
                RightFormulaPanel.SetIsRightPanel(true);

                // Walks the 7x8 grid and keeps a hex outline: rows 0 to 2 keep columns 0 through
                // 4+i, row 3 keeps all 8, and rows 4 to 6 drop their first i-3 columns, giving 5,
                // 6, 7, 8, 7, 6, 5 = 44 slots. Count reads both panels' slot arrays in the same
                // order, so each array must hold at least 44 slots laid out row by row.
                for (int i = 0; i < Heigth; i++)
                {
                    for (int j = 0; j < Width; j++)
                    {
                        if (i >= Heigth / 2 || j + (Heigth / 2 - i) < Width)
                        {
                            if (i <= Heigth / 2 || j >= i - Heigth / 2)
                            {
                                DNASlot LeftSlot = LeftSlots[Count];
                                DNASlot RightSlot = RightSlots[Count];
                                // For example, row 1, column 5 gives left index 13 and right index
                                // 125.
                                LeftSlot.Index = (ushort)(LeftSlotBase + i * Width + j);
                                RightSlot.Index = (ushort)(RightSlotBase + i * Width + j);
                                Count++;

                                SlotDict.Add(LeftSlot.Index, LeftSlot);
                                SlotDict.Add(RightSlot.Index, RightSlot);
                            }
                        }

                    }
                }
            }

            ResortDNAItems();
            UpdateTypeButton();
            UpdateFormulaPanel();
            UpdateQuickItemPanel();
            UpdateDNAItemSet();

            // FixImage runs the image and quick-item refresh one frame after enabling.
            StartCoroutine(FixImage());
        }

        private IEnumerator FixImage()
        {
            yield return null;

            FixQuickItemScale();
            FixImagePos();
        }

        private void UpdateTypeButton()
        {
            foreach (DNATypeButton TypeButton in TypeButtons)
            {
                TypeButton.Show();
            }
        }

        /// <summary>
        /// Applies the current filters through each item's SetVisible and scrolls the list back to
        /// its start.
        /// </summary>
        public void UpdateDNAItemsVisible()
        {
            foreach (KeyValuePair<uint, DNAItem> kv in DNAItemDict)
            {
                kv.Value.SetVisible();
            }
            DNAItemContainer.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// With no filter set, items are re-sorted on every call with unlocked items first. Once a
        /// type or unlock filter is set, the plain SortIndex-then-id order is applied only on the
        /// first call, and later filtered calls return early until the filters are cleared again.
        /// </summary>
        private void ResortDNAItems()
        {
            if (SelectedDNAType == -1 && SelectedDNAUnlock == -1)
            {
                IsSortById = false;
            }
            else
            {
                if (IsSortById)
                    return;
                else
                    IsSortById = true;
            }

            List<KeyValuePair<uint, DNAItem>> List = new List<KeyValuePair<uint, DNAItem>>(DNAItemDict);
            List.Sort(new System.Comparison<KeyValuePair<uint, DNAItem>>((KeyValuePair<uint, DNAItem> s1, KeyValuePair<uint, DNAItem> s2) =>
            {
                if (!IsSortById)
                {
                    int UnlockLayerS1 = (s1.Value.IsUnlock()) ? -1 : 1;
                    int UnlockLayerS2 = (s2.Value.IsUnlock()) ? -1 : 1;
                    if (UnlockLayerS1 != UnlockLayerS2)
                        return UnlockLayerS1.CompareTo(UnlockLayerS2);
                }
                // Ties on SortIndex fall back to the card id, so the order is the same on every
                // call.
                if (s1.Value.SortIndex == s2.Value.SortIndex)
                {
                    return s1.Key.CompareTo(s2.Key);
                }
                else
                {
                    return s1.Value.SortIndex.CompareTo(s2.Value.SortIndex);
                }            
            }));

            // The sibling order of the item objects is the displayed order.
            foreach (KeyValuePair<uint, DNAItem> DNAItem in List)
            {
                DNAItem.Value.gameObject.transform.SetAsLastSibling();
            }
        }

        internal void SelectDNAType(int DNAType, int PointCount)
        {
            SelectedDNAType = DNAType;
            SelectedDNACount = PointCount;
            UpdateTypeButton();
            UpdateDNAItemsVisible();
            ResortDNAItems();
        }

        private void FixImagePos()
        {
            LeftFormulaPanel.DNAImageContainer.SetActive(true);
            RightFormulaPanel.DNAImageContainer.SetActive(true);

            LeftFormulaPanel.UpdateImages();
            RightFormulaPanel.UpdateImages();
        }

        private void FixQuickItemScale()
        {
            this.DNAQuickItemPanel.UpdateItems();
        }

        /// <summary>
        /// Left indices end at 55 and right ones start at 112, so comparing with 56 separates them.
        /// </summary>
        public static bool IsRightPanelSlot(ushort index)
        {
            return index > Width * Heigth;
        }

        public DNAPanel GetSlotPanel(ushort index)
        {
            if (IsRightPanelSlot(index))
                return RightFormulaPanel;

            return LeftFormulaPanel;
        }

        /// <summary>
        /// Type 0 cards go on the left grid, and every other type goes on the right.
        /// </summary>
        public DNAPanel GetCardPanel(uint cardId)
        {
            if (DataBase.ConfigCards.getType((int)cardId) == 0)
            {
                return LeftFormulaPanel;
            }

            return RightFormulaPanel;
        }

        /// <summary>
        /// Called when the pointer leaves a slot. MaxValue is ignored so OnDisable can call this
        /// when nothing is hovered. Leaving also clears the drag-start marker, so the next release
        /// after the pointer leaves the start slot drops the card.
        /// </summary>
        public void OnMouseOut(ushort index)
        {
            if (index == ushort.MaxValue)
            {
                return;
            }

            MouseInSlotIndex = ushort.MaxValue;
            DragStartMouseSlotIndex = ushort.MaxValue;
            if (!IsDrag())
            {
                EffectIndexs.Clear();
                DNAPanel Panel = GetSlotPanel(index);
                Panel.UpdateSlotStates();
                Panel.SetImagesNormal();
                CloseItemShortTip();
            }
            else
            {
                UpdateEffectIndexByDragImage();
            }        
        }

        /// <summary>
        /// Tests strictly against the bottom-left (0) and top-right (2) world corners, so points on
        /// an edge count as outside.
        /// </summary>
        private static bool IsInRect(Vector3 pos, Vector3[] corners)
        {
            return pos.x > corners[0].x && pos.x < corners[2].x && pos.y > corners[0].y && pos.y < corners[2].y;
        }

        /// <summary>
        /// Returns 0 when the covered slots are empty or hold only the dragged card, and returns
        /// the other card's id when exactly one other card is covered. Returns uint.MaxValue when a
        /// cell is off-grid, lands on an index absent from SlotDict, or two different cards would
        /// be hit.
        /// </summary>
        public uint GetEffectCardId()
        {
            uint ret = 0;
            foreach (ushort index in EffectIndexs)
            {
                if (index == ushort.MaxValue)
                    return uint.MaxValue;
                if (!SlotDict.ContainsKey(index))
                    return uint.MaxValue;
                if (SlotDict[index].CardId != 0 && SlotDict[index].CardId != DragCardId && SlotDict[index].CardId != ret)
                {
                    if (ret != 0)
                        return uint.MaxValue;
                    ret = SlotDict[index].CardId;
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps each shape cell to a world point, then finds the first slot whose centre lies
        /// inside the drag image and whose rect contains one of those points. Coverage is
        /// recomputed only when that slot or that cell changes.
        /// </summary>
        private void UpdateEffectIndexByDragImage()
        {
            if (!IsDrag())
                return;
            CheckEffectTime = Time.time;
            DNAPanel targetPanel = GetCardPanel(DragCardId);

            DNASlot[] slots = targetPanel.GetSlots();
            Dictionary<ushort, Vector3> PosOffset = DNAItem.GetPosOffsetDict(DragCardId);
            Vector3 LastOffset = DNAItem.GetLastSlotPos(DragCardId);
            Vector3[] DragImageCorners = new Vector3[4];
            DragImage.rectTransform.GetWorldCorners(DragImageCorners);
            Dictionary<ushort, Vector3> CorPosOffset = new Dictionary<ushort, Vector3>();


            foreach (KeyValuePair<ushort, Vector3> kv in PosOffset)
            {
                // Cell offsets are taken relative to the card's last-slot offset, scaled by 1/100,
                // and anchored at the image's fourth world corner (bottom-right in Unity's corner
                // order).
                Vector3 topLeft = (kv.Value - LastOffset)/100f + DragImageCorners[3];
                CorPosOffset.Add(kv.Key, topLeft);
            }


            foreach (DNASlot slot in slots)
            {
                if (IsInRect(slot.transform.position, DragImageCorners))
                {
                    Vector3[] corner = new Vector3[4];
                    slot.GetComponent<RectTransform>().GetWorldCorners(corner);

                    //keypair
                    foreach (KeyValuePair<ushort, Vector3> kv in CorPosOffset)
                    {
                        if (IsInRect(kv.Value, corner))
                        {
                            if (DragInSlotIndex != slot.Index || DragPosIndex != kv.Key)
                            {
                                UpdateEffectIndex(slot.Index, DragCardId, kv.Key);
                                DragInSlotIndex = slot.Index;
                                DragPosIndex = kv.Key;
                                targetPanel.UpdateSlotStates();
                            }
                            // The first match wins, and the remaining slots are not checked.
                            return;
                        }
                    }
                }
            }
            // When no cell is over a slot, coverage is cleared, and slot states are refreshed only
            // if there was a previous target.
            EffectIndexs.Clear();
            if (DragInSlotIndex != ushort.MaxValue || DragPosIndex != ushort.MaxValue)
            {
                DragInSlotIndex = ushort.MaxValue;
                DragPosIndex = ushort.MaxValue;
                targetPanel.UpdateSlotStates();
            }
        }

        /// <summary>
        /// Outside a drag, recomputes the highlight for the placed card under the pointer, anchored
        /// at the slot DNAManager records for it.
        /// </summary>
        private void UpdateEffectIndex()
        {
            if (!IsDrag())
            {
                EffectIndexs.Clear();
                if (IsMouseInSlot())
                {
                    uint cardId = SlotDict[MouseInSlotIndex].CardId;
                    if (cardId == 0)
                    {
                        return;
                    }

                    ushort DragIndex = DNAManager.GetDNAIndexById(cardId);
                    if (DragIndex == ushort.MaxValue)
                        return;
                    UpdateEffectIndex(DragIndex, cardId);
                }
            }
            else
            {
                UpdateEffectIndexByDragImage();
            }

        }

        /// <summary>
        /// Projects each filled cell of the card's shape grid onto the formula grid so that shape
        /// cell dragIndex lands on slotIndex; by default dragIndex is the card's last shape index.
        /// </summary>
        public void UpdateEffectIndex(ushort slotIndex, uint cardId, ushort dragIndex = ushort.MaxValue)
        {
            EffectIndexs.Clear();
            if (dragIndex == ushort.MaxValue)
                dragIndex = (ushort)DNAItem.GetLastIndex(cardId);

            bool[] cardPos = DNAItem.GetCardPos(cardId);

            for (int i = 0; i < cardPos.Length; i++)
            {
                if (cardPos[i])
                {
                    int tx = i / DNAItem.Width;
                    int ty = i % DNAItem.Width;
                    int dx = dragIndex / DNAItem.Width;
                    int dy = dragIndex % DNAItem.Width;
                    // With grid Width 8, an anchor at slot 20 and a cell one row below and two
                    // columns right of the anchor give 20 + 8 + 2 = 30.
                    int slotOffset = slotIndex + (tx - dx) * Width + (ty - dy);

                    int LineCheck = slotOffset / Width;
                    int targetLine = slotIndex / Width;
                    // A cell that wraps into another row is marked with MaxValue. Slot 15 is row
                    // 1, column 7, so a cell one column to its right gives 16, which is on row 2
                    // even though the row difference should be 0.
                    if ((tx - dx) != (LineCheck - targetLine))
                    {
                        EffectIndexs.Add(ushort.MaxValue);
                    }
                    else
                    {
                        EffectIndexs.Add((ushort)slotOffset);
                    }
                }
            }
        }

        public bool IsDrag()
        {
            return DragCardId != 0;
        }

        public bool IsMouseInSlot()
        {
            return MouseInSlotIndex != ushort.MaxValue;
        }

        public void OnMouseIn(ushort index)
        {
            MouseInSlotIndex = index;

            if (!IsDrag())
            {
                // SlotDict's indexer throws for an unknown key, so callers must pass an index
                // assigned in OnEnable. Hovering a slot that holds a card highlights all of that
                // card's cells and shows its tip.
                DNASlot slot = SlotDict[index];

                if (slot.CardId != 0)
                {
                    UpdateEffectIndex(DNAManager.GetDNAIndexById(slot.CardId), slot.CardId);
                    DNAPanel Panel = GetSlotPanel(index);
                    Panel.UpdateSlotStates();
                    Panel.SetImagesNormal();
                    Panel.HighLightMouseInImage();
                    Config.GlobalDataMgr.ItemShortInfoNoScale.GetComponent<SelectItem>().ShowDNAInfo(slot.CardId);
                }
            }
            else
            {
                UpdateEffectIndexByDragImage();
            }
        }


        /// <summary>
        /// Each id is instantiated once and shown again on later calls.
        /// </summary>
        private void CreateDNAItem(uint id)
        {
            if (!DNAItemDict.ContainsKey(id))
            {
                GameObject DNAItemGo = Instantiate(DNAItemPrefeb);
                DNAItemGo.transform.SetParent(DNAItemContainer.transform);
                DNAItemGo.transform.localScale = Vector3.one;
                DNAItemGo.transform.localPosition = Vector3.zero;

                DNAItem DNAItem = DNAItemGo.GetComponent<DNAItem>();
                DNAItemDict.Add(id, DNAItem);
                DNAItem.SetId(id);
            }

            DNAItemDict[id].Show();
        }

        /// <summary>
        /// When no card type is given, int.MaxValue is passed through to each item's UpdateCardSet.
        /// </summary>
        public void UpdateDNAItemSet(int cardType = int.MaxValue)
        {
            foreach (KeyValuePair<uint, DNAItem> kv in DNAItemDict)
            {
                kv.Value.UpdateCardSet(cardType);
            }
        }

        /// <summary>
        /// Cancels any drag and hover so nothing stays highlighted or flagged the next time the UI
        /// opens.
        /// </summary>
        private void OnDisable()
        {
            MouseManager.UiState = UIState.None;
            CloseItemShortTip();
            CancelDrag();
            OnMouseOut(MouseInSlotIndex);
            DNAQuickItem.MouseInIndex = ushort.MaxValue;
        }

        /// <summary>
        /// The last remaining page is never removed, but the panels are refreshed either way.
        /// </summary>
        public void OnDeletePage(int index)
        {
            DNAPage DNAPage = Pages[index];
            if (Pages.Count > 1)
            {
                Pages.RemoveAt(index);
                DNAPage.gameObject.transform.SetAsLastSibling();
                Destroy(DNAPage.gameObject);
            }
            UpdatePagePanel(0);
            UpdatePropertiesPanel();
            UpdateFormulaPanel();
            UpdateItemPanel();
            UpdateDNAItemSet();
        }

        public void OnChangePage()
        {
            UpdatePagePanel(0);
            UpdatePropertiesPanel();
            UpdateFormulaPanel();
            UpdateItemPanel();
            UpdateDNAItemSet();
        }

        public DNAPage GetEditStatePage()
        {
            foreach (DNAPage page in Pages)
            {
                if (page.IsEditState())
                    return page;
            }
            return null;
        }

        /// <summary>
        /// The add button stays visible only while fewer than 6 pages exist, matching the cap in
        /// ClickAddPage.
        /// </summary>
        private void UpdatePagePanel(int startIndex)
        {
            for (int i = startIndex; i < Pages.Count; i++)
            {
                Pages[i].Show();
            }
            PageContainer.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
            PageAddBtn.SetActive((Pages.Count < 6));
        }

        /// <summary>
        /// Removes a placed card and refreshes only the grid that held it; it does nothing when the
        /// card is not placed.
        /// </summary>
        public void TakeOffDNA(uint cardId)
        {
            ushort index = DNAManager.GetDNAIndexById(cardId);
            if (index == ushort.MaxValue)
                return;

            DNAManager.DeleteDNA(index, cardId);

            UpdateDNAItemSet(DataBase.ConfigCards.getType((int)cardId));
            CloseItemShortTip();
            EffectIndexs.Clear();
            DNAPanel panel = GetSlotPanel(index);
            panel.UpdateSlotCardIds();
            panel.UpdateCapacity();
            panel.UpdateSlotStates();
            panel.UpdateImages();
            this.DNAQuickItemPanel.UpdateIconAlpha(cardId);
            UpdatePropertiesPanel();
            DNAItemDict[cardId].SetState();
        }

        /// <summary>
        /// Ignored while another drag is active. startSlotIndex is the slot the card was grabbed
        /// from; MaxValue means the card came from the list, in which case the image is offset by
        /// half the icon size.
        /// </summary>
        public void StartDrag(uint cardId, ushort startSlotIndex = ushort.MaxValue)
        {
            if (IsDrag())
            {
                return;
            }
            CancelDragCheck();
            CloseItemShortTip();
            // Scrolling is turned off during a drag, and CancelDrag turns it back on.
            ScrollView.horizontal = false;
            ScrollView.enabled = false;
            DragCardId = cardId;
            LastSlotIndex = ushort.MaxValue;
            TargetSlotIndex = ushort.MaxValue;
            DragInSlotIndex = ushort.MaxValue;
            DragPosIndex = ushort.MaxValue;
            DragStartMouseSlotIndex = MouseInSlotIndex;
            DragStartQuickIndex = DNAQuickItem.MouseInIndex;

            DragObject.SetActive(true);
            DragImage.sprite = CustomResources.Load<Sprite>(DataBase.ConfigCards.getTexture((int)cardId));

            DNAItem DNAItem = DNAItemDict[DragCardId];
            if (startSlotIndex == ushort.MaxValue)
            {
                DragImage.transform.localPosition = new Vector3(DNAItem.Icon.preferredWidth / 2, -DNAItem.Icon.preferredHeight/2);
            }
            else
            {
                ushort iicon = DNAManager.GetDNAIndexById(DragCardId);
                // Finds the shape index of the grabbed cell: the anchor's shape index plus the row
                // and column distance between the grabbed slot and the card's anchor slot. The
                // image is then placed with that cell under the pointer.
                int sii = DNAItem.GetLastIndex(DragCardId) + (startSlotIndex / Width - iicon / Width) * DNAItem.Width + (startSlotIndex % Width - iicon % Width);
                Vector3 TempPos = DNAItem.GetPosOffset(cardId, sii);
                DragImage.transform.localPosition = DNAItem.GetLastSlotPos(cardId) - new Vector3(TempPos.x, TempPos.y);
            }
            

            DragObjectFollowMouse();
            DNAItem.SetState();

            if (DataBase.ConfigCards.getType((int)cardId) != 0)
            {
                RightFormulaPanel.SetPanelDark();
            }
            else
            {
                LeftFormulaPanel.SetPanelDark();
            }
            DNAPanel targetPanel = GetCardPanel(cardId);
            targetPanel.UpdateSlotStates();
            targetPanel.HighLightDragImage();
        }

        /// <summary>
        /// DragCardId is cleared before SetState and UpdateEffectIndex run, so both see the
        /// non-drag state and the hover highlight is restored for the slot under the pointer.
        /// </summary>
        public void CancelDrag()
        {
            if (!IsDrag())
            { return; }
            DragObject.SetActive(false);
            ScrollView.horizontal = true;
            ScrollView.enabled = true;
            LastSlotIndex = ushort.MaxValue;
            TargetSlotIndex = ushort.MaxValue;
            DragInSlotIndex = ushort.MaxValue;
            DragPosIndex = ushort.MaxValue;

            DNAItem DNAItem = DNAItemDict[DragCardId];
            DragCardId = 0;
            DNAItem.SetState();
            UpdateEffectIndex();

            if (DataBase.ConfigCards.getType((int)DNAItem.GetCardId()) != 0)
            {
                RightFormulaPanel.SetPanelNormal();
            }
            else
            {
                LeftFormulaPanel.SetPanelNormal();
            }
            UpdateSlotStates();
            UpdateSlotImages();
            UpdateDNAItemSet();
        }

        /// <summary>
        /// Handles the release of a drag. A release over a quick item assigns the card there, and a
        /// release over the grid with every cell on a valid row places the card; in any other case
        /// the drag stays active.
        /// </summary>
        public void EndDrag()
        {
            uint bDragAgain = 0;

            if (IsDrag())
            {
                // The release that ends the click which began the drag is swallowed once.
                if(DragStartMouseSlotIndex != ushort.MaxValue)
                {
                    DragStartMouseSlotIndex = ushort.MaxValue;
                    return;
                }

                if(DragStartQuickIndex != ushort.MaxValue)
                {
                    DragStartQuickIndex = ushort.MaxValue;
                    return;
                }


                LastSlotIndex = DNAManager.GetDNAIndexById(DragCardId);

                //如果是快捷键格子
                if (DNAQuickItem.MouseInIndex != ushort.MaxValue)
                {
                    // A card sits in at most one quick slot: its old quick slot is cleared before
                    // the new one is set, and if the card was on the grid it is taken off.
                    ushort LastQuickIndex = DNAManager.GetQuickItemIndex(DragCardId);
                    if (LastQuickIndex != ushort.MaxValue)
                    {
                        DNAManager.DeleteQuickItem(LastQuickIndex);
                        this.DNAQuickItemPanel.GetItem(LastQuickIndex).UpdateItem();
                    }
                    DNAManager.SetQuickItem(DNAQuickItem.MouseInIndex, DragCardId);
                    this.DNAQuickItemPanel.GetItem(DNAQuickItem.MouseInIndex).UpdateItem();

                    if (LastSlotIndex != ushort.MaxValue)
                    {
                        DNAManager.DeleteDNA(LastSlotIndex, DragCardId);
                        UpdateDNAItemSet(DataBase.ConfigCards.getType((int)DragCardId));

                        UpdatePropertiesPanel();
                        DNAPanel Panel = GetCardPanel(DragCardId);
                        Panel.UpdateSlotCardIds();
                        Panel.UpdateCapacity();
                    }


                }
                else if (DragInSlotIndex != ushort.MaxValue && DragPosIndex != ushort.MaxValue && !(EffectIndexs.Contains(ushort.MaxValue)))
                {
                    // A result of MaxValue aborts the drop and keeps the drag going. If exactly
                    // one other card lies under the shape, that card is removed and becomes the
                    // next dragged card.
                    uint tempr = GetEffectCardId();
                    if (tempr == uint.MaxValue)
                        return;
                    if (tempr != 0 && tempr != DragCardId)
                    {
                        bDragAgain = tempr;
                        
                        DNAManager.DeleteDNA(DNAManager.GetDNAIndexById(bDragAgain), bDragAgain);
                        UpdateDNAItemSet(DataBase.ConfigCards.getType((int)bDragAgain));
                    }

                    // Computes the anchor slot that puts cell DragPosIndex on DragInSlotIndex. If
                    // that cell is one row below and one column right of the anchor cell, the
                    // offset is 8 + 1 = 9, so dropping it on slot 20 anchors the card at slot 11.
                    int iid = DNAItem.GetLastIndex(DragCardId);
                    int offset = (DragPosIndex / DNAItem.Width - iid / DNAItem.Width) * Width
                     + (DragPosIndex % DNAItem.Width - iid % DNAItem.Width);
                    TargetSlotIndex = (ushort)(DragInSlotIndex - offset);

                    if (LastSlotIndex != ushort.MaxValue)
                    {
                        DNAManager.DeleteDNA(LastSlotIndex, DragCardId);
                    }
                    DNAManager.AddDNA(TargetSlotIndex, DragCardId);

                    UpdateDNAItemSet(DataBase.ConfigCards.getType((int)DragCardId));
                    // The properties only change when a new card enters the grid or another card
                    // is displaced; a move within the grid leaves them unchanged.
                    if (LastSlotIndex == ushort.MaxValue || bDragAgain != 0)
                    {
                        UpdatePropertiesPanel();
                    }
                    DNAPanel Panel = GetSlotPanel(TargetSlotIndex);
                    Panel.UpdateSlotCardIds();
                    Panel.UpdateCapacity();
                }
                else
                {
                    return;
                }
            }

            //放好面板之后，如果有要使用的卡片，重置拖拽。
            CancelDrag();
            // The displaced card is picked up right after the drop, with its image positioned as
            // for a list item.
            if (bDragAgain != 0)
                StartDrag(bDragAgain);
        }

        private void UpdatePropertiesPanel()
        {
            Properties.ShowValues();
        }

        private void UpdateSlotCardIds()
        {
            LeftFormulaPanel.UpdateSlotCardIds();
            RightFormulaPanel.UpdateSlotCardIds();
        }

        private void UpdateSlotCapacity()
        {
            LeftFormulaPanel.UpdateCapacity();
            RightFormulaPanel.UpdateCapacity();
        }

        private void UpdateSlotStates()
        {
            LeftFormulaPanel.UpdateSlotStates();
            RightFormulaPanel.UpdateSlotStates();
        }

        public void UpdateSlotImages()
        {
            LeftFormulaPanel.UpdateImages();
            RightFormulaPanel.UpdateImages();
            this.DNAQuickItemPanel.UpdateAllIconAlpha();
        }

        private void UpdateFormulaPanel()
        {
            UpdateSlotCardIds();
            UpdateSlotCapacity();
            UpdateSlotStates();
            UpdateSlotImages();
        }

        private void UpdateQuickItemPanel()
        {
            this.DNAQuickItemPanel.UpdateItems();
        }

        public void UpdateItemPanel()
        {
            foreach (KeyValuePair<uint, DNAItem> kv in DNAItemDict)
            {
                if (kv.Value.gameObject.activeSelf)
                    kv.Value.SetState();
                else
                    kv.Value.NeedSetState = true;
            }
        }

        /// <summary>
        /// Pointer id -1 is the left button, which drops the card, and -2 is the right button,
        /// which cancels the drag. Any click also closes the drop-down and page editing.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            CancelDropDownMenu();
            CancelEditPage();
            if (eventData.pointerId == -1)
            {
                if (IsDrag())
                {
                    EndDrag();
                }
            }
            //取消拖拽
            else if (eventData.pointerId == -2)
            {
                if (IsDrag())
                {
                    CancelDrag();
                }
            }
        }

        public void CancelDropDownMenu()
        {
            DropDownMenu.CloseMenu();
        }
        public void CancelEditPage()
        {
            DNAPage page = GetEditStatePage();
            if(page != null)
            {
                page.Show();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerId == -1 && IsDrag())
            {
                EndDrag();
            }
        }


        /// <summary>
        /// Sets the world position from the mouse, then rewrites the local position with z set to
        /// 0.
        /// </summary>
        private void DragObjectFollowMouse()
        {
            Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            this.DragObject.transform.position = v;
            this.DragObject.transform.localPosition = new Vector2(this.DragObject.transform.localPosition.x, this.DragObject.transform.localPosition.y);
        }


        /// <summary>
        /// Escape closes page editing first, then the drop-down, then the whole UI.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DNAPage page = GetEditStatePage();
                if(page != null)
                {
                    page.Show();
                }
                else if(DropDownMenu.IsMenuActive())
                {
                    CancelDropDownMenu();
                }
                else
                {
                    CloseUI();
                }
            }
            else if(!MouseManager.IsFocusOnKeyboardBanGameObject() && KeyBindings.GetKeyDown(KeyBindingType.DNA))
            {
                CloseUI();
            }
            else if (DragCardId != 0)
            {
                DragObjectFollowMouse();
                if (Time.time > CheckEffectTime + 0.1f)
                {
                    UpdateEffectIndexByDragImage();
                }
            }
            else
            {
                ProcessDragCheck();
            }
        }

        /// <summary>
        /// Inserting at the add button's sibling index keeps the add button after every page.
        /// </summary>
        private void CreatePageButton()
        {
            GameObject PageButton = Instantiate(PagePrefeb);
            PageButton.transform.SetParent(PageContainer.transform);
            PageButton.transform.SetSiblingIndex(PageAddBtn.transform.GetSiblingIndex());
            PageButton.transform.localScale = Vector3.one;
            PageButton.transform.localPosition = Vector3.zero;

            DNAPage Page = PageButton.GetComponent<DNAPage>();
            Pages.Add(Page);
            Page.Show();
        }

        /// <summary>
        /// Creates and selects a new formula before adding its page button, then refreshes all
        /// panels.
        /// </summary>
        public void ClickAddPage()
        {
            if (Pages.Count >= 6)
                return;
            DNAManager.SelectFormula((ushort)DNAManager.AddFormula());
            CreatePageButton();
            OnChangePage();
        }

        /// <summary>
        /// Applies the unlock filter chosen in the drop-down.
        /// </summary>
        public void ClickDropDownItem(int DNAUnlockType)
        {
            SelectedDNAUnlock = DNAUnlockType;
            UpdateDNAItemsVisible();
            ResortDNAItems();
            DropDownMenu.UpdateTitle();
            CancelDropDownMenu();
        }

        /// <summary>
        /// 用于仓库界面的拖拽
        /// </summary>
        public void StartDragCheck(uint cardId)
        {
            DragCheckId = cardId;
            DragCheckStartTime = Time.time;
            DragCheckStartPosition = Input.mousePosition;
        }

        /// <summary>
        /// Decides whether a press on a list item becomes a drag. With a 10-pixel threshold, moving
        /// 3 right and 12 up gives 153 &gt; 100 and 12 &gt; 0.528, so the drag starts. Moving 12
        /// right and 1 up gives 145 &gt; 100 but 1 &lt; 2.112, so the check is cancelled. A press
        /// that stays inside the threshold starts a drag after 0.5 seconds.
        /// </summary>
        public void ProcessDragCheck()
        {
            if (DragCheckId == 0)
                return;
            //松开时直接开始拖拽
            if (Input.GetMouseButtonUp(0))
            {
                StartDrag(DragCheckId);
                return;
            }
            //竖直向下拖动则取消拖拽
            if (Input.mousePosition.y < DragCheckStartPosition.y)
            {
                CancelDragCheck();
                return;
            }
            float absY = Mathf.Abs(Input.mousePosition.y - DragCheckStartPosition.y);
            float absX = Mathf.Abs(Input.mousePosition.x - DragCheckStartPosition.x);

            //当一定距离且满足水平偏移程度一定则开始拖拽
            int fixDragThreshold = EventSystem.current.pixelDragThreshold;
            if (absY * absY + absX * absX > fixDragThreshold * fixDragThreshold)
            {
                if (absY > 0.176 * absX)
                {
                    StartDrag(DragCheckId);
                }
                else
                {
                    CancelDragCheck();
                }
                return;
            }
            //时间足够则开始拖拽
            if (Time.time > DragCheckStartTime + 0.5f)
            {
                StartDrag(DragCheckId);
                return;
            }
        }

        public void CancelDragCheck()
        {
            DragCheckId = 0;
        }

        /// <summary>
        /// A drop on this panel is handled like a left-button release.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            OnPointerUp(eventData);
        }
    }
}
