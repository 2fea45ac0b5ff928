/*
 * Base state logic for humanoid fighters: OnHit and Execute both record a target and move into
 * HumanoidMoveAndAttack, after which every tick hands LastTarget to UseSkill. Subclasses override
 * UseSkill, IsUsingSkill and RandomAction to change which skill fires, what pauses the logic and
 * how the idle state is left.
 */
namespace Keplerth
{
    public class AiHumanoid : AiDoNothing
    {
        /// <summary>
        /// Tick window OnHit uses to count an attacker as recently seen.
        /// </summary>
        public static long TrackTicks = 50;
        public override void OnHit(AiController ai, Character target)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // Hits during a skill, a Stop or the owner's own attack are ignored, so the current
            // action is not interrupted.
            if (ai.onwer.IsAttacking())
            {
                return;
            }

            ai.IsOnHit = true;
            ai.OnHitSecs = 0;
            ai.LastTarget = target;
            ai.LastTargetInSightPos = target.transform.position;
            // LastTargetInSightTicks is raised to at least WorldTicks - 50 but never lowered: at
            // WorldTicks 1000 a stored 900 becomes 950, while a stored 980 stays.
            if (ai.LastTargetInSightTicks < Config.WorldTicks - TrackTicks)
            {
                ai.LastTargetInSightTicks = Config.WorldTicks - TrackTicks;
            }

            // The Alert mind starts only on entering the state, not on every later hit.
            if (ai.CurState != ActionStateType.HumanoidMoveAndAttack)
            {
                ai.onwer.CharacterMind.StartMind(MindEnum.Alert);
                ai.CurState = ActionStateType.HumanoidMoveAndAttack;
            }

            if (ai.onwer.gameObject.layer == target.gameObject.layer)
            {
                ai.onwer.AttackRange.layer = 21;
            }
        }

        public override void Execute(AiController ai)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // Once engaged, UseSkill is tried every tick with the stored target and its result is
            // ignored, so the state holds.
            if (ai.CurState == ActionStateType.HumanoidMoveAndAttack)
            {
                UseSkill(ai, ai.LastTarget);
                return;
            }

            var target = CheckState.GetInSightWarnTarget(ai.onwer);
            if (target != null)
            {
                ai.IsOnHit = true;
                ai.OnHitSecs = 0;
                ai.LastTarget = target;
                ai.LastTargetInSightPos = target.transform.position;
                // A target found by sight gets the current tick, whereas OnHit only guarantees the
                // tracking window.
                ai.LastTargetInSightTicks = Config.WorldTicks;

                ai.onwer.CharacterMind.StartMind(MindEnum.Shock);


                if (!UseSkill(ai, ai.LastTarget))
                {
                    ai.CurState = ActionStateType.HumanoidMoveAndAttack;
                }

                return;
            }

            // Only an idle AI starts a random action; any other state keeps running.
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
