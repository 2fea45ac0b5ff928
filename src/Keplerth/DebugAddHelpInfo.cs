using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugAddHelpInfo : MonoBehaviour
    {
        public Text InfoText;
        public void AddHelpInfo()
        {
            // The parsed value is discarded. Non-numeric text throws FormatException.
            int.Parse(InfoText.text);
        }
    }
}
