/*
 * Chase-and-attack state for humanoid AIs. It checks the remembered target and tracks the target's
 * last seen position. OnHitSecs counts toward OnHitCD as a give-up timer, which GetTarget enforces
 * while IsOnHit is set. With a clear line it records the sighting and attacks when the target is
 * in attack range. Without one it keeps the target's live position for AiHumanoid.TrackTicks, then
 * heads for the last seen spot. Movement reuses ActionMoveTo's ChooseAction, GetMovePos and Move.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionHumanoidMoveAndAttack : ActionMoveTo
    {
        public override void DoAction(AiController ai)
        {
            IFightTarget fightTarget = ai.LastTarget;
            // A target that fails the warn filter ends the chase. A missing or expired target
            // switches to the looking-around state instead.
            if (!ai.onwer.Warn.filterTarget(fightTarget))
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            else if (!GetTarget(ref fightTarget, ai))
            {
                ai.CurState = ActionStateType.HumanoidRandomFace;
                return;
            }

            // Outside warn range, the give-up timer is pushed to at least 4 seconds before
            // OnHitCD, so the chase ends soon unless the target shows up in range again.
            if (!ai.onwer.Warn.InRange(fightTarget) && ai.OnHitSecs < (ai.OnHitCD - 4))
            {
                ai.OnHitSecs = ai.OnHitCD - 4f;
			}

            Vector3 selfPos = ai.onwer.transform.position;
            // When mounted, sight and distance checks use the horse's position.
            if (ai.onwer.Horse != null)
            {
                selfPos = ai.onwer.Horse.transform.position;
            }
            if (CheckState.CheckCanGo(fightTarget.transform.position, selfPos))
            {
                if (ai.onwer.Warn.InRange(fightTarget))
                {
                    // Seeing the target inside warn range restarts the give-up timer.
                    ai.OnHitSecs = 0f;
                }
                ai.LastTargetInSightPos = fightTarget.transform.position;
                ai.LastTargetInSightTicks = Config.WorldTicks;
                // An attack returns before any movement this tick. AiBossGrounder and
                // AiBossMutantParasytor are excluded here, so they only move.
                if (ai.onwer.AttackRange.GetComponent<AttackRange>().InRange(fightTarget) && !(ai.ai is AiBossGrounder) && !(ai.ai is AiBossMutantParasytor))
                {
                    if (ai.ai is AiArcher)
                    {
                        // Archers aim at the target's hand when CheckArcherCanAtk passes,
                        // otherwise at the target's transform position.
                        if (CheckState.CheckArcherCanAtk((fightTarget as Character).CharacterModel.hand.position, ai.onwer.CharacterModel.hand.position, fightTarget as Character))
                        {
                            ai.onwer.PlayAttack((fightTarget as Character).CharacterModel.hand.position, false, false);
                        }
                        else
                        {
                            ai.onwer.PlayAttack(fightTarget.transform.position, false, false);
                        }
                    }
                    else
                    {
                        ai.onwer.PlayAttack((fightTarget as Character).CharacterModel.hand.position, false, false);
                    }

                    return;
                }
            }
            else
            {
                // For TrackTicks world ticks after the last sighting, the AI keeps updating to the
                // target's live position even without a clear line.
                if (ai.LastTargetInSightTicks > Config.WorldTicks - AiHumanoid.TrackTicks)
                {
                    ai.LastTargetInSightPos = fightTarget.transform.position;
                }
                else
                {
                    if (ai.OnHitSecs < ai.OnHitCD - 2f)
                    {
                        // Standing at the last seen spot without a sighting leaves only 1.5 to 2
                        // seconds on the give-up timer. Otherwise the timer restarts while the AI
                        // walks to that spot.
                        if (Vector2.Distance(selfPos, ai.LastTargetInSightPos) <= 0.3f)
                        {
                            ai.OnHitSecs = ai.OnHitCD - UnityEngine.Random.Range(1.5f, 2f);
                        }
                        else
                        {
                            ai.OnHitSecs = 0f;
                        }
                    }
                    else
                    {
                        // Once the timer is within 2 seconds of OnHitCD, the AI heads for the
                        // target's live position again.
                        ai.LastTargetInSightPos = fightTarget.transform.position;
                    }
                }
            }

            ai.CurTick++;
            Vector3 targetPos = ai.LastTargetInSightPos;
            if (ChooseAction(ai, targetPos, selfPos))
            {
                return;
            }
            if (GetMovePos(ai, targetPos, selfPos))
            {
                Move(ai);
            }
            else
            {
                // When GetMovePos declines to move and isAstarSuccess is false, the give-up timer
                // is cut to the same 1.5 to 2 second window.
                if (!ai.isAstarSuccess && ai.OnHitSecs < ai.OnHitCD - 2f)
                {
                    ai.OnHitSecs = ai.OnHitCD - UnityEngine.Random.Range(1.5f, 2f);
                }
            }
        }
    }
}
