/*
 * Base state logic for monsters: each tick Execute picks, in priority order, an attack-range
 * target, a warn-range target or the current chase target, offers it to UseSkill, and otherwise
 * enters Attack or MoveTo. OnHit turns an attacker into the chase target unless the monster is
 * already attacking, and EnterWarnRange only starts a shock mind.
 */
namespace Keplerth
{

    using System;
    using UnityEngine;

    [Serializable]
    public class AiMonster : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            if (target == null)
            {
                return;
            }

            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // During Attack a hit does not change target; otherwise the attacker becomes
            // LastTarget and the monster chases it.
            if (ai.CurState != ActionStateType.Attack)
            {
                ai.IsOnHit = true;
                ai.OnHitSecs = 0;
                ai.LastTarget = target;
                ai.CurState = ActionStateType.MoveTo;

                if (ai.onwer != null && ai.onwer.gameObject.layer == target.gameObject.layer)
                {
                    ai.onwer.AttackRange.layer = 21;
                }
            }

        }

        public override void EnterWarnRange(AiController ai)
        {
            if (!IsUsingSkill(ai) && ai.CurState != ActionStateType.Stop)
            {
                if (ai.CurState == ActionStateType.DoNothing || ai.CurState == ActionStateType.RandomMove)
                {
                    // The shock mind starts only in single player or on the copy with authority.
                    if (!KNetworkManager.IsMultiple() || ai.onwer.hasAuthority)
                    {
                        ai.onwer.CharacterMind.StartMind(MindEnum.Shock);
                    }
                }
            }

        }

        public override void Execute(AiController ai)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // Attack is held as is; no new target is looked up while in it.
            if (ai.CurState == ActionStateType.Attack)
            {
                return;
            }

            // An attack-range target takes priority over any warn-range target; UseSkill gets the
            // first chance, else plain Attack.
            var target = CheckState.GetAtkTarget(ai.onwer);
            if (target != null)
            {
                if (UseSkill(ai, target))
                {
                    return;
                }

                ai.CurState = ActionStateType.Attack;
                return;
            }

            // While chasing, no new warn target is searched: the monster keeps LastTarget and only
            // retries UseSkill on it.
            if (ai.CurState != ActionStateType.MoveTo)
            {
                target = CheckState.GetFixWarnTarget(ai.onwer);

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

            // Only DoNothing leads to RandomAction; RandomMove and other states keep running.
            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }

            RandomAction(ai);
        }

        public virtual void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.RandomMove;
        }
    }
}
