/*
 * The lowercase gameObject and transform match members every Unity Component already has, so a
 * MonoBehaviour meets this contract without extra code.
 */
using UnityEngine;

namespace Keplerth
{
    public interface IRangeTarget
    {
        GameObject gameObject { get; }
        Transform transform { get; }
    }
}
