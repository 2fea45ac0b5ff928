/*
 * Shows the short info panel for a fixed item when the pointer enters, and hides it when the
 * pointer leaves. SetItemData must be called first to build the item from an id with a count of 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Keplerth
{
    public class CraftShowItemInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {

        public ItemData Item;
        #region IPointerEnterHandler interface
        public void SetItemData(int id)
        {
            Item = new ItemData(id, 1, false);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Nothing is shown while the second hand-craft result image is active or before
            // SetItemData has given an item.
            if (!Config.BagInfoScript.handCraftResultImg[1].activeSelf && Item != null)
            {
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().ItemShowInfo(Item, false);
            }
        }
        #endregion
        #region IPointerExitHandler interface
        public void OnPointerExit(PointerEventData eventData)
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
        #endregion
    }
}
