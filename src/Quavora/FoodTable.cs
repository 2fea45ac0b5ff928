/*
 * Localizes the food table panel's title, materials header and two tips each time it is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class FoodTable : MonoBehaviour
    {
        public GameObject Tips;
        public Text Title;
        public Text MaterialsTitle;
        public Text TipsText1;
        public Text TipsText2;

        private void OnEnable() 
        {
            Title.text = Config.GetLangText("UIStartGame28");
            MaterialsTitle.text = Config.GetLangText("UIStartGame24");
            TipsText1.text = Config.GetLangText("UIStartGame32");
            TipsText2.text = Config.GetLangText("UIStartGame33");

            // Turning Tips off and then on makes its components run their disable and enable
            // handlers again.
            Tips.SetActive(false);
            Tips.SetActive(true);
        }
    }
}
