/*
 * Shows the shared item tooltip while the pointer rests on a mission item slot, and hides it when
 * the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Keplerth
{
    public class MissionItemInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public int CurItemId;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // An id of 0 means the slot holds no item, so no tooltip is opened.
            if (CurItemId != 0)
            {
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().MissionItemShowInfo(gameObject,
                    CurItemId);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
