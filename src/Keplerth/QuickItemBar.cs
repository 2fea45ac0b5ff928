/*
 * Manages the ten-slot quick item bar, whose buttons are found by scene path. Selection comes from
 * number key bindings or the mouse wheel. OnLeftClickQuickBarItem moves the highlight on the bar,
 * and on the big bag's matching button when that panel is active. It also passes the chosen index
 * to the bag as both the chosen item and the network quick index. Update ignores input while a
 * text field is focused or any of the listed full-screen UIs is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class QuickItemBar : MonoBehaviour
    {
        public int quickBarCount = 10;
        public static QuickItemBar This;
        /// <summary>
        /// Button names are formed as this prefix plus the index plus ")", giving names like
        /// "QuickButton (3)".
        /// </summary>
        public string buttonPath = "GlobalUI/Bag/ItemBar/QuickButton (";
        public string bigBagButtonPath = "GlobalUI/Bag/BigBag/Panel/";
        public int lastChooseIndex = 0;
        void Awake()
        {
            This = this;
        }
        void Start()
        {
            InitData();
        }

        void InitData()
        {
            for (int k = 0; k < quickBarCount; k++)
            {
                // Each button's BagItem learns its slot index here. The selection of slot 0 below
                // relies on this running first.
                GameObject.Find(buttonPath + k + ")").GetComponent<BagItem>().index=k;
            }
            UpdateItems();
            OnLeftClickQuickBarItem(0);
        }

        public void UpdateItems()
        {
            for (int k = 0; k < quickBarCount; k++)
            {
                UpdateItemInfo(k);
            }
        }

        public void UpdateItemInfo(int index)
        {
            Config.BagInfoScript.QuickItemButton[index].GetComponent<BagItem>().ShowItemInfo();
        }

        public void OnLeftClickQuickBarItem(int curIndex)
        {
            // Clears the highlight on the previously chosen button, which starts as slot 0, before
            // marking the new one.
            GameObject.Find(buttonPath + lastChooseIndex + ")").GetComponent<BagItem>().imageChoose.SetActive(false);
            GameObject.Find(buttonPath + curIndex + ")").GetComponent<BagItem>().imageChoose.SetActive(true);
            // GameObject.Find returns only active objects, so this is null whenever the big bag is
            // closed and the mirrored highlight is skipped.
            var bagItem = GameObject.Find(bigBagButtonPath + "Button ("+lastChooseIndex+")");
            // 如果打开了大背包
            if (bagItem != null)
            {
                bagItem.GetComponent<BagItem>().imageChoose.SetActive(false);
                bagItem = GameObject.Find(bigBagButtonPath + "Button ("+curIndex+")");
                if (bagItem != null)
                {
                    bagItem.GetComponent<BagItem>().imageChoose.SetActive(true);
                }
                
            }
            lastChooseIndex = curIndex;
            Config.BagInfoScript.ChooseItem(curIndex);
            Config.BagInfoScript.NetworkQuickItemIndex = curIndex;
        }

        public void UpdateKeyIcons()
        {
            for (int k = 0; k < quickBarCount; k++)
            {
               // Assumes the Quickbar key binding values are consecutive, starting at Quickbar1.
               GameObject.Find(buttonPath + k + ")/IndexNumber").GetComponent<Image>().sprite =
                    KeyBindings.LoadKeyIconSprite((KeyBindingType)((int)KeyBindingType.Quickbar1 + k));
            }
        }
        
        public void MouseWheel()
        {
            if (!Config.IsCanUseMouseWheel)
                return;
            // Scrolling up moves left and stops at slot 0. Scrolling down moves right and stops at
            // the fixed bound 9, whatever quickBarCount holds.
            if (Input.GetAxis("Mouse ScrollWheel") > 0 && lastChooseIndex - 1 >= 0)
            {
                OnLeftClickQuickBarItem(lastChooseIndex - 1);
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0 && (lastChooseIndex + 1) <= 9)
            {
                OnLeftClickQuickBarItem(lastChooseIndex + 1);
            }
        }

        void Update()
        {
            if (MouseManager.IsFocusOnInputText() || MouseManager.UiState == UIState.EscUIOpen ||
                MouseManager.UiState == UIState.SettingUIOpen ||
                MouseManager.UiState == UIState.KeyBindingUIOpen ||
                MouseManager.UiState == UIState.FontFamilyUIOpen ||
                MouseManager.UiState == UIState.MiniMapUIOpen ||
                MouseManager.UiState == UIState.DNAEditUIOpen ||
                MouseManager.UiState == UIState.BagAndCarftUIOpen ||
                MouseManager.UiState == UIState.ShopUIOpen ||
                MouseManager.UiState == UIState.ConfirmUIOpen
                || MouseManager.UiState == UIState.AchievementUIOpen
                || MouseManager.UiState == UIState.BagAndPlatingUIOpen
                || MouseManager.UiState == UIState.BagAndRepairUIOpen
                || MouseManager.UiState == UIState.PortalUIOpen)
                return;

            MouseWheel();

            // The else-if chain handles at most one key per frame, checked in order. Quickbar0
            // selects slot 9, the last one.
            if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar1))
                OnLeftClickQuickBarItem(0);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar2))
                OnLeftClickQuickBarItem(1);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar3))
                OnLeftClickQuickBarItem(2);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar4))
                OnLeftClickQuickBarItem(3);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar5))
                OnLeftClickQuickBarItem(4);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar6))
                OnLeftClickQuickBarItem(5);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar7))
                OnLeftClickQuickBarItem(6);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar8))
                OnLeftClickQuickBarItem(7);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar9))
                OnLeftClickQuickBarItem(8);
            else if (KeyBindings.GetKeyDown(KeyBindingType.Quickbar0))
                OnLeftClickQuickBarItem(9);
        }
    }
}
