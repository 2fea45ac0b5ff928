/*
 * Runs the insect boss's radial barrage. Part 0 starts the barrage animation. On its first tick,
 * part 1 picks one of five fixed bullet patterns at random, syncs the choice, and moves the part-1
 * timer forward by the pattern's reported cost. End plays the closing animation and the poison
 * effect. Each BerrageN helper fires its pattern from a point offset from the boss and returns a
 * cost built as times + interval × segment.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class ActionBossInsect3 : ActionSkill
    {
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                Animator ani = ai.onwer.ExBodyModels.GetComponent<Animator>();
                ani.SetTrigger("BerrageAttack");
                ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponPrepare();
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponAttack();
                // Integer Random.Range(0, 5) yields 0 to 4, so each of the five cases can be
                // chosen.
                int type = UnityEngine.Random.Range(0, 5);
                float costTime = 0;
                switch (type)
                {
                    case 0:
                        costTime = Berrage0(ai);
                        break;
                    case 1:
                        costTime = Berrage1(ai);
                        break;
                    case 2:
                        costTime = Berrage2(ai);
                        break;
                    case 3:
                        costTime = Berrage3(ai);
                        break;
                    case 4:
                        costTime = Berrage4(ai);
                        break;
                }

                // The pattern index is the sync payload, as the four bytes from BitConverter.
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, null,
                    System.BitConverter.GetBytes(type));
                // The timer entry becomes the part length (index 1) minus the pattern cost minus
                // 0.5, floored at 0; e.g. a length of 4 with Berrage4's cost of 2.7 gives 4 − 2.7
                // − 0.5 = 0.8.
                costTime = ai.ActionParams.ActionTimes[CurActionIndex][1][1] - costTime - 0.5f;
                if (costTime < 0)
                {
                    costTime = 0;
                }

                ai.ActionParams.ActionTimes[CurActionIndex][1][0] = costTime;
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            Animator ani = ai.onwer.ExBodyModels.GetComponent<Animator>();
            ani.SetTrigger("BerrageAttackEnd");
            ai.onwer.ExBodyModels.GetComponent<InsectBossAni>().PoisonAppear();
        }

        /// <summary>
        /// Fires 24 bullets spread over a full circle in one go; with times and interval both 0 the
        /// returned cost is 0.
        /// </summary>
        public static float Berrage0(AiController ai)
        {
            ///弹幕参数
            float startAngle;  //开始角度
            float endAngle;  //结束角度
            int segment = 24;   //段数
            int times = 0;   //发射N次
            int interval = 0;   //间隔发N个子弹
            float speed = 3.5f; //速度
            int bulletId = 1661; //子弹id

            Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
            startAngle = 0;
            endAngle = 360;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);
            return times + interval * segment;
        }

        /// <summary>
        /// Fires two rings of 18. The second starts at 360 / 18 / 2 = 10 degrees in integer math,
        /// half the 20-degree spacing, so its bullets fall between the first ring's. The returned
        /// cost is 1 + 0 × 18 = 1.
        /// </summary>
        public static float Berrage1(AiController ai)
        {
            ///弹幕参数
            float startAngle;  //开始角度
            float endAngle;  //结束角度
            int segment = 18;   //段数
            int times = 0;   //发射N次
            float interval = 0 / 1f;   //间隔发N个子弹
            float speed = 3.5f; //速度
            int bulletId = 1661; //子弹id

            Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
            startAngle = 0;
            endAngle = 360;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);


            startAngle = 360 / segment / 2;
            endAngle = 360 + startAngle;
            times = 1;
            interval = 0 / 1f;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);
            return times + interval * segment;
        }

        /// <summary>
        /// Fires two 20-bullet sweeps from 0 degrees with a 0.05 interval, one toward 360 and one
        /// toward -360; the returned cost is 0 + 0.05 × 20 = 1.
        /// </summary>
        public static float Berrage2(AiController ai)
        {
            ///弹幕参数
            float startAngle;  //开始角度
            float endAngle;  //结束角度
            int segment = 20;   //段数
            int times = 0;   //发射N次
            float interval = 0.05f;   //间隔发N个子弹
            float speed = 3.5f; //速度
            int bulletId = 1661; //子弹id

            Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
            startAngle = 0;
            endAngle = 360;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);


            endAngle = -360;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);
            return times + interval * segment;
        }

        /// <summary>
        /// Fires four 5-bullet fans covering 0–90, 90–180, 180–270 and 270–360 degrees; the
        /// returned cost is 0 + 0.05 × 5 = 0.25.
        /// </summary>
        public static float Berrage3(AiController ai)
        {
            ///弹幕参数
            float startAngle;  //开始角度
            float endAngle;  //结束角度
            int segment = 5;   //段数
            int times = 0;   //发射N次
            float interval = 0.05f;   //间隔发N个子弹
            float speed = 3.5f; //速度
            int bulletId = 1661; //子弹id

            Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
            startAngle = 0;
            endAngle = 90;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);


            startAngle = 90;
            endAngle = 180;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);


            startAngle = 180;
            endAngle = 270;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);


            startAngle = 270;
            endAngle = 360;
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed, bulletId);
            return times + interval * segment;
        }

        /// <summary>
        /// Fires one 90-bullet full circle from a random whole-degree start of 0 to 359, at the
        /// slower speed 2.5 and with an extra true flag passed to Berrage360. The returned cost is
        /// 0 + 0.03 × 90 = 2.7.
        /// </summary>
        public static float Berrage4(AiController ai)
        {
            ///弹幕参数
            int startAngle = UnityEngine.Random.Range(0, 360);  //开始角度
            int endAngle = startAngle + 360;  //结束角度
            int segment = 90;   //段数
            float times = 0;   //发射N次
            float interval = 0.03f;   //间隔发N个子弹
            float speed = 2.5f; //速度
            int bulletId = 1661; //子弹id

            Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
            Weapon.Berrage360(ai.onwer, startAngle, endAngle, segment, times, interval, pos, speed,
                                bulletId, true);
            return times + interval * segment;
        }
    }
}
