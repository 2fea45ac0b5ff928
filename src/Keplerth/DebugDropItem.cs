/*
 * When editing ends, drops the item whose id is typed into itemIdText at the player's position.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;

namespace Keplerth
{
    public class DebugDropItem : MonoBehaviour
    {
        public InputField itemIdText;
        public void EndEdit()
        {
            // Non-numeric text throws FormatException. An id that ConfigItem does not know drops
            // nothing.
            int itemId = int.Parse(itemIdText.text);

            if (ConfigItem.get(itemId) != null)
            {
                ItemData item = new ItemData(itemId, 999, true, 0);
                Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
            }
        }

    }
}
