/*
 * Fighting NPC that behaves as AiHumanoid but leaves the idle state through NpcRandomAction
 * instead of RandomMove.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiFightNpc : AiHumanoid
    {

        public override void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.NpcRandomAction;
        }
    }
}
