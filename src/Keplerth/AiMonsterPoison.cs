/*
 * Monster that sets its own Hp to zero once a target is in attack range and otherwise walks toward
 * a warn-range target; with no target it does nothing.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiMonsterPoison : AiDoNothing
    {
        public override void Execute(AiController ai)
        {
            var target = CheckState.GetAtkTarget(ai.onwer);
            if (target != null)
            {
                ai.onwer.Hp = 0;
                return;
            }

            target = CheckState.GetWarnTarget(ai.onwer);

            if (target != null)
            {
                ai.NextMovePos = target.transform.position;
                AiController.MoveTo(ai);
                return;
            }
        }

    }
}
