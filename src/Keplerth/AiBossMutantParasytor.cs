/*
 * Boss AI on top of AiHumanoid with two skills; Execute calls AddSkillTime and then the humanoid
 * state logic, which offers targets to UseSkill and falls back to HumanoidMoveAndAttack.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiBossMutantParasytor : AiHumanoid
    {

        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            ai.ActionParams.SkillCD = new float[2][]{
                    new float[]{1, 3f},//警戒范围内一个技能使用间隔最小时间
                    new float[]{1, 2f},
            };
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.75f}, //技能生效总时间
                new float[]{0.0f, 1.0f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.75f}, //技能生效总时间
                new float[]{0.0f, 1.0f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间
            });

            SkillStates = new ActionStateType[]
            {
                ActionStateType.BossMutantParastor0,
                ActionStateType.BossMutantParastor1,
            };
        }
        public override void Execute(AiController ai)
        {
            // AddSkillTime is called every tick, including ticks where AiHumanoid.Execute returns
            // early for a running skill.
            AiDoNothing.AddSkillTime(ai);
            base.Execute(ai);
        }

        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // The && chain short-circuits, so CheckSkill runs only for a target that passes the
            // warn filter and the path check; for a newly seen target a false result makes
            // AiHumanoid.Execute switch to HumanoidMoveAndAttack.
            return ai.onwer.Warn.filterTarget(target) && CheckState.CheckCanGo(target.transform.position, ai.onwer.transform.position) && CheckSkill(ai, target);
        }
    }
}
