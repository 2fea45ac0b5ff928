/*
 * Each instance is one green block of the green super skill, and its animation events chain the
 * attack by spawning the next block near the current green target, up to four rounds. A block hits
 * any Character outside the force and friendly forces of creature 5015, after a dodge check.
 * Blocks are parented under the control center's OtherNode and tracked in SkillGreenObjList. The
 * last round ends the skill through the control center.
 */
using System.Linq;
using UnityEngine;
using Keplerth;

/// <summary>
/// 绿色超级技能特效的脚本 超级技能绿的绿块的作用就是播放特效和挂启用脚本
/// </summary>
namespace Quavora
{
    public class SuperSkillGreen : MonoBehaviour
    {
        // 绿色超级技能释放出来的绿块的最大轮次
        private int MaxAttackNumber = 4;
        public int CurAttackNumber;                             // 当前攻击的节点是第几轮
        public BossVControlCenter ControlCenter;                // 中心控制脚本
        public Animator Ani;                                    // 动画机
        public GameObject SuperSkillGreenNode;                  // 新建节点的预制体
        public WeaponAttack Wa;                                 // 攻击力
        private Vector3[] randomPos = new Vector3[4] { new Vector3(0, -0.5f, -0.0005f), new Vector3(-0.5f, 0, 0 ), new Vector3(0, 0.5f, 0.0005f) , new Vector3(0.5f, 0, 0) };
        public AudioSource ActionVGreenAttack;                  // 绿色柱子攻击生成绿块的音效

        /// <summary>
        /// 动画事件 创造下一轮攻击
        /// </summary>
        public void CreateAttackNode()
        {
            // The chain stops at MaxAttackNumber, when there is no control center, or once the
            // green column at index 0 is dead. Example: blocks of rounds 0 to 3 each spawn the
            // next one; the round 4 block spawns nothing.
            if (CurAttackNumber >= MaxAttackNumber)
            {
                return;
            }
            if(ControlCenter == null)
            {
                return;
            }
            if (ControlCenter.ColumnObjList[0] != null && !ControlCenter.ColumnObjList[0].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().IsAlive)
            {
                return;
            }
            GameObject fatherObj = ControlCenter.GetGreenSkillTarget();
            if (fatherObj == null)
            {
                return;
            }
            Vector3 pos = fatherObj.transform.position;
            //随机一个漂移位置 联机时使用同步的随机数
            int RandomIndex = 0;
            // The index picks one of four offsets of 0.5 units: below, left, above or right of the
            // target. Random.Range(0, 4) gives 0 to 3.
            if (KNetworkManager.IsMultiple())
            {
                RandomIndex = Utility.SpecificRandomRange(ControlCenter.GreenSkillRandom2, 0, 4);
            }
            else
            {
                RandomIndex = Random.Range(0, 4);
            }
            pos += randomPos[RandomIndex];

            GameObject tmpObj = Instantiate(SuperSkillGreenNode);
            tmpObj.transform.SetParent(ControlCenter.OtherNode.transform);
            tmpObj.transform.position = pos;
            ControlCenter.SkillGreenObjList.Add(tmpObj);
            SuperSkillGreen sg = tmpObj.GetComponent<SuperSkillGreen>();
            // The child carries the next round number, which is how the chain eventually reaches
            // MaxAttackNumber.
            sg.CurAttackNumber = CurAttackNumber + 1;
            sg.ControlCenter = ControlCenter;
            sg.Ani.Play("BossV_Green_SkillAttack", 0, 0f);
        }

        /// <summary>
        /// 动画事件 释放此绿块实例 轮次到了最大轮次则结束
        /// </summary>
        public void FreeSkillGreenObj()
        {
            // Only the final-round block ends the skill; earlier blocks are handed back to the
            // control center to be freed.
            if (CurAttackNumber >= MaxAttackNumber)
            {
                ControlCenter.SuperSkillGreenEnd();
                return;
            }
            ControlCenter.FreeSkillGreenObj(transform.gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // 怪物的势力
            int Forc = DataBase.ConfigCreature.getForce(5015);
            int[] FrdForc = DataBase.ConfigCreature.getFriendlyForce(5015);
            Character hitCharacter = collision.transform.GetComponent<Character>();
            if (hitCharacter != null && hitCharacter.Force != Forc && !FrdForc.Contains(hitCharacter.Force))
            {
                if (Character.DodgeJudge(hitCharacter))
                {
                    return;    // 有一定概率进入闪避判定 闪避不继续后续处理
                }
                hitCharacter.Hit(null, Wa);
            }
        }

        public void PlayAttackSound()
        {
            SoundsPublic.PlaySound(ActionVGreenAttack, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }
    }
}
