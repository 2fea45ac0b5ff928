/*
 * Drives the goblin boss: Init fills five-skill tables, and each tick Execute calls AddSkillTime,
 * then runs either the shared pet routine or AiMonster's chase-and-attack logic. Chasing and
 * attacking are remapped to MoveByAtkWall both after OnHit and after Execute. The warn collider's
 * radius is widened while the boss is engaged or casting and reset while it wanders.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiBossGoblin : AiMonster
    {
        public override void Init(AiController ai)
        {
            // Init replaces ActionParams outright, so any data from an earlier Init is dropped and
            // the ActionTimes entries below are appended to a fresh object.
            ai.ActionParams = new ActionParams();
            // SkillCD, ActionTimes and SkillStates all receive five entries here; keep the three
            // lengths equal when adding or removing a skill.
            ai.ActionParams.SkillCD = new float[5][]{
                new float[]{0, 2.3f}, //警戒范围内一个技能使用间隔最小时间
                new float[]{20, 40f},
                new float[]{1, 4F},
                new float[]{7f, 10f},
                new float[]{1.5f, 2},
            };
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.2f}, //技能生效总时间
                new float[]{0.0f, 2.0f}, //动作1总时间
                new float[]{0.0f, 0.5f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.2f}, //技能生效总时间
                new float[]{0.0f, 2.5f}, //动作1总时间
                new float[]{0.0f, 0.5f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.2f}, //技能生效总时间
                new float[]{0.0f, 2.0f}, //动作1总时间
                new float[]{0.0f, 0.5f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 1f}, //技能生效总时间
                new float[]{0.0f, 0.75f}, //动作1总时间
                new float[]{0.0f, 0.5f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.2f}, //技能生效总时间
                new float[]{0.0f, 1.5f}, //动作1总时间
                new float[]{0.0f, 0.3f}, //动作2总时间
            });

            SkillStates = new ActionStateType[]
            {
                ActionStateType.BossGoblin0,
                ActionStateType.BossGoblin1,
                ActionStateType.BossGoblin2,
                ActionStateType.BossGoblin3,
                ActionStateType.BossGoblin4,
            };
        }

        public override void OnHit(AiController ai, Character target)
        {
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetOnHit(ai, target);
                return;
            }

            // AiMonster.OnHit switches to MoveTo when it accepts a hit; that state is rewritten at
            // once, so this boss never stays in plain MoveTo.
            base.OnHit(ai, target);
            if (ai.CurState == ActionStateType.MoveTo)
            {
                ai.CurState = ActionStateType.MoveByAtkWall;
            }
        }

        public override void Execute(AiController ai)
        {
            // AddSkillTime runs before the pet check, so it is called whether the boss is a
            // following pet or a free monster.
            AiDoNothing.AddSkillTime(ai);

            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetExecute(ai, UseSkill);
            }
            else
            {
                base.Execute(ai);
                // Both states AiMonster.Execute can pick for a found target collapse into
                // MoveByAtkWall.
                if (ai.CurState == ActionStateType.MoveTo || ai.CurState == ActionStateType.Attack)
                {
                    ai.CurState = ActionStateType.MoveByAtkWall;
                }



                // The radius changes only in these cases; in any other state the collider keeps
                // the last radius set. Example: a WarnRange of 4 gives 4 while wandering and 6
                // while chasing or casting.
                if (ai.CurState == ActionStateType.RandomMove)
                {
                    ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange;
                }
                else
                {
                    if (ai.CurState == ActionStateType.MoveByAtkWall || IsUsingSkill(ai))
                    {
                        ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange * 1.5f;
                    }
                }



            }
        }

        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // The result passes straight through; false lets AiMonster.Execute fall back to Attack
            // or MoveTo.
            if (CheckSkill(ai, target))
            {
                return true;
            }

            return false;
        }

    }
}
