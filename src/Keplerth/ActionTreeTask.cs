/*
 * Task variant that accepts only tiles of action type 1 and uses the tile's position as the work
 * destination.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionTreeTask : ActionTask
    {
        public override bool SetTarget ( AiController ai, GameObject target, int type )
        {
            if ( type == 1 )
            {
                ai.NextMovePos = target.transform.position;
                return true;
            }
            return false;
        }
    }
}
