/*
 * Mouse interaction modes numbered 0 to 9 by order, with None explicitly 0 as the default.
 */
using UnityEngine;
namespace Keplerth
{
    public enum MouseState
    {
        None = 0,
        MouseInBagButton,
        UsePlacement,
        BuildPlan,
        Food,
        HoldPlacement,
        Usable,
        UseToCreature,
        Collar,
        NoneProgressUsable
    }
}
