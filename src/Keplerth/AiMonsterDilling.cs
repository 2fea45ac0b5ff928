/*
 * Monster whose skill spawns a SkillDilling prefab on a 10-second timer; IsUsingSkill is true
 * while the owner object is inactive, which makes AiMonster's logic skip those ticks.
 */
namespace Keplerth
{
    using UnityEngine;

    using Mirror;

    public class AiMonsterDilling : AiMonster
    {
        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // The timer advances only on ticks where UseSkill is called and resets only when the
            // skill fires; the skill is refused while GetCanGoWarnTarget finds anyone, or before
            // 10 seconds have built up.
            ai.SkillParams.UseNetTime += Time.deltaTime;

            if (CheckState.GetCanGoWarnTarget(ai.onwer) != null)
            {
                return false;
            }

            if (ai.SkillParams.UseNetTime < 10.0f)
            {
                return false;
            }

            ai.SkillParams.UseNetTime = 0f;

            Object.Instantiate(ai.SkillParams.DillingSkill).GetComponent<SkillDilling>().BeginDilling(ai.onwer, target);

            if (KNetworkManager.IsMultiple())
            {
                // The target is cast to Character to reach its network identity for the command.
                Config.Messages.CmdDilling(Config.FloorIndex, ai.onwer.netIdentity, (target as Character).netIdentity);
            }

            return true;
        }

        public override bool IsUsingSkill(AiController ai)
        {
            return !ai.onwer.gameObject.activeSelf;
        }
    }
}
