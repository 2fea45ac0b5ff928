/*
 * Runs the mutant parasytor boss's ranged attack, usable only when the two hands are more than
 * CanUseDistance apart. Part 0 faces the target and triggers a direction-specific animation. Part
 * 1 drops the far-attack object on the target's position. End returns the AI to move-and-attack.
 */
using DataBase;
using UnityEngine;
namespace Keplerth
{
    public class ActionBossMutantParasytor0 : ActionSkill
    {
        public float CanUseDistance = 1.7f;  //能攻击的距离
        /// <summary>
        /// Distance is measured between the two CharacterModel hands, so the target must carry a
        /// CharacterModel; e.g. hands 2.0 apart pass and 1.5 apart fail.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            if (Vector2.Distance(ai.onwer.CharacterModel.hand.position,
                target.transform.GetComponent<CharacterModel>().hand.transform.position) > CanUseDistance)
            {
                return true;
            }
            return false;
        }

        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                //自动设置模型朝向
                ai.onwer.CharacterModel.FaceAttack(target.transform.position);
                string triggerName = "AttackFar_";
                triggerName = SetTriggerName(ai.onwer.CharacterModel.FaceIndex, triggerName);
                ai.onwer.ExBodyModels.GetComponent<Animator>().SetTrigger(triggerName);
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                GameObject prefsb = GameObject.Instantiate(ai.onwer.ExBodyModels.GetComponent<BossMutantParasytorAni>().FarAttackObj);
                prefsb.transform.position = target.transform.position;
                // The spawned object's hit script takes the boss as its Master.
                prefsb.GetComponent<BossMutantParasytorFarAttack>().HitScript.Master = ai.onwer;
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            base.End(ai, target);
            ai.CurState = ActionStateType.HumanoidMoveAndAttack;
        }

        /// <summary>
        /// Appends a direction to the trigger prefix from the face index: 0 gives Down, 1 Left, 2
        /// Up, and any other value Right. For example, (2, "AttackFar_") gives "AttackFar_Up". The
        /// close-range skill reuses this helper.
        /// </summary>
        public static string SetTriggerName(int FaceIndex, string triggerName)
        {
            switch (FaceIndex)
            {
                case 0:
                    triggerName = triggerName + "Down";
                    break;
                case 1:
                    triggerName = triggerName + "Left";
                    break;
                case 2:
                    triggerName = triggerName + "Up";
                    break;
                default:
                    triggerName = triggerName+"Right";
                    break;
            }
            return triggerName;
        }
    }
}
