/*
 * Drives one of the boss room's three energy columns: it charges energy over time, shows health
 * and energy bars, casts the skills energy balls deliver and explodes on death. StartFight starts
 * a charging coroutine that adds one point per second. Update mirrors Hp and CurEnergy into the
 * sliders, animates rises and hits, runs queued heal and charge skills one at a time, and destroys
 * big beams that have finished. GetNormalSkill is the entry point for balls: heal and charge are
 * queued, attacks are cast at once, and in multiplayer casts go through Config.Messages. PlayDie
 * ends the fight once all three columns are dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using Keplerth;

/// <summary>
/// 能量柱脚本 用于挂在ExBodyModel下
/// 3根能量柱竖在房间内 不会移动 主要用于存储能量&释放技能&死亡后溅射大爆炸
/// </summary>
namespace Quavora
{
    public class EnergyColumn : MonoBehaviour
    {
        public int Index;                                           // 绿 红 紫 0 1 2
        private Character master;                                   // 自身Character
        public int MaxEnergy;                                       // 最大能量值
        public int CurEnergy;                                       // 当前能量
        public GameObject SliderNode;                               // 挂载血量 能量条的节点

        public Slider HpSlider;                                     // 血量条
        public Slider EnergySlider;                                 // 能量条
        public SpriteRenderer BaseImage;                            // 能量柱基础造型

        public Animator SliderBackground;                           // 血量条动画机
        public Animator HpSliderFill;                               // 血量条动画机
        public Animator EnergySliderFill;                           // 能量条动画机
        private int HpRiseTargetValue;                              // 血量增加的目标值
        private int EnergyRiseTargetValue;                          // 能量条增加的目标值

        public Sprite[] GreenSpriteList;                            // 绿色造型列表
        public Sprite[] RedSpriteList;                              // 红色造型列表
        public Sprite[] PurpleSpriteList;                           // 紫色造型列表
        public Sprite DieSpr;                                       // 死亡造型

        public Sprite EnergyGreen;                                  // 绿色能量条
        public Sprite EnergyRed;                                    // 红色能量条
        public Sprite EnergyPurple;                                 // 紫色能量条

        public Character Master                                     // 绑定所属ExBodyModel的Character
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

        public BossVControlCenter ControlCenterScript;              // 中心控制脚本 用于决定自身立柱状态
        public GameObject ShootNode;                                // 射出射击物的节点
        public List<GameObject> BigBeamList = new List<GameObject>();   // 子弹列表
        public GameObject AimingBeamObj;                            // 激光瞄准物体
        public GameObject ElectricArcBall;                          // 电弧球预制体
        public GameObject BigBeamObj;                               // 大激光预制体
        public WeaponAttack DieExplosiveWa;                         // 死亡爆炸伤害
        public bool IsAlive = true;                                 // 此柱子是否存活
        private float castSkillTime = 3;                            // 技能冷却

        public Queue<int> NormalSkillList = new Queue<int>();       // 技能队列 存储电球发来的技能
        /// <summary>
        /// Set from dequeue until QueueSkillEnd runs, so queued heals and charges never overlap.
        /// </summary>
        private bool IsCastingQueueSkill;                           // 当前队列技能状态

        public AudioSource ActionVAddHp;                            // 治疗音效
        public AudioSource ActionVElectricBallShoot;                // 射击电弧球的音效
        public AudioSource ActionVFullEnergy;                       // 充满能量音效
        public AudioSource ActionVAppearSuperSkill;                 // 超级技能出现音效

        // 用这个函数开始拉条计时
        public void StartFight()
        {
            // Stopping coroutines first keeps repeated calls from running several charging loops
            // side by side.
            StopAllCoroutines();
            StartCoroutine(ChargeEnergy());
            SliderNode.SetActive(true);
            SetEnergySliderImage();
            Master.transform.GetComponent<BoxCollider2D>().enabled = true;
        }

        private void Update()
        {
            if (Master == null)
            {
                return;
            }
            if (!IsAlive)
            {
                return;
            }

            // Until the fight proper begins, the column is pinned at full health, zero energy and
            // no collider, and the rest of Update is skipped.
            if (ControlCenterScript == null || ControlCenterScript.CurRoomState == BossVControlCenter.RoomState.Init || ControlCenterScript.CurRoomState == BossVControlCenter.RoomState.FightPrepareAni)
            {
                Master.Hp = Master.MaxHp;
                CurEnergy = 0;
                Master.transform.GetComponent<BoxCollider2D>().enabled = false;
                return;
            }

            // 逐渐升高能量
            if(EnergyRiseTargetValue != 0)
            {
                if (CurEnergy < EnergyRiseTargetValue)
                {
                    AddEnergy(1);
                }
                else
                {
                    EnergyRiseTargetValue = 0;
                }
            }

            // 逐渐升高血量
            if (HpSlider.value < Master.Hp)
            {
                HpSliderFill.SetTrigger("HpRise");
                SliderBackground.Play("BossVEnergyColumn_SliderBg_Rise", 0, 0f);
            }
            else if(HpSlider.value > Master.Hp)
            {
                HpSliderFill.Play("BossVEnergyColumn_Hp_Hit", 0, 0f);
                SliderBackground.Play("BossVEnergyColumn_SliderBg_Hit", 0, 0f);
            }
            
            // 取当前血量和能量
            HpSlider.value = Master.Hp;
            EnergySlider.value = CurEnergy;

            // 释放队列中的技能 用技能队列写 主要是因为程序逻辑不允许立刻释放
            JudgeCastQueueSkill();
            // 回收大激光 遍历list有没有done的激光 有的话destroy
            if (BigBeamList != null)
            {
                // Iterating backward lets Remove shrink the list without skipping the next entry.
                for (int i = BigBeamList.Count - 1; i >= 0; i--)
                {
                    if (BigBeamList[i].transform.GetComponent<BigBeam>().CurState == BigBeam.State.Done)
                    {
                        Destroy(BigBeamList[i]);
                        BigBeamList.Remove(BigBeamList[i]);
                    }
                }
            }
            // 死亡判断
            if (Master.Hp <= 0 && BaseImage.sprite != DieSpr)
            {
                PlayDie();
                if (Master.hasAuthority)
                {
                    Config.Messages.CmdSetServerColumnIsAlive(ControlCenterScript.MultipleKey, Index, 0);
                }
            }
        }

        // 重置此Column的属性
        public void ColumnInit()
        {
            // Hides the bars and sizes the sliders from MaxHp and MaxEnergy. With energy at zero,
            // ChangeBaseImage selects the first sprite stage.
            IsAlive = true;
            CurEnergy = 0;
            SliderNode.SetActive(false);
            HpSlider.maxValue = Master.MaxHp;
            HpSlider.value = Master.Hp;
            EnergySlider.maxValue = MaxEnergy;
            EnergySlider.value = CurEnergy;
            ChangeBaseImage();
        }

        // 设置能量条颜色
        private void SetEnergySliderImage()
        {
            switch (Index)
            {
                case 0:
                    EnergySliderFill.SetTrigger("Green");
                    break;
                case 1:
                    EnergySliderFill.SetTrigger("Red");
                    break;
                case 2:
                    EnergySliderFill.SetTrigger("Purple");
                    break;
                default:
                    EnergySliderFill.SetTrigger("Green");
                    break;
            }
        }

        // 充能协程
        private IEnumerator ChargeEnergy()
        {
            // Waits one second, adds one energy point and then starts a fresh copy of itself, so
            // charging continues until StopAllCoroutines. In multiplayer, only the authoritative
            // peer charges and sends the new value to the server.
            yield return new WaitForSeconds(1);
            if (KNetworkManager.IsMultiple())
            {
                if(Master.hasAuthority)
                {
                    AddEnergy(1);
                    Config.Messages.CmdServerSetColumnEnergy(ControlCenterScript.MultipleKey, Index, CurEnergy);
                }
            }
            else
            {
                AddEnergy(1);
            }
            StartCoroutine(ChargeEnergy());
        }

        /// <summary>
        /// 修改此柱子的基础造型 基础造型变化的节点 
        /// 一共100点能量
        /// 第20点是造型1变2
        /// 第40点是造型2变3
        /// 第60点是造型3变4
        /// 第80点是造型4变5
        /// </summary>
        public void ChangeBaseImage()
        {
            // Stage = floor(CurEnergy / 20% of MaxEnergy), capped at 4 so full energy still uses
            // the fifth sprite. With MaxEnergy 100: 45 gives 2, 99 gives 4, and 100 gives 5, which
            // is capped to 4.
            int BaseIndex = Mathf.Min(4,Mathf.FloorToInt(CurEnergy / (MaxEnergy * 0.2f)));
            if (Index == 0)
            {
                BaseImage.sprite = GreenSpriteList[BaseIndex];
            }
            else if(Index == 1)
            {
                BaseImage.sprite = RedSpriteList[BaseIndex];
            }
            else if(Index == 2)
            {
                BaseImage.sprite = PurpleSpriteList[BaseIndex];
            }
        }

        /// <summary>
        /// 增加柱子的能量值 方法控制了当能量值在临界点时图片的切换
        /// </summary>
        /// <param name="value">增加的能量值根据充能速度决定 一般是1</param>
        public void AddEnergy(int value)
        {
            // The sprite is refreshed only when this add crosses 25%, 50%, 75% or full energy;
            // other adds only change the number. With MaxEnergy 100, 49 + 1 crosses 50 and
            // refreshes the sprite, while 50 + 1 does not.
            if ((CurEnergy < MaxEnergy * 0.25f && CurEnergy + value >= MaxEnergy * 0.25f) ||
                (CurEnergy < MaxEnergy * 0.50f && CurEnergy + value >= MaxEnergy * 0.50f) ||
                (CurEnergy < MaxEnergy * 0.75f && CurEnergy + value >= MaxEnergy * 0.75f) ||
                (CurEnergy < MaxEnergy && CurEnergy + 1 >= MaxEnergy))
            {
                CurEnergy += value;
                ChangeBaseImage();
            }
            else
            {
                CurEnergy += value;
            }
        }

        // 设置Column的能量 主要用于联机
        public void SetEnergy(int value)
        {
            // Overwrites energy with a value received over the network and always refreshes the
            // sprite, since the jump may cross several stages.
            CurEnergy = value;
            ChangeBaseImage();
        }

        /// <summary>
        /// 电球碰到造型时 把技能存到队列里 0是补血 1是充能
        /// </summary>
        public void AddQueueSkill(int skillIndex)
        {
            NormalSkillList.Enqueue(skillIndex);
        }

        // 没有正在释放的队列技能时 释放队列中的下一个技能
        public void JudgeCastQueueSkill()
        {
            // At most one queued skill starts per frame, and none starts while the previous one
            // has not ended.
            if (!IsCastingQueueSkill && NormalSkillList.Count != 0)
            {
                CastNormalSkill(NormalSkillList.Dequeue());
                IsCastingQueueSkill = true;
            }
        } 

        // 技能释放开始 补血10% 或充能35%
        public void QueueSkillStart(int effectId)
        {
            // Effect 0 heals 10% of MaxHp, for example 50 on 500. Any other value starts an energy
            // rise of 35% of MaxEnergy, capped one point below full: with 100 max and 80 current,
            // the target is min(115, 99) = 99.
            if (IsAlive)
            {
                SoundsPublic.PlaySound(ActionVAddHp, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
                if (effectId == 0)
                {
                    Master.Hp += (int)(Master.MaxHp * 0.1f);
                }
                else
                {
                    EnergyRiseTargetValue = Mathf.Min(CurEnergy + (int)(MaxEnergy * 0.35f), MaxEnergy - 1);
                    EnergySliderFill.SetTrigger("EnergyRise");
                    SliderBackground.Play("BossVEnergyColumn_SliderBg_Rise",0,0f);
                }
            }
        }

        // 技能释放结束
        public void QueueSkillEnd()
        {
            IsCastingQueueSkill = false;
        }

        // 释放普攻技能
        public void CastNormalSkill(int skillIndex)
        {
            // In multiplayer, the cast is sent as a command and silently skipped if Messages or
            // the control center is missing. Single player casts directly.
            if (KNetworkManager.IsMultiple())
            {
                if (Config.Messages != null && ControlCenterScript != null)
                {
                    Config.Messages.CmdColumnNormalSkill(ControlCenterScript.MultipleKey, Index, skillIndex);
                }
            }
            else
            {
                SkillCast(skillIndex);
            }
        }

        // 释放技能
        public void SkillCast(int skillIndex)
        {
            // 0 and 1 play the heal and charge animations on layer 1. 2 points the aiming beam at
            // the nearest player within radius 15 and initialises and activates it only if it is
            // not already active. 3 and 4 fire the big beam and the arc ball.
            switch (skillIndex)
            {
                case 0:
                    transform.GetComponent<Animator>().Play("BossVEnergyColumn_NormalSkill_Heal", 1, 0f);
                    break;
                case 1:
                    transform.GetComponent<Animator>().Play("BossVEnergyColumn_NormalSkill_Charge", 1, 0f);
                    break;
                case 2:
                    var nearestTarget = CheckState.GetNearestAliveCreatureTarget(transform.position, 15, Config.PlayerMask);
                    if (nearestTarget != null)
                    {
                        AimingBeamObj.GetComponent<AimingBeam>().TargetObj = nearestTarget.transform.gameObject;
                        if (!AimingBeamObj.activeSelf)
                        {
                            AimingBeamObj.GetComponent<AimingBeam>().InitAimingBeam();
                            AimingBeamObj.SetActive(true);
                        }
                    }
                    break;
                case 3:
                    ShootBigBeam();
                    break;
                case 4:
                    ShootElectricArcBall();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 得到普通技能的具体效果 补血和充能加入技能队列 其余直接释放
        /// </summary>
        /// <param name="skillIndex">从电球接收到的技能效果</param>
        public void GetNormalSkill(int skillIndex)
        {
            // Skills 0 and 1 wait in the queue so that they play one after another; 2 and up are
            // cast immediately.
            if (skillIndex < 2)
            {
                AddQueueSkill(skillIndex);
            }
            else
            {
                CastNormalSkill(skillIndex);
            }
        }

        //绿色超级技能开始
        public void StartCastSuperSkillGreen()
        {
            ControlCenterScript.StartSuperSkillGreen();
        }
        //红色超级技能开始
        public void StartCastSuperSkillRed()
        {
            ControlCenterScript.SuperSkillRed();
        }

        // 锁定15米内最近的目标发射电弧球
        public void ShootElectricArcBall()
        {
            var nearestTarget = CheckState.GetNearestAliveCreatureTarget(transform.position, 15, Config.PlayerMask);
            Vector2 targetPos = Vector2.zero;
            if (nearestTarget != null)
            {
                targetPos = nearestTarget.transform.position;
            }
            else
            {
                Debug.Log("电球未找到合适的目标");
                return;
            }

            // The arc ball comes from the control center, is placed at ShootNode and is pushed
            // with force 100 along the unit direction to the target, so the launch force does not
            // depend on distance.
            GameObject obj = ControlCenterScript.GetElectricBall();
            obj.transform.position = ShootNode.transform.position;
            Vector2 curPos = ShootNode.transform.position;
            Vector2 direction = (targetPos - curPos).normalized;
            obj.GetComponent<Rigidbody2D>().AddForce(direction * 100);
            obj.GetComponent<ElectricArcBall>().MasterColumn = transform.gameObject;

            SoundsPublic.PlaySound(ActionVElectricBallShoot, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        public void ShootBigBeam()
        {
            // The beam is parented to ShootNode and tracked in BigBeamList before the target
            // search; it is activated only when a target exists.
            GameObject obj = Instantiate(BigBeamObj);
            BigBeamList.Add(obj);
            obj.transform.SetParent(ShootNode.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<BigBeam>().AttackNode.GetComponent<BigBeamAttack>().MasterColumn = transform.gameObject;
            var nearestTarget = CheckState.GetNearestAliveCreatureTarget(transform.position, 15, Config.PlayerMask);
            if (nearestTarget != null)
            {
                obj.GetComponent<BigBeam>().TargetObj = nearestTarget.transform.gameObject;
            }
            else
            {
                Debug.Log("大激光未找到合适的目标");
                return;
            }
            obj.SetActive(true);
        }

        // 死亡播放的接口函数
        public void PlayDie()
        {
            // With IsAlive false, Update returns early from now on, and energy balls retarget away
            // from this column.
            IsAlive = false;
            master.type = CharacterType.NoneTarget;
            Explosive.CreatExploed(transform.position, DieExplosiveWa, DieExplosiveWa.ExploedType, master);    // 创建死亡爆炸
            LoadDieSpr();                                                                                                                       // 加载死亡造型

            AimingBeamObj.GetComponent<AimingBeam>().CurAimTime = 0;
            AimingBeamObj.SetActive(false);

            foreach (GameObject e in BigBeamList)
            {
                e.transform.GetComponent<BigBeam>().EndShoot();
            }
            BigBeamList.Clear();

            // Only the super skill matching this column's color is cancelled: green resets the
            // skill state, while red and purple destroy their objects.
            if (ControlCenterScript.CurSkillState == BossVControlCenter.CastingSkillState.Green && Index == 0)
            {
                ControlCenterScript.CurSkillState = BossVControlCenter.CastingSkillState.None;
            }
            else if (ControlCenterScript.CurSkillState == BossVControlCenter.CastingSkillState.Red && Index == 1)
            {
                ControlCenterScript.DestroyRedSkillObj();
            }
            else if (ControlCenterScript.CurSkillState == BossVControlCenter.CastingSkillState.Purple && Index == 2)
            {
                ControlCenterScript.DestroyPurpleSkillObj();
            }

            // Reads indices 0 to 2, so ColumnObjList must hold three columns with models. When all
            // three are dead, the authoritative peer asks the server to end the fight, and single
            // player ends it directly.
            if (!ControlCenterScript.ColumnObjList[0].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive &&
                !ControlCenterScript.ColumnObjList[1].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive &&
                !ControlCenterScript.ColumnObjList[2].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive)
            {

                if (KNetworkManager.IsMultiple())
                {
                    if (Master.hasAuthority)
                    {
                        Debug.Log("有权限的人向服务端发出战斗结束请求");
                        Config.Messages.CmdFightEnd(ControlCenterScript.MultipleKey);
                    }
                }
                else
                {
                    ControlCenterScript.FightEnd();
                }
            }
        }

        // 加载死亡造型
        public void LoadDieSpr()
        {
            // Also stops the charging coroutine and hides the bars and the collider.
            BaseImage.sprite = DieSpr;
            Master.transform.GetComponent<BoxCollider2D>().enabled = false;
            SliderNode.SetActive(false);
            StopAllCoroutines();
        }
        /// <summary>
        /// 创造紫色大boss的射击物和爆炸物 交给中心控制脚本处理
        /// </summary>
        public void CreatePurpleBossObj()
        {
            ControlCenterScript.CreatePurpleBossObj();
        }

        public void PlayFullEnergySound()
        {
            SoundsPublic.PlaySound(ActionVFullEnergy, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }
        public void PlaySuperBossAppearSound()
        {
            SoundsPublic.PlaySound(ActionVAppearSuperSkill, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }
    }
}
