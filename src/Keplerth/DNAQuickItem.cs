/*
 * One cell of a quick bar of DNA cards, identified by an Index that its panel assigns. UpdateItem
 * reads the card id for that index from DNAManager and loads the card's icon. It scales the icon
 * by a size class measured from the matching item in DNAEditUI's dictionary, then refreshes the
 * tint and background. Hover is tracked through a static MouseInIndex shared by all cells, which
 * drives the delete button and the hover background. A pointer press either starts a drag of the
 * card or is forwarded to DNAEditUI.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNAQuickItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Index of the currently hovered cell, shared by every cell; UInt16.MaxValue means no cell
        /// is hovered.
        /// </summary>
        public static ushort MouseInIndex = UInt16.MaxValue;

        public uint CardId;
        public ushort Index;
        public GameObject DeleteBtn;
        public Image Icon;
        public Image Bg;
        public Sprite BgDefault;
        public Sprite BgInSlot;
        public Sprite BgMouseIn;
        public Color DefaultIconColor;
        public Color InSlotIconColor;
        public CustomButton ThisButton;

        public void Awake()
        {
            // Hover arrives through CustomButton callbacks, because this class implements only the
            // pointer down and up interfaces.
            ThisButton.OnEnter = OnPointerEnter;
            ThisButton.OnExit = OnPointerExit;
            Icon.color = DefaultIconColor;
            Bg.sprite = BgDefault;
        }

        void OnDisable()
        {
            // Resets the look so that a re-enabled cell does not keep a hover tint or a visible
            // delete button.
            Icon.color = DefaultIconColor;
            Bg.sprite = BgDefault;
            DeleteBtn.SetActive(false);
        }

        public int GetSize()
        {
            // CardId must be a key in DNAItemDict, or the lookup throws. The size class comes from
            // that item's icon rect: up to 50x58 gives 1, up to 170x162 gives 2, and anything
            // larger gives 3. For example, a 100x100 icon gives 2.
            RectTransform rt = DNAEditUI.This.DNAItemDict[CardId].Icon.GetComponent<RectTransform>();
            if (rt.rect.width <= 50 && rt.rect.height <= 58)
                return 1;
            if (rt.rect.width <= 170 && rt.rect.height <= 162)
                return 2;
            return 3;
        }

        public void ClickDelete()
        {
            // Ignored while a drag is in progress.
            if (DNAEditUI.This.IsDrag())
                return;

            // UpdateItem then rereads this index from DNAManager and redraws the cell.
            DNAManager.DeleteQuickItem(Index);
            DNAEditUI.This.CloseItemShortTip();
            UpdateItem();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            MouseInIndex = this.Index;
            DeleteBtn.SetActive(CardId != 0);
            DNAEditUI.This.ShowDNACardTip(CardId);
            UpdateIconAlpha();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            MouseInIndex = UInt16.MaxValue;
            // Leaving a cell also clears DNAEditUI's DragStartQuickIndex.
            DNAEditUI.This.DragStartQuickIndex = UInt16.MaxValue;
            DNAEditUI.This.CloseItemShortTip();
            DeleteBtn.SetActive(false);
            UpdateIconAlpha();
        }

        bool IsInSlot()
        {
            // A card counts as in a slot when its id appears among the values of the current
            // formula's dictionary.
            return DNAManager.GetFormulaDict(DNAManager.This.CurFormulaIndex).ContainsValue(CardId);
        }

        public void UpdateIconAlpha()
        {
            // Tint priority: a visible delete button (a hovered, filled cell) gives full white,
            // then the in-slot colour, then the default. The background checks hover first, then
            // slot use.
            Icon.color = DeleteBtn.activeSelf ? Color.white :
                IsInSlot() ? InSlotIconColor : DefaultIconColor;
            Bg.sprite = MouseInIndex == Index ? BgMouseIn :
                IsInSlot() ? BgInSlot : BgDefault;
        }
        public void UpdateItem()
        {
            CardId = DNAManager.GetQuickItem(Index);
            if (CardId != 0)
            {
                Icon.sprite = CustomResources.Load<Sprite>(DataBase.ConfigCards.getTexture((int)CardId));
                Icon.gameObject.SetActive(true);

                // 调整图标缩放
                int size = GetSize();
                // Smaller cards get a larger scale: size 1 uses 140/290 (about 0.48), size 2 uses
                // 100/290 (about 0.34), and size 3 uses 80/290 (about 0.28).
                if (size == 1)
                    Icon.transform.localScale = Vector3.one * 140f / 290f;
                else if (size == 2)
                    Icon.transform.localScale = Vector3.one * 100f / 290f;
                else
                    Icon.transform.localScale = Vector3.one * 80f / 290f;
            }
            else
            {
                Icon.gameObject.SetActive(false);
            }

            // Only the hovered cell shows the delete button, and only when it holds a card.
            if (MouseInIndex == Index)
            {
                DeleteBtn.SetActive(CardId != 0);
            }
            else
            {
                DeleteBtn.SetActive(false);
            }

            UpdateIconAlpha();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DNAEditUI.This.CancelDropDownMenu();
            DNAEditUI.This.CancelEditPage();
            if (!DNAEditUI.This.IsDrag() && eventData.pointerId == PointerInputModule.kMouseLeftId && CardId != 0)
            {
                // Passes UInt16.MaxValue where DNASlot passes its own index.
                DNAEditUI.This.StartDrag(CardId, UInt16.MaxValue);
            }
            else
            {
                // Reached for a right or middle press, an empty cell, or a press during a drag.
                DNAEditUI.This.OnPointerDown(eventData);
                DNAEditUI.This.ShowDNACardTip(CardId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            DNAEditUI.This.OnPointerUp(eventData);
        }
    }
}
