/*
 * Sets the furnace panel's title, materials header and info line from the language table whenever
 * the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class FurnaceUI : MonoBehaviour
    {
        public Text Title;
        public Text MaterialsTitle;
        public Text Info;

        private void OnEnable() 
        {
            Title.text = Config.GetLangText("UIStartGame27");
            MaterialsTitle.text = Config.GetLangText("UIStartGame24");
            Info.text = Config.GetLangText("UIStartGame103");
        }
    }
}
