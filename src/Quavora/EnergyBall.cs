/*
 * Moves an energy ball creature from its spawn point to a target energy column and hands the
 * ball's skill to that column on arrival. Each frame, Update binds the control center from a
 * stored tile position and the target column from a network id when either reference is missing.
 * It then flies toward the column, or picks another live column once the current one has died.
 * Arrival disables the collider and triggers the BallIn animation. ArrivedAniEnd then passes
 * SkillIndex to the column's GetNormalSkill and deletes the creature, and the ball leaves the
 * shared ControlCenter.EnergyBallList.
 */
using Mirror;
using UnityEngine;
using Keplerth;

/// <summary>
/// 电球脚本 用于控制NPC移动
/// </summary>
namespace Quavora
{
    public class EnergyBall : MonoBehaviour
    {
        public Vector2 TargetPos = Vector2.zero;                //要移动至的位置
        /// <summary>
        /// uint.MaxValue marks an unset id, and TryBindTargetColumn looks up spawned network
        /// objects only once this has been changed.
        /// </summary>
        public uint TargetColumnNetId = uint.MaxValue;          //要移动至的能量柱
        public int SkillIndex;                                      //电球的类型
        public SpriteRenderer BallImage;                            //电球的图片
        public Sprite[] BallImageList;                              //电球的图片列表
        public int targetEnergyColumnIndex;                         //电球当前的目标能量柱
        public EnergyColumn TargetColumn;                           //电球当前的目标能量柱脚本                 
        public float flySpeed ;                                     //电球的飞行速度
        private Character master;                                   //电球的Character组件

        /// <summary>
        /// Resolved lazily from the MonsterExModel on this GameObject and then cached. Movement,
        /// collider changes and deletion act on this Character's transform, not on the transform of
        /// the ball component itself.
        /// </summary>
        public Character Master
        {
            get
            {
                if (master == null)
                {
                    master = transform.GetComponent<MonsterExModel>().Master;
                }
                return master;
            }
            set { master = value; }
        }
        public BossVControlCenter ControlCenter;                    //管理此电球的中心控制脚本
        /// <summary>
        /// Tile x and y plus floor index of the control center's placement. Vector3Int.zero means
        /// unset, and in that case TryBindControlCenter does nothing.
        /// </summary>
        public Vector3Int ControlCenterPos;

        private void Update()
        {
            if (ControlCenter == null)
            {
                TryBindControlCenter();
            }

            if (TargetColumn == null)
            {
                TryBindTargetColumn();
            }
            
            // A dead column makes Update call ChangeTargetColumn every frame until a live one is
            // found. With every column dead, the ball keeps its old target and stops moving.
            if (TargetColumn != null)
            {
                if (TargetColumn.IsAlive)
                {
                    MoveToColumn();
                }
                else
                {
                    ChangeTargetColumn();
                }
            }
            else if (TargetPos != Vector2.zero )
            {
                MoveToColumn();
            }
        }

        // 初始化，由管理此电球的脚本调用
        public void BallInit()
        {
            BallImage.sprite = BallImageList[SkillIndex];
        }

        // 改变此电球的目标柱子随机选一根没死的
        public void ChangeTargetColumn()
        {
            bool hasLiveTarget = false;
            foreach(GameObject obj in ControlCenter.ColumnObjList)
            {
                if (obj.transform.GetComponent<Character>().ExBodyModels != null && 
                    obj.transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive)
                {
                    hasLiveTarget = true;
                    break;
                }
            }

            if(!hasLiveTarget)
            {
                return;
            }

            GetEnergyBallNewTarget();
            SetBallTarget(targetEnergyColumnIndex);
        }

        // 飞向能量柱
        public void MoveToColumn()
        {
            // A speed of zero leaves the ball parked. SetBallTarget sets it to 1 unit per second.
            if (flySpeed != 0)
            {
                Master.transform.position = Vector2.MoveTowards(Master.transform.position, TargetPos, flySpeed * Time.deltaTime);
            }

            // MoveTowards does not overshoot and returns the target itself once it is within one
            // step, so this test turns true on arrival and stays true on later frames.
            if ((Vector2)Master.transform.position == TargetPos)
            {
                ArrivedColumn();
            }
        }

        public void ArrivedColumn()
        {
            Master.transform.GetComponent<BoxCollider2D>().enabled = false;
            transform.GetComponent<Animator>().SetTrigger("BallIn");
        }

