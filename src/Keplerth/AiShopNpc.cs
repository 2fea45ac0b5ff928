/*
 * Shop NPC: a hit makes it escape, and an idle shopkeeper escapes only when a warn target is near
 * and it has lost Hp; otherwise it switches to NpcRandomAction.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiShopNpc : AiDoNothing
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
            // Execute acts only from DoNothing, so every other state, Escape included, is left
            // alone.
            if (ai.CurState != ActionStateType.DoNothing || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            // Example: at full Hp a nearby target does not make the shopkeeper flee; after any
            // damage it does.
            if (CheckState.GetWarnTarget(ai.onwer) != null && ai.onwer.Hp < ai.onwer.MaxHp)
            {
                ai.CurState = ActionStateType.Escape;
                return;
            }

            ai.CurState = ActionStateType.NpcRandomAction;
        }
    }
}
