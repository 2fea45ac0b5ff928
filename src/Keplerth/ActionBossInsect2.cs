/*
 * Fires aimed single bullets at the insect boss's targets in repeated volleys. Part 0 resets the
 * volley threshold and readies the weapon. Part 1 fires whenever the part-1 timer entry reaches
 * the threshold and then raises it by 0.13. End plays the closing animation and the poison effect.
 * SkillParams.BossInsectTrackBullet is the state shared between the parts.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class ActionBossInsect2 : ActionSkill
    {
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                // Resetting the threshold to zero lets the first part-1 tick fire at once.
                ai.SkillParams.BossInsectTrackBullet = 0;
                Animator ani = ai.onwer.ExBodyModels.GetComponent<Animator>();
                ani.SetTrigger("BerrageAttack");
                ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponPrepare();
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            // With the threshold stepping 0, 0.13, 0.26 and so on, a volley fires each time the
            // timer entry reaches the next step; the weapon attack animation plays only on the
            // first.
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] >= ai.SkillParams.BossInsectTrackBullet)
            {
                if (ai.SkillParams.BossInsectTrackBullet == 0)
                {
                    ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponAttack();
                }

                float startAngle = 0;
                int segment = 1;
                int times = 0;
                int interval = 0;
                float speed = 5;
                int bulletId = 1661;
                // Bullets start from a fixed offset of (-0.39, 0.39) from the boss, whatever the
                // aim angle.
                Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
                string targetId = "";
                List<IFightTarget> targets = CheckState.GetWarnTargetAll(ai.onwer);
                // With no warn target list the volley aims at the local player character; a
                // non-null but empty list fires nothing.
                if (targets == null)
                {
                    Vector3 aimPos = Config.PlayerCharacter.transform.position;
                    startAngle = CharacterModel.Angle_360(pos, aimPos);
                    // Equal start and end angles with one segment make Berrage360 fire one bullet
                    // straight at the aim point.
                    Weapon.Berrage360(ai.onwer, startAngle, startAngle, segment, times, interval, pos, speed, bulletId);
                    CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, null,
                        ActionStateSyncVector3.Serialize(aimPos));
                }
                else
                {
                    //七彩大蜂王  有攻击目标
                    foreach (IFightTarget i in targets)
                    {
                        // Targets without a Character component, or whose HorseOnwer is set, get
                        // no bullet.
                        if (i.transform.GetComponent<Character>() == null || i.transform.GetComponent<Character>().HorseOnwer != null)
                        {
                            continue;
                        }
                        Vector3 aimPos = i.transform.position;
                        startAngle = CharacterModel.Angle_360(pos, aimPos);
                        Weapon.Berrage360(ai.onwer, startAngle, startAngle, segment, times, interval, pos, speed, bulletId);
                        CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, null, ActionStateSyncVector3.Serialize(aimPos));
                    }
                }
                ai.SkillParams.BossInsectTrackBullet += 0.13f;
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            Animator ani = ai.onwer.ExBodyModels.GetComponent<Animator>();
            ani.SetTrigger("BerrageAttackEnd");
            ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().PoisonAppear();
        }
    }
}
