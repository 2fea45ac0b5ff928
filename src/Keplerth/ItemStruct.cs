namespace Keplerth
{
    /// <summary>
    /// Item sub-type numbers (ConfigItem.ItemType, ItemData.subType) as the equipment bar reads
    /// them. The three armour pieces are 16 to 18 and go to slots 0 to 2 (subType - 16); both
    /// ammunition kinds share slot 3; accessories fill slots 5 to 7.
    /// </summary>
    public static class ItemStruct
    {
        public static class SubType
        {
            public const int Equip_Helmet = 16;
            public const int Equip_Chestplate = 17;
            public const int Equip_Leggings = 18;
            public const int Equip_Accessories = 19;
            /// <summary>
            /// Type-2 weapons shoot these (Weapon.FindBullteInBag(102)).
            /// </summary>
            public const int Equip_SpacesuitBullet = 102;
            /// <summary>
            /// Guns shoot these (Weapon.FindBullteInBag(103)).
            /// </summary>
            public const int Equip_Bullet = 103;
        }
    }
}
