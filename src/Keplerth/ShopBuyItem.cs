/*
 * Shows the shared item tooltip with this entry's ItemData while the pointer is over it, and hides
 * the tooltip when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Keplerth;

namespace Keplerth
{
    /// <summary>
    /// 商店购买物品
    /// </summary>
    public class ShopBuyItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public ItemData ItemData;
        public void SetItemData(ItemData data)
        {
            this.ItemData = data;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().ItemShowInfo(this.ItemData,false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            //离开时隐藏
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        /// <summary>
        /// Also hides the tooltip when this entry is disabled, so the tooltip does not stay open if
        /// the entry disappears while hovered.
        /// </summary>
        private void OnDisable()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
