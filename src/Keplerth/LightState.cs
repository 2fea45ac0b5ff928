/*
 * Four light phases numbered 0 to 3, in the order ToLight, Light, ToDark, Dark.
 */
using UnityEngine;

namespace Keplerth
{
    public enum LightState
    {
        ToLight,
        Light,
        ToDark,
        Dark
    }
}
