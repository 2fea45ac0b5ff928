/*
 * Timid NPC: a hit or a target found by GetCanGoWarnTarget switches it to Escape, and an idle NPC
 * wanders with RandomMove. This class never leaves Stop or Escape itself.
 */
namespace Keplerth
{
    public class AiRunawayNpc : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            ai.CurState = ActionStateType.Escape;
        }

        public override void Execute(AiController ai)
        {
            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            // The target check comes before the idle check, so a wandering NPC escapes too.
            if (CheckState.GetCanGoWarnTarget(ai.onwer) != null)
            {
                ai.CurState = ActionStateType.Escape;
                return;
            }

            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }

            RandomAction(ai);
        }

        public virtual void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.RandomMove;
        }
    }
}
