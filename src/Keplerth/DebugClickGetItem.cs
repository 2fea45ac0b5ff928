/*
 * Debug list entry whose click drops a new ItemData for ItemID next to the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugClickGetItem : MonoBehaviour
    {
        private int itemID;
        public int ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                itemID = value;
            }
        }
        public void OnClick()
        {
            ItemData item = new ItemData(ItemID, 9999, true, 0);
            // Adding Vector3.one moves the drop point one unit along each axis from the player.
            Config.DropItems.DropItem(item, Config.PlayerObj.transform.position + Vector3.one, DropType.None);
        }
    }
}
