/*
 * Base chase state that the other movement actions build on. DoAction picks a target: the pet
 * target for pets, or a fixed warn target otherwise. It then checks the target with GetTarget.
 * Each tick ChooseAction runs straight at a visible target, waits for a pending A* search, or
 * starts one after MaxTick ticks. Otherwise GetMovePos walks the stored astarPath point by point.
 * When the last search did not succeed, it wanders with GoRound and puts the target on the ignore
 * list. AStar resets CurTick, sets isStartFindPath and asks TiledMap.GetAStarPath for a new path.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionMoveTo : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
            IFightTarget fightTarget = ai.LastTarget;
            // Pets replace an invalid target with CheckState.GetPetTarget. Other characters also
            // replace a target that is on their ignore list.
            if (ai.onwer.PetOnwer != null)
            {
                if (!ai.onwer.Warn.filterTarget(fightTarget))
                {
                    fightTarget = CheckState.GetPetTarget(ai.onwer);
                }
            }
            else
            {
                if (!ai.onwer.Warn.filterTarget(fightTarget) || ai.onwer.Warn.InIgnore(fightTarget))
                {
                    fightTarget = CheckState.GetFixWarnTarget(ai.onwer);
                }
            }

            // GetTarget falls back to LastTarget when no new target was found. It drops the target
            // on timeout or beyond ChaseDistance.
            if (!GetTarget(ref fightTarget, ai))
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            
            ai.CurTick++;

            ActionMoveTo.AngryMind(ai);

            ActionMoveTo.QuickTick(ai);

			Vector3 position = fightTarget.transform.position;
			Vector3 position2 = ai.onwer.WalkBox.transform.position;
            if (this.ChooseAction(ai, position, position2))
            {
                return;
            }            
            if (this.GetMovePos(ai, position, position2))
            {
                ActionMoveTo.Move(ai);
            }

        }

        public virtual bool GetMovePos(AiController ai, Vector3 targetPos, Vector3 selfPos)
        {
            GameObject gameObject = CheckState.GetColliderCanGo(ai.NextMovePos, selfPos);
            // Reaching the waypoint (within 0.3) or finding it blocked means a new waypoint is
            // needed.
            if (Vector2.Distance(ai.NextMovePos, selfPos) <= 0.3f || gameObject != null)
            {
                if (ai.astarPath.Count == 0)
                {
                    // With an empty path, a successful last search leads to a new A* search.
                    // Otherwise the AI wanders to a random nearby point and ignores the target if
                    // it is still valid and not already ignored.
                    if (ai.isAstarSuccess)
                    {
                        AStar(ai, targetPos);
                    }
                    else
                    {
                        GoRound(ai, targetPos, selfPos);
                        if (ai.onwer.Warn.filterTarget(ai.LastTarget) && !ai.onwer.Warn.InIgnore(ai.LastTarget))
                        {
                            ai.onwer.Warn.AddIgnore(ai.LastTarget);
                        }
                    }
                    return false;
                }
                else
                {
                    ai.MergePath();
                    return false;
                }
            }
            else if (gameObject != null)
            {
                Vector3 a = Vector3.Normalize(ai.transform.position - gameObject.transform.position);
                ai.NextMovePos = gameObject.transform.position + a * 0.4f;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses full speed on a found path and 0.3 when wandering after GoRound.
        /// </summary>
        public static void Move(AiController ai)
        {
            if (ai.isAstarSuccess)
            {
                AiController.MoveTo(ai, 1f);
				return;
			}
			AiController.MoveTo(ai, 0.3f);
        }

        public virtual bool ChooseAction(AiController ai, Vector3 targetPos, Vector3 selfPos)
        {            
            // A clear line to the target bypasses pathfinding. The path is dropped, the route is
            // marked successful and the AI walks straight at the target.
            if (CheckState.GetColliderCanGo(targetPos, selfPos) == null)
            {
                ai.NextMovePos = targetPos;
                ai.isAstarSuccess = true;
                ai.astarPath.Clear();
                AiController.MoveTo(ai, 1f);
                return true;
            }

            if (ai.isStartFindPath)
            {
                // Undoes this tick's CurTick increment while a search is pending, so the repath
                // timer pauses.
                ai.CurTick--;
                return true;
            }
            else if (ai.CurTick > ai.MaxTick)
            {
                AStar(ai, targetPos);
                return true;
            }
            return false;
        }

        /// <summary>
        /// After a map change, adds a random amount in [0, MaxTick) to CurTick once, so AIs reach
        /// MaxTick at scattered times.
        /// </summary>
        public static void QuickTick(AiController ai)
        {
            if (ai.isMapChange)
            {
                ai.CurTick += UnityEngine.Random.Range(0, ai.MaxTick);
                ai.isMapChange = false;
            }
        }

        public static void AngryMind(AiController ai)
        {
            // The timer adds frame time. Each time it reaches CurAngeryCD it resets, starts Angry
            // with a 25% chance, and sets the next interval to AngeryCD plus 0 to 4 seconds.
            if ((ai.AngerySecs += Time.deltaTime) >= ai.CurAngeryCD)
            {
                ai.AngerySecs = 0f;
                if (UnityEngine.Random.Range(0f, 1f) < 0.25f)
                {
                    ai.onwer.CharacterMind.StartMind(MindEnum.Angry);
                }
                ai.CurAngeryCD = ai.AngeryCD + UnityEngine.Random.Range(0f, 4f);
            }
        }

        public static void GoRound(AiController ai, Vector3 targetPos, Vector3 thisPos)
        {
            // Picks a random point within ±3 of thisPos on x and y, leaving z unchanged.
            ai.NextMovePos.x = (thisPos.x + UnityEngine.Random.Range(-3f, 3f));
            ai.NextMovePos.y = (thisPos.y + UnityEngine.Random.Range(-3f, 3f));
        }

        public static bool GetTarget(ref IFightTarget target, AiController ai)
        {
            // A null target falls back to LastTarget, and a non-null one becomes the new
            // LastTarget. False means there is nothing to chase.
            if (target == null)
            {
                if (ai.LastTarget == null)
                {
                    return false;
                }
                target = ai.LastTarget;
            }
            else
            {
                ai.LastTarget = target;
            }

            // While IsOnHit is set, OnHitSecs works as a give-up timer and the distance check is
            // skipped. Once it exceeds OnHitCD, the hit state and the target are cleared.
            if (ai.IsOnHit)
            {
                ai.OnHitSecs += Time.deltaTime;
                if (ai.OnHitSecs > ai.OnHitCD)
                {
                    ai.IsOnHit = false;
                    ai.OnHitSecs = 0f;
                    target = null;
                    ai.LastTarget = null;
                    return false;
                }
                return true;
            }
            else
            {
                Vector3 targetPos = target.transform.position;
                // Otherwise the chase ends when the target is ChaseDistance or farther away.
                if (Vector2.Distance(ai.transform.position, targetPos) >= ai.ChaseDistance)
                {
                    target = null;
                    ai.LastTarget = null;
                    return false;
                }
            }
            return true;
        }

        public void AStar(AiController ai, Vector3 targetPos)
        {
            // Resets the repath timer, records the target position, and clears the old path and
            // waypoint before requesting a new path. While isStartFindPath is set, ChooseAction
            // waits.
            ai.CurTick = 0;
            ai.lastTargetPos = targetPos;
            ai.isStartFindPath = true;
            ai.NextMovePos = ai.transform.position;
            ai.astarPath.Clear();
            TiledMap.GetAStarPath(ai.onwer);
        }
    }
}
