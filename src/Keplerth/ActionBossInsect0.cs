/*
 * Spawns monster eggs for the insect boss. On the first tick of part 1 it picks random half-cell
 * points inside the overlap of a box around the player and a box around the boss, and pushes
 * points that land too close to the boss sideways. It places an egg object and a grid placement at
 * each point that is not blocked, and syncs each spawn to other clients. Up to ten points are
 * tried, and spawning stops once the count reaches the world difficulty level.
 */
using UnityEngine;
using DataBase;
using Quavora;

namespace Keplerth
{
    public class ActionBossInsect0 : ActionSkill
    {
        public override void Part1(AiController ai, IFightTarget target)
        {
            // An owner that carries SelfAnimalData never spawns eggs from this skill.
            if (ai.onwer.AnimalData != null && ai.onwer.AnimalData.SelfAnimalData != null)
            {
                return;
            }
            //获得难度等级
            int difficultyLevel = WorldStates.CurrentState().DifficultyLevel;
            // The spawn burst runs only while the part-1 timer entry is exactly zero.
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                //获取玩家位置
                Vector3 playerPos = Config.PlayerCharacter.transform.position;
                //计算两个位置在x轴的最小值
                Vector3 pos = ai.transform.position;
                // The range is the overlap of player ±4.5 and boss ±5; e.g. player x 10 and boss x
                // 12 give xMin max(5.5, 7) = 7 and xMax min(14.5, 17) = 14.5.
                float xMin = Mathf.Max(playerPos.x - 4.5f, pos.x - 5f);
                //计算两个位置在x轴的最大值
                float xMax = Mathf.Min(playerPos.x + 4.5f, pos.x + 5f);
                //计算两个位置在y轴的最小值
                float yMin = Mathf.Max(playerPos.y - 4.5f, pos.y - 5f);
                //计算两个位置在y轴的最大值
                float yMax = Mathf.Min(playerPos.y + 4.5f, pos.y + 5f);
                int spawnCount = 0;
                for (int ix = 0; ix < 10; ix++)
                {
                    // Both coordinates are snapped below to a half-unit grid offset by 0.25; e.g.
                    // x 3.7 becomes floor(7.4) / 2 + 0.25 = 3.75.
                    float x = Random.Range(xMin, xMax);
                    float y = Random.Range(yMax, yMin);
                    //修正浮点数误差
                    Vector3 targetPos =
                        new Vector3(0.25f + Mathf.FloorToInt(x * 2) / 2f,
                                        0.25f + Mathf.FloorToInt(y * 2) / 2f, 0);
                    // Points within 2 units of the boss are moved 1.5 units horizontally away from
                    // the boss's x.
                    if (Vector2.Distance(targetPos, pos) < 2)
                    {
                        //修正中心点偏一起的问题
                        if (targetPos.x > pos.x)
                        {
                            targetPos.x += 1.5f;
                        }
                        else
                        {
                            targetPos.x -= 1.5f;
                        }
                    }
                    //转换为计算坐标
                    int posX = Structure.WorldPosToAbsPos(targetPos.x);
                    int posY = Structure.WorldPosToAbsPos(targetPos.y);
                    //获取当前格子物体
                    int placementId = Structure.GetPlacementId(posX, posY, Config.FloorIndex);
                    // Cells holding a placement of type 22, 41, 42 or 46 are skipped, and a
                    // skipped point still uses up one of the ten tries.
                    if (placementId > 0)
                    {
                        int type = ConfigPlacement.getType(placementId);
                        if (type == 22 || type == 46
                        || type == 42 || type == 41)
                        {
                            continue;
                        }
                    }
                    GameObject eggObj = GameObject.Instantiate<GameObject>(ai.SkillParams.MonsterEgg);
                    eggObj.transform.position = targetPos;
                    CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, null,
                        ActionStateSyncVector3.Serialize(targetPos));
                    PlacementSetup.SetThing(posX, posY, 7304, ai.onwer.CurFloor);
                    spawnCount++;
                    // The check follows the increment, so at least one egg spawns even when the
                    // difficulty level is zero or below, provided one point is free.
                    if (spawnCount >= difficultyLevel)
                    {
                        break;
                    }
                }
            }
        }
    }
}
