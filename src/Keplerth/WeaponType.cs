/*
 * Weapon kinds with explicit, consecutive values from None = 0 to Other = 19, so each number stays
 * fixed even if members are reordered.
 */
using UnityEngine;
using ProtoBuf;
using Mirror;

namespace Keplerth
{
    public enum WeaponType
    {
        None = 0,
        Melee = 1,
        Bow = 2,
        Gun = 3,
        Energy = 4,
        Bullet = 5,
        Missile = 6,
        Musket = 7,
        Drill = 8,
        Laser = 9,
        Exploed = 10,
        NormalGun = 11,
        GatlingGun = 12,
        MucusLauncher = 13,
        Axe = 14,
        Pickaxe = 15,
        Sword = 16,
        Spear = 17,
        Dagger = 18,
        Other = 19
    }
}
