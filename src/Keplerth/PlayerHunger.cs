/*
 * Drains the character's hunger on a timer and turns it into health effects. In Update, which does
 * nothing on copies without authority in multiplayer or for characters whose MaxHunger is 0 or
 * less, hunger above 0 is spent through HungerConsumeByTime, with EatFullHeal added while hunger
 * is at or above 75%, and hunger at 0 brings HungryDamage instead. SetHunger scales losses by
 * difficulty and clamps the result. SetHungerShow compares hunger before and after a delta to swap
 * hunger buffs, so it must see the value before that delta is applied. Update resets the damage
 * and heal timers whenever their state does not apply, so each starts a full interval after it
 * becomes active.
 */
using Mirror;
using UnityEngine;
namespace Keplerth
{
    public class PlayerHunger : MonoBehaviour
    {
        /// <summary>
        /// Countdown to the next hunger tick; it starts at 0, so the first Update spends hunger at
        /// once.
        /// </summary>
        float HungerTime;
        float HungerRate = 0.2f; //0.2秒扣除一次饥饿度
        int NatureConsume = 1;     // 自然消耗1点饥饿度
        int WalkConsume = 3;       // 行走消耗3点饥饿度

        float eatingTimeRate = 2f;  // 进食间隔
        float eatingTime;
        /// <summary>
        /// The base interval times the character's EatingSpeed, never below 0.2 seconds: a base of
        /// 2 with a speed of 0.05 gives 0.1, which is raised to 0.2. The setter changes only the
        /// base.
        /// </summary>
        public float EatingTimeRate
        {
            get
            {
                float rateValue = eatingTimeRate * character.EatingSpeed;
                return Mathf.Max(0.2f, rateValue);
            }
            set
            {
                eatingTimeRate = value;
            }
        }
        public float EatingTime
        {
            get => eatingTime;
            set
            {
                eatingTime = value;
            }
        }

        /// <summary>
        /// Hp removed per damage tick while hunger is 0, once every HungerDamageTimeRate seconds.
        /// </summary>
        int HungerDamage = 400;         //饥饿时的伤害
        float hungerDamageTimeRate = 2f;  // 伤害间隔
        float hungerDamageTime = 2f;
        public float HungerDamageTimeRate
        {
            get => hungerDamageTimeRate;
            set => hungerDamageTimeRate = value;
        }

        public float HungerDamageTime
        {
            get => hungerDamageTime;
            set => hungerDamageTime = value;
        }

        /// <summary>
        /// Hp restored per heal tick while hunger is at least 75% and Hp is below max; each tick
        /// also costs HealExHunger hunger.
        /// </summary>
        int HungerHeal = 100;              // 吃饱治疗量
        float hungerHealTimeRate = 2f;     // 回血间隔
        float hungerHealTime = 2f;
        public float HungerHealTimeRate
        {
            get => hungerHealTimeRate;
            set => hungerHealTimeRate = value;
        }

        public float HungerHealTime
        {
            get => hungerHealTime;
            set => hungerHealTime = value;
        }
        int HealExHunger = 40;             // 回血消耗饥饿度

        public static int EatFoodIndex = 0;
        Character character;

        // Start is called before the first frame update
        void Start()
        {
            character = transform.GetComponent<Character>();
        }

        private void Update()
        {
            // In multiplayer, copies without authority do nothing here.
            if (KNetworkManager.IsMultiple() && !character.hasAuthority)
            {
                return;
            }
            // A MaxHunger of 0 or less turns the whole hunger system off for this character.
            if (character.MaxHunger > 0)
            {
                if (character.Hunger > 0)
                {
                    HungerConsumeByTime();
                    // Keeping the damage timer full while fed means the first starvation hit lands
                    // a full interval after hunger reaches 0.
                    HungerDamageTime = HungerDamageTimeRate;//重置 HungerDamageTime
                    // With a MaxHunger of 1000, a hunger of 750 is exactly 0.75 and heals, while
                    // 749 resets the heal timer instead.
                    if ((character.Hunger / (float)character.MaxHunger) >= 0.75f)
                    {
                        EatFullHeal();
                    }
                    else
                    {
                        HungerHealTime = HungerHealTimeRate;//重置 HungerHealTime
                    }

                }
                else
                {
                    HungryDamage();
                }
            }
        }
        /// <summary>
        /// 按时间消耗饥饿度
        /// </summary>
        private void HungerConsumeByTime()
        {
            // Fires once the countdown reaches 0 and then restarts it at HungerRate (0.2 s).
            // Walking costs 3 and standing costs 1, before SetHunger's scaling.
            if (HungerTime <= 0)
            {
                if (character.IsWalking)
                {
                    SetHunger(-WalkConsume);
                }
                else
                {
                    SetHunger(-NatureConsume);
                }
                HungerTime = HungerRate;
            }
            else
            {
                HungerTime -= Time.deltaTime;
            }

        }
        public void SetHunger(int h)
        {
            if (character == null)
            {
                Debug.LogError("character == null");
                return;
            }
            // Losses are scaled by HungerDecMultiplierVaule and a difficulty factor of 0.5, 1 or
            // 1.2, rounded up toward zero and kept at -1 or less, so every loss costs at least one
            // point. With a multiplier of 1, a walk cost of -3 becomes -1 on difficulty 1 (-1.5
            // rounded up) and -3 on any other difficulty (-3.6 rounds up to -3). Gains are not
            // scaled.
            if (h < 0)
            {
                if (character.DifficultyLevel == 1)
                {
                    h = Mathf.Min(-1, Mathf.CeilToInt(h * character.HungerDecMultiplierVaule * 0.5f));
                }
                else if (character.DifficultyLevel == 2)
                {
                    h = Mathf.Min(-1, Mathf.CeilToInt(h * character.HungerDecMultiplierVaule * 1f));
                }
                else
                {
                    h = Mathf.Min(-1, Mathf.CeilToInt(h * character.HungerDecMultiplierVaule * 1.2f));
                }

            }
            int newC;
            // The new value is clamped to the range 0..MaxHunger.
            if (character.Hunger + h > character.MaxHunger)
            {
                newC = character.MaxHunger;
            }
            else if (character.Hunger + h < 0)
            {
                newC = 0;
            }
            else
            {
                newC = character.Hunger + h;
            }
            character.Hunger = newC;

        }

