/*
 * Hovering shows Content through SelectItem's portal tip. Exiting hides both the scaled and
 * unscaled tooltip objects, since either may be visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class CustomTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public string Content;
        public void OnPointerEnter(PointerEventData eventData)
        {
            SelectItem.GetSelectItem().PortalTipShowInfo(Content);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Config.GlobalDataMgr.ItemShortInfoNoScale.SetActive(false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
