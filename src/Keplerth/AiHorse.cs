/*
 * Mount AI: without a rider it does nothing; with one it places the rider at a per-creature ride
 * offset each tick, picks a depth just above or below the horse's z, and for an AI rider in combat
 * moves the horse to a spot near the target. Hits on the horse are passed to the rider's AI.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiHorse : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            // Null-conditional chain: with no rider, controller or AI the hit is dropped;
            // otherwise the rider's AI handles it with the rider's own controller.
            ai.onwer.HorseOnwer?.aiCon?.ai?.OnHit(ai.onwer.HorseOnwer.aiCon, target);
        }

        public override void Execute(AiController ai)
        {
            var horseOnwer = ai.onwer.HorseOnwer;
            if (horseOnwer == null)
            {
                return;
            }
            // The ride table holds an x and y pair per facing index, read at FaceIndex*2 and
            // FaceIndex*2+1, so it needs at least 2*(FaceIndex+1) values; a table of one value or
            // none only logs an error.
            float[] ridePos = DataBase.ConfigCreature.getRidePos(ai.onwer.CreatureId);
            if (ridePos.Length <= 1)
            {
                Debug.LogError("复用怪物出错ai.onwer.name:" + ai.onwer.name);
                return;
            }
            // The rider's z is the horse's z plus -0.0001 or +0.00005, which orders the two
            // sprites; facing index 2 always takes -0.0001.
            int FaceIndex = ai.onwer.CharacterModel.FaceIndex;
            float z = 0;
            if (FaceIndex == 2)
            {
                z = ai.onwer.transform.position.z - 0.0001f;
            }
            else
            {
                int layer = DataBase.ConfigCreature.getRideLayer(ai.onwer.CreatureId);
                // Layer 1 always takes -0.0001 and layer 2 always +0.00005; layers 3 and 4 pick
                // opposite offsets depending on whether FaceIndex is 0. Any other layer leaves z
                // at 0 rather than relative to the horse.
                switch (layer)
                {
                    case 1:
                        {
                            z = ai.onwer.transform.position.z - 0.0001f;
                        }
                        break;
                    case 2:
                        {
                            z = ai.onwer.transform.position.z + 0.00005f;
                        }
                        break;
                    case 3:
                        {
                            if (FaceIndex == 0)
                            {
                                z = ai.onwer.transform.position.z + 0.00005f;
                            }
                            else
                            {
                                z = ai.onwer.transform.position.z - 0.0001f;
                            }
                        }
                        break;
                    case 4:
                        {
                            if (FaceIndex == 0)
                            {
                                z = ai.onwer.transform.position.z - 0.0001f;
                            }
                            else
                            {
                                z = ai.onwer.transform.position.z + 0.00005f;
                            }
                        }
                        break;

                }
            }


            // Example: FaceIndex 1 with ridePos {0, 0.5, 0.2, 0.6} and the horse at (3, 4) puts
            // the rider at (3.2, 4.6).
            Vector3 pos = new Vector3(ridePos[FaceIndex * 2] + ai.transform.position.x,
                                        ridePos[FaceIndex * 2 + 1] + ai.transform.position.y,
                                        z);
            horseOnwer.transform.position = pos;
            // Player riders steer themselves; only an AI rider drives the horse's state.
            if (!horseOnwer.IsPlayer)
            {
                if (horseOnwer.aiCon.CurState == ActionStateType.HumanoidMoveAndAttack)
                {
                    var target = horseOnwer.aiCon.LastTarget;
                    // A new spot is picked only when the rider has a target and is attacking, and
                    // the horse is not already heading to a spot.
                    if (target != null && ai.CurState != ActionStateType.MoveToPos && horseOnwer.IsAttacking())
                    {
                        // Random.Range with int arguments excludes the upper bound, so each axis
                        // is one of -3 to 2, e.g. (2, -3); mirroring below turns that into (-2,
                        // 3).
                        Vector3 offset = new Vector3(Random.Range(-3, 3), Random.Range(-3, 3));
                        // 坐骑去的位置有人,换另一个位置
                        if (CheckState.ExistCharacterInPath(target.transform.position + offset, ai.onwer.transform.position, (Character)target))
                        {
                            offset = -offset;
                        }
                        // 人物可走到坐骑新位置,且坐骑可攻击到人物
                        if (CheckState.CheckCanGo(target.transform.position + offset, ai.onwer.transform.position)
                        && CheckState.CheckArcherCanAtk(target.transform.position, target.transform.position + offset))
                        {
                            // The offset was tested relative to the target's position and is
                            // stored for the MoveToPos state.
                            ai.SkillParams.MoveToTargetPosOffset = offset;
                            ai.CurState = ActionStateType.MoveToPos;
                        }
                    }
                }
                else
                {
                    // When the rider leaves HumanoidMoveAndAttack the horse goes idle.
                    ai.CurState = ActionStateType.DoNothing;
                }
            }

        }
    }
}
