/*
 * Localizes the start menu and checks that the language table is loaded. If the first title lookup
 * gives back its own key, it logs diagnostics, stores 2 under the ModLanguage preference, reloads
 * the default language and tries once more. A second failure is only logged, and the raw key is
 * shown as the title.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class StartUI_Start : MonoBehaviour 
    {
        [Header("起始界面文本区")]
        [Space(10)]
        public Text SingerPlayer; // "单人游戏"
        public Text MultiPlayer; // "多人游戏"
        public Text Workshop; // "工坊"
        public Text Setting; // "设置"
        public Text Exit; // "退出"
        public Text Version; // 游戏版本信息

        private void OnEnable() 
        {
            string temp = Config.GetLangText("UIStartGame1");

            if (temp == "UIStartGame1") 
            {
                Debug.LogError("读取语言文件失败,尝试重新读取");
                ShowLoadLanguageFailedLog();
                PlayerPrefs.SetInt("ModLanguage", 2);
                Config.LoadDefaultLang();
            }

            temp = Config.GetLangText("UIStartGame1");
            if (temp == "UIStartGame1") 
            {
                Debug.LogError("再次读取语言文件失败");
                ShowLoadLanguageFailedLog();
            }
            SingerPlayer.text = temp;


            MultiPlayer.text = Config.GetLangText("UIStartGame2");

            temp = Config.GetLangText("UIStartGame3");

            // Only the settings label falls back to an English word when its entry is missing.
            if (temp == "UIStartGame3") temp = "Setting";
            Setting.text = temp;
            Exit.text = Config.GetLangText("UIStartGame4");
            // Config.Version is used as the index into VersionName, so it must be a valid index
            // there.
            Version.text = Config.VersionName[Config.Version];
            Workshop.text = Config.GetLangText("WorkShop9");
        }

        /// <summary>
        /// Logs the stored language choice, the folder setting and the table size. If the default
        /// language file is absent it stops there; otherwise it lists every language code and name
        /// found.
        /// </summary>
        private static void ShowLoadLanguageFailedLog()
        {
            Debug.LogError("当前选择的语言序号：" + PlayerPrefs.GetInt("ModLanguage"));
            Debug.LogError("当前选择的语言文件夹：" + PlayerPrefs.GetInt("ModLanuageSelectFloder"));
            Debug.LogError("语言字典大小：" + Config.DictLang.Count);

            if (!System.IO.File.Exists(Config.DefaultLanguagePath))
            {
                Debug.LogError("语言文件不存在");
                return;
            }
            foreach (string one in Config.LanguageCodes)
                Debug.LogError("文件中包含的语言代码：" + one);
            foreach (string one in Config.LanguageNames)
                Debug.LogError("文件中包含的语言名称：" + one);
        }
    }
}
