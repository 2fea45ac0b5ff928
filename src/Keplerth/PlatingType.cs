using UnityEngine;
using Kilo.Framework.GameEvent;
using Core.Util;

namespace Keplerth
{
    /// <summary>
    /// Buff is 0.
    /// </summary>
    public enum PlatingType
    {
        Buff,
        Durability
    }
}
