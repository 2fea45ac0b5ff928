/*
 * Runs the NPC sell screen, which lists the player's bag contents as sellable rows and turns a
 * confirmed sale into a money drop. OnUIOpen resets state through Init, then groups the bag.
 * Weapons and equipment each get their own single-slot group, and every other item is grouped by
 * item id with the bag keys that hold it. ShowList sorts those groups by price and binds them to
 * pooled row objects. The SumSellPrice setter switches between the plain sell button and the check
 * button. OnClickCheckSell opens the confirm panel, and ShopYes sells every bound row, refreshes
 * the bag and quick bar, and drops the floored total as money.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class NpcShop : MonoBehaviour
    {
        public GameObject List;
        public GameObject ShopListItem;
        public GameObject SellBtn;
        public GameObject SellCheckBtn;
        public GameObject ConfirmPanel;
        public Text ResultPrice;

        public Text CheckSumPriceText;

        public Text NoneSellText;
        public Text SellText;
        public Text ConfirmText1;
        public Text ConfirmText2;
        public Text YesText;
        public Text NoText;

        public Scrollbar sliderObj;

        private float sumSellPrice = 0f;

        /// <summary>
        /// The setter toggles the buttons on the unrounded value and only then rounds to two
        /// decimals for display, so a total of 0.004 shows the check button while the text reads 0.
        /// </summary>
        public float SumSellPrice
        {
            get { return sumSellPrice; }
            set
            {
                sumSellPrice = value;
                if (sumSellPrice > 0)
                {
                    SellBtn.SetActive(false);
                    SellCheckBtn.SetActive(true);
                }
                else
                {
                    SellCheckBtn.SetActive(false);
                    SellBtn.SetActive(true);
                }

                sumSellPrice = (float)Math.Round(sumSellPrice, 2);
                CheckSumPriceText.text = sumSellPrice.ToString();
            }
        }

        /// <summary>
        /// Maps an item id to the bag keys holding that id, so stacks of one item in several slots
        /// share one row.
        /// </summary>
        public Dictionary<int, List<int>> itemsIndex = new Dictionary<int, List<int>>();
        /// <summary>
        /// Keyed by bag key, and each list holds only that key, so every weapon or equipment piece
        /// gets its own row even when ids repeat.
        /// </summary>
        public Dictionary<int, List<int>> weaponItemsIndex = new Dictionary<int, List<int>>(); //武器和套装
        public List<GameObject> ShopList = new List<GameObject>();

        /// <summary>
        /// Rows bound during the latest ShowList pass. Init clears it, and SellItem walks it to
        /// perform the sale.
        /// </summary>
        public List<NpcShopListItem> itemsScprit = new List<NpcShopListItem>();

        private void Update()
        {
            // Closes the shop once the interaction target is more than 2 world units from the
            // player, checked every frame while this object is active.
            if (MouseManager.OperatingTarget != null && transform.gameObject.activeSelf)
            {
                if (Vector3.Distance(MouseManager.OperatingTarget.transform.position,
                    Config.PlayerObj.transform.position) > 2.0f)
                {
                    Config.MouseManagerScript.ClickCloseNpcShopUI();
                    Debug.Log("商店，距离太远，关闭");
                }
            }
        }


        void OnEnable()
        {
            NoneSellText.text = Config.GetLangText("UIStartGame45");
            SellText.text = Config.GetLangText("UIStartGame46");
            ConfirmText1.text = Config.GetLangText("UIStartGame47");
            ConfirmText2.text = Config.GetLangText("UIStartGame48");
            YesText.text = Config.GetLangText("UIStartGame11");
            NoText.text = Config.GetLangText("UIStartGame12");
            // The scroll position is reset to 1 on every enable.
            sliderObj.value = 1.0f;
        }


        public void OnUIOpen()
        {
            this.gameObject.SetActive(true);
            // Init must run before the loop because it clears both dictionaries. Without it,
            // weaponItemsIndex.Add would throw on a key left from the previous opening.
            Init();
            if (MouseManager.OperatingTarget != null &&
                MouseManager.OperatingTarget.GetComponent<Character>() != null)
            {
                // While the shop is open, the NPC's AI is switched to the ItemMission state.
                MouseManager.OperatingTarget.GetComponent<Character>().aiCon.CurState = ActionStateType.ItemMission;
            }
            foreach (var VARIABLE in ItemsDatas.Bag(0, int.MaxValue).Items)
            {
                if (VARIABLE.Value.type == ItemType.Weapon || VARIABLE.Value.type == ItemType.Equip)
                {
                    this.weaponItemsIndex.Add(VARIABLE.Key, new List<int>());
                    this.weaponItemsIndex[VARIABLE.Key].Add(VARIABLE.Key);
                    continue ;
                }
                if (!itemsIndex.ContainsKey(VARIABLE.Value.id))
                {
                    itemsIndex.Add(VARIABLE.Value.id, new List<int>());
                }

                itemsIndex[VARIABLE.Value.id].Add(VARIABLE.Key);
            }

            ShowList();
        }


        void Init()
        {
            SumSellPrice= 0f;
            itemsIndex.Clear();
            weaponItemsIndex.Clear();
            itemsScprit.Clear();
            SellBtn.SetActive(true);
            SellCheckBtn.SetActive(false);
            ConfirmPanel.SetActive(false);
            // The row pool is built only on first use, with one row per bag slot (MaxBagCount).
            // Later openings reuse the rows and just hide them all.
            if (ShopList.Count == 0)
            {
                for (int i = 0; i < Config.BagInfoScript.MaxBagCount; i++)
                {
                    var gameObject1 = Instantiate(ShopListItem);
                    gameObject1.transform.SetParent(List.transform);
                    gameObject1.transform.localScale = new Vector3(1, 1, 1);
                    gameObject1.transform.localPosition = Vector3.zero;
                    ShopList.Add(gameObject1);
                }
            }

            foreach (var GameObject in ShopList)
            {
                GameObject.SetActive(false);
            }
        }

        void ShowList()
        {
            var curCount = 0;
            List<List<int>> itemLists = new List<List<int>>();
            foreach (var keyValuePair in itemsIndex)
            {
                itemLists.Add(keyValuePair.Value);
                curCount++;
            }

            foreach (var keyValuePair in weaponItemsIndex)
            {
                itemLists.Add(keyValuePair.Value);
                curCount++;
            }

            var bag = ItemsDatas.Bag(0, Int32.MaxValue);
            // Comparing y's price against x's sorts the groups by descending unit price, judged by
            // the item in each group's first slot. Every group has at least one key, so y[0] and
            // x[0] exist.
            itemLists.Sort(delegate(List<int> x, List<int> y)
            {
                return DataBase.ConfigItem.getPrice(bag.Items[y[0]].id)
                    .CompareTo(DataBase.ConfigItem.getPrice(bag.Items[x[0]].id));
            });
            for (int i = 0; i < itemLists.Count; i++)
            {
                // A group's position after sorting picks its pooled row, so the first row shows
                // the most expensive item.
                SetListItem(itemLists[i], i);
            }
        }

        void SetListItem(List<int> item, int index)
        {
            ShopList[index].SetActive(true);
            var script = ShopList[index].GetComponent<NpcShopListItem>();
            script.ShowItem(item);
            itemsScprit.Add(script);
        }

        public void SellItem()
        {
            foreach (var NpcShopListItem in itemsScprit)
            {
                NpcShopListItem.SellItem();
            }
        }


        public void OnClickCheckSell()
        {
            SellCheckBtn.SetActive(false);
            ConfirmPanel.SetActive(true);
            // Shows the floored total, so a SumSellPrice of 12.7 shows as 12. ShopYes pays out the
            // same floored amount.
            ResultPrice.text = Mathf.FloorToInt(SumSellPrice).ToString();
        }

        public void ShopYes()
        {
            SellItem();
            Config.BagInfoScript.UpdateItems();
            QuickItemBar.This.UpdateItems();
            // If the sale emptied the currently chosen quick slot, ChooseItem is called again for
            // that index so the selection reflects the empty slot.
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.QuickItemIndex) == null)
            {
                Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
            }

            var getMoney = Mathf.FloorToInt(SumSellPrice);
            // A total under 1, such as 0.6, floors to 0, which drops no money and records no
            // achievement.
            if (getMoney > 0)
            {
                Config.DropItems.DropItem(new ItemData(9027, getMoney), Config.PlayerObj.transform.position);
                Achievement.SetAchievement(0L, AchievementType.GetMoneyBySell, getMoney);
            }

            SellBtn.SetActive(true);
            SellCheckBtn.SetActive(false);
            Config.MouseManagerScript.ClickCloseNpcShopUI();
            SoundsPublic.PlaySound(Config.SoundsPublicScript.SellSound, transform.position,
                Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        /// <summary>
        /// Backs out of the confirm panel and keeps the running total, so the check button returns
        /// with the same amount.
        /// </summary>
        public void ShopCancle()
        {
            SellCheckBtn.SetActive(true);
            ConfirmPanel.SetActive(false);
        }
    }
}
