/*
 * Event handlers for the black-man boss. They aim the weapon hand and choose the visible facing
 * body, fire bullets from two muzzle points, and move the boss onto a target for the six-hit
 * skill. They also spawn the charge effect, split the boss into six phantoms, and hide, restore or
 * kill the boss model. Each handler reaches the boss through MonsterExModelScript.Master and its
 * aiCon, and the aiming and skill handlers first look up the warn target and return quietly when
 * there is none. In multiplayer, phantom creation and the six-hit move run only on the instance
 * with authority.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavora;
namespace Keplerth {
    public class BossBlackManAniScript : MonoBehaviour
    {

        public Animator BlackManAni;
        public GameObject AniBody;
        /// <summary>
        /// One body object per facing index; HandRotation shows only the entry at the owner's
        /// FaceIndex, so it needs an entry for every index CharacterModel can set, 0 to 3.
        /// </summary>
        public GameObject[] FaceIndexBody;
        public GameObject[] ChargeDagger;
        public GameObject WeaponNode;
        public MonsterExModel MonsterExModelScript;
        /// <summary>
        /// Muzzle points whose world positions ShootBullet1 and ShootBullet2 pass to ShootBullet as
        /// the bullet start.
        /// </summary>
        public GameObject GunShootPos1;
        public GameObject GunShootPos2;
        public GameObject ChargeRedEffect; //蓄力释放时出现的红色温度效果
        public GameObject TrueBossObj;  //用于标识锁定时的boss区域位置
        public AudioSource ShootSound;  //黑人射击的声音
        public AudioSource DieSound;    //黑人死亡的音效
        public AudioSource Skill0Sound;  //六连斩的开始音效
        public AudioSource PhantomAppearSound;  //残影出现的声音
        //索引列表
        public List<Character> PhantomList=new List<Character>();
        //由EventMessageManger发送的转身的对象
        public void HandRotation()
        {
            // With no warn target the hand is left as it is.
            IFightTarget warnTarget = CheckState.GetWarnTarget(MonsterExModelScript.Master.aiCon.onwer);
            if(warnTarget==null)
            {
                return;
            }
            // Aims at the target's hand transform, so the target must carry a Character whose
            // CharacterModel has a hand.
            Vector3 tagPos = warnTarget.transform.GetComponent<Character>().CharacterModel.hand.position;
            HandRotation(tagPos);
        }

        //将手操控到目的坐标
        public void HandRotation(Vector3 tagPos)
        {
            AiController aiCon = MonsterExModelScript.Master.aiCon;
            // Only the z angle is computed: Angle_360 is the signed angle from straight up, so a
            // target directly left of the weapon node gives +90 and one directly right gives -90.
            Quaternion qua = Quaternion.Euler(WeaponNode.transform.rotation.x, WeaponNode.transform.rotation.y, CharacterModel.Angle_360(WeaponNode.transform.position, tagPos));

            WeaponNode.transform.localRotation = qua;
            // Turning the owner first updates FaceIndex, which the loop below then uses to choose
            // the visible body.
            aiCon.onwer.CharacterModel.Face(tagPos.x, tagPos.y);
            foreach (var body in FaceIndexBody)
            {
                body.SetActive(false);
            }
            // All facing bodies are hidden first so that exactly this one stays active.
            FaceIndexBody[aiCon.onwer.CharacterModel.FaceIndex].SetActive(true);
        }

        //由EventMessageManger发送的射击的对象
        //发射第一枪。此方法为射击发送方
        public void ShootBullet1()
        {
            Vector3 StartPos = GunShootPos1.transform.position;
            ShootBullet(StartPos);
        }

        //发射第二枪。此方法为射击发送方
        public void ShootBullet2()
        {
            Vector3 StartPos = GunShootPos2.transform.position;
            ShootBullet(StartPos);
        }

        //发射子弹
        public void ShootBullet(Vector3 StartPos)
        {
            AiController aiCon = MonsterExModelScript.Master.aiCon;
            IFightTarget warnTarget = CheckState.GetWarnTarget(aiCon.onwer);
            if (warnTarget == null)
            {
                return;
            }

            int bossId = MonsterExModelScript.Master.CreatureId;
            // Creature 5011 fires weapon 1671 and plays no shot sound; every other boss id fires
            // 1664 with ShootSound.
            int weaponId = 1664;
            if (bossId == 5011)//为修罗模式的BOSS
            {
                weaponId = 1671;

            }
            else
            {
                weaponId = 1664;
                SoundsPublic.PlaySound(ShootSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
            }

            float toward = 0;
            int type = 1;
            int displacementType = 0;
            int effectedPoint = 0;
            float maxdistance = 5f;
            Vector3 startposition = StartPos;
            Vector3 target = warnTarget.transform.GetComponent<Character>().CharacterModel.hand.position;
            // The aim angle from the muzzle to the target's hand is passed to Berrage360 as both
            // of its angle arguments.
            toward = CharacterModel.Angle_360(startposition, target);
            Weapon.Berrage360(aiCon.onwer, toward, toward, type, displacementType, effectedPoint, startposition, maxdistance, weaponId);
        }

        //六连斩
        public void SixHitSkillSetPos()
        {
            //在局域网
            if (KNetworkManager.IsMultiple() && !MonsterExModelScript.Master.hasAuthority)
            {//不是服务器无法执行下面的逻辑，通过编辑器添加的动画回掉会在所以地方执行,在unity编辑器中
                // Non-authoritative copies return here, so only one instance moves the boss.
                return;
            }

            AiController aiCon = MonsterExModelScript.Master.aiCon;
            List<IFightTarget> warnTarget = CheckState.GetWarnTargetAll(aiCon.onwer);
            if (warnTarget == null)
            {
                return;
            }
            Vector3 skillPos = Vector3.zero;
            // The arena is built from the door position in CreatePlacementInfo; a null info or an
            // x of 0 skips the move and only logs.
            if (aiCon.onwer.CreatePlacementInfo != null && aiCon.onwer.CreatePlacementInfo.x != 0)
            {
                Vector2 houseDoorPos = new Vector2(aiCon.onwer.CreatePlacementInfo.x, aiCon.onwer.CreatePlacementInfo.y);
                // Bounds around the door: with a door at (100, 50) the arena is x 92.5 to 102.5
                // and y 42 to 50.
                float minX = houseDoorPos.x - 7.5f;
                float maxX = houseDoorPos.x + 2.5f;
                float minY = houseDoorPos.y - 8f;
                float maxY = houseDoorPos.y;
                foreach (var item in warnTarget)
                {
                    // Entries without a Character, or with HorseOnwer set, are never chosen.
                    if (item.transform.GetComponent<Character>() == null || item.transform.GetComponent<Character>().HorseOnwer != null) //因为里面除了玩家外还有怪物。怪物没有Character脚本而且不可能是马主人
                        continue;
                    if (item.transform.position.x < minX || item.transform.position.x > maxX || item.transform.position.y < minY || item.transform.position.y > maxY)
                    {
                        //在战场外
                        Debug.Log("目标在战场外");
                        continue;
                    }
                    else
                    {
                        // The first in-bounds target in GetWarnTargetAll's order wins; if none is
                        // inside, the boss does not move.
                        skillPos = item.transform.position;
                        //将BOSS放到目标位置左右0.2范围内和上下0.2范围内
                        float add_leftx = UnityEngine.Random.Range(-0.2f, 0.2f);
                        float add_lefty = UnityEngine.Random.Range(-0.2f, 0.2f);
                        Vector3 SkillSetPos = new Vector3(skillPos.x + add_leftx, skillPos.y + add_lefty, skillPos.z);
                        // The boss lands within ±0.2 of the target on each axis and keeps the
                        // target's z.
                        MonsterExModelScript.Master.transform.position = SkillSetPos;
                        return;
                    }
                }
            }
            else
            {
                Debug.Log("六连斩，没找到门用于确定战场位置");
            }
        }

        //判定拔盾之后的斩击方向，由EventMessageManger调用
        public void JudegShootDirection()
        {
            AiController aiCon = MonsterExModelScript.Master.aiCon;
            if (aiCon.onwer == null) { return; }
            IFightTarget warnTarget = CheckState.GetWarnTarget(aiCon.onwer);
            if (warnTarget == null)
            {
                return;
            }
            // The target being strictly to the right picks the right slash; equal x falls to the
            // left one.
            if (warnTarget.transform.position.x - aiCon.onwer.transform.position.x > 0 ? true : false)
            {
                BlackManAni.SetTrigger("BossBlackManSkill2Right");
            }
            else
            {
                BlackManAni.SetTrigger("BossBlackManSkill2Left");
            }
            // Re-aims the hand at the same warn target after choosing the slash side.
            HandRotation();
        }

        //蓄力技能，由EventMessageManger调用。
        public void ChargeSkillHitBox()
        {
            // The gameplay hit comes from SkillAction on the boss; the call after it only adds the
            // local red effect.
            MonsterExModelScript.Master.transform.GetComponent<SkillAction>().CreateBossBlacnManChargeHit();
            CreateBossBlacnManChargeHit();
        }

        //为蓄力技能添加角色后方红色光束。由ChargeSkillHitBox调用
        public void CreateBossBlacnManChargeHit()
        {

            GameObject go = GameObject.Instantiate(ChargeRedEffect);
            // Parenting to WeaponNode makes the effect follow the weapon; it sits 1.8 units down
            // its local y axis and is destroyed after 0.5 seconds.
            go.transform.SetParent(WeaponNode.transform);
            go.transform.localPosition = new Vector3(0, -1.8f, 0);
            go.transform.localRotation = Quaternion.Euler(0, 0, 0);
            GameObject.Destroy(go, 0.5f);
        }

        //生成残影。在BossBlackManShowPhantom()内播放
        public void CreatBossBlacnManPhantom()
        {
            AiController aiCon = MonsterExModelScript.Master.aiCon;
            if (KNetworkManager.IsMultiple() && !aiCon.onwer.hasAuthority)
            {
                return;  //不是BOSS的authority不能执行该方法，因为本身不是服务器，这样写不会通过Unity动画系统再次调动
            }

            // Only the authoritative instance gets here, so the skill sync and the hide command
            // below are sent once.
            CreatureSync.SyncSkillAction(aiCon, -1, 1);

           

            if (KNetworkManager.IsMultiple())
            {
                Config.Messages.CmdBlackManHide(aiCon.onwer.netId);
            }
            

            // The list is refilled with the six phantoms created below.
            PhantomList.Clear();
            // The iteration whose index equals this value creates its phantom with true; all
            // others pass false.
            int TruePhantomIndex = Utility.Range(0, 6);
            for (int i = 0; i < 6; i++)
            {
                float plus_x;
                float plus_y;
                Vector2 targetPos = Vector2.zero;
                if (aiCon.onwer.CreatePlacementInfo != null && aiCon.onwer.CreatePlacementInfo.x != 0)
                {
                    Vector2 houseDoorPos = new Vector2(aiCon.onwer.CreatePlacementInfo.x, aiCon.onwer.CreatePlacementInfo.y);
                    //方式一，通过添加到2D门口的位置进行添加(有几率会出现距离玩家过远的情况),当BOSS在一定范围内进入该方式。范围通过该方式的变量得到
                    if (Vector2.Distance(aiCon.onwer.transform.position, houseDoorPos)< 20f)
                    {
                        // Integer draws scaled by 0.5 put offsets on half-unit steps, e.g. a draw
                        // of -6 gives -3; y offsets are always negative, below the door.
                        plus_x = Utility.Range(-14, 4)*0.5f;
                        plus_y = Utility.Range(-15, -1)*0.5f;
                        targetPos = houseDoorPos + new Vector2(plus_x, plus_y);
                    }
                    /*方式二，当距离相差超出一定范围*/
                    else
                    {
                        // Float offsets of up to 3 units each way around the boss's current
                        // position.
                        plus_x = Utility.Range(-3f, 3f);
                        plus_y = Utility.Range(-3f, 3f);
                        targetPos = new Vector2(aiCon.onwer.transform.position.x + plus_x, aiCon.onwer.transform.position.y + plus_y);
                    }
                }
                /*方式三，2D门不存在，随机在BOSS周围添加分身*/
                else
                {
                    plus_x = Utility.Range(-3f, 3f);
                    plus_y = Utility.Range(-3f, 3f);
                    targetPos = new Vector2(aiCon.onwer.transform.position.x + plus_x, aiCon.onwer.transform.position.y + plus_y);
                }
                if (i == TruePhantomIndex)
                {

                    PhantomList.Add(aiCon.SkillAction.CreateBlackManPhantom(targetPos,true));
                }
                else
                {

                    PhantomList.Add(aiCon.SkillAction.CreateBlackManPhantom(targetPos, false));
                }
            }
            // The whole boss object is hidden only after all six phantoms exist, and the appear
            // sound plays at this script's position.
            MonsterExModelScript.Master.transform.gameObject.SetActive(false);
            SoundsPublic.PlaySound(PhantomAppearSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);

        }

        //重置BOSS。残影死亡重置BOSS或者BOSS自身死亡重置共用方法
        public void ResetBoss()
        {
            // Exact reverse of BossBlackManCloseModle: shows model, shadow and body box again and
            // hides ExBodyModels.
            MonsterExModelScript.Master.CharacterModel.ModelNode.SetActive(true);
            MonsterExModelScript.Master.Shadow.SetActive(true);
            MonsterExModelScript.Master.BodyMutexBox.SetActive(true);
            MonsterExModelScript.Master.ExBodyModels.SetActive(false);
        }

        //残影死亡，由Unity动画触发
        public void PhantomDie()
        {
            // Phantom death and boss death both end in the same Master.OnDie call.
            MonsterExModelScript.Master.OnDie();
        }

        public void BossBlackManDie()
        {
            MonsterExModelScript.Master.OnDie();
        }

        //让BOSS本体隐藏
        public void BossBlackManCloseModle()
        {
            // Swaps the normal model, shadow and body box for ExBodyModels, then plays the death
            // sound.
            MonsterExModelScript.Master.CharacterModel.ModelNode.SetActive(false);
            MonsterExModelScript.Master.Shadow.SetActive(false);
            MonsterExModelScript.Master.BodyMutexBox.SetActive(false);
            MonsterExModelScript.Master.ExBodyModels.SetActive(true);
            PlayDieSound();

        }
        //六连斩的开始前的声音的方法
        public void PlaySixHitSkillStartSound()
        {
            SoundsPublic.PlaySound(Skill0Sound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
        }
        //黑人死亡时，播放死亡音效
        public void PlayDieSound()
        {
            SoundsPublic.PlaySound(DieSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
        }

        //玩家死亡后，黑人重置
        public void PlayerDieResetBoss()
        {
            // Removes the boss creature through its AI controller, passing false.
            MonsterExModelScript.Master.aiCon.DeleteCreature(false);
        }
    }
}
