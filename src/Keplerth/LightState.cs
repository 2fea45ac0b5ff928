using Core.Util;
using Saber.Unity;
using UnityEngine;
using Kilo.Framework.GameEvent;

namespace Keplerth
{
    /// <summary>
    /// States cycle ToLight, Light, ToDark, Dark.
    /// </summary>
    public enum LightState
    {
        ToLight,
        Light,
        ToDark,
        Dark
    }
}
