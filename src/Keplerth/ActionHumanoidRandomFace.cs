/*
 * Looking-around state. On entry it resets CurTick and starts the Question mind. It then turns the
 * character to one of four random facings every 25 ticks.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionHumanoidRandomFace : ActionDoNothing
    {
        public override void Init(AiController ai)
        {
            ai.CurTick = 0;
            ai.onwer.CharacterMind.StartMind(MindEnum.Question);
        }
        public override void DoAction(AiController ai)
        {
            ai.CurTick++;
            if (ai.CurTick % 25 == 0)
            {
                ai.onwer.Face(UnityEngine.Random.Range(0, 4));
            }
            // After 100 ticks, humanoids choose their next action through AiHumanoid.RandomAction,
            // and other AIs fall back to RandomMove.
            if (ai.CurTick > 100)
            {
                if (ai.ai is AiHumanoid)
                {
                    ((ai.ai) as AiHumanoid).RandomAction(ai);
                }
                else
                {
                    ai.CurState = ActionStateType.RandomMove;
                }
            }
        }
    }
}
