using Mirror;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// None is -1 and Other is 0, so 0 is a real subtype; Meat = 1 is declared before Other but the
    /// values decide order, not the declaration.
    /// </summary>
    public enum ItemSubType
    {
        None = -1,
        Meat = 1,
        Other = 0,
        Meal = 5,
        Armour = 16,
        Hand = 17,
        Shoes = 18,
        Accessories = 19,
        Terrain = 40,
        Plant = 43,
        MushroomSeed = 48,
        Shovel = 50,
        Stair = 53,
        Cage = 54,
        Collar = 56,
        ShopCage = 59,
        Arrow = 102,
        Bullet = 103,
        Medicine = 104,
        BaseTerrain = 997,
        WorldClue = 998,
        Money = 999,
        // Names the equipment-bar check (BaseBagItem.IsCanPutEquipIn) uses for its slots; the
        // values are the sub-types those slots take (see BaseBag.AutoMoveEquipItem).
        Weapon = Armour,
        Helmet = Hand,
        Armor = Shoes,
        Azure = Accessories,
        Ship = Arrow,
        Pet = Bullet
    }

    /// <summary>
    /// Values skip 3, so nothing maps to 3.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        Food = 1,
        Weapon = 2,
        Placement = 4,
        Equip = 5,
        Usable = 6,
        UseToCreature = 7,
        NoneProgressUsable = 8,
        // ConfigItem.Type values under the names BagInfo.ChooseItem uses.
        UsableItem = Usable,
        UseToCreatureItem = UseToCreature,
        ProgressUsableItem = NoneProgressUsable,
        // ConfigItem.ItemType (sub-type) values that BagInfo compares against.
        Meat = (int)ItemSubType.Meat,
        Medicine = (int)ItemSubType.Medicine
    }
}
