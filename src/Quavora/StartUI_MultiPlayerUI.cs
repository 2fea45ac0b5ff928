/*
 * Localizes the multiplayer menu's three panels whenever the object is enabled: the main choice
 * panel, the direct IP panel and the host panel. Several labels share keys. The IP button and the
 * IP panel title show the same text, and every back button uses the same key as the save screen's
 * back button.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class StartUI_MultiPlayerUI : MonoBehaviour 
    {
        public Text TitleText; // "多人游戏"

        // 主界面按钮
        public Text IPBtnText;
        public Text JoinSteamBtnText;
        public Text HostBtnText;
        public Text BackBtnText;

        // IP 界面文本
        public Text IPTitle;
        public Text IPEnterIP;
        public Text IPEnterPort;
        public Text IPNext;
        public Text IPConnect;
        public Text IPBack1;
        public Text IPBack2;

        // 主机界面文本
        public Text HostTitle;
        public Text HostConfirm;
        public Text HostBack;

        private void OnEnable()
        {
            // 主界面
            TitleText.text = Config.GetLangText("UIStartGame2");
            IPBtnText.text = Config.GetLangText("UIStartGame126");
            JoinSteamBtnText.text = Config.GetLangText("UIStartGame127");
            HostBtnText.text = Config.GetLangText("UIStartGame128");
            BackBtnText.text = Config.GetLangText("UIStartGame8");

            // IP 界面
            IPTitle.text = Config.GetLangText("UIStartGame126");
            IPEnterIP.text = Config.GetLangText("UIStartGame129");
            IPEnterPort.text = Config.GetLangText("UIStartGame130");
            // IPNext reuses a general key that is not specific to this menu.
            IPNext.text = Config.GetLangText("UIStartGame52");
            IPConnect.text = Config.GetLangText("UIStartGame131");
            IPBack1.text = Config.GetLangText("UIStartGame8");
            IPBack2.text = Config.GetLangText("UIStartGame8");

            // 主机界面
            HostTitle.text = Config.GetLangText("UIStartGame132");
            HostConfirm.text = Config.GetLangText("UIStartGame133");
            HostBack.text = Config.GetLangText("UIStartGame8");
        }
    }
}
