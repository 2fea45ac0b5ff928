/*
 * Reacts only to colliders named "WalkBox" whose parent leads to a Character with an enabled
 * BoxCollider2D. Such a character takes 8 ToCreatual trap damage and gets buff 110 attached, and
 * the linked Trap8Base damages its own placement. A player-set trap also adds one to
 * PunjiSticksHitCount.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap8Effect : MonoBehaviour
    {
        public Trap8Base Trap8;
        public bool IsPlayerSet;

        WeaponAttack wa;

        void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 8;
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.name != "WalkBox")
            {
                return;
            }

            Transform root = collision.transform.parent;
            // GetComponentInParent also searches ancestors, so the Character may sit above root,
            // while the BuffControl is read from root itself.
            Character c = root.GetComponentInParent<Character>();
            if (c != null)
            {
                BoxCollider2D box = c.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled)
                {
                    return;
                }

                c.Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");
                root.GetComponent<BuffControl>().AttachBuff(110, BuffTypeIndex.None, false, 0);
                Trap8.PlacementHit();
                if (IsPlayerSet)
                    Achievement.SetAchievement(AchievementType.PunjiSticksHitCount, 1);

            }
        }


    }
}
