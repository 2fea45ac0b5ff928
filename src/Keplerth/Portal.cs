/*
 * PortalItemState has Default 0 and Edit 1, and PortalTipState has six tip states numbered 0 to 5.
 */
using UnityEngine;
namespace Keplerth
{
    public enum PortalItemState
    {
        Default,
        Edit
    }

    public enum PortalTipState
    {
        Select,
        CurrentLocation,
        Destination,
        Rename,
        Starred,
        Unstarred
    }
}
