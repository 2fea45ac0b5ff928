/*
 * A filter button for a DNA type and point count. It counts as selected when DNAEditUI's
 * SelectedDNAType and SelectedDNACount both match its own DNAType and PointCount. Tween animates
 * selection between 0 and 1: each frame it moves toward 1 when selected and toward 0 otherwise, at
 * 1/TypeTweenSpeed per second. UpdateBg maps Tween to the selected background's alpha and to a
 * preferred width from 50 to 80. The icon shows its hover look while the button is selected or
 * hovered. A left press without a drag selects the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNATypeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public GameObject MouseIn;
        public GameObject MouseOut;
        public GameObject SelectedBg;
        public GameObject UnselectBg;
        public int DNAType;
        public int PointCount;

        /// <summary>
        /// Reset in OnDisable so a hover does not survive the button being hidden.
        /// </summary>
        private bool IsMouseIn = false;
        private float Tween = 0;

        void OnEnable()
        {
            GetComponent<CustomTip>().Content = GetTipContent();
            // Snaps to the end state when enabled, so no animation plays on open.
            Tween = DNAEditUI.This.SelectedDNAType == DNAType && DNAEditUI.This.SelectedDNACount == PointCount ? 1 : 0;
            UpdateBg();
        }

        void OnDisable()
        {
            IsMouseIn = false;
        }

        /// <summary>
        /// Returns the translated tip text, which OnEnable assigns to the tip directly.
        /// </summary>
        string GetTipContent()
        {
            // A PointCount of -1 picks the tip by DNAType, with DNAType -1 handled first; any
            // other PointCount picks it by count, 1 through 8.
            if(PointCount == -1)
            {
                if (DNAType == -1)
                    return Config.GetLangText("UIDNA51");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Master)
                    return Config.GetLangText("UIDNA54");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Attack)
                    return Config.GetLangText("UIDNA52");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Shield)
                    return Config.GetLangText("UIDNA53");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Victory)
                    return Config.GetLangText("UIDNA57");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.IonSkin)
                    return Config.GetLangText("UIDNA59");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Defence)
                    return Config.GetLangText("UIDNA56");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Rebount)
                    return Config.GetLangText("UIDNA58");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Assistance)
                    return Config.GetLangText("UIDNA55");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Wealth)
                    return Config.GetLangText("UIDNA60");
                if (DNAType == (int)DNADesignerInfo.DNADesignerType.Resist)
                    return Config.GetLangText("UIDNA61");
                // default(...) is the enum's zero value; because it is checked last, it applies
                // only if no named member above has the value zero.
                if (DNAType == (int)default(DNADesignerInfo.DNADesignerType))
                    return Config.GetLangText("UIDNA99");
            }
            else
            {
                if (PointCount == 1)
                    return Config.GetLangText("UIDNA62");
                if (PointCount == 2)
                    return Config.GetLangText("UIDNA63");
                if (PointCount == 3)
                    return Config.GetLangText("UIDNA64");
                if (PointCount == 4)
                    return Config.GetLangText("UIDNA65");
                if (PointCount == 5)
                    return Config.GetLangText("UIDNA66");
                if (PointCount == 6)
                    return Config.GetLangText("UIDNA67");
                if (PointCount == 7)
                    return Config.GetLangText("UIDNA68");
                if (PointCount == 8)
                    return Config.GetLangText("UIDNA69");
            }
            // Any unmatched combination gives an empty tip.
            return string.Empty;
        }

        void Update()
        {
            if(DNAEditUI.This.SelectedDNAType == DNAType && DNAEditUI.This.SelectedDNACount == PointCount)
            {
                // Returns early once Tween reaches its end, so UpdateBg does not run every frame
                // while idle.
                if (Tween >= 1)
                    return;
                // For example, with TypeTweenSpeed at 0.25 and 60 frames per second, each frame
                // adds about 0.067, reaching 1 in about 0.25 seconds.
                Tween += Time.deltaTime / DNAEditUI.This.TypeTweenSpeed;
                if (Tween > 1)
                    Tween = 1;
            }
            else
            {
                if (Tween <= 0)
                    return;
                Tween -= Time.deltaTime / DNAEditUI.This.TypeTweenSpeed;
                if (Tween <= 0)
                    Tween = 0;
            }
            UpdateBg();
        }

        public void Show()
        {
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            if(DNAEditUI.This.SelectedDNAType == DNAType && DNAEditUI.This.SelectedDNACount == PointCount)
            {
                MouseIn.SetActive(true);
                MouseOut.SetActive(false);
                return;
            }
            MouseIn.gameObject.SetActive(IsMouseIn);
            MouseOut.gameObject.SetActive(!IsMouseIn);
        }

        public void UpdateBg()
        {
            SelectedBg.GetComponent<Image>().color = new Color(1, 1, 1, Tween);
            // Width is 50 at Tween 0, 65 at 0.5 and 80 at 1.
            SelectedBg.GetComponent<LayoutElement>().preferredWidth = 50 + 30 * Tween;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            IsMouseIn = true;
            UpdateIcon();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            IsMouseIn = false;
            UpdateIcon();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DNAEditUI.This.CancelDropDownMenu();
            DNAEditUI.This.CancelEditPage();
            if (eventData.pointerId == PointerInputModule.kMouseLeftId && !DNAEditUI.This.IsDrag())
            {
                DNAEditUI.This.SelectDNAType(DNAType, PointCount);
            }
            else
            {
                // Right or middle presses, and any press during a drag, go to the editor instead.
                DNAEditUI.This.OnPointerDown(eventData);
            }
        }
    }
}
