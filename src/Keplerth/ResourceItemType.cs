namespace Keplerth
{
    /// <summary>
    /// Item sub-types (ConfigItem.ItemType) that take their stats from the weapon or armour
    /// tables. Hat, Armour and Shoe are the armour pieces of equipment slots 0 to 2.
    /// </summary>
    public enum ResourceItemType
    {
        Hat = 16,
        Armour = 17,
        Shoe = 18,
        /// <summary>
        /// Thrown weapons: they use ConfigWeapon stats but never roll an affix.
        /// </summary>
        FlyingKnife = 105,
        FlyingSword = 106,
    }
}