        /// <summary>
        /// Changes no hunger itself. Falling below 25%, below 15%, or to 0 swaps in buff 118, 119
        /// or 120 respectively, while falling below 5% only starts the hunger mind. A gain from 25%
        /// or below clears or downgrades buffs according to the level reached. With a MaxHunger of
        /// 1000, going from 260 to 240 attaches buff 118.
        /// </summary>
        public void SetHungerShow(int h)
        {
            // Fetches the Character on demand, since this may run before Start has set it.
            if (character == null)
            {
                character = transform.GetComponent<Character>();
            }
            BuffControl buffControl = transform.GetComponent<BuffControl>();
            if (h < 0 && character.Hunger > character.MaxHunger * 0.25 && character.Hunger + h <= character.MaxHunger * 0.25 && character.Hunger + h > character.MaxHunger * 0.15)
            {
                character.CharacterMind.StartMind(MindEnum.Hunger);
                buffControl.DetachBuff(119);
                buffControl.DetachBuff(120);
                buffControl.AttachBuff(118);
            }
            else if (h < 0 && character.Hunger > character.MaxHunger * 0.15 && character.Hunger + h <= character.MaxHunger * 0.15 && character.Hunger + h > 0)
            {
                character.CharacterMind.StartMind(MindEnum.Hunger);
                buffControl.DetachBuff(118);
                buffControl.DetachBuff(120);
                buffControl.AttachBuff(119);
            }
            else if (h < 0 && character.Hunger > character.MaxHunger * 0.05 && character.Hunger + h <= character.MaxHunger * 0.05 && character.Hunger + h > 0)
            {
                character.CharacterMind.StartMind(MindEnum.Hunger);
            }
            else if (h < 0 && character.Hunger > 0 && character.Hunger + h <= 0)
            {
                buffControl.DetachBuff(118);
                buffControl.DetachBuff(119);
                buffControl.AttachBuff(120);
            }
            else if (h > 0 && character.Hunger <= character.MaxHunger * 0.25)
            {
                if (character.Hunger + h > character.MaxHunger * 0.25)
                {
                    buffControl.DetachBuff(118);
                    buffControl.DetachBuff(119);
                    buffControl.DetachBuff(120);
                }
                else if (character.Hunger + h > character.MaxHunger * 0.15)
                {
                    buffControl.DetachBuff(119);
                    buffControl.DetachBuff(120);
                    buffControl.AttachBuff(118);
                }
                else
                {
                    buffControl.DetachBuff(118);
                    buffControl.DetachBuff(120);
                    buffControl.AttachBuff(119);
                }
            }

        }

        /// <summary>
        /// 饥饿损伤
        /// </summary>
        public void HungryDamage()
        {
            if (KNetworkManager.IsMultiple() && !character.hasAuthority)
            {
                return;
            }
            // The timer counts down each frame. Once it is below 0 and Hp is above 0, one hit of
            // HungerDamage is applied and the timer restarts. The hunger mind starts only when the
            // hit leaves Hp above 0; a hit that takes Hp to 0 or below is applied without it.
            if (HungerDamageTime < 0)
            {
                if (character.Hp > 0)
                {
                    HungerDamageTime = HungerDamageTimeRate;//重置 HungerDamageTime
                    if (character.Hp - HungerDamage > 0)
                    {
                        character.Hp -= HungerDamage;
                        character.CharacterMind.StartMind(MindEnum.Hunger);

                    }
                    else
                    {
                        character.Hp -= HungerDamage;
                    }

                }
            }
            else
            {
                HungerDamageTime -= Time.deltaTime;
            }
        }
        public void EatFullHeal()
        {
            if (KNetworkManager.IsMultiple() && !character.hasAuthority)
            {
                return;
            }
            // While Hp is already full, the timer is neither reset nor decremented, so once it has
            // run out the next heal lands on the first frame Hp drops below max. Each heal adds
            // 100, is capped at MaxHp and costs 40 hunger before scaling.
            if (HungerHealTime < 0)
            {
                if (character.Hp < character.MaxHp)
                {
                    HungerHealTime = HungerHealTimeRate;//重置 HungerHealTime

                    character.Hp += HungerHeal;
                    if (character.Hp > character.MaxHp)
                    {
                        character.Hp = character.MaxHp;
                    }
                    SetHunger(-HealExHunger);
                }
            }
            else
            {
                HungerHealTime -= Time.deltaTime;
            }
        }
    }
}
