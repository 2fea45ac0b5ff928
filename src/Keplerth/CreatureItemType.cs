namespace Keplerth
{
    /// <summary>
    /// Item sub-types that carry a creature.
    /// </summary>
    public enum CreatureItemType
    {
        /// <summary>
        /// The shop cage (ItemSubType.ShopCage): every new one holds a random creature from
        /// ItemData.creature. The empty catching cage is ItemSubType.Cage (54).
        /// </summary>
        Cage = 59,
    }
}
