/*
 * Computes hit damage as an integer. AttackDamage clamps its inputs, reduces defence by the ignore
 * fraction and turns it into a damage-taken fraction with 1 − D/(D+35). It then applies extra
 * resistance. A difficulty factor is applied only when the target is the player or a player pet.
 * Finally the four crit multipliers are applied and a minimum of 1 is enforced. FormulaCharType
 * selects which target rules apply.
 */
using UnityEngine;

namespace Keplerth
{
/// <summary>
/// 公式类
/// </summary>
public class Formula : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// 伤害公式
    /// </summary>
    /// <param name="AttackBase">攻击力</param>
    /// <param name="DeffenceBase">肉盾防御</param>
    /// <param name="ExDamageResistance">附加减伤</param>
    /// <param name="IgnoreDefence">防御无视</param>
    /// <param name="CurExploedValue">爆炸暴击</param>
    /// <param name="CurRemoteValue">远程暴击</param>
    /// <param name="CurTrapValue">陷阱暴击</param>
    /// <param name="CurMeleeValue">近战暴击</param>
    /// <param name="atkCharType">攻击者生物类型</param>
    /// <param name="defCharType">受击者生物类型</param>
    public static int AttackDamage(int AttackBase, int DeffenceBase,float ExDamageResistance,float IgnoreDefence, float CurExploedValue, float CurRemoteValue, float CurTrapValue, float CurMeleeValue, FormulaCharType atkCharType, FormulaCharType defCharType)
    {
        //难度系数
        int tempDifficulty = WorldStates.CurrentState().DifficultyLevel;

        // Zero attack returns before the minimum-of-1 rule at the end, so this is the only way to
        // get 0.
        if (AttackBase == 0)
        {
            return 0;
        }

        // Raising resistance to at least -1 caps the (1 − resistance) factor at 2, so this term
        // can at most double damage.
        if(ExDamageResistance < -1)
        {
            ExDamageResistance = -1;
        }

        //最大无视值为100%
        if(IgnoreDefence > 1)
        {
            IgnoreDefence = 1;
        }

        // 减防计算
        float tmpDeff = Mathf.Floor(DeffenceBase * (1f - IgnoreDefence));
        // 最终减伤比例 → 迭代原公式 (1-DB/(DB+35))
        float tempReceivedDamage = (1f - tmpDeff / (tmpDeff + 35f)) * (1f - ExDamageResistance);
        // Worked example: defence 70 with 0.5 ignore gives floor(35) = 35, so damage taken is 1 −
        // 35/70 = 0.5. With no resistance, an attack of 100 on a monster then gives 50.
        int CurDamage;
        // 难度调整（只在受击目标是玩家时）
        if (defCharType == FormulaCharType.Player)
        {
            // Difficulty outside 1–3 falls back to table index 1; otherwise difficulty d reads
            // index d − 1, so difficulty 3 reads index 2.
            if (tempDifficulty <= 0 || tempDifficulty > 3)
            {
                CurDamage =
                (int)Mathf.Floor
                (AttackBase *                                     // ① 先向下取整
                tempReceivedDamage *                     // ② 带 IgnoreDefence 的防御减伤
                Config.DifficultDamage[1]); // ③ 难度系数（基准系数）
            }
            else
            {
               
                CurDamage = (int)Mathf.Floor(AttackBase * tempReceivedDamage* Config.DifficultDamage[tempDifficulty - 1]);
            }
        }
        else if (defCharType == FormulaCharType.PlayerPet)//玩家召唤物
        { 
            // Same difficulty lookup as for the player, but from the pet table.
            if (tempDifficulty <= 0 || tempDifficulty > 3)
            {
                CurDamage = (int)Mathf.Floor(AttackBase * tempReceivedDamage * Config.DifficultPetDamage[1]);
            }
            else
            {
                CurDamage = (int)Mathf.Floor(AttackBase * tempReceivedDamage *Config.DifficultPetDamage[tempDifficulty - 1]);
            }
        } 
        else
        {
            // All three monster kinds skip difficulty scaling.
            CurDamage = (int)Mathf.Floor(AttackBase * tempReceivedDamage);// 否则不乘难度系数
        }

        // The crit multipliers apply to the already floored value and the cast truncates again;
        // for example, 50 × 1.5 × 1 × 1 × 1 = 75.
        CurDamage = (int)(CurDamage * CurExploedValue * CurRemoteValue * CurTrapValue * CurMeleeValue);

        // Any nonzero attack deals at least 1, even when defence, resistance or multipliers push
        // the result to 0 or below.
        if (CurDamage < 1)
            CurDamage = 1;
        return CurDamage;
    }
}
//不同计算公式的角色类型
public enum FormulaCharType
{
    /// <summary>
    /// Only Player and PlayerPet change the result of AttackDamage; the three monster kinds share
    /// the unscaled branch.
    /// </summary>
    Player,            //玩家
    PlayerPet,         //玩家召唤物
    MonsterNotBoss,     //除了Boss类型的怪物
    MonsterIsBoss,      //boss类型的怪物
    KingBoss,           //关卡boss
}
}
