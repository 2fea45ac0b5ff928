/*
 * Damages characters whose WalkBox enters the trigger. Each entry deals a fixed 8 creature damage
 * tagged as a trap hit, and the poison-trap tag is added when IsPlayerSet.
 */
using DataBase;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class Trap10Effect : MonoBehaviour
    {
        public Trap10Base Trap10;
        WeaponAttack wa;
        public bool IsPlayerSet;
        void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 8;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only colliders named WalkBox count. The Character is looked up from the collider's
            // parent upward.
            if (collision.gameObject.name != "WalkBox")
                return;

            Character t = collision.transform.parent.GetComponentInParent<Character>();
            if (t != null)
            {
                var box = t.GetComponent<BoxCollider2D>();
                // Characters whose BoxCollider2D is missing or disabled are skipped.
                if (box == null || !box.enabled)
                    return;
                var typeExt = HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap);
                if (IsPlayerSet)
                    typeExt = HitTypeExt.AddHitTypeExt(typeExt, HitTypeExtEnum.IsPoisonTrap);
                t.Hit(null, wa, null, typeExt, "Particle/Perferb/HitParticle/Default");
            }
        }
    }
}
