/*
 * Damages any Character entering the trigger with a WeaponAttack whose ToCreatual is 10, set up in
 * Awake. When IsPlayerSet is false, characters with Force 106 are left alone.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap7Effect : MonoBehaviour
    {
        WeaponAttack wa;

        public bool IsPlayerSet;
        void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 10;
        }

        private  void OnTriggerEnter2D(Collider2D collision)
        {

            Character c = collision.gameObject.GetComponent<Character>();
            if (c == null)
                return;
            if (!IsPlayerSet)
            {
                if (c != null)
                {
                    if (c.Force == 106)
                    {
                        return;
                    }
                }
            }

            // A character gets one hit per entry into the trigger; staying inside does not repeat
            // it.
            c.Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");

        }
    }
}
