/*
 * Changes ActionMoveTo's waypoint step so it never starts a search or wanders. On reaching a
 * waypoint it takes the next path point, or aims straight at the target when none are left.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionMoveByAtkWall : ActionMoveTo
    {
        public override bool GetMovePos(AiController ai, Vector3 targetPos, Vector3 selfPos)
        {
            if (Vector2.Distance(ai.NextMovePos, selfPos) <= 0.3f)
            {
                if (ai.astarPath.Count == 0)
                {
                    ai.NextMovePos = targetPos;
                    return false;
                }
                ai.MergePath();
                return false;
            }

            GameObject gameObject = CheckState.GetColliderCanGo(ai.NextMovePos, selfPos);
            // An obstacle on the way to the waypoint, if at least 0.3 away, replaces the waypoint
            // with a point 0.4 from the obstacle on this AI's side.
            if (gameObject != null && Vector2.Distance(gameObject.transform.position, selfPos) >= 0.3f)
            {
                Vector3 a = Vector3.Normalize(ai.transform.position - gameObject.transform.position);
                ai.NextMovePos = gameObject.transform.position + a * 0.4f;
                return false;
            }

            UnityEngine.Random.Range(0f, 1f);
            return true;
        }
    }
}
