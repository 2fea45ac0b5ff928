using UnityEngine;
using Core.Util;
using Kilo.Framework.GameEvent;
using Saber.Unity;
using Saber.GameEvent;
using Mirror;
using ProtoBuf;
using KeplerthClient;

namespace Keplerth
{
    /// <summary>
    /// None is 0, the default for an unset field.
    /// </summary>
    public enum AttackEffectType
    {
        None,
        RemoteAttack,
        RemoteCritical,
    }
}
