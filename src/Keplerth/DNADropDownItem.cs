/*
 * One entry of the DNA filter drop-down. On enable it resets the highlight, shows the check icon
 * when its DNAUnlockType matches DNAEditUI's selection, and sets its label. Hover toggles the
 * highlight, and a click reports the type to DNAEditUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNADropDownItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Color DefaultColor, HightLightColor;
        public Text text;
        public GameObject HighLightBg, Icon;
        public int DNAUnlockType = -1;

        private void OnEnable()
        {
            text.color = DefaultColor;
            HighLightBg.SetActive(false);
            Icon.SetActive(DNAEditUI.This.SelectedDNAUnlock == DNAUnlockType);
            // Types -1, 1, 0 and 2 each map to a label, and any other value keeps the current
            // text.
            if (DNAUnlockType == -1)
            {
                text.text = Config.GetLangText("UIDNA109");
            }
            else if (DNAUnlockType == 1)
            {
                text.text = Config.GetLangText("UIDNA110");
            }
            else if (DNAUnlockType == 0)
            {
                text.text = Config.GetLangText("UIDNA104");
            }
            else if (DNAUnlockType == 2)
            {
                text.text = Config.GetLangText("UIDNA113");
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            text.color = HightLightColor;
            HighLightBg.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            text.color = DefaultColor;
            HighLightBg.SetActive(false);
        }

        public void OnClick()
        {
            DNAEditUI.This.ClickDropDownItem(DNAUnlockType);
        }
    }
}
