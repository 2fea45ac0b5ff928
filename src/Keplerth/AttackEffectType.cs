/*
 * Three attack effect kinds numbered 0 to 2, with None (0) as the default.
 */
using UnityEngine;
using Mirror;
using ProtoBuf;

namespace Keplerth
{
    public enum AttackEffectType
    {
        None,
        RemoteAttack,
        RemoteCritical,
    }
}
