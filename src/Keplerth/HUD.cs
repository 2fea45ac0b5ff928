/*
 * TipsState runs none = -1, start 0, idle 1 and end 2, while the internal PriceType starts at
 * Sliver = 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public enum TipsState
    {
        none = -1,
        start,
        idle,
        end
    }

    internal enum PriceType
    {
        Sliver = 1,
        Gold
    }
}
