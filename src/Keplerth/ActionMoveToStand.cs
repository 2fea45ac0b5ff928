/*
 * Walks to the existing NextMovePos rather than a fight target. It reuses ActionMoveTo's timer,
 * anger, straight-line, A* and waypoint logic but makes no target checks.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionMoveToStand : ActionMoveTo
    {
        public override void DoAction(AiController ai)
        {
            ai.CurTick++;

            ActionMoveTo.AngryMind(ai);

            ActionMoveTo.QuickTick(ai);

			Vector3 nextMovePos = ai.NextMovePos;
			Vector3 position2 = ai.onwer.WalkBox.transform.position;
            if (this.ChooseAction(ai, nextMovePos, position2))
            {
                return;
            }            
            if (this.GetMovePos(ai, nextMovePos, position2))
            {
                ActionMoveTo.Move(ai);
            }
        }
    }
}
