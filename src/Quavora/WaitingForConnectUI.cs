/*
 * Sets the connecting screen's message, waiting text and cancel label from the language table each
 * time it is enabled; the cancel label reuses a minimap key.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class WaitingForConnectUI : MonoBehaviour 
    {
        public Text ConnectingText;
        public Text ConnectingTextWait;
        public Text ConnectingTitle;
        public Text ConnectingCancel;

        private void OnEnable()
        {
            ConnectingText.text = Config.GetLangText("UIStartGame143");
            ConnectingTextWait.text = Config.GetLangText("UIStartGame144");
            ConnectingCancel.text = Config.GetLangText("UIMiniMap14");
        }
    }
}
