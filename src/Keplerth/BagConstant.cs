
namespace Keplerth
{
    /// <summary>
    /// None is 0, so the default shows no tip.
    /// </summary>
    public enum BagTipState
    {
        None,
        LockQuickBar,
        UnlockQuickBar,
        SortBag,
        MoveToNearChests,
        SortChest,
        MoveSameToChest,
        MoveToChest,
        MoveToBag
    }

    /// <summary>
    /// SeldarioChest is -1 and BigBag 0; ChestBegin is 2 and the start of chest bag numbers.
    /// </summary>
    public enum BagType
    {
        SeldarioChest = -1,
        BigBag = 0,
        EquipBag,
        ChestBegin
    }
}
