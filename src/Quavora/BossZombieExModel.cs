/*
 * Destroys this extra model node as soon as its master Character starts its death or is no longer
 * alive, checking every frame. Master is looked up from the sibling MonsterExModel on first use
 * and then cached.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class BossZombieExModel : MonoBehaviour
    {
        public GameObject IdleWeaponNode;
        public GameObject SkillWeaponNode;
        public GameObject ChargeHitNode;

        private Character master;
        public Character Master { get { if (master == null) { master = GetComponent<MonsterExModel>().Master; } return master; } set { master = value; } }

        void Update()
        {
            if (Master.IsPlayingDie || Master.Alive == false)
            {
                Destroy(gameObject);
            }
        }
    }
}
