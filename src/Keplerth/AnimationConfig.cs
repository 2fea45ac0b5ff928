/*
 * Four animation settings numbered 0 to 3, with None (0) as the default.
 */
using UnityEngine;

namespace Keplerth
{
    public enum AnimationConfig
    {
        None,
        WM69Ani1,
        MatthewDoorAni,
        DyingV
    }
}
