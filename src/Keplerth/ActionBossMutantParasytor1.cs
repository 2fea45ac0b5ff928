/*
 * Runs the parasytor boss's close attack, usable when the hands are at most CanUseDistance apart,
 * and puts the AI back into move-and-attack when it ends.
 */
using DataBase;
using UnityEngine;

namespace Keplerth
{
    public class ActionBossMutantParasytor1 : ActionSkill
    {
        /// <summary>
        /// Set against the ranged skill's 1.7, a hand gap between 1.2 and 1.7 allows neither skill;
        /// e.g. 1.5 fails both checks.
        /// </summary>
        public float CanUseDistance = 1.2f;  //能攻击的距离
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            if (Vector2.Distance(ai.onwer.CharacterModel.hand.transform.position,
                target.transform.GetComponent<CharacterModel>().hand.transform.position) <= CanUseDistance)
            {
                return true;
            }
            return false;
        }

        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                // The target position is synced before the local facing and animation, and only on
                // part 0's first tick.
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 0, target, ActionStateSyncVector3.Serialize(target.transform.position));
                //自动设置模型朝向
                ai.onwer.CharacterModel.FaceAttack(target.transform.position);
                string triggerName = "AttackNear_";
                triggerName = ActionBossMutantParasytor0.SetTriggerName(ai.onwer.CharacterModel.FaceIndex, triggerName);
                ai.onwer.ExBodyModels.GetComponent<Animator>().SetTrigger(triggerName);
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            base.End(ai, target);
            // The current world tick is recorded as the last time the target was in sight before
            // the state changes.
            ai.LastTargetInSightTicks = Config.WorldTicks;
            ai.CurState = ActionStateType.HumanoidMoveAndAttack;
        }
    }
}
