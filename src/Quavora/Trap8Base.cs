/*
 * Keeps the placement object given to SetState and passes the player-set flag to TrapEffect.
 * PlacementHit then deals 2 ToBuild damage to that placement through its IFightTarget.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap8Base : MonoBehaviour
    {
        private GameObject placement;

        public Trap8Effect TrapEffect;
        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            placement = g;
        }

        public void PlacementHit()
        {

            // A new WeaponAttack is made on each call, with only ToBuild set and every other field
            // left at 0.
            WeaponAttack wa = new WeaponAttack();
            wa.ToBuild = 2;
            placement.GetComponent<IFightTarget>().Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");
        }

    }
}
