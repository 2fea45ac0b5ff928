/*
 * Trigger for the Trap11 placement. It calls Trap11.PlacementHit at most once per instance,
 * guarded by IsStart, and decides which colliders may set it off.
 */
using UnityEngine;

namespace Keplerth
{
    public class Trap11Effect : MonoBehaviour
    {
        //管理类
        public Trap11Base Trap11;

        public bool IsPlayerSet;

        bool IsStart = false;
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Transform parent = collision.transform.parent;
            Character character = null;
            if (parent != null)
            {
                character = parent.GetComponent<Character>();
            }
            // When not player-set, a Character on the collider's parent blocks the trigger unless
            // it is a player or has AnimalData with OnwerType 1. A collider with no such parent
            // passes this check.
            if (!IsPlayerSet && character != null)
            {
                if (!character.IsPlayer)
                {
                    if (character.AnimalData == null || character.AnimalData.OnwerType != 1)
                        return;
                }
            }

            // A non-WalkBox collider triggers only through a Character on itself that has a
            // PetOnwer. A WalkBox triggers for its parent character, provided that character's
            // BoxCollider2D is present and enabled.
            if (collision.gameObject.name != "WalkBox")
            {
                Character c = collision.GetComponent<Character>();
                if (c != null)
                {
                    if (c.PetOnwer != null)
                    {
                        if (!IsStart)
                            Trap11.PlacementHit();
                        IsStart = true;
                    }
                }
            }
            else
            {
                if (character != null)
                {
                    var box = character.GetComponent<BoxCollider2D>();
                    if (box == null || !box.enabled)
                        return;
                    if (!IsStart)
                        Trap11.PlacementHit();
                    IsStart = true;
                }
            }
        }
    }
}
