/*
 * Each tick moves quickly toward the current warn target's position through AiController.QuickMove
 * with argument 1.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionMoveToAtk : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
            Vector3 position = CheckState.GetWarnTarget(ai.onwer).transform.position;
            AiController.QuickMove(ai, position, 1);
        }
    }
}
