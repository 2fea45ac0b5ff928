/*
 * Pending item-gain tip, holding the item id and the amount gained so far.
 */
namespace Keplerth
{
    /// <summary>
    /// 获得新物品类
    /// </summary>
    public class GetNewItemTipsInfo
    {
        public int id;
        public int number;
    }
}
