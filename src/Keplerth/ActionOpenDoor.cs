/*
 * Starts a door-opening step. It counts the opening in SkillParams, resets the escape, in-wall and
 * money-drop timers, and faces direction 0. It also notifies AiTreasureGoblin when that is this
 * character's AI. DoAction is empty, so CurState must be changed elsewhere to leave this state.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionOpenDoor : ActionDoNothing
    {
        public override void Init(AiController ai)
        {
            ai.SkillParams.TreasureGoblinOpenDoorCount++;
            ai.SkillParams.TreasureGoblinEscapeTime = 0f;
            ai.SkillParams.TreasureGoblinInWallTime = 0f;
            ai.SkillParams.TreasureGoblinDropMoneyTime = 0f;
            ai.onwer.Face(0);
            if (ai.onwer != null && ai.onwer.aiCon!=null && ai.onwer.aiCon.ai!=null && ai.onwer.aiCon.ai is AiTreasureGoblin)
            {
                (ai.onwer.aiCon.ai as AiTreasureGoblin).NpcOpenDoorStart(ai.onwer.aiCon);
            }
        }

        public override void DoAction(AiController ai)
        {
        }
    }
}
