/*
 * Boss AI whose only skill is the ContinuousAttack state, entered when the target passes the warn
 * filter and the path check; while in that state AiHumanoid's OnHit and Execute return early.
 */
namespace Keplerth
{
    public class AiBossGrounder : AiHumanoid
    {

        public override bool IsUsingSkill(AiController ai)
        {
            return ai.CurState == ActionStateType.ContinuousAttack;
        }

        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            if (
                ai.onwer.Warn.filterTarget(target)
                && CheckState.CheckCanGo(target.transform.position, ai.onwer.transform.position)
            )
            {
                ai.CurState = ActionStateType.ContinuousAttack;
                return true;
            }

            return false;
        }


    }
}
