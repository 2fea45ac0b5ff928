/*
 * Hits a Character entering the trigger for 19 creature damage tagged as a trap hit. Force 106
 * characters are skipped unless IsPlayerSet.
 */
using DataBase;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class Trap2Effect : MonoBehaviour
    {
        WeaponAttack wa;
        public bool IsPlayerSet;
        private void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 19;
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = collision.gameObject.GetComponent<Character>();

            if (!IsPlayerSet && character != null && character.Force == 106)
            {
                return;
            }

            if (character != null)
            {
                // Damage needs the WalkBox within 0.32 units of this object at the moment of
                // entry. A character that enters farther away takes nothing until it exits and
                // enters again.
                if(Vector2.Distance(transform.position, character.WalkBox.transform.position) < 0.32f)
                    collision.gameObject.GetComponent<Character>().Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");
            }
        }
    }
}
