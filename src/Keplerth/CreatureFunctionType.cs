/*
 * Roles a creature can serve, numbered 0 to 9 by order; None is 0, so a default value means no
 * role.
 */
using UnityEngine;
using ProtoBuf;
using Mirror;

namespace Keplerth
{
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
