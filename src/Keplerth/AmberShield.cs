/*
 * Runs a shield that blocks hits by spending charges and refills them one at a time on a timer.
 * Enabling it resets the charge to zero and schedules RecoveryShield, which adds a charge every
 * RecoveryTime seconds until ResistTimes is reached. IsCanResist spends one charge per hit and
 * reschedules recovery. In multiplayer the authoritative owner writes the count and forwards it
 * through CreatureSync, while other clients receive it through SetResistTimes. Each charge level
 * selects an alpha from ColorAlpha.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    /// <summary>
    /// 玩家召唤物，生物甲，防护盾的逻辑
    /// </summary>
    public class AmberShield : MonoBehaviour
    {
        //是否为玩家的召唤物, 玩家的防护盾逻辑
        public bool IsPlayer = true;
        public Animator ShieldBaseAnimator;
        public Animator ShieldOnHitAnimator;
        public SpriteRenderer Sprite;
        public GameObject BaseNode; //防护盾挂点
        public float RecoveryTime; //防护充能时间
        public int ResistTimes;
        /// <summary>
        /// On clients without authority over the owner, writes are dropped, so there the value
        /// changes only through SetResistTimes.
        /// </summary>
        public int CurResistTimes
        {
            get => curResistTimes;
            set
            {
                //单机，或owner为自己时才能修改，其他情况由服务器同步过来
                if (!KNetworkManager.IsMultiple() || Owner == null || Owner.hasAuthority)
                {
                    curResistTimes = value;
                    if (KNetworkManager.IsMultiple() && Owner != null && Owner.hasAuthority)
                        Owner.GetComponent<CreatureSync>().CmdSetAmberShield(value);
                }
        }
        }
        int curResistTimes; //当前抵挡次数(充能系统)
        public Character Owner; //防护盾主人

        void OnEnable() //召唤物召唤的防护盾挂在BaseNode上。生物甲的防护盾直接挂在Prop的根节点上
        {
            SetEmptyResistTimes();
            Owner = GetComponentInParent<Character>();
        }
        /// <summary>
        /// Switches to the non-player recharge rule, with three charges refilled three seconds
        /// apart.
        /// </summary>
        public void SetMonsterProp()
        {
            IsPlayer = false;
            RecoveryTime = 3;
            ResistTimes = 3;
        }
        void SetEmptyResistTimes()
        {
            CurResistTimes = 0; //抵挡次数清零，开始充能
            SetAlpha(CurResistTimes);
            ShieldBaseAnimator.Play("Charging");
            Invoke("RecoveryShield", RecoveryTime);
        }

        public bool IsCanResist() //判断防护盾能否抵挡
        {
            if (IsPlayer) //防护盾受击后等一波儿再充能，只对玩家
            {
                // CancelInvoke with no argument cancels every pending Invoke on this component, so
                // each hit pushes the next recharge a full RecoveryTime away.
                CancelInvoke();
                Invoke("RecoveryShield", RecoveryTime);
            }
            else //生物甲受击后不再继续充能，保证受击前是充满的
            {
                // A recharge starts only when none is pending, so hits do not delay a timer that
                // is already running.
                if (!IsInvoking())
                    Invoke("RecoveryShield", RecoveryTime);
            }
            if (CurResistTimes <= 0) return false; //不能抵挡
            // Example: with 3 charges the hit plays sound index 2 and leaves 2 charges, so the
            // sound list needs at least ResistTimes entries.
            var soundIndex = CurResistTimes - 1; //每次受击播放不同声音
            SoundsPublic.PlaySound(Config.SoundsPublicScript.OnHitAmberShield[soundIndex], transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true, false);
            CurResistTimes = soundIndex;
            SetAlpha(soundIndex);
            ShieldBaseAnimator.Play("Charging");
            ShieldOnHitAnimator.Play("OnHit");
            return true; //可以抵挡
        }

        public void RecoveryShield() //防护盾充能
        {
            var newTime = CurResistTimes + 1;
            CurResistTimes = newTime;
            SetAlpha(newTime);
            if (CurResistTimes < ResistTimes)
            {
                Invoke("RecoveryShield", RecoveryTime);
                return;
            }
            CurResistTimes = ResistTimes;
            ShieldBaseAnimator.SetTrigger("FinishCharging");
        }
        public void SetResistTimes(int resistTimes) //联机同步防护盾状态
        {
            // Writes the backing field directly so a value received from the network is not sent
            // back.
            curResistTimes = resistTimes;
            SetAlpha(curResistTimes);
            if (curResistTimes == ResistTimes)
            {
                ShieldBaseAnimator.SetTrigger("FinishCharging");
            }
        }
        public float[] ColorAlpha = new float[]{}; //防护盾的不同次数对应不同的alpha值
        public void SetAlpha(int resistTimes)
        {
            // ColorAlpha is indexed by charge count, so covering 0 to ResistTimes takes
            // ResistTimes + 1 entries; larger counts keep the current alpha.
            if (!gameObject.activeSelf || resistTimes >= ColorAlpha.Length) return;
            Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, ColorAlpha[resistTimes]);
        }
    }
}
