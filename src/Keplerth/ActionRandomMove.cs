/*
 * Random wandering. Init may start the RandomMove mind for IsHumanModel 1 characters (10% chance),
 * then picks a destination and a rest length. DoAction rests for NeedRestTicks ticks and then
 * walks toward NextMovePos through AiController.MoveTo. It calls Init again on arrival, or once
 * walking has lasted another NeedRestTicks ticks.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    [Serializable]
    public class ActionRandomMove : ActionDoNothing
    {
        public override void Init ( AiController ai )
        {
            if ( ai.onwer.IsHumanModel == 1 && UnityEngine.Random.Range ( 0f, 1f ) > 0.9f )
            {
                ai.onwer.CharacterMind.StartMind ( MindEnum.RandomMove );
            }
            ai.RandomNextMovePos ();
            ai.RandomRestTicks ();
        }
        public override void DoAction ( AiController ai )
        {
            ai.CurTick++;
            int num = ai.NeedRestTicks;
            // Speed scale for MoveTo: one third normally and 0.1 for AiTreasureGoblin.
            // IsHumanModel 2 characters in the dark get one sixth, which overrides the goblin
            // value.
            float num2 = ( 3f / 9f );
            if ( ai.ai is AiTreasureGoblin )
            {
                num2 = 0.1f;
            }
            if ( ai.onwer.IsHumanModel == 2 )
            {
                if ( Config.LightManagerScript.GetLightState () == LightState.Dark )
                {
                    // Darkness quadruples the rest for IsHumanModel 2. For example, NeedRestTicks
                    // 40 rests until tick 160, and a new Init follows after tick 200.
                    num *= 4;
                    num2 = (1f / 6f);
                }

                if ( ai.CurTick < num )
                {
                    if ( Config.LightManagerScript.GetLightState () == LightState.Dark )
                    {
                        // Each time the timer passes CurSleepCD there is a 30% chance to sleep.
                        // CurSleepCD is then zeroed, so the roll repeats every frame.
                        if ( ( ai.SleepSecs += Time.deltaTime ) > ai.CurSleepCD )
                        {
                            ai.SleepSecs = 0f;
                            ai.CurSleepCD = 0f;
                            if ( UnityEngine.Random.Range ( 0f, 1f ) > 0.7f )
                            {
                                ai.onwer.CharacterMind.StartMind ( MindEnum.Sleep );
                            }
                        }
                    }
                    ai.onwer.IsWalking = false;
                    return;
                }
            }
            else
            {
                if ( ai.CurTick < num )
                {
                    ai.onwer.IsWalking = false;
                    return;
                }
            }
            ai.onwer.IsWalking = true;

            // Arrival within 0.3 picks a new destination; this branch makes no reachability check.
            if ( Vector2.Distance ( ai.transform.position, ai.NextMovePos ) >= 0.3f )
            {
                AiController.MoveTo ( ai, num2 );
            }
			else
            {
                Init ( ai );
            }

            if ( ai.CurTick > num + ai.NeedRestTicks )
            {
                Init ( ai );
            }
        }
    }
}
