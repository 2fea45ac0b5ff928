/*
 * Drives the insect boss's bug-eating skill. Part 0 reveals the boss's extra prefab and starts the
 * eating animation. Part 1 drains every live blood bug of creature 5004 in SkillParams.BloodBugs
 * by sending blood projectiles from it to the boss. End hides the prefab again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class ActionBossInsect1 : ActionSkill
    {
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                ai.onwer.ExBodyModels.GetComponent<MonsterExModel>().CustomPerfabs.SetActive(true);
                Animator ani = ai.onwer.ExBodyModels.GetComponent<Animator>();
                ani.SetTrigger("EatBugs");
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                Dictionary<string, Character> bloodBugs = ai.SkillParams.BloodBugs;
                foreach (KeyValuePair<string, Character> bloodBug in bloodBugs)
                {
                    // Each matching bug releases 4 to 6 FlyBlood objects, since integer
                    // Random.Range excludes 7. It is then hidden and animated, and the count is
                    // sent to other clients as the sync payload.
                    if (bloodBug.Value.Alive && bloodBug.Value.CreatureId == 5004)
                    {
                        int flyNum = UnityEngine.Random.Range(4, 7);
                        for (int i = 0; i < flyNum; i++)
                        {
                            GameObject fb = GameObject.Instantiate(ai.SkillParams.BloodPrefab);
                            fb.GetComponent<FlyBlood>().InitBullet(bloodBug.Value, ai.onwer);
                        }
                        bloodBug.Value.CharacterModel.ModelNode.SetActive(false);
                        bloodBug.Value.BodyAnimator.SetTrigger("BossInsectSucking");
                        CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, bloodBug.Value,
                            System.BitConverter.GetBytes(flyNum));
                    }
                }
                // The whole dictionary is emptied after the loop, dead bugs and other creature ids
                // included, so the next use only sees bugs added afterwards.
                bloodBugs.Clear();
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            base.End(ai, target);
            ai.onwer.ExBodyModels.GetComponent<MonsterExModel>().CustomPerfabs.SetActive(false);
        }
    }
}
