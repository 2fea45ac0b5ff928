/*
 * Parses the number typed into InfoText and registers it through HelpInfomationScript.AddId as a
 * help-info id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugAddHelpInfo : MonoBehaviour
    {
        public Text InfoText;
        public void AddHelpInfo()
        {
            // Non-numeric text throws FormatException.
            Config.HelpInfomationScript.AddId(int.Parse(InfoText.text));
        }
    }
}
