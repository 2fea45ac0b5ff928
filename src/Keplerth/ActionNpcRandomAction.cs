/*
 * Idle wandering for NPCs. Init sometimes starts a random mind and picks a random destination and
 * rest length. DoAction then rests for NeedRestTicks and walks toward NextMovePos at a third of
 * MoveSpeed. In the dark, IsHumanModel 2 characters rest four times longer, walk at a sixth of
 * MoveSpeed and may fall asleep while resting.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionNpcRandomAction : ActionDoNothing
    {
        public override void Init(AiController ai)
        {
            // Only IsHumanModel 1 characters start a mind here, with about a 1% chance per Init,
            // picked from RandomMind.
            if (ai.onwer.IsHumanModel == 1 && UnityEngine.Random.Range(0f, 1f) > 0.99f)
            {
                ai.onwer.CharacterMind.StartMind(RandomMind[UnityEngine.Random.Range(0, RandomMind.Length)]);
            }
            ai.RandomNextMovePos();
            ai.RandomRestTicks();
        }
        public override void DoAction(AiController ai)
        {
            ai.CurTick++;
            int num = ai.NeedRestTicks;
            float num2 = ai.onwer.MoveSpeed / 3;
            if (ai.onwer.IsHumanModel == 2)
            {
                if (Config.LightManagerScript.GetLightState() == LightState.Dark)
                {
                    // Darkness quadruples the rest limit; for example, NeedRestTicks 50 means
                    // resting until tick 200.
                    num *= 4;
                    num2 = ai.onwer.MoveSpeed / 6;
                }

                if (ai.CurTick < num)
                {
                    if (Config.LightManagerScript.GetLightState() == LightState.Dark)
                    {
                        // Each time the sleep timer passes CurSleepCD it resets, and a 30% roll
                        // starts Sleep. CurSleepCD is then 0, so later rolls come every frame.
                        if ((ai.SleepSecs += Time.deltaTime) > ai.CurSleepCD)
                        {
                            ai.SleepSecs = 0f;
                            ai.CurSleepCD = 0f;
                            if (UnityEngine.Random.Range(0f, 1f) > 0.7f)
                            {
                                ai.onwer.CharacterMind.StartMind(MindEnum.Sleep);
                            }
                        }
                    }
                    ai.onwer.IsWalking = false;
                    return;
                }
            }
            else
            {
                if (ai.CurTick < num)
                {
                    ai.onwer.IsWalking = false;
                    return;
                }
            }
            ai.onwer.IsWalking = true;
            Transform selfTrans = ai.transform;
            // A destination closer than 1 or blocked triggers a new Init. A valid one is walked
            // toward only while IsCanMove allows.
            if (Vector2.Distance(selfTrans.position, ai.NextMovePos) >= 1f && CheckState.CheckCanGo(selfTrans.position, ai.NextMovePos))
            {
                if (ai.IsCanMove())
                {
                    ai.NextMovePos.z = selfTrans.position.z;
                    selfTrans.position = Vector3.MoveTowards(selfTrans.position, ai.NextMovePos, num2 * Time.deltaTime);
                    ai.Face(ai.NextMovePos);
                }
            }
            else
            {
                Init(ai);
            }

            // Walking is limited to NeedRestTicks ticks past the rest limit; for example, a rest
            // limit of 200 with NeedRestTicks 50 calls Init after tick 250.
            if (ai.CurTick > num + ai.NeedRestTicks)
            {
                Init(ai);
            }
        }

        /// <summary>
        /// Mind identifiers that Init chooses from at random.
        /// </summary>
        public int[] RandomMind = new int[] { 3, 18, 19, 20, 28, 29 };
    }
}
