/*
 * Owns the quick bar cells. It finds the DNAQuickItem children once, numbers them in hierarchy
 * order and fans refresh calls out to them. Clean-up clears every quick item in DNAManager unless
 * a drag is active, then redraws. The button label turns white on hover and returns to
 * DefaultButtonTxtColor on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{

    public class DNAQuickItemPanel : MonoBehaviour
    {
        public Text Title;
        public Text ButtonTxt;
        public Color DefaultButtonTxtColor;
        public CustomButton CleanUpButton;

        void Awake()
        {
            CleanUpButton.OnEnter = OnButtonEnter;
            CleanUpButton.OnExit = OnButtonExit;
        }

        /// <summary>
        /// Filled lazily on first use and then cached, so children added after that call are never
        /// picked up.
        /// </summary>
        DNAQuickItem[] Items;
        public DNAQuickItem[] GetItems()
        {
            if(Items == null)
            {
                Items = GetComponentsInChildren<DNAQuickItem>();
                for (ushort i = 0; i < Items.Length; i++)
                {
                    // Each cell's Index is its position in the order GetComponentsInChildren
                    // returns, which is the index DNAManager's quick items are read by.
                    Items[i].Index = i;
                }
            }
            return Items;
        }

        void OnEnable()
        {
            Title.text = Config.GetLangText("UIDNA106");
            ButtonTxt.text = Config.GetLangText("UIDNA107");
        }

        public void OnButtonEnter(PointerEventData eventData)
        {
            ButtonTxt.color = Color.white;
        }

        public void OnButtonExit(PointerEventData eventData)
        {
            ButtonTxt.color = DefaultButtonTxtColor;
        }

        public void UpdateItems()
        {
            foreach(DNAQuickItem dqi in GetItems())
            {
                dqi.UpdateItem();
            }
        }

        public void UpdateAllIconAlpha()
        {
            foreach (DNAQuickItem dqi in GetItems())
            {
                dqi.UpdateIconAlpha();
            }
        }

        /// <summary>
        /// Every cell showing cardId is refreshed, not just the first one found.
        /// </summary>
        public void UpdateIconAlpha(uint cardId)
        {
            foreach (DNAQuickItem dqi in GetItems())
            {
                if (dqi.CardId == cardId)
                    dqi.UpdateIconAlpha();
            }
        }

        public DNAQuickItem GetItem(ushort index)
        {
            // No bounds check: an index at or beyond the cell count throws
            // IndexOutOfRangeException.
            return GetItems()[index];
        }

        public void CleanAllItems()
        {
            DNAEditUI.This.CancelDropDownMenu();
            DNAEditUI.This.CancelEditPage();
            // The menus are cancelled even when an active drag blocks the clean-up.
            if (DNAEditUI.This.IsDrag())
                return;
            DNAManager.CleanAllQuickItem();
            UpdateItems();
        }
    }
}
