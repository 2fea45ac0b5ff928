/*
 * Runs the zombie boss's charge. CheckCanUse picks a point 5 units past the boss's hand toward the
 * target and stores it in ai.QuickMoveTargetPos, and parts 0 and 1 rely on that point. Part 0
 * syncs the point and sets up the charge pose and weapon. Part 1 moves toward it every tick and
 * arms the hit node once. End restores every setting the charge changed.
 */
using UnityEngine;
using DataBase;
using Quavora;

namespace Keplerth
{
    public class ActionBossZombie0 : ActionSkill
    {
        float useMaxDistance = 99;
        float useMinDistance = 2.2f;
        /// <summary>
        /// The target is cast to Character, so a target of another IFightTarget type throws
        /// InvalidCastException.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            IFightTarget self = CheckState.GetAtkTarget(ai.onwer);
            Vector3 targetPos = ((Character)target).CharacterModel.hand.transform.position;
            Vector3 pos = ai.onwer.CharacterModel.hand.transform.position;
            float dis = Vector3.Distance(targetPos, pos);
            // A following player pet always passes; others need a hand distance above 2.2 and
            // below 99.
            if (CheckState.IsPlayerPetAndFollow(ai) || ((dis < useMaxDistance) && (dis > useMinDistance)))
            {
                Vector3 dir = Vector3.Normalize(targetPos - pos);
                // Example: a target 3 units away puts the end point 2 units beyond it on the same
                // line; if the hands coincide, Normalize gives zero and the point is the hand
                // itself.
                ai.QuickMoveTargetPos = pos + dir * 5;
                return true;
            }
            return false;
        }

        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 0, target,
                    ActionStateSyncVector3.Serialize(ai.QuickMoveTargetPos));
                // The body mutex box is turned off for the charge unless the boss is a player pet,
                // while End turns it back on in every case.
                if (CheckState.IsPlayerPet(ai)==false)
                {
                    ai.onwer.BodyMutexBox.SetActive(false);
                }
                ai.onwer.BodyAnimator.Play("BossZombie_ChargePrepare", 0, 0);
                ai.onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                ai.onwer.IsNeedAfterimage = true;
                ai.onwer.CharacterModel.HideWeaponHold();
                ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().SkillWeaponNode.SetActive(true);
                float angle = CharacterModel.Angle_360(ai.onwer.CharacterModel.hand.position, ai.QuickMoveTargetPos);
                Quaternion for_rotation = Quaternion.Euler(0, 0, angle);
                ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().
                                        SkillWeaponNode.transform.localRotation = for_rotation;
                // The weapon node is mirrored on x when the charge point lies right of the boss,
                // and kept at normal scale otherwise.
                if (ai.QuickMoveTargetPos.x <= ai.onwer.transform.position.x)
                {
                    ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().
                    SkillWeaponNode.transform.localScale = Vector3.one;
                }
                else
                {
                    ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().
                    SkillWeaponNode.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            // QuickMove runs on every part-1 tick with speed argument 9, not only on the first.
            AiController.QuickMove(ai, ai.QuickMoveTargetPos, 9);
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().ChargeHitNode.SetActive(true);
                ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().ChargeHitNode.GetComponent<ChargeHit>().master
                    = ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().Master;
                // The shorter afterimage interval during the dash is put back to 0.12 in End.
                ai.onwer.AfterimageTimeInterval = 0.07f;
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.BodyMutexBox.SetActive(true);
            ai.onwer.Weapon.IsAttack = false;
            ai.onwer.IsNeedAfterimage = false;
            // Clearing HitedList lets the next charge hit the same creatures again.
            ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().ChargeHitNode.GetComponent<ChargeHit>().HitedList.Clear();
            ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().ChargeHitNode.SetActive(false);
            ai.onwer.AfterimageTimeInterval = 0.12f;
            ai.onwer.CharacterModel.ShowWeaponHold();
            ai.onwer.ExBodyModels.GetComponent<BossZombieExModel>().SkillWeaponNode.SetActive(false);
            ai.LastTargetInSightTicks = Config.WorldTicks;
            ai.CurState = ActionStateType.HumanoidMoveAndAttack;
        }
    }
}
