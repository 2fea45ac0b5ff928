/*
 * Two plating kinds: Buff is 0 and Durability is 1.
 */
using UnityEngine;

namespace Keplerth
{
    public enum PlatingType
    {
        Buff,
        Durability
    }
}
