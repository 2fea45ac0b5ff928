/*
 * Handles two kinds of entry into the trap's trigger. A collider not named "WalkBox" counts only
 * if it carries a Character with a PetOnwer. A "WalkBox" counts if its parent holds a Character
 * with an enabled BoxCollider2D. In both cases buff 137 is attached, the linked Trap9Base removes
 * the placement, and a player-set trap adds one to GoblinBearTrapHitCount.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap9Effect : MonoBehaviour
    {
        public Trap9Base Trap9;
        public bool IsPlayerSet;

        WeaponAttack wa;


        void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 3;
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.name != "WalkBox")
            {
                Character petc = collision.GetComponent<Character>();

                if (petc != null)
                {
                    if (petc.PetOnwer != null)
                    {
                        petc.GetComponent<BuffControl>().AttachBuff(137, BuffTypeIndex.None, false, 0);
                        Trap9.PlacementHit(petc.transform);

                        if (IsPlayerSet)
                            Achievement.SetAchievement(AchievementType.GoblinBearTrapHitCount, 1);
                    }

                }
                // Every collider not named "WalkBox" stops here, whether or not it was a pet.
                return;
            }

            Transform root = collision.transform.parent;
            // The Character must be on the parent itself, not on a higher ancestor.
            Character c = root.GetComponent<Character>();
            if (c != null)
            {
                BoxCollider2D box = c.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled)
                {
                    return;
                }

           

                    c.GetComponent<BuffControl>().AttachBuff(137, BuffTypeIndex.None, false, 0);

                    // A character with a HorseOnwer also passes buff 137 to that object.
                    if (c.HorseOnwer != null)
                    {
                        c.HorseOnwer.GetComponent<BuffControl>().AttachBuff(137, BuffTypeIndex.None, false, 0);
                    }

                    Trap9.PlacementHit(root);
                    if (IsPlayerSet)
                        Achievement.SetAchievement(AchievementType.GoblinBearTrapHitCount, 1);

            }
        }


    }
}
