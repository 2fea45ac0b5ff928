/*
 * Single item-gain popup that shows an item's drop sprite, name and "+ amount". It plays its end
 * animation once it has gone 2 seconds without a refresh, then reports to the ShowGetNewItemUI
 * manager through DeleteUI so its slot can be reused. CurUiState is changed only through the
 * StateTo methods, and the manager reads it to decide whether further gains can merge into this
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Keplerth
{
    /// <summary>
    /// 道具获得提示界面
    /// </summary>
    public class OneNewItemTips : MonoBehaviour
    {
        public Image Icon;
        public Text NumberText;
        public Text NameText;


        public int Index;
        public int ItemId;
        public int ItemNumber;

        private float ShowTime = 2f;
        public float tick;

        public GameObject Content;

        public TipsState CurUiState = TipsState.none;

        void Start()
        {

        }

        void Update()
        {
            // Once tick reaches ShowTime, the End trigger is set again every frame until the popup
            // is removed.
            if (tick >= ShowTime)
            {
                transform.GetComponent<Animator>().SetTrigger("End");
            }
            else
            {
                tick += Time.deltaTime;
            }
        }
        //刷新UI信息
        public void RefreshInfo()
        {
            var address = DataBase.ConfigItem.getDropTexture(ItemId);
            var name = Config.GetLangText(DataBase.ConfigItem.getName(ItemId));
            var ios = CustomResources.Load<Sprite>(address);
            //无状态时时，使等高度UI生效
            if (CurUiState == TipsState.idle)
            {
                transform.GetComponent<Animator>().SetLayerWeight(1, 1);
                transform.GetComponent<Animator>().Play("GetNewItemInBagUIValueChanged",1,0);
            }
            Icon.sprite = ios;
            NumberText.text = "+" + " " + ItemNumber.ToString();
            NameText.text = name;
            // Resetting tick restarts the 2-second countdown, so repeated gains keep the popup on
            // screen.
            tick = 0;
        }

        //当动画播放结束时的动作
        public void StateToStart()
        {
            CurUiState = TipsState.start;
        }
        public void StateToIdle()
        {
            CurUiState = TipsState.idle;
        }
        public void StateToEnd()
        {
            CurUiState = TipsState.end;
        }
        public void DeleteUI()
        {
            transform.GetComponent<Animator>().ResetTrigger("End");
            Config.ShowGetNewItemUI.DeleteOneShowUI(Index);
        }

    }
}
