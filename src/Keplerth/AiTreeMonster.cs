/*
 * Humanoid AI whose random action is always the tree task.
 */
using UnityEngine;

namespace Keplerth
{
    public class AiTreeMonster : AiHumanoid
    {
        public override void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.TreeTask;
        }
    }
}
