/*
 * Hover tooltip for a portal list entry; State decides which localized hint is sent to the shared
 * short-info panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class PortalTip : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
    {
        public PortalTipState State;
        public PortalItem Item;

        /// <summary>
        /// Select shows the entry's status tip. Rename, Starred and Unstarred each show their own
        /// hint, and any other state sends an empty string.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (State == PortalTipState.Select)
            {
                this.ShowSlectTip();
                return;
            }
            string tipString = "";
            if (this.State == PortalTipState.Rename)
            {
                tipString = Config.GetLangText("UIPortal4");
            }
            else if (this.State == PortalTipState.Starred)
            {
                tipString = Config.GetLangText("UIPortal5");
            }
            else if (this.State == PortalTipState.Unstarred)
            {
                tipString = Config.GetLangText("UIPortal6");
            }
            Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().PortalTipShowInfo(tipString);
        }

        /// <summary>
        /// Leaving a Select area hides the panel. Leaving any other sub-control falls back to the
        /// entry's status tip instead of hiding it.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.State == PortalTipState.Select)
            {
                Config.GlobalDataMgr.itemShortInfo.SetActive(false);
                return;
            }
            this.ShowSlectTip();
        }

        public void ShowSlectTip()
        {
            string tipString = "";
            // The current-portal check is tested first, so an entry that is both current and
            // selected shows the current-portal text.
            if (this.Item.IsCur())
            {
                tipString = Config.GetLangText("UIPortal2");
            }
            else if (this.Item.IsSelected())
            {
                tipString = Config.GetLangText("UIPortal3");
            }
            else
            {
                tipString = Config.GetLangText("UIPortal1");
            }
            Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().PortalTipShowInfo(tipString);
        }
    }
}
