/*
 * Guard monster: sets its own Hp to zero when a target is in attack range, walks toward a
 * warn-range target, and otherwise returns to a guard position chosen once near where it stood.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiMonsterGuard : AiDoNothing
    {

        public override void Execute(AiController ai)
        {
            var target = CheckState.GetAtkTarget(ai.onwer);
            if (target != null)
            {
                ai.onwer.Hp = 0;
                return;
            }

            target = CheckState.GetWarnTarget(ai.onwer);

            if (target != null)
            {
                ai.NextMovePos = target.transform.position;
                AiController.MoveTo(ai);
                return;
            }

            if (ai.GuardPos != ai.transform.position)
            {
                // Vector3.zero marks an unset guard position, which is then chosen within ±1 of
                // the current position: from (5, 5) it lands between (4, 4) and (6, 6).
                if (ai.GuardPos == Vector3.zero)
                {
                    ai.GuardPos = ai.transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                }

                if (ai.NextMovePos != ai.GuardPos)
                {
                    ai.NextMovePos = ai.GuardPos;
                }
                AiController.MoveTo(ai);
            }
        }
    }
}
