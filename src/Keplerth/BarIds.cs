/*
 * Explicit ids for four bars, consecutive from 9011 to 9014 in the order listed.
 */
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    public enum BarIds
    {
        CopperBar = 9011,
        IronBar = 9012,
        SilverBar = 9013,
        GoldBar = 9014
    }
}
