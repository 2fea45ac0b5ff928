/*
 * Ranged form of AiMonster: it uses in-sight attack targets and the AttackInSight state where
 * AiMonster uses Attack, and GetWarnTarget instead of the fixed lookup, with the same priority
 * order. Leaving the idle state comes from AiMonster.RandomAction.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiMonsterShooter : AiMonster
    {
        public override void OnHit(AiController ai, Character target)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // While shooting, a hit does not change target; otherwise the attacker becomes
            // LastTarget and MoveTo chases it.
            if (ai.CurState != ActionStateType.AttackInSight)
            {
                ai.IsOnHit = true;
                ai.OnHitSecs = 0;
                ai.LastTarget = target;

                ai.CurState = ActionStateType.MoveTo;

                if (ai.onwer.gameObject.layer == target.gameObject.layer)
                {
                    ai.onwer.AttackRange.layer = 21;
                }
            }
        }

        public override void Execute(AiController ai)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // AttackInSight is held as is; no new target is chosen while in it.
            if (ai.CurState == ActionStateType.AttackInSight)
            {
                return;
            }

            var target = CheckState.GetInSightAtkTarget(ai.onwer);
            if (target != null)
            {
                if (UseSkill(ai, target))
                {
                    return;
                }

                ai.CurState = ActionStateType.AttackInSight;
                return;
            }

            // While chasing, only LastTarget is retried with UseSkill; no new warn target is
            // looked up.
            if (ai.CurState != ActionStateType.MoveTo)
            {
                target = CheckState.GetWarnTarget(ai.onwer);

                if (target != null)
                {
                    if (UseSkill(ai, target))
                    {
                        return;
                    }

                    ai.CurState = ActionStateType.MoveTo;
                    return;
                }
            }
            else
            {
                if (UseSkill(ai, ai.LastTarget))
                {
                    return;
                }
            }

            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }

            RandomAction(ai);
        }
    }
}
