/*
 * Work routine for task AIs: after resting NeedRestTicks ticks, the character either works at a
 * chosen target or wanders. While IsTasking, it walks to NextMovePos at half MoveSpeed and plays a
 * work attack there until CurTick passes three times NeedRestTicks. Otherwise it wanders at a
 * third of MoveSpeed. On arrival or when blocked, it has a 50% chance to probe a random nearby
 * tile, and SetTarget decides from that tile's action type whether to start a task. The base
 * SetTarget always returns false, so tasks come only from overrides.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionTask : ActionDoNothing
    {
        public override void Init ( AiController ai )
        {
            ai.RandomNextMovePos ();
            ai.RandomRestTicks ();
        }
        public override void DoAction ( AiController ai )
        {
            ai.CurTick++;
            if ( ai.CurTick < ai.NeedRestTicks )
            {
                ai.onwer.IsWalking = false;
                return;
            }
            ai.onwer.IsWalking = true;
            Transform trans = ai.transform;
            // The task phase lasts until tick 3 × NeedRestTicks; for example, a rest of 30 means
            // working until tick 90, after which IsTasking is cleared below.
            if ( ai.IsTasking && ai.CurTick <= ai.NeedRestTicks * 3 )
            {
                // If movement is blocked, the task waits and only CurTick advances.
                if ( !ai.IsCanMove () )
                {
                    return;
                }
                if ( Vector2.Distance ( trans.position, ai.NextMovePos ) >= 0.5f )
                {
                    ai.NextMovePos.z = trans.position.z;
                    trans.position = Vector3.MoveTowards ( trans.position, ai.NextMovePos, ai.onwer.MoveSpeed * ( 1.5f / 3f ) * Time.deltaTime );
                    ai.Face ( ai.NextMovePos );
                }
				else
                {
                    // Within 0.5 of the target, the character plays its attack at the target each
                    // tick.
                    ai.onwer.PlayAttack ( ai.NextMovePos, true );
                }
                return;
            }
			else
            {
                ai.IsTasking = false;
                // Wandering continues while the destination is at least 1 away, reachable, and
                // movement is allowed; otherwise a new plan is chosen.
                if ( Vector2.Distance ( trans.position, ai.NextMovePos ) >= 1f && CheckState.CheckCanGo ( trans.position, ai.NextMovePos ) && ai.IsCanMove () )
                {
                    ai.NextMovePos.z = trans.position.z;
                    trans.position = Vector3.MoveTowards ( trans.position, ai.NextMovePos, ai.onwer.MoveSpeed * (1f / 3f) * Time.deltaTime );
                    ai.Face ( ai.NextMovePos );
                    return;
                }
                else
                {
                    if ( UnityEngine.Random.Range ( 0, 2 ) == 0 )
                    {
                        // CurTick restarts, so a newly started task first goes through the rest
                        // phase.
                        ai.CurTick = 0;
                        Vector3 myPos = ai.onwer.transform.position;
                        // Probes a tile offset by a random whole number from -3 to 2 on each axis;
                        // the int overload of Random.Range excludes its upper bound.
                        GameObject go = CheckState.GetTileGameObject ( new Vector3 ( UnityEngine.Random.Range ( -3, 3 ), UnityEngine.Random.Range ( -3, 3 ), 0 ) + myPos, myPos );
                        if ( go != null )
                        {
                            int placementId = go.GetComponent<TiledObject> ().Tile.PlacementId;
                            // Tiles with placement id 0 are skipped; others are mapped to an
                            // action type through DataBase.ConfigPlacement.
                            if ( placementId != 0 )
                            {
                                int type = DataBase.ConfigPlacement.getAiActionType ( placementId );
                                ai.IsTasking = SetTarget ( ai, go, type );
                                if ( ai.IsTasking )
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // Without a task, a fresh destination and rest length are drawn.
                    Init ( ai );
                }
                
            }
   
        }

        /// <summary>
        /// Overrides accept a tile for a given action type by setting NextMovePos and returning
        /// true; this version accepts none.
        /// </summary>
        public virtual bool SetTarget ( AiController ai, GameObject target, int type )
        {
            return false;
        }
    }
}
