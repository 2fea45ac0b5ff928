/*
 * Refreshes every label of the pause and settings menus from the language table whenever the menu
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class EscUI_Text : MonoBehaviour
    {
        public Text ContiuneGameText;
        public Text SettingText;
        public Text SaveToMainText;
        public Text SaveAndExitText;
        public Text KeyBindingText;
        public Text LanguageName;
        public Text ResolutionName;
        public Text FullScreenName;
        public Text QualityName;
        public Text UIScaleName;
        public Text MusicName;
        public Text SoundEffectName;
        public Text KeyBindingName;
        public Text FontName;       //游戏字体
        public Text InGameGuidanceName;
        public Text OKButton;
        public Text CancelButton;
        public Text StartUISettings;

        public void OnEnable()
        {
         
            // Keys are shared across screens: the settings label uses the same key as the start
            // menu's settings button.
            ContiuneGameText.text = Config.GetLangText("UIEsc1");
            SettingText.text = Config.GetLangText("UIStartGame3");
            SaveToMainText.text = Config.GetLangText("UIEsc2");
            SaveAndExitText.text = Config.GetLangText("UIEsc3");
            KeyBindingText.text = Config.GetLangText("UIEsc16");

            // When the lookup hands back the key itself, the table has no entry for it, so an
            // English word is shown instead. Only the language, done and cancel labels have this
            // fallback.
            string temp = Config.GetLangText("UIEsc4");
            if (temp == "UIEsc4") temp = "Language";
            LanguageName.text = temp;

            temp = Config.GetLangText("UIEsc10");
            if (temp == "UIEsc10") temp = "Done";
            OKButton.text = temp;

            temp = Config.GetLangText("UIEsc11");
            if (temp == "UIEsc11") temp = "Cancel";
            CancelButton.text = temp;

            // These labels show the raw lookup result with no fallback.
            ResolutionName.text = Config.GetLangText("UIEsc5");
            FullScreenName.text = Config.GetLangText("UIEsc6");
            QualityName.text = Config.GetLangText("UIEsc7");
            MusicName.text = Config.GetLangText("UIEsc8");
            SoundEffectName.text = Config.GetLangText("UIEsc9");
            KeyBindingName.text = Config.GetLangText("UIEsc15");
            FontName.text = Config.GetLangText("UIEsc29");
            InGameGuidanceName.text = Config.GetLangText("UIStartGame76");   //游戏指引开关
            UIScaleName.text = Config.GetLangText("UIEsc28");

            //初始设置按钮
            if (StartUISettings)
            {
                // StartUISettings is only written when the reference is set, because Unity's
                // object test is false for an unassigned field. Every other label must be
                // assigned, or enabling the menu throws.
                StartUISettings.text = Config.GetLangText("UIStartGame34");
            }
        }

    }
}
