using UnityEngine;
using Core.Util;
using Kilo.Framework.GameEvent;
using ProtoBuf;
using Mirror;
using Saber.Unity;

namespace Keplerth
{
    /// <summary>
    /// None is 0.
    /// </summary>
    public enum CreatureFunctionType
    {
        None,
        ShopNpc,
        Pet,
        BeDyingPet,
        TalkToNpc,
        SeldarioChest,
        Miner,
        Blacksmith,
        Doctor,
        Farmer
    }
}
