/*
 * Fills a stat sheet each time it is enabled: translated labels go in one array and values read
 * from the player character go in the other. Rows are addressed by the private enum, so the
 * inspector arrays must hold at least Count (10) entries, in the enum's order. Any entries beyond
 * that are blanked. ShowValues is public so values can be refreshed without re-enabling the
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNAProperties : MonoBehaviour
    {
        public Text[] PropertiesName;
        public Text[] PropertiesValue;
        private GameObject PropertiesPrefeb;

        /// <summary>
        /// Row positions into both Text arrays; Count equals the number of real rows (10) and marks
        /// where blanking starts.
        /// </summary>
        private enum DNAPropertiesEnum
        {
            Hp = 0,
            ArmorValueFinal,
            Defence,
            CriticalChance,
            CriticalDamage,
            DodgeAll,
            MoveSpeed,
            IonSkinMaxPoints,
            RebountDmgPercent,
            DamageResistance,
            Count
        }

        void OnEnable()
        {
            ShowPropertiesName();
            ShowValues();
        }

        private void ShowPropertiesName()
        {
            PropertiesName[(int)DNAPropertiesEnum.Hp].text = Config.GetLangText("UIDNA1");
            PropertiesName[(int)DNAPropertiesEnum.ArmorValueFinal].text = Config.GetLangText("UIDNA3");
            PropertiesName[(int)DNAPropertiesEnum.Defence].text = Config.GetLangText("UIDNA4");
            PropertiesName[(int)DNAPropertiesEnum.CriticalChance].text = Config.GetLangText("UIDNA5");
            PropertiesName[(int)DNAPropertiesEnum.CriticalDamage].text = Config.GetLangText("UIDNA6");
            PropertiesName[(int)DNAPropertiesEnum.DodgeAll].text = Config.GetLangText("UIDNA7");
            PropertiesName[(int)DNAPropertiesEnum.MoveSpeed].text = Config.GetLangText("UIDNA8");
            PropertiesName[(int)DNAPropertiesEnum.IonSkinMaxPoints].text = Config.GetLangText("UIDNA9");
            PropertiesName[(int)DNAPropertiesEnum.RebountDmgPercent].text = Config.GetLangText("UIDNA10");
            PropertiesName[(int)DNAPropertiesEnum.DamageResistance].text = Config.GetLangText("UIDNA11");

            // Rows at index 10 and above have no stat, so both arrays are cleared there and no
            // text left in the prefab shows. Arrays shorter than 10 would already have thrown on
            // the assignments above.
            for (int i = (int)DNAPropertiesEnum.Count; i < PropertiesName.Length; i++)
            {
                PropertiesName[i].text = "";
            }
            for (int i = (int)DNAPropertiesEnum.Count; i < PropertiesValue.Length; i++)
            {
                PropertiesValue[i].text = "";
            }
        }

        public void ShowValues()
        {
            Character p = Config.PlayerCharacter;

            // Shown divided by 100; if MaxHp is an integer such as 12345, integer division
            // displays 123.
            PropertiesValue[(int)DNAPropertiesEnum.Hp].text = string.Format("{0}", p.MaxHp / 100);
            PropertiesValue[(int)DNAPropertiesEnum.ArmorValueFinal].text = string.Format("{0}", p.ArmorValueFinal);
            PropertiesValue[(int)DNAPropertiesEnum.Defence].text = string.Format("{0}", p.Defence);
            // The P0 format multiplies by 100 and drops decimals, so 0.253 displays as about 25
            // percent (symbol placement follows the current culture).
            PropertiesValue[(int)DNAPropertiesEnum.CriticalChance].text = string.Format("{0:P0}", p.CriticalChance);
            // CriticalDamage is treated as a multiplier, so subtracting 1 shows only the bonus:
            // 1.5 displays as 50 percent.
            PropertiesValue[(int)DNAPropertiesEnum.CriticalDamage].text = string.Format("{0:P0}", p.CriticalDamage - 1f);
            PropertiesValue[(int)DNAPropertiesEnum.DodgeAll].text = string.Format("{0:P0}", p.DodgeAll());
            // Floored at 0.1, so the displayed move speed never drops below 10 percent, even if
            // the multiplier is lower or negative.
            PropertiesValue[(int)DNAPropertiesEnum.MoveSpeed].text = string.Format("{0:P0}", Mathf.Max(0.1f, p.MoveSpeedMultiplierVauleAll()));
            // Uses the same divide-by-100 display scaling as the HP row.
            PropertiesValue[(int)DNAPropertiesEnum.IonSkinMaxPoints].text = string.Format("{0}", p.IonSkinMaxFinalPoints / 100);
            PropertiesValue[(int)DNAPropertiesEnum.RebountDmgPercent].text = string.Format("{0:P0}", p.RebountDmgPercentFinal);
            PropertiesValue[(int)DNAPropertiesEnum.DamageResistance].text = string.Format("{0:P0}", p.ExDamageResistance);
        }
    }
}
