using Core.Util;
using UnityEngine;
using Saber.GameEvent;
using Mirror;
using KeplerthClient;

namespace Keplerth
{
    /// <summary>
    /// None is 0.
    /// </summary>
    public enum SkillType
    {
        None,
        AoePoison
    }
}
