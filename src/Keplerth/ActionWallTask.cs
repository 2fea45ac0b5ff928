/*
 * Task variant that accepts only tiles of action type 2 and uses the tile's position as the work
 * destination.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionWallTask : ActionTask
    {
        public override bool SetTarget ( AiController ai, GameObject target, int type )
        {
            if ( type == 2 )
            {
                ai.NextMovePos = target.transform.position;
                return true;
            }
            return false;
        }
    }
}
