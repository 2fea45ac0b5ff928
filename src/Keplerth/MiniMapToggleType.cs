/*
 * Toggle kinds numbered from None = -1; Spirit and Monnment alias MecoPortal at 0, so Stairs is 1
 * and Farmer is 6.
 */
using UnityEngine;

namespace Keplerth
{
    public enum MiniMapToggleType
    {
        None = -1,
        MecoPortal,
        Spirit = MecoPortal,
        Monnment = MecoPortal,
        Stairs,
        Lift,
        Blacksmith,
        Doctor,
        Miner,
        Farmer
    }
}
