/*
 * BuffTypeIndex and EquipTypeIndex give the eight equipment slots the same numbers, 0 to 7, so a
 * slot converts between them by value; BuffTypeIndex also adds None = -1 and Weapon = 100, both
 * outside that range.
 */
using UnityEngine;
using ProtoBuf;
using Mirror;
using Quavora;

namespace Keplerth
{
    public enum BuffTypeIndex
    {
        None = -1,
        Armour,
        Hand,
        Shoes,
        Bullet,
        Clothes,
        Accessories0,
        Accessories1,
        Accessories2,
        /// <summary>
        /// At 100, Weapon stays clear of the slot numbers 0 to 7.
        /// </summary>
        Weapon = 100
    }
    public enum EquipTypeIndex
    {
        Armour = 0,
        Hand,
        Shoes,
        Bullet,
        Clothes,
        Accessories0,
        Accessories1,
        Accessories2,
    }
}
