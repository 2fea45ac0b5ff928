/*
 * Two skill kinds: None is 0 and AoePoison is 1.
 */
using UnityEngine;
using Mirror;

namespace Keplerth
{
    public enum SkillType
    {
        None,
        AoePoison
    }
}
