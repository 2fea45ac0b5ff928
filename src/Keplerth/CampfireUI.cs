/*
 * Fills the title, materials heading and info labels with localized text from Config each time the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class CampfireUI : MonoBehaviour
    {
        public Text Title;
        public Text MaterialsTitle;
        public Text Info;

        void OnEnable()
        {
            Title.text = Config.GetLangText("UIStartGame26");
            MaterialsTitle.text = Config.GetLangText("UIStartGame24");
            Info.text = Config.GetLangText("UIStartGame102");
        }
    }
}
