/*
 * Damages any Character that enters the trap's trigger, using a WeaponAttack with ToCreatual 12
 * built in Awake. Unless IsPlayerSet is true, characters whose Force is 106 are ignored.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap3Effect : MonoBehaviour
    {
        WeaponAttack wa;

        public bool IsPlayerSet;

        private void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 12;
        }

        private  void OnTriggerEnter2D(Collider2D collision)
        {

            Character c = collision.gameObject.GetComponent<Character>();
            if (c == null)
                return;
            if (!IsPlayerSet)
            {
                if (c.Force == 106)
                {
                    return;
                }
            }

            // Each entry into the trigger gives one hit, tagged with the IsTrap hit type.
            c.Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");

        }
    }
}
