/*
 * Drives one card tile in the DNA list. SetId loads the card's icon, unlock materials, cell count,
 * type and sort index from ConfigCards. Show then fills the texts, applies the list filters from
 * DNAEditUI and paints the tile. SetState recomputes the tile's look from whether DNAEditUI is
 * dragging this card, whether the current formula already holds it, whether it is unlocked and
 * whether the pointer is over it. Pointer presses either start a drag or go to DNAEditUI, and the
 * unlock button spends materials through the DNAMaterial children. Static helpers decode a card's
 * 5x5 shape bitmask and cache the derived cells, anchor index and pixel offsets per card id for
 * this class and DNAPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DataBase;
using Keplerth;

namespace Quavora
{
    public class DNAItem : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// Tint colors used by SetState and GetCardSetColor for the normal, dragged, placed or
        /// locked, and material-preview looks.
        /// </summary>
        private static Color DefautColor = new Color(1f, 1f, 1f, 0.8f);
        private static Color InDragColor = new Color(1f, 1f, 1f, 0.1f);
        private static Color GreyColor = new Color(0.3f, 0.3f, 0.3f, 0.7f);
        private static Color MaterialColor = new Color(1f, 1f, 1f, 0.05f);
        //整体
        private uint CardId = 0;//DNA的ID
        public uint GetCardId()
        {
            return CardId;
        }
        private int CardType = 0;
        /// <summary>
        /// Filled from ConfigCards.getIndex in SetId.
        /// </summary>
        public int SortIndex = 0;
        //状态
        // 已锁定
        public Text InSlotTxt;
        // 不可用
        public Text InactiveTxt;
        // 可用
        public Text UnlockBtnTxt;
        public Button UnlockBtn;

        public GameObject InSlotPanel;
        public GameObject InactivePanel;
        public GameObject MaterialsPanel;
        //消耗配方
        public DNAMaterial[] Materials;
        //图片
        public Image Icon;
        //备用框
        public GameObject BgDrag;
        //展示框的三种状态
        public GameObject BgMouseIn;
        public GameObject BgMouseOut;
        public GameObject BgMouseOutLock;

        //名字和描述
        public Text CardName;
        public Text CardDesc;
        public CustomTip CardDescTip;
        public Image DescBg;
        public Color GreyTextColor;
        public Color GreyBtnTextColor;
        //卡组名字
        public Color CardSetActiveColor;
        public Color CardSetInactiveColor;
        /// <summary>
        /// Pool of text rows for set-bonus lines. UpdateCardSet activates them in order and stores
        /// "0" or "1" in each row's GameObject name, and GetCardSetColor reads that name to pick
        /// the row's color.
        /// </summary>
        public Text[] CardSetTexts;
        //判断鼠标是否在展示框中
        bool IsMouseIn = false;
        /// <summary>
        /// Result of the last SetMaterials call; it only holds once SetMaterials has run.
        /// </summary>
        bool IsEnoughMaterials = false;
        /// <summary>
        /// Each card shape is a Width x Heigth grid read row by row, giving 25 cells indexed as row
        /// * Width + column.
        /// </summary>
        public static int Width = 5;
        public static int Heigth = 5;
        /// <summary>
        /// Number of filled cells in the card's shape, compared against the cell-count filter in
        /// SetVisible.
        /// </summary>
        int PointCount = 0;

        /// <summary>
        /// When set, the next OnEnable repaints the tile, so callers can defer SetState while the
        /// tile is inactive.
        /// </summary>
        public bool NeedSetState = false;

        /// <summary>
        /// Must run before Show or any state method, since those read CardId, PointCount and
        /// CardType. There are always four material slots, and missing config entries become id 0,
        /// which DNAMaterial hides and treats as satisfied. Example: ids [5, 7] with nums [3, 1]
        /// give slots (5,3), (7,1), (0,0) and (0,0).
        /// </summary>
        public void SetId(uint id)
        {
            CardId = id;
            Icon.sprite = CustomResources.Load<Sprite>(ConfigCards.getTexture((int)CardId));

            int[] UnlockID = ConfigCards.getUnlockId((int)id);
            int[] UnlockNum = ConfigCards.getUnlockNum((int)id);
            for (int i = 0; i < 4; i++)
            {
                int item_id = UnlockID.Length > i ? UnlockID[i] : 0;
                int item_num = UnlockNum.Length > i ? UnlockNum[i] : 0;
                Materials[i].SetItem(item_id, item_num);
            }

            PointCount = GetCardPointCount(CardId);
            CardType = ConfigCards.getType((int)CardId);
            SortIndex = ConfigCards.getIndex((int)CardId);
        }

        void OnEnable()
        {
            // Texts are reloaded on every enable so they follow the current language.
            InSlotTxt.text = Config.GetLangText("UIDNA103");
            InactiveTxt.text = Config.GetLangText("UIDNA104");
            UnlockBtnTxt.text = Config.GetLangText("UIDNA111");
            if (NeedSetState) { SetState(); }
        }

        void OnDisable()
        {
            // Clears hover so a re-enabled tile starts with the un-hovered look.
            IsMouseIn = false;
        }

        /// <summary>
        /// SetVisible may call SetMaterials and clears IsMouseIn when it hides the tile. SetState
        /// reads IsMouseIn, so it runs after SetVisible.
        /// </summary>
        public void Show()
        {
            SetInfo();
            SetVisible();
            SetState();
        }

        bool IsInDragDNA()
        {
            // True while DNAEditUI is dragging this same card id.
            return DNAEditUI.This.DragCardId == CardId;
        }

        bool IsInSlot()
        {
            // Formula values are card ids, so this is true when the current formula already has
            // this card placed.
            return DNAManager.GetFormulaDict(DNAManager.This.CurFormulaIndex).ContainsValue(CardId);
        }

        public bool IsUnlock()
        {
            return DNAManager.IsUnlockDNA(CardId);
        }

        public void SetVisible()
        {
            // A tile stays active only if it passes all three filters, and -1 in a DNAEditUI
            // selection turns that filter off. For the unlock filter, 0 keeps locked cards, 1
            // keeps unlocked ones, and 2 keeps locked cards whose materials are all on hand. Any
            // other value hides every tile.
            bool type_filter = DNAEditUI.This.SelectedDNAType == -1 || DNAEditUI.This.SelectedDNAType == ConfigCards.getType((int)CardId);
            bool space_filter = DNAEditUI.This.SelectedDNACount == -1 || this.PointCount == DNAEditUI.This.SelectedDNACount;
            bool unlock_filter = DNAEditUI.This.SelectedDNAUnlock == -1;
            if (!unlock_filter)
            {
                if (DNAEditUI.This.SelectedDNAUnlock == 0)
                {
                    // 已锁定
                    unlock_filter = !DNAManager.IsUnlockDNA(CardId);
                }
                else if (DNAEditUI.This.SelectedDNAUnlock == 1)
                {
                    // 已解锁
                    unlock_filter = DNAManager.IsUnlockDNA(CardId);
                }
                else if (DNAEditUI.This.SelectedDNAUnlock == 2)
                {
                    // 可解锁
                    if (DNAManager.IsUnlockDNA(CardId))
                    {
                        unlock_filter = false;
                    }
                    else
                    {
                        // Also refreshes the material counts and the unlock button as a side
                        // effect.
                        SetMaterials();
                        unlock_filter = IsEnoughMaterials;
                    }
                }
            }
            gameObject.SetActive(type_filter && unlock_filter && space_filter);
            // Hidden tiles drop their hover flag so they reappear un-hovered.
            if (!gameObject.activeSelf) { IsMouseIn = false; }
        }

        /// <summary>
        /// Rebuilds the set-bonus rows for this card's type. The default int.MaxValue updates any
        /// tile, and any other value updates only tiles of that type. Buff i needs i+1 cards of the
        /// type in the current formula's set, and its row shows the count capped at i+1 over i+1.
        /// Example: count 2 with buffs [a, b, c] gives "1/1 a" and "2/2 b" named "1", then "2/3 c"
        /// named "0". Zero buff ids use no row, and buffs beyond the row pool are dropped.
        /// </summary>
        public void UpdateCardSet(int cardType = int.MaxValue)
        {
            if (cardType != int.MaxValue && cardType != this.CardType)
            {
                return;
            }
            Dictionary<ushort, uint> dnaSet = DNAManager.GetDNASet(DNAManager.This.CurFormulaIndex);
            int type = ConfigCards.getType((int)this.CardId);
            // A type missing from the set dictionary counts as zero cards.
            uint count = (uint)(dnaSet.ContainsKey((ushort)type) ? dnaSet[(ushort)type] : 0);
            int[] buffs = ConfigCards.getSetBuffID((int)this.CardId);

            foreach (Text cardSetText in CardSetTexts)
            {
                // All rows are hidden first so rows from an earlier call do not linger.
                cardSetText.gameObject.SetActive(false);
            }

            for (uint i = 0; i < buffs.Length; i++)
            {
                if (buffs[i] != 0)
                {
                    string value = Config.GetLangText(ConfigBuff.getDescription(buffs[i]));
                    foreach (Text text in CardSetTexts)
                    {
                        if (!text.gameObject.activeSelf)
                        {
                            text.gameObject.SetActive(true);
                            text.text = string.Format("{0}/{1} {2}", count <= i + 1 ? count : i + 1, i + 1, value);
                            text.name = count < i + 1 ? "0" : "1";
                            text.color = this.GetCardSetColor(text.name);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checked in order: a dragged card fades out, then a placed or locked card is grey.
        /// Otherwise rows tagged "0" (threshold not reached) use the inactive color and all others
        /// use the active color.
        /// </summary>
        Color GetCardSetColor(string name)
        {
            if (IsInDragDNA())
            {
                return InDragColor;
            }
            if (IsInSlot() || !IsUnlock())
            {
                return GreyTextColor;
            }
            if (name == "0")
            {
                return this.CardSetInactiveColor;
            }
            return this.CardSetActiveColor;
        }

        /// <summary>
        /// Repaints the tile from scratch. It first resets every panel and color to the plain
        /// unlocked look. It then applies at most one override, in priority order: dragged, placed
        /// in the current formula, or locked. A locked tile under the pointer swaps its lock panel
        /// for the material list and refreshes the material counts.
        /// </summary>
        public void SetState()
        {
            NeedSetState = false;
            InSlotPanel.SetActive(false);
            InactivePanel.SetActive(false);
            MaterialsPanel.SetActive(false);

            Icon.gameObject.SetActive(true);
            Icon.color = IsMouseIn ? Color.white : DefautColor;
            BgMouseIn.SetActive(IsMouseIn);
            BgMouseOut.SetActive(!IsMouseIn);
            BgDrag.SetActive(false);
            BgMouseOutLock.SetActive(false);

            DescBg.color = Color.white;
            CardName.color = Color.white;
            CardDesc.color = Color.white;

            // Set-bonus rows reuse the "0" or "1" tag stored in their names by UpdateCardSet.
            foreach (var item in CardSetTexts)
            {
                item.color = this.GetCardSetColor(item.name);
            }

            if (IsInDragDNA())
            {
                BgMouseIn.SetActive(false);
                BgMouseOut.SetActive(false);
                BgDrag.SetActive(true);
                Icon.color = InDragColor;
                CardName.color = InDragColor;
                CardDesc.color = InDragColor;
                DescBg.color = InDragColor;
            }
            else if (IsInSlot())
            {
                BgMouseIn.SetActive(false);
                BgMouseOut.SetActive(false);
                BgMouseOutLock.SetActive(true);
                InSlotPanel.SetActive(true);
                Icon.color = GreyColor;
                CardName.color = GreyTextColor;
                CardDesc.color = GreyTextColor;
            }
            else if (!IsUnlock())
            {
                // BgMouseIn keeps the hover value set above.
                BgMouseOut.SetActive(false);
                BgMouseOutLock.SetActive(!IsMouseIn);
                InactivePanel.SetActive(!IsMouseIn);
                MaterialsPanel.SetActive(IsMouseIn);
                Icon.color = IsMouseIn ? MaterialColor : GreyColor;
                CardName.color = GreyTextColor;
                CardDesc.color = GreyTextColor;
                if (IsMouseIn)
                {
                    SetMaterials();
                }
            }
        }

        public void SetMaterials()
        {
            // Starts true, and any short material flips it to false; hidden slots count as enough.
            IsEnoughMaterials = true;
            foreach (DNAMaterial mat in Materials)
            {
                mat.UpdateNum();
                if (!mat.IsEnough()) { IsEnoughMaterials = false; }
            }
            // One short material greys the button text and disables the button.
            UnlockBtnTxt.color = IsEnoughMaterials ? Color.white : GreyBtnTextColor;
            UnlockBtn.interactable = IsEnoughMaterials;
        }

        public void SetInfo()
        {
            // Id 0 means SetId has not run, so the texts are left untouched.
            if (CardId == 0) { return; }
            CardName.text = Config.GetLangText(ConfigCards.getName((int)CardId));
            string txt = Config.GetLangText(ConfigCards.getDescription((int)CardId));
            SetTextWithEllipsis(this.CardDesc, txt);
            this.CardDescTip.Content = txt;
            // The tooltip is enabled only when the description was cut, because only then is the
            // full text longer than the shown text.
            this.CardDescTip.enabled = this.CardDescTip.Content.Length > this.CardDesc.text.Length;
        }


        /// <summary>
        /// 设置文本，超出范围则以...表示
        /// </summary>
        public static void SetTextWithEllipsis(Text textComponent, string value)
        {
            // Lays the text out in a fixed 276x61 box (251+25 by 58+3) and keeps only what fits.
            // When the layout shows fewer characters than the string holds, the string is cut two
            // characters before the visible count and an ellipsis is added. Example: 50 characters
            // with 40 visible become the first 38 plus "…".
            TextGenerator textGen = new TextGenerator();
            TextGenerationSettings textGenSettings = textComponent.GetGenerationSettings(new Vector2(251 + 25, 58 + 3));
            textGen.Populate(value, textGenSettings);
            int lastShowIndex = textGen.characterCountVisible;
            string showString = value;
            if (value.Length > lastShowIndex)
            {
                showString = value.Substring(0, lastShowIndex - 2);
                showString += "…";
            }
            textComponent.text = showString;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The hover flag is recorded even when the repaint is skipped, so a later SetState
            // shows the right look.
            IsMouseIn = true;
            if (IsInSlot() || DNAEditUI.This.IsDrag()) { return; }
            SetState();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            IsMouseIn = false;
            if (IsInSlot() || DNAEditUI.This.IsDrag()) { return; }
            SetState();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DNAEditUI.This.CancelDropDownMenu();
            DNAEditUI.This.CancelEditPage();
            // Pointer id -1 is the left mouse button in Unity's standalone input module. Only a
            // left press on an unlocked card that is not placed, while nothing is dragged, starts
            // a drag check. Every other press goes to DNAEditUI.
            if (eventData.pointerId == -1 && !DNAEditUI.This.IsDrag() && !IsInSlot() && IsUnlock())
            {
                DNAEditUI.This.StartDragCheck(CardId);
            }
            else
            {
                DNAEditUI.This.OnPointerDown(eventData);
            }

        }

        public void ClickUnlockButton()
        {
            // Materials are rechecked here because the bag may have changed since the tile was
            // painted.
            if (DNAManager.IsUnlockDNA(CardId)) return;
            Config.SoundsPublicScript.ButtonClick.Play();
            SetMaterials();
            if (!IsEnoughMaterials) return;
            foreach (DNAMaterial mat in Materials)
            {
                mat.Cost();
            }
            // After spending, the bag and quick bar are refreshed, and ChooseItem runs again on
            // the quick slot index if that slot is now empty.
            Config.BagInfoScript.UpdateItems();
            QuickItemBar.This.UpdateItems();
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.QuickItemIndex) == null)
            {
                Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
            }
            DNAManager.UnlockDNA(CardId);
            SetVisible();
            SetState();
            // With the unlockable filter, this card no longer qualifies once unlocked.
            if (DNAEditUI.This.SelectedDNAUnlock == 2)
            {
                //可解锁列表不重排应该会有更多UI BUG
                DNAEditUI.This.UpdateDNAItemsVisible();
            }
        }
        /// <summary>
        /// Counts the filled cells of the shape. Example: shape 7 (bits 0 to 2) gives 3.
        /// </summary>
        public static int GetCardPointCount(uint cardId)
        {
            bool[] cardPos = GetCardPos(cardId);
            int result = 0;
            foreach (var item in cardPos)
            {
                if (item) { result++; }
            }
            return result;
        }

        /// <summary>
        /// Decodes the card's shape int as a bitmask in which bit row * Width + column marks a
        /// filled cell. Results are stored per card id in the static cardPosDict, and the cached
        /// array itself is returned, so callers share it. Example: shape 7 fills cells 0, 1 and 2,
        /// the first three columns of the top row.
        /// </summary>
        public static bool[] GetCardPos(uint cardId)
        {
            if (!cardPosDict.ContainsKey(cardId))
            {
                int shape = ConfigCards.getShape((int)cardId);
                bool[] result = new bool[Width * Heigth];
                for (int i = 0; i < Heigth; i++)
                {
                    for (int j = 0; j < Width; j++)
                    {
                        int index = i * Width + j;
                        result[i * Width + j] = (shape & (1 << index)) > 0;
                    }
                }
                cardPosDict.Add(cardId, result);
            }
            return cardPosDict[cardId];
        }

        /// <summary>
        /// Returns the highest-numbered filled cell, the last in row order. It serves as the card's
        /// anchor: formula keys and all offsets are measured from it. Example: shape 7 gives 2.
        /// </summary>
        public static int GetLastIndex(uint cardId)
        {
            if (!cardLastIndexDict.ContainsKey(cardId))
            {
                bool[] cardPos = GetCardPos(cardId);
                for (int i = cardPos.Length - 1; i >= 0; i--)
                {
                    if (cardPos[i])
                    {
                        cardLastIndexDict[cardId] = i;
                        break;
                    }
                }
            }
            return cardLastIndexDict[cardId];
        }


        /// <summary>
        /// Pixel offset of shape cell curIndex from the anchor cell. Columns are 60 apart and rows
        /// 52 apart, and each row down shifts left by 30, so rows are staggered by half a column.
        /// Example: anchor 2 and cell 5 (row 1, column 0) give ((0-2)*2 - 1)*30 = -150 across and
        /// -52 down.
        /// </summary>
        public static Vector3 GetPosOffset(uint cardId, int curIndex)
        {
            int lastIndex = GetLastIndex(cardId);
            int w2 = lastIndex % Width;
            int h2 = lastIndex / Width;
            int w1 = curIndex % Width;
            int h1 = curIndex / Width;

            int wOffset = ((w1 - w2) * 2 - (h1 - h2)) * 30;
            int hOffset = -(h1 - h2) * 52;

            return new Vector3(wOffset, hOffset);
        }

        /// <summary>
        /// Computes the same offsets as GetPosOffset for every filled cell, keyed by cell index.
        /// Rows are walked top to bottom and columns right to left.
        /// </summary>
        public static Dictionary<ushort, Vector3> GetPosOffsetDict(uint cardId)
        {
            Dictionary<ushort, Vector3> dict = new Dictionary<ushort, Vector3>();
            bool[] cardPos = GetCardPos(cardId);
            int lastIndex = GetLastIndex(cardId);
            for (int i = 0; i < Heigth; i++)
            {
                for (int j = Width - 1; j >= 0; j--)
                {
                    int index = i * Width + j;
                    if (cardPos[index])
                    {
                        int w2 = lastIndex % Width;
                        int h2 = lastIndex / Width;
                        int w1 = index % Width;
                        int h1 = index / Width;

                        int wOffset = ((w1 - w2) * 2 - (h1 - h2)) * 30;
                        int hOffset = -(h1 - h2) * 52;

                        dict.Add((ushort)index, new Vector3(wOffset, hOffset));
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Offset from the anchor slot to where DNAPanel places the card image. Each row is scanned
        /// from the right, and its rightmost filled cell raises maxDist if it reaches further right
        /// of the anchor, in half-columns. The row scan then stops at the first filled cell that
        /// does not exceed maxDist. The result, ((maxDist + 1) * 30 - 5, -29), is cached per card
        /// id. Example: a single-cell card has maxDist 0 and gives (25, -29).
        /// </summary>
        public static Vector3 GetLastSlotPos(uint cardId)
        {
            if (!cardLastPosOffsetDict.ContainsKey(cardId))
            {
                int lastIndex = GetLastIndex(cardId);
                bool[] cardPos = GetCardPos(cardId);
                int maxDist = 0;
                for (int i = 0; i < Heigth; i++)
                {
                    for (int j = Width - 1; j >= 0; j--)
                    {
                        int index = i * Width + j;
                        if (cardPos[index])
                        {
                            int w2 = lastIndex % Width;
                            int h2 = lastIndex / Width;
                            int dist = (j - w2) * 2 - (i - h2);
                            if (dist > maxDist)
                            {
                                maxDist = dist;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                cardLastPosOffsetDict[cardId] = new Vector2((maxDist + 1) * 30 - 5, -29);
            }
            return cardLastPosOffsetDict[cardId];
        }

        /// <summary>
        /// Per-card caches shared by all tiles and by DNAPanel, filled on first request for each
        /// id.
        /// </summary>
        public static Dictionary<uint, bool[]> cardPosDict = new Dictionary<uint, bool[]>();
        public static Dictionary<uint, Vector3> cardLastPosOffsetDict = new Dictionary<uint, Vector3>();
        public static Dictionary<uint, int> cardLastIndexDict = new Dictionary<uint, int>();

        /// <summary>
        /// Releases on a tile are always handled by DNAEditUI.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            DNAEditUI.This.OnPointerUp(eventData);
        }
    }
}
