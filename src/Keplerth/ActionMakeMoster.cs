/*
 * State whose per-tick action is empty, so the AI stays idle while in it.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionMakeMoster : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
        }
    }
}
