using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// 挂载在每个调整选项的对象上
    /// </summary>
    public class UILanguageDropDown : MonoBehaviour
    {
        /// <summary>
        /// False means the dropdown is open. SystemUI.Update reads this to stop ESC from closing
        /// the settings panel.
        /// </summary>
        public bool isNormal = true;
        public Sprite BG_Selected;
        public Sprite BG_Normal;
        public GameObject BG;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// 开启_播放 正常值更改为false,按钮按下为下拉
        /// </summary>
        public void Selected()
        {
            // Each call flips between open and closed, and swaps the background sprite to match.
            if (isNormal)
            {
                isNormal = false;
                BG.GetComponent<Image>().sprite = BG_Selected;
            }
            else
            {
                isNormal = true;
                BG.GetComponent<Image>().sprite = BG_Normal;
            }
        }
        /// <summary>
        /// 正常效果，点击效果取消时，要恢复正常 设背景图为普通背景，选中值修改为正常值
        /// </summary>
        public void Normal()
        {
            // Forces the closed state whatever the current state is.
            isNormal = true;
            BG.GetComponent<Image>().sprite = BG_Normal;
        }
    }
}