        public void ArrivedAniEnd()
        {
            // In multiplayer, only the peer with authority over the ball creature applies the
            // skill and deletes the ball. References are bound first in case Update has not yet
            // bound them.
            if (KNetworkManager.IsMultiple())
            {
                if (!Master.hasAuthority)
                {
                    return;
                }
                if (ControlCenter == null)
                {
                    TryBindControlCenter();
                }
                if (TargetColumn == null)
                {
                    TryBindTargetColumn();
                }

                TargetColumn.GetNormalSkill(SkillIndex);
                Config.MonsterSpawn.Actives.Delete(Master, true);
            }
            else
            {
                TargetColumn.GetNormalSkill(SkillIndex);
                // The ball is removed from the list here only on the single-player path; OnDestroy
                // also removes it whenever ControlCenter is set.
                if (ControlCenter != null) 
                    ControlCenter.EnergyBallList.Remove(Master.gameObject);
                Config.MonsterSpawn.Actives.Delete(Master, true);
            }
        }

        // 绑定目标能量柱
        private void TryBindTargetColumn()
        {
            if (TargetColumnNetId != uint.MaxValue)
            {
                NetworkIdentity tmpNetId;
                if (NetworkIdentity.spawned.TryGetValue(TargetColumnNetId, out tmpNetId))
                {
                    TargetColumn = tmpNetId.transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>();
                }
            }
        }

        // 设置电球的类型/颜色
        public void SetBallImage(int skillIndex)
        {
            SkillIndex = skillIndex;
            // Skill indices 0 to 4 select idle animations 1 to 5. Any other value is still stored
            // in SkillIndex but leaves the animator unchanged.
            switch (skillIndex)
            {
                case 0:
                    transform.GetComponent<Animator>().Play("ExModelEnergyBall_Idle_1", 0, 0.0f);
                    break;
                case 1:
                    transform.GetComponent<Animator>().Play("ExModelEnergyBall_Idle_2", 0, 0.0f);
                    break;
                case 2:
                    transform.GetComponent<Animator>().Play("ExModelEnergyBall_Idle_3", 0, 0.0f);
                    break;
                case 3:
                    transform.GetComponent<Animator>().Play("ExModelEnergyBall_Idle_4", 0, 0.0f);
                    break;
                case 4:
                    transform.GetComponent<Animator>().Play("ExModelEnergyBall_Idle_5", 0, 0.0f);
                    break;
                default:
                    break;
            }
        }

        // 设置电球下一个要去的目标能量柱
        public void GetEnergyBallNewTarget()
        {
            // Starts at a random index from 0 to 2 (the upper bound is exclusive) and probes
            // forward with wraparound, trying ColumnObjList.Length times. Example: start 1 with
            // column 1 dead and column 2 alive gives 2; start 2 with column 2 dead wraps to 0.
            // With no live column, targetEnergyColumnIndex keeps its old value.
            int RandomIndex = Random.Range(0, 3);
            for (int i = 0; i < ControlCenter.ColumnObjList.Length; i++)
            {
                if (ControlCenter.ColumnObjList[RandomIndex].transform.GetComponent<Character>().ExBodyModels != null &&
                    ControlCenter.ColumnObjList[RandomIndex].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive)
                {
                    targetEnergyColumnIndex = RandomIndex;
                    SetBallTarget(RandomIndex);
                    break;
                }
                else
                {
                    RandomIndex++;
                    if (RandomIndex >= 3)
                    {
                        RandomIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 设置电球的目标柱子
        /// </summary>
        /// <param name="TargetColumnIndex"> 要飞去的能量柱在ColumnObjList的下标:0,飞去绿柱 1,飞去红柱 2,飞去紫柱 </param>
        public void SetBallTarget(int TargetColumnIndex)
        {
            // Every retarget resets the speed to 1 and takes the column's current position as
            // TargetPos. The chosen column must have an ExBodyModels holding an EnergyColumn.
            flySpeed = 1;
            TargetPos = ControlCenter.ColumnObjList[TargetColumnIndex].transform.position;
            TargetColumn = ControlCenter.ColumnObjList[TargetColumnIndex].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>();
        }

        // 绑定中心控制脚本
        public void TryBindControlCenter()
        {
            if (ControlCenterPos != Vector3Int.zero)
            {
                // Looks up the placement at the stored tile and takes the BossVControlCenter from
                // that placement's first extra model.
                GameObject tmpObj = Config.TiledMap.GetPlacementGameObject(ControlCenterPos.x, ControlCenterPos.y);
                if (tmpObj != null)
                {
                    ControlCenter = tmpObj.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
                }
            }
        }

        private void OnDestroy()
        {
            if (ControlCenter != null)
            {
                ControlCenter.EnergyBallList.Remove(Master.gameObject);
            }
        }
    }
}
