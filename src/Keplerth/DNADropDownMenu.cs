/*
 * Header of the DNA filter drop-down. The title is the UIDNA108 prefix plus the label of the
 * current selection. Three icons show its state: DropIcon1 for idle and closed, DropIcon2 for
 * hovered and closed, DropIcon3 for open. Clicking toggles MenuPanel and cancels DNAEditUI's edit
 * page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNADropDownMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Color DefaultColor, HighLightColor;
        public GameObject DefaultBg, HighLightBg;
        public Text Title;
        public GameObject DropIcon1, DropIcon2, DropIcon3, MenuPanel;

        private void OnEnable()
        {
            Title.color = DefaultColor;
            MenuPanel.SetActive(false);
            DropIcon1.SetActive(true);
            DropIcon2.SetActive(false);
            DropIcon3.SetActive(false);
            DefaultBg.SetActive(true);
            HighLightBg.SetActive(false);
            UpdateTitle();
        }
        public bool IsMenuActive()
        {
            return MenuPanel.activeSelf;
        }

        /// <summary>
        /// Reuses OnClick, so closing also updates the icons and cancels the edit page.
        /// </summary>
        public void CloseMenu()
        {
            if (MenuPanel.activeSelf)
            {
                OnClick();
            }
        }

        public void UpdateTitle()
        {
            // The selection -1 and any unrecognized value fall back to the UIDNA109 label.
            string content = Config.GetLangText("UIDNA109");
            if (DNAEditUI.This.SelectedDNAUnlock == 1)
            {
                content = Config.GetLangText("UIDNA110");
            }
            else if (DNAEditUI.This.SelectedDNAUnlock == 0)
            {
                content = Config.GetLangText("UIDNA104");
            }
            else if (DNAEditUI.This.SelectedDNAUnlock == 2)
            {
                content = Config.GetLangText("UIDNA113");
            }
            Title.text = string.Format("{0}{1}", Config.GetLangText("UIDNA108"), content);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Title.color = HighLightColor;
            DefaultBg.SetActive(false);
            HighLightBg.SetActive(true);
            DropIcon1.SetActive(false);
            DropIcon2.SetActive(!MenuPanel.activeSelf);
            DropIcon3.SetActive(MenuPanel.activeSelf);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Title.color = DefaultColor;
            DefaultBg.SetActive(true);
            HighLightBg.SetActive(false);
            // Leaving the header shows DropIcon1 when closed and DropIcon3 when open.
            DropIcon1.SetActive(!MenuPanel.activeSelf);
            DropIcon2.SetActive(false);
            DropIcon3.SetActive(MenuPanel.activeSelf);
        }

        public void OnClick()
        {
            MenuPanel.SetActive(!MenuPanel.activeSelf);
            // The pointer is over the header when it is clicked, so the icons take their hovered
            // form: DropIcon2 if now closed, DropIcon3 if now open.
            DropIcon1.SetActive(false);
            DropIcon2.SetActive(!MenuPanel.activeSelf);
            DropIcon3.SetActive(MenuPanel.activeSelf);
            DNAEditUI.This.CancelEditPage();
        }
    }
}
