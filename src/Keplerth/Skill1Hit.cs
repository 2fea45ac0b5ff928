/*
 * Hit filter and handler for a skill owned by Master. filterTarget accepts friends or enemies by
 * comparing forces, and rejects every target while Master is unset. hit skips Master itself, lets
 * a dodge cancel the hit, and applies wa with Master's attack buffs and the hit-type flags.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class Skill1Hit : HitChecker<IFightTarget>
    {
        public bool HitEnemy;
        public bool HitFriend;
        public Character Master;
        public WeaponAttack wa;
        public bool IsExploed;
        public bool IsRemoteAttack;
        public bool IsTrap;

        void Start()
        {

        }

        public override bool filterTarget(IFightTarget target)
        {
            if(Master == null)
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
            if (target.transform.gameObject == Master.transform.gameObject)
            {
                return;
            }

            // The dodge roll is made on every call, and the attack carries the exploded, remote
            // and trap flags taken from the fields.
            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }

            List<int> attachBuffs = Character.AttackAttachBuffTargetList(Master);
            target.Hit(Master, wa, attachBuffs, HitTypeExt.NewHitTypeExt(IsExploed, IsRemoteAttack, IsTrap));
        }
    }
}
