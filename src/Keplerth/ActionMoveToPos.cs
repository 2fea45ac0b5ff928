/*
 * Moves the character by transform, not physics, to an offset from its horse owner's last target.
 * It ends in DoNothing when the spot is reached, time runs out, or the spot cannot be reached.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionMoveToPos : ActionDoNothing
    {
        public override void Init(AiController ai)
        {
            // Null-conditional access gives null when there is no horse owner, controller or
            // target. In that case Init sets nothing up.
            IFightTarget fightTarget = ai.onwer.HorseOnwer?.aiCon?.LastTarget;
            if (fightTarget != null)
            {
                Vector3 nextPos = fightTarget.transform.position + ai.SkillParams.MoveToTargetPosOffset;
                if (CheckState.CheckCanGo(nextPos, ai.transform.position))
                {
                    ai.RandomRestTicks();
                    ai.NextMovePos = nextPos;
                }
                else
                {
                    ai.CurState = ActionStateType.DoNothing;
                }
            }
        }
        public override void DoAction(AiController ai)
        {
            ai.CurTick++;
            ai.onwer.IsWalking = false;
            Transform selfTrans = ai.transform;
            // Moves only while CurTick is below NeedRestTicks and the spot is at least 0.2 away.
            // Either limit ends the state.
            if (ai.CurTick < ai.NeedRestTicks && Vector2.Distance(selfTrans.position, ai.NextMovePos) >= 0.2)
            {
                // Matching z keeps MoveTowards from moving the character in depth.
                ai.NextMovePos.z = selfTrans.position.z;
                selfTrans.position = Vector3.MoveTowards(selfTrans.position, ai.NextMovePos, ai.onwer.MoveSpeed * Time.deltaTime);
                ai.Face(ai.NextMovePos);
            }
            else
            {
                ai.CurState = ActionStateType.DoNothing;
            }
        }
    }
}
