/*
 * Serializable humanoid AI whose random action always switches to the wall task.
 */
using UnityEngine;

namespace Keplerth
{
    [System.Serializable]
    public class AiWallMonster : AiHumanoid
    {
        public override void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.WallTask;
        }
    }
}
