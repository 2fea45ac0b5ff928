/*
 * Insect boss AI: Init sets up four skills, and every tick Execute spawns blood bugs around a
 * non-pet boss, calls AddSkillTime and, when no skill is running, either follows the pet routine
 * or calls CheckSkill. Spawned bugs are kept by name in SkillParams.BloodBugs, whose count also
 * caps further spawning.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiBossInsect : AiDoNothing
    {

        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            // Four rows here, matching the four ActionTimes entries and four SkillStates below.
            ai.ActionParams.SkillCD = new float[4][]{
             new float[]{18, 25f},//警戒范围内一个技能使用间隔最小时间
             new float[]{0, 20f},
             new float[]{5, 15f},
             new float[]{6, 9f},

            };

            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.1f}, //技能生效总时间
                new float[]{0.0f, 0.1f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间 
            });

            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 0.2f}, //技能生效总时间
                new float[]{0.0f, 1.2f}, //动作1总时间
                new float[]{0.0f, 2.5f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 2.5f}, //技能生效总时间
                new float[]{0.0f, 2.0f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间
            });
            ai.ActionParams.ActionTimes.Add(new float[][]
            {
                new float[]{0.0f, 2.5f}, //技能生效总时间
                new float[]{0.0f, 4f}, //动作1总时间
                new float[]{0.0f, 0.1f}, //动作2总时间
            });


            SkillStates = new ActionStateType[]
            {
                ActionStateType.BossInsect0,
                ActionStateType.BossInsect1,
                ActionStateType.BossInsect2,
                ActionStateType.BossInsect3,
            };
        }

        public override void Execute(AiController ai)
        {
            // Pets never spawn bugs; for others, spawning runs even while a skill is in progress.
            if (!CheckState.IsPlayerPet(ai))
            {
                CreateBloodBugs(ai);
            }

            AiDoNothing.AddSkillTime(ai);
            // While a skill is running nothing else is decided this tick: a pet does not follow
            // and no new skill is checked.
            if (IsUsingSkill(ai))
            {
                return;
            }
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                // Rotation is frozen on every pet tick before the pet routine runs.
                ai.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
                AiDoNothing.PetExecute(ai, UseSkill);
            }
            else
            {
                CheckSkill(ai);
            }
        }

        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // A target already in attack range always counts as handled: if no skill fires the
            // boss drops to DoNothing instead of chasing, and true is still returned.
            if (ai.onwer.AttackRange.GetComponent<AttackRange>().InRange(target))
            {
                if (!CheckSkill(ai, target))
                {
                    ai.CurState = ActionStateType.DoNothing;
                }
                return true;

            }
            if (CheckSkill(ai, target))
            {
                return true;
            }
            return false;
        }

        private void CreateBloodBugs(AiController ai)
        {
            // The timer grows by frame time and is cleared only when a batch spawns, so batches
            // come at most once per 2 seconds and stop while 30 or more bugs are tracked.
            ai.SkillParams.CreateBloodBugTime += Time.deltaTime;
            if (ai.SkillParams.CreateBloodBugTime >= 2 && ai.SkillParams.BloodBugs.Count < 30)
            {
                //生成新的角色
                for (int i = 0; i < 3; i++)
                {
                    // The count limit is checked once before the loop, so a batch always adds
                    // three bugs; the timer reset is repeated for each but has the same effect as
                    // one.
                    ai.SkillParams.CreateBloodBugTime = 0;
                    // Offsets fall within ±0.7 on x and ±0.4 on y around a point 0.2 above the
                    // boss: a boss at (10, 5) spawns bugs between (9.3, 4.8) and (10.7, 5.6).
                    Vector3 pos = new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(-0.4f, 0.4f), 0);
                    int id = 5004;
                    // The creature id depends on whether the boss carries its own animal data.
                    if (ai.onwer.AnimalData != null && ai.onwer.AnimalData.SelfAnimalData != null)
                    {
                        id = 25004;
                    }
                    Character ch = Config.MonsterSpawn.CreateCreature(ai.transform.position + new Vector3(0, 0.2f, 0) + pos, id,false);
                    // Each bug keeps the boss's position at spawn time as its movement center, not
                    // a live reference.
                    ch.aiCon.SkillParams.MoveCenterPos = ai.transform.position;
                    ch.Shadow.SetActive(false);
                    // Entries are keyed by the spawned object's name, so a repeated name replaces
                    // the older entry instead of adding one.
                    if (ai.SkillParams.BloodBugs.ContainsKey(ch.name))
                    {
                        ai.SkillParams.BloodBugs[ch.name] = ch;
                    }
                    else
                    {
                        ai.SkillParams.BloodBugs.Add(ch.name, ch);
                    }
                }
            }
        }
    }
}
