/*
 * Damages characters that enter this trigger on behalf of the energy column's Master. It skips the
 * owner's force and its friendly forces, lets the target's dodge roll cancel the hit, and marks
 * the hit as remote. With no column master it uses force 106 and the friendly list that
 * DataBase.ConfigCreature returns for 5015, and the hit has no owner.
 */
using System.Linq;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class BigBeamAttack : MonoBehaviour
    {
        public GameObject MasterColumn;
        public WeaponAttack Wa;

        void OnTriggerEnter2D(Collider2D collision)
        {
            Character Master = null;
            int Force = 0;
            int[] FriendlyForces = null;
            if (MasterColumn != null && MasterColumn.GetComponent<EnergyColumn>().Master != null)
            {
                Master = MasterColumn.GetComponent<EnergyColumn>().Master;
                Force = MasterColumn.GetComponent<EnergyColumn>().Master.Force;
                FriendlyForces = MasterColumn.GetComponent<EnergyColumn>().Master.FriendlyForce;
            }
            else
            {
                Force = 106;
                FriendlyForces = DataBase.ConfigCreature.getFriendlyForce(5015);
            }

            Character target = collision.transform.GetComponent<Character>();
            // Colliders without a Character component are ignored.
            if (target != null)
            {
                if (target.Force != Force && !FriendlyForces.Contains(target.Force))
                {
                    if (Character.DodgeJudge(target))
                    {
                        return;
                    }
                    target.Hit(Master, Wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsRemoteAttack));
                }
            }
        }
    }
}
