/*
 * Stores the Weapon that a fire object belongs to; WeaponHit fetches it through BindWeapon when
 * its own object has no Weapon, and the direct variant adds integer target coordinates.
 */
using Mirror;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// 不同的远程武器激光等有绑定脚本
    /// 这个只是为了实现射击效果，没有逻辑
    /// </summary>
    public class WeaponFire : MonoBehaviour
    {
        public Weapon Weapon;
        void Start()
        {
        }
        public Weapon BindWeapon()
        {
            return Weapon;
        }
    }
    public class DirectWeaponFire : WeaponFire
    {
        public int TargetX;
        public int TargetY;
    }
}
