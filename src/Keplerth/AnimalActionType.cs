/*
 * Animal behaviour modes numbered 0 to 7 by order, with DoNothing explicitly 0 as the default.
 */
using UnityEngine;
using ProtoBuf;
using Mirror;

namespace Keplerth
{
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
