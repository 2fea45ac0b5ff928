/*
 * Zombie boss AI: Init sets up one skill, and Execute calls AddSkillTime, runs the pet routine or
 * AiHumanoid's logic with a widened warn radius while engaged, then closes the continuous attack
 * sound when the last target is out of reach. That last check runs after either branch, so it
 * applies to pets too.
 */
using Quavora;
namespace Keplerth
{
    using UnityEngine;

    public class AiBossZombie : AiHumanoid
    {

        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            // One skill, so SkillCD, ActionTimes and SkillStates each hold a single entry.
            ai.ActionParams.SkillCD = new float[1][]{
                    new float[]{5 ,7}
            };
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.85f}, //技能生效总时间
                new float[]{0.0f, 0.7f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间
            });

            SkillStates = new ActionStateType[]
            {
                ActionStateType.BossZombie0,
            };
        }

        public override void OnHit(AiController ai, Character target)
        {
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetOnHit(ai, target);
                return;
            }

            base.OnHit(ai, target);
        }

        public override void Execute(AiController ai)
        {
            AiDoNothing.AddSkillTime(ai);
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetExecute(ai, UseSkill);
            }
            else
            {
                base.Execute(ai);
                // As for the goblin boss: WarnRange while wandering, 1.5 times WarnRange in
                // HumanoidMoveAndAttack or while casting, unchanged in any other state.
                if (ai.CurState == ActionStateType.RandomMove)
                {
                    ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange;
                }
                else
                {
                    if (ai.CurState == ActionStateType.HumanoidMoveAndAttack || IsUsingSkill(ai))
                    {
                        ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange * 1.5f;
                    }
                }
            }

            // Outside a skill, the sound is closed when the last target fails the attack range
            // filter, lies outside the range or fails the path check; the checks run in that order
            // and stop at the first failure.
            if (!IsUsingSkill(ai))
            {
                AttackRange range = ai.onwer.AttackRange.GetComponent<AttackRange>();
                if (!range.filterTarget(ai.LastTarget) || !range.InRange(ai.LastTarget) || !CheckState.CheckCanGo(ai.LastTarget.transform.position, ai.onwer.transform.position))
                {
                    ai.onwer.Weapon.CloseContinuesAttackSound();

                    // In multiplayer only the side with authority sends CmdSkillAction with these
                    // fixed arguments; other peers only close the sound locally.
                    if (KNetworkManager.IsMultiple() && ai.onwer.hasAuthority)
                    {

                        ai.onwer.GetComponent<CreatureSync>().CmdSkillAction(
                            42,
                            -1, -1, null, null
                        );
                    }
                }
            }
        }

        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            return
                ai.onwer.Warn.filterTarget(target)
            && CheckState.CheckCanGo(target.transform.position, ai.onwer.transform.position)
            && CheckSkill(ai, target)
            ;
        }


    }
}
