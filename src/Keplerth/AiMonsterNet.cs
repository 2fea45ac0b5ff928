/*
 * Humanoid monster whose skill throws a net: UseSkill fires it once more than 10 seconds of call
 * time have built up, for a target that passes the warn filter and the path check.
 */
namespace Keplerth
{
    using UnityEngine;
    using Mirror;
    public class AiMonsterNet : AiHumanoid
    {
        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // The timer grows on every call, even for rejected targets, and resets only when the
            // net is thrown; a false result lets AiHumanoid fall back to HumanoidMoveAndAttack.
            ai.SkillParams.UseNetTime += Time.deltaTime;


            if (ai.onwer.Warn.filterTarget(target)
                && CheckState.CheckCanGo(target.transform.position, ai.onwer.transform.position)
            )
            {
                if (ai.SkillParams.UseNetTime > 10.0f)
                {
                    ai.SkillParams.UseNetTime = 0f;

                    Object.Instantiate(ai.SkillParams.NetSkill).GetComponent<SkillUseNet>().BeginFly(ai.onwer, target);

                    if (KNetworkManager.IsMultiple())
                    {
                        Config.Messages.CmdUseNet(Config.FloorIndex, ai.onwer.netIdentity, (target as Character).netIdentity);
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
