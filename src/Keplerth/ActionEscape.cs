/*
 * Moves a creature toward randomly chosen escape points for a random number of ticks, then returns
 * it to doing nothing. Each new point also restarts the escape mind, except for treasure goblins.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionEscape : ActionDoNothing
    {
        public override void Init(AiController ai)
        {
            ai.RandomEscapePos();
            ai.RandomEscapeTicks();
            if (ai.ai is AiTreasureGoblin)
            {
                return;
            }
            ai.onwer.CharacterMind.StartMind(MindEnum.Escape);
        }
        public override void DoAction(AiController ai)
        {
            // CurTick counts up once per call until EscapeTicks is reached.
            if (ai.CurTick < ai.EscapeTicks)
            {
                ai.CurTick++;
            }
            else
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            //当差距距离大于0.3再走
            Transform myTransform = ai.transform;
            // A new point is picked when the creature is within 0.3 of the current one or the path
            // to it is blocked.
            if (Vector2.Distance(myTransform.position, ai.NextMovePos) >= 0.3f
            && CheckState.CheckCanGo(myTransform.position,ai.NextMovePos))
            {
                if (ai.IsCanMove() == false)
                {
                    return;
                }
                // Copying z keeps MoveTowards from changing the creature's depth; movement runs at
                // 1.2 times MoveSpeed.
                ai.NextMovePos.z = myTransform.position.z;
                myTransform.position = Vector3.MoveTowards(myTransform.position, ai.NextMovePos,
                                            ai.onwer.MoveSpeed * 1.2f * Time.deltaTime);
                ai.Face(ai.NextMovePos);
            }
            else
            {
                ai.RandomEscapePos();
                if (ai.ai is AiTreasureGoblin)
                {
                    return;
                }
                ai.onwer.CharacterMind.StartMind(MindEnum.Escape);
            }
        }
    }
}
