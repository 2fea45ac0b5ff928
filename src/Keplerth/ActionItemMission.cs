/*
 * Keeps the character turned toward the player object every tick without moving it.
 */
using UnityEngine;

namespace Keplerth
{
    public class ActionItemMission : ActionDoNothing
    {
        public override void DoAction(AiController ai)
        {
            ai.Face(Config.PlayerObj.transform.position);
        }
    }
}
