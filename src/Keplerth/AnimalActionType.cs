using UnityEngine;
using Kilo.Framework.GameEvent;
using ProtoBuf;
using Core.Util;
using Saber.Unity;
using Mirror;

namespace Keplerth
{
    /// <summary>
    /// DoNothing = 0 is the default action.
    /// </summary>
    public enum AnimalActionType
    {
        DoNothing = 0,
        Follow,
        Stand,
        Free,
        Horse,
        WaitDefend,
        OtherFollow,
        OtherHorse
    }
}
