/*
 * Fills the message label and the OK label with localized text from Config each time the component
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class ConnectFailedUI : MonoBehaviour
    {
        public Text ConnectFaildTitle;
        public Text ConnectFaild;
        public Text ConnectFaildOK;

        void OnEnable()
        {
            ConnectFaild.text = Config.GetLangText("UIStartGame146");
            ConnectFaildOK.text = Config.GetLangText("UIEsc10");
        }
    }
}
