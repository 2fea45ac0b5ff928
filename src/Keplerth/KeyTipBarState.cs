/*
 * Four tip-bar states numbered 0 to 3; here None (0) and Default (1) are different values.
 */
using UnityEngine;

namespace Keplerth
{
    public enum KeyTipBarState
    {
        None,
        Default,
        Edit,
        Delete
    }
}
