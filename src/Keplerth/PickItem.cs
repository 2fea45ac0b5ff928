/*
 * Holds the item data carried on the mouse cursor and its count display.
 */
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// 鼠标拿起物品
    /// </summary>
    public class PickItem : MonoBehaviour
    {
        //拿起的物品数据
        public ItemData pickItem;

        public GameObject Number;

    }

}
