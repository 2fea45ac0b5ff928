/*
 * Dash state with three timed phases stored on the controller. The prepare phase counts
 * QuickMovePrepareSecs up to QuickMovePrepareCD. The dash phase calls AiController.QuickMoveTo
 * while QuickMoveLastSecs is below QuickMoveLastCD. An end phase follows.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionQuickMove : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
            // Prefers the attack target, then the warn target; with neither, the AI goes idle.
            IFightTarget fightTarget = CheckState.GetAtkTarget(ai.onwer);
            if (fightTarget == null)
            {
                fightTarget = CheckState.GetWarnTarget(ai.onwer);
                if (fightTarget == null)
                {
                    ai.CurState = ActionStateType.DoNothing;
                    return;
                }
            }

            // The dash destination is captured only while the prepare timer is exactly 0, on the
            // first frame, and then stays fixed.
            if (ai.QuickMovePrepareSecs == 0f)
            {
                ai.QuickMoveTargetPos = fightTarget.transform.position;
            }

            if (ai.QuickMovePrepareSecs < ai.QuickMovePrepareCD)
            {
                ai.QuickMovePrepareSecs += Time.deltaTime;
            }
            else
            {
                ai.QuickMoveLastSecs += Time.deltaTime;
                if (ai.QuickMoveLastSecs < ai.QuickMoveLastCD)
                {
                    AiController.QuickMoveTo(ai, 10);
                }
                else
                {
                    // In the end phase, all three timers reset and the state returns to DoNothing
                    // on a frame where QuickMoveEndSecs is still below QuickMoveEndCD.
                    ai.QuickMoveEndSecs += Time.deltaTime;
                    if (ai.QuickMoveEndSecs < ai.QuickMoveEndCD)
                    {
                        ai.QuickMovePrepareSecs = 0f;
                        ai.QuickMoveLastSecs = 0f;
                        ai.QuickMoveEndSecs = 0f;
                        ai.CurState = ActionStateType.DoNothing;
                    }
                }
            }

        }
    }
}
