/*
 * Uses the same filter and hit rules as Skill1Hit, but the owner is the Master of the Weapon in w,
 * read on every call. So w must be set, and a weapon without a master lets no target through. Hits
 * skip that owner, can be dodged, and carry the owner's attack buffs and the exploded, remote and
 * trap flags.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class Skill4Hit : HitChecker<IFightTarget>
    {
        public bool HitEnemy;
        public bool HitFriend;
        public Weapon w;
        public WeaponAttack wa;
        public bool IsExploed;
        public bool IsRemoteAttack;
        public bool IsTrap;

        void Start()
        {

        }

        public override bool filterTarget(IFightTarget target)
        {
            if (w.Master == null)
            {
                return false;
            }

            if (HitFriend && w.Master.Force == target.Force)
            {
                return true;
            }
            if (HitEnemy && w.Master.Force != target.Force)
            {
                return true;
            }

            return false;
        }

        public override void hit(IFightTarget target)
        {
            if (target.transform.gameObject == w.Master.transform.gameObject)
            {
                return;
            }

            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }

            List<int> attachBuffs = Character.AttackAttachBuffTargetList(w.Master);
            target.Hit(w.Master, wa, attachBuffs, HitTypeExt.NewHitTypeExt(IsExploed, IsRemoteAttack, IsTrap));
        }
    }
}
