/*
 * A short-lived wave that hits only non-character targets. Show sets the master and destroys the
 * wave 2.5 seconds later. filterTarget picks friends or enemies by the master's force, and hit
 * applies the master's attack as an explosion.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class InsectBossAwakeWave : HitChecker<IFightTarget>
    {
        public bool HitEnemy;
        public bool HitFriend;
        public Character Master;
        public WeaponAttack wa;
        public int RandomDestroy;
        public bool IsExploed;

        public void Show(Character master)
        {
            Master = master;
            Invoke("DestroySelf", 2.5f);
        }

        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }
        public override bool filterTarget(IFightTarget target)
        {
            // Until Show sets a master, no target passes the filter.
            if (Master == null)
            {
                return false;
            }

            if (HitFriend && Master.Force == target.Force)
            {
                return true;
            }
            if (HitEnemy && Master.Force != target.Force)
            {
                return true;
            }
            return false;
        }

        public override void hit(IFightTarget target)
        {
            // Random.Range with ints returns 0 to 99, so RandomDestroy is the percent chance to
            // skip a target. A value of 30 skips about 30 of every 100 targets, 0 never skips, and
            // 100 always does.
            if (Random.Range(0, 100) < RandomDestroy)
            {
                return;
            }

            if (target.transform.gameObject == Master.transform.gameObject)
            {
                return;
            }

            if(target.transform.gameObject.layer == 12 && target.transform.GetComponent<TiledObject>().Tile.PlacementId == 7304)
            {
                return;
            }

            // Anything with a Character component is skipped, so only objects such as tiles take
            // damage.
            if (target.gameObject.GetComponent<Character>() != null)
            {
                return;
            }

            List<int> attachBuffs = Character.AttackAttachBuffTargetList(Master);
            target.Hit(Master, wa, attachBuffs, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsExploed));
        }
    }



}
