/*
 * Opens a colored hole on a fixed tick schedule during the boss fight and spawns an energy ball
 * creature from it. FixedUpdate picks the ball's skill index, shows the matching sprite and
 * triggers the Open animation. CreatEnergyBall then creates creature 5016 at the hole, registers
 * it in the control center's EnergyBallList and sets its skill, control center and first target
 * column. The first target prefers the column with the same index as the hole.
 */
using UnityEngine;
using Keplerth;

/// <summary>
/// 能量电球的出口 根据所属能量柱Index生成电球 用于产出电球
/// </summary>
namespace Quavora
{
    public class EnergyBallHole : MonoBehaviour
    {
        public BossVControlCenter ControlCenter;
        public int HoleIndex;                           // 0,绿色出口 1,红色出口 2,紫色出口
        public SpriteRenderer BallImage;                // 显示电球的图片
        public Sprite[] BallImageList;                  // 电球图片列表
        private float NextBallBaseTime = 4;             // 产出电球的基础冷却
        public float curNextBallTime;                 // 产出电球的当前冷却
        private int skillIndex;

        private void FixedUpdate()
        {
            // Nothing is scheduled before the fight has a start tick, or while the room is not in
            // the Fight state.
            if (ControlCenter.StartFightTicks <= 0 || ControlCenter.CurRoomState != BossVControlCenter.RoomState.Fight)
            {
                return;
            }
            // Holes are offset by 0.4 s each, starting 3.3 s after the fight begins. At 50 ticks
            // per second that is ticks 165, 185 and 205, then every 200 ticks, or 4 s. Ticks
            // before the offset are skipped, so nothing fires then.
            long pos = ControlCenter.StartFightTicks + (long)((3.3f + 0.4f * HoleIndex) * 50f);
            if (Config.WorldTicks >= pos && (Config.WorldTicks - pos) % 200 == 0)
            {
                // The generator is seeded with the current world tick. When the first draw gives
                // skill 1, a second draw follows, and if it is below 3 the skill is rolled again
                // with Unity's Random.
                MonoV30Random random = new MonoV30Random((int)Config.WorldTicks);
                skillIndex = Utility.SpecificRandomRange(random, 0, 5);
                if (skillIndex == 1 && Utility.SpecificRandomRange(random, 0, 5) < 3)
                {
                    skillIndex = Random.Range(0, 5);
                }

                BallImage.sprite = BallImageList[skillIndex];
                transform.GetComponent<Animator>().SetTrigger("Open");
            }
        }

        // 动画事件 开门到开口最大后产出电球
        public void CreatEnergyBall()
        {
            if (ControlCenter.CurRoomState != BossVControlCenter.RoomState.Fight)
            {
                return;
            }
            // In multiplayer, only the peer that PlayerSync reports as nearest to this hole
            // creates the ball; single player always creates it.
            if (KNetworkManager.IsMultiple())
            {
                if(PlayerSync.IsNeareastCharacter(transform.position.x, transform.position.y))
                {
                    GameObject tmpBall;
                    EnergyBall tmpScript;
                    CreateOnEnergyBall(out tmpBall, out tmpScript);
                }
            }
            else
            {
                GameObject tmpBall;
                EnergyBall tmpScript;
                CreateOnEnergyBall(out tmpBall, out tmpScript);
            }
        }

        // 本机生成电球
        private void CreateOnEnergyBall(out GameObject ball, out EnergyBall ballScript)
        {
            // 首先创建出电球
            ball = CreatEnergyBallCreature();
            // The ball joins EnergyBallList at once; EnergyBall removes it again on arrival or
            // when it is destroyed.
            ControlCenter.EnergyBallList.Add(ball);
            ballScript = ball.GetComponent<Character>().ExBodyModels.GetComponent<EnergyBall>();
            // 设置好电球的类型
            ballScript.SetBallImage(skillIndex);
            // 设置好电球中心所属
            ballScript.ControlCenter = ControlCenter;
            // Stores the control center's tile position and floor, so a ball without a reference
            // can find the control center again through TryBindControlCenter.
            ballScript.ControlCenterPos = new Vector3Int(ControlCenter.MasterPlacement.TiledObject.X, ControlCenter.MasterPlacement.TiledObject.Y, Config.FloorIndex);
            // 设置第一个目标柱子
            GetEnergyBallFirstTargetColumn(ballScript);
            ballScript.SetBallTarget(ballScript.targetEnergyColumnIndex);
        }

        // 获得电球的第一个target能量柱 和其他几个不太一样 要特殊处理
        public void GetEnergyBallFirstTargetColumn(EnergyBall ballScript)
        {
            // If the matching column has no model, targetEnergyColumnIndex is left unchanged. If
            // that column is dead, a random live column is chosen instead.
            if (ControlCenter.ColumnObjList[HoleIndex].transform.GetComponent<Character>().ExBodyModels == null)
            {
                return;
            }
            if (ControlCenter.ColumnObjList[HoleIndex].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive)
            {
                ballScript.targetEnergyColumnIndex = HoleIndex;
            }
            else
            {
                ballScript.GetEnergyBallNewTarget();
            }
        }

        public GameObject CreatEnergyBallCreature()
        {
            int TmpCreatureId = 5016;
            Character tmpCharacter = Config.MonsterSpawn.CreateCreature(transform.position, TmpCreatureId, false);
            return tmpCharacter.gameObject;
        }
    }
}
