/*
 * Localizes the save selection screen when it is enabled, with IsReadCharSaves choosing between
 * the single-player and multiplayer key sets. The two sets differ only in the title, create button
 * and start button. Back, delete and the delete confirmation texts use the same keys either way.
 * The header image is chosen separately, from the network mode rather than from IsReadCharSaves.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class StartUI_ReadSaves : MonoBehaviour
    {
        /// <summary>
        /// True selects the single-player texts, false the multiplayer ones.
        /// </summary>
        public bool IsReadCharSaves;

        // 单人读档引用
        [Header("单人读档文本区")]
        [Space(10)]
        public Text ReadSavesTitleText; // "选择要加载的存档"
        public Text ReadSavesCreatButton; // "创建新存档"
        public Text ReadSavesBack; // "返回"
        public Text ReadSavesStart; // "开始游戏"
        public Text ReadSavesDelete; // "删除存档"
        public Text DeleteYes; // 删除确认 "是"
        public Text DeleteNo; // 删除确认 "否"
        public Text DeleteText; // 删除确认文本
        public Image Image;
        public Sprite SingleImage;
        public Sprite MutiImage;

        private void OnEnable()
        {
            // 单人文本初始化
            if (IsReadCharSaves) 
            {
                ReadSavesTitleText.text = Config.GetLangText("UIStartGame6");
                ReadSavesCreatButton.text = Config.GetLangText("UIStartGame7");
                ReadSavesBack.text = Config.GetLangText("UIStartGame8");
                ReadSavesStart.text = Config.GetLangText("UIStartGame9");
                ReadSavesDelete.text = Config.GetLangText("UIStartGame10");
                DeleteYes.text =  Config.GetLangText("UIStartGame11");
                DeleteNo.text = Config.GetLangText("UIStartGame12");
                DeleteText.text = Config.GetLangText("UIStartGame13");
            }
            // 多人文本初始化
            else
            {
                ReadSavesTitleText.text = Config.GetLangText("UIStartGame125");
                ReadSavesCreatButton.text = Config.GetLangText("UIStartGame123");
                ReadSavesBack.text = Config.GetLangText("UIStartGame8");
                ReadSavesStart.text = Config.GetLangText("UIStartGame124");
                ReadSavesDelete.text = Config.GetLangText("UIStartGame10");
                DeleteYes.text = Config.GetLangText("UIStartGame11");
                DeleteNo.text = Config.GetLangText("UIStartGame12");
                DeleteText.text = Config.GetLangText("UIStartGame13");
            }

            // 单人多人状态切换
            if (KNetworkManager.IsMultiple()) 
            {
                // The network mode is checked on every enable, so the image follows the mode at
                // that moment.
                Image.sprite = MutiImage;
            }
            else 
            {
                Image.sprite = SingleImage;
            }
        }
    }
}
