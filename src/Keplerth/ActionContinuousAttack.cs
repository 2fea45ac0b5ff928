/*
 * Keeps a creature firing at its last target each tick, tracking the target while it can be
 * reached. After five seconds of continuous fire with no clear path, it either fires at the
 * remembered position for up to 30 seconds or gives up and switches to move-and-attack.
 * SkillParams.GatlinContinuousSec holds the firing time and is reset on every exit.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionContinuousAttack : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
            IFightTarget target = ai.LastTarget;
            // A target the warn filter rejects ends the action at once.
            if(ai.onwer.Warn.filterTarget(target)==false)
            {
                ai.SkillParams.GatlinContinuousSec = 0;
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            ai.SkillParams.GatlinContinuousSec += Time.deltaTime;
            //持续开枪5秒后，不可见目标
            if (ai.SkillParams.GatlinContinuousSec > 5f
            && CheckState.CheckCanGo(ai.transform.position, target.transform.position) == false)
            {
                //如果超过一个视野，放弃攻击
                if (Vector2.Distance(ai.transform.position, target.transform.position) > 10)
                {
                    StopAttack(ai);
                    return;
                }
                //不可见目标时，向上一个位置开枪
                if (CheckState.CheckArcherCanAtk(
                    ai.onwer.CharacterModel.hand.transform.position,
                    ai.SkillParams.LastTargetPos) == false
                    && ai.SkillParams.GatlinContinuousSec < 30f)
                {
                    Attack(ai, ai.SkillParams.LastTargetPos);
                    return;
                }
                //转入到追踪状态去
                StopAttack(ai);
                return;
            }
            ai.LastTargetInSightPos = target.transform.position;
            // The target is cast to Character here, and aiming at its hand also stores that point
            // as LastTargetPos through Attack.
            Attack(ai, ((Character)target).CharacterModel.hand.transform.position);
        }

        static void StopAttack(AiController ai)
        {
            ai.SkillParams.GatlinContinuousSec = 0;
            ai.IsOnHit = true;
            ai.OnHitSecs = 0;
            // Setting the sight tick back by TrackTicks makes the last sighting look that many
            // ticks old.
            ai.LastTargetInSightTicks = Config.WorldTicks - AiHumanoid.TrackTicks;
            ai.CurState = ActionStateType.HumanoidMoveAndAttack;
        }

        static void Attack(AiController ai, Vector3 pos)
        {
            ai.SkillParams.LastTargetPos = pos;
            ai.onwer.PlayAttack(ai.SkillParams.LastTargetPos);
        }
    }
}
