/*
 * Explicit ids for specific items that are neither contiguous nor sorted (ReliveAccessoriesId 2326
 * follows RifterOutfit 2712), so no range arithmetic applies.
 */
using Mirror;
using Newtonsoft.Json;

namespace Keplerth
{
    public enum ItemIds
    {
        Nectar = 4,
        WildBoarGlands = 18,
        SeldarioJelly = 902,
        RifterOutfit = 2712,
        ReliveAccessoriesId = 2326,
        Collar = 9022,
        Cage = 6301,
        Money = 9027
    }
}
