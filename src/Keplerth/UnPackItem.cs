/*
 * Split dialog for a bag stack: the player picks how many units to lift, between 1 and the stack's
 * count. OpenUnPackUI must run first; it places the dialog near the cursor and remembers the bag
 * id, slot and stack. The minus and plus buttons and the typed text change the amount. OnClickOK,
 * or the Enter key, passes the amount to BaseBag.PickUpItem, refreshes the slot and closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// 拆分物品
    /// </summary>
    public class UnPackItem : MonoBehaviour
    {
        private int curDataId;
        private int curIndex;
        private ItemData curItem;
        private BagItem curBagItem;

        public InputField inputNumber;
        public Button DecBtn;
        public Button AddBtn;
        private int number = 1;

        private void Update()
        {
            // Update runs only while the dialog is active, so Enter confirms only when the dialog
            // is open.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                OnClickOK();
            }
        }

        public void OpenUnPackUI(int dataId, int index, BagItem bagItem)
        {
            SetPos();
            curDataId = dataId;
            curIndex = index;
            this.transform.gameObject.SetActive(true);
            this.curItem = BaseBag.GetBagItems(dataId, int.MaxValue)[index];
            curBagItem = bagItem;
            inputNumber.text = 1.ToString();
            number = 1;
            inputNumber.ActivateInputField();
            // At the starting amount of 1, only increasing is possible.
            DecBtn.interactable = false;
            AddBtn.interactable = true;
        }

        public void OnClickCloseUI()
        {
            number = 1;
            this.transform.gameObject.SetActive(false);
        }

        public void DecNumber()
        {
            number = int.Parse(inputNumber.text);
            number = number - 1 > 0 ? number - 1 : number;
            inputNumber.text = number.ToString();
        }

        public void AddNumber()
        {
            number = int.Parse(inputNumber.text);
            number = number + 1 <= curItem.count ? number + 1 : number;
            inputNumber.text = number.ToString();
        }

        public void OnValueChange()
        {
            // Clamps any typed value into 1..count and sets the button states to match; e.g. with
            // a stack of 5, typing 9 shows 5 and disables plus, and non-numeric text becomes 1.
            if(!int.TryParse(inputNumber.text,out this.number))
            {
                this.number = 1;
            }
            if (this.number <= 0)
            {
                this.number = 1;
            }
            else if (this.number > this.curItem.count)
            {
                this.number = this.curItem.count;
            }
            this.inputNumber.text = this.number.ToString();
            this.AddBtn.interactable = this.number < this.curItem.count;
            this.DecBtn.interactable = this.number > 1;
        }


        public void OnClickOK()
        {
            if (inputNumber.text != null)
            {
                ///允许拆分的数量不能超过最大数量
                number = int.Parse(inputNumber.text);
                number = number <= curItem.count ? number : curItem.count;
                BaseBag.PickUpItem(curDataId, curIndex, number);
                curBagItem.ShowItemInfo();
                ///如果是在蜂箱界面，这刷新蜂王出生点状态
                if(MouseManager.UiState == UIState.BagAndBeeHiveUIOpen && curBagItem.index == 100)
                {
                    Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().SelectBeeHive.JudgeBeeHiveFull();
                }
            }
            this.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Places the dialog 0.5 world units right of the cursor. Then, in local coordinates, it
        /// keeps y at least 127 and moves the dialog 270 left when x exceeds 820.
        /// </summary>
        private void SetPos()
        {
            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            transform.position = new Vector3(x + 0.5f, y, 0);

            Vector3 pos = transform.localPosition;
            if (pos.y < 127)
            {
                pos.y = 127;
            }
            if (pos.x > 820)
            {
                pos.x -= 270;
            }
            transform.localPosition = new Vector3(pos.x,pos.y,0);
        }
    }
}
