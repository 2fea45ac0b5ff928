/*
 * One row of the NPC shop's sell list: it groups bag slots holding the same item, shows its icon,
 * name, durability and unit price, and lets the player choose how many to sell. ShowItem fills the
 * row from the bag and must run first. Add, Sub and CountChange then move SellCount within
 * 0..SumCount, and each change goes through SetSumPrice, which keeps the shop's running
 * SumSellPrice in step with this row's total. SellItem removes SellCount units from the grouped
 * slots in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    /// <summary>
    ///  商店列表物品UI
    /// </summary>
    public class NpcShopListItem : MonoBehaviour
    {
        public Image Icon;
        public Image MoneyIcon2;
        public Text Name;
        public Text CountText;
        public Text PerPriceText;
        public Text SumPriceText;
        public Text Discount;
        public Slider Durability;
        public GameObject PriceNode;
        public GameObject CanSellItem;
        public GameObject CannotSellItem;
        public InputField SellCountText;

        /// <summary>
        /// Bag slot keys grouped in this row; the entry at position 0 decides the icon, name and
        /// unit price.
        /// </summary>
        public List<int> Indexs;
        public int SumCount = 0;
        /// <summary>
        /// Units chosen for sale, kept between 0 and SumCount and consumed by SellItem.
        /// </summary>
        int SellCount = 0;
        public float PerPrice = 0;
        public float SumPrice = 0;
        void Start()
        {
            CannotSellItem.GetComponent<Text>().text = Config.GetLangText("UIStartGame100");
        }

        public void Add()
        {
            if (SellCount < SumCount)
            {
                SellCount++;
                SetSumPrice();
            }
        }

        public void Sub()
        {
            if (SellCount > 0)
            {
                SellCount--;
                SetSumPrice();
            }
        }

        /// <summary>
        /// Clamps typed numbers into range, e.g. typing 12 with SumCount 9 gives 9; text that is
        /// not an integer resets the count to 0.
        /// </summary>
        public void CountChange()
        {
            int number = 0;
            if (int.TryParse(SellCountText.text, out number))
            {
                if (number > SumCount)
                {
                    number = SumCount;
                }
                if (number < 0)
                {
                    number = 0;
                }
                SellCount = number;
            }
            else
            {
                SellCount = 0;
            }
            SetSumPrice();
        }

        /// <summary>
        /// 设置价格
        /// </summary>
        public void SetSumPrice()
        {
            SellCountText.text = SellCount.ToString();

            // Takes this row's previous total out of the shop-wide sum and adds the new one back
            // at the end, so SumSellPrice stays the sum of the rows' SumPrice. For example, going
            // from 3 to 4 units at 4.5 changes the shop sum by -13.5 and then +18.
            Config.GlobalDataMgr.npcShopUI.GetComponent<NpcShop>().SumSellPrice -= SumPrice;
            SumPrice = (float)System.Math.Round(SellCount * PerPrice, 3);
            if (SumPrice == 0)
            {
                SumPriceText.color = new Color(0.259f, 0.259f, 0.259f);
            }
            else
            {
                SumPriceText.color = Color.green;
            }
            // A zero total greys the text and dims the coin icon to 35% opacity; a nonzero total
            // shows green text and a fully opaque icon.
            var c = MoneyIcon2.color;
            c.a = 1;
            if (SumPrice == 0)
            {
                c.a = 0.35f;
            }
            MoneyIcon2.color = c;
            SumPriceText.text = SumPrice.ToString();
            Config.GlobalDataMgr.npcShopUI.GetComponent<NpcShop>().SumSellPrice += SumPrice;
        }

        /// <summary>
        /// 奖列表物品信息显示在UI上
        /// </summary>
        /// <param name="indexs"></param>
        public void ShowItem(List<int> indexs)
        {
            // Resets per-row state so a reused row carries nothing over from the item it showed
            // before.
            SumCount = 0;
            SellCount = 0;
            PerPrice = 0;
            SumPrice = 0;
            SellCountText.text = "0";
            Indexs = indexs;
            Discount.gameObject.SetActive(false);
            PriceNode.SetActive(true);
            ItemDatas Itemd = ItemsDatas.Bag(0, int.MaxValue);
            for (int i = 0; i < Indexs.Count; i++)
            {
                // Slot keys missing from the bag are logged and skipped, adding nothing to
                // SumCount.
                if (Itemd.Items.ContainsKey(Indexs[i]))
                {
                    var itemdata = Itemd.Items[Indexs[i]];
                    SumCount = SumCount + itemdata.count;
                    // Only i == 0 sets the displayed item; later indexes only add their stack
                    // count, e.g. stacks of 20 and 7 show x27.
                    if (i == 0)
                    {
                        Icon.sprite = itemdata.Icon();
                        var itemName = Config.GetLangText(DataBase.ConfigItem.getName(itemdata.id));
                        // Affixed items get the affix name as a prefix, joined directly in Chinese
                        // and with a space in other languages.
                        if (Config.SelectLanguage == LanguageType.Chinese)
                        {
                            Name.text = itemdata.affixId == 0 ? itemName : Config.GetLangText(DataBase.ConfigAffix.getName(itemdata.affixId)) + itemName;
                        }
                        else
                        {
                            Name.text = itemdata.affixId == 0 ? itemName : Config.GetLangText(DataBase.ConfigAffix.getName(itemdata.affixId)) + " " + itemName;
                        }
                        // A configured price of 0 marks the item as unsellable: the sell controls
                        // are swapped for the notice, and PerPrice stays 0, so the total stays 0.
                        if (DataBase.ConfigItem.getPrice(itemdata.id) == 0)
                        {
                            CanSellItem.SetActive(false);
                            CannotSellItem.SetActive(true);
                            PerPriceText.text = "0";
                        }
                        else
                        {
                            // Damaged equipment and weapons show the durability bar and a discount
                            // label; e.g. 30/40 durability gives zk 0.75, zkValue 75 and the label
                            // -25%.
                            if ((itemdata.type == ItemType.Equip || itemdata.type == ItemType.Weapon)&&itemdata.curDurability != itemdata.maxDurability)
                            {
                                float zk = (float)(itemdata.curDurability) / (float)(itemdata.maxDurability);
                                Durability.value = zk;
                                int zkValue = Mathf.FloorToInt(zk * 100);
                                Discount.text = "-" + (100 - zkValue).ToString() + "%";
                                Discount.gameObject.SetActive(true);
                                Durability.gameObject.SetActive(true);
                            }
                            else
                            {
                                Durability.gameObject.SetActive(false);
                            }
                            CanSellItem.SetActive(true);
                            CannotSellItem.SetActive(false);
                            PerPrice = CalculateItemPrice(itemdata);
                            PerPriceText.text = PerPrice.ToString();
                        }
                    }
                }
                else
                {
                    Debug.Log("背包数据错误");
                }
            }

            // After the next fixed update, the coroutine switches PriceNode off and on again, once
            // the new texts have been set.
            StartCoroutine(RefreshUI());
            CountText.text = "x"+ SumCount.ToString();
            SetSumPrice();
        }

        /// <summary>
        /// 计算指定物品价格
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static float CalculateItemPrice(ItemData data)
        {
            // Starts from the configured price, raised by the affix coefficient if there is one.
            // For equipment and weapons it then takes off half the lost durability fraction,
            // raises the price by the affix and plating coefficients and rounds up, before the
            // SellingPrice bonus is applied. Example: 100 with no affix or plating, durability
            // 50/100, bonus 0.1 gives 75, then 82.5, then 83. Results above 100 are floored
            // instead, so the result is always a whole number.
            float price = 0;
            //计算初始价格
            price = data.affixId == 0? DataBase.ConfigItem.getPrice(data.id) :(DataBase.ConfigItem.getPrice(data.id) * (1 + DataBase.ConfigAffix.getRepairCoefficient(data.affixId)));
            if (data.type == ItemType.Equip || data.type == ItemType.Weapon)
            {
                //电池
                float currElec = (float)(data.curDurability) / (float)(data.maxDurability);
                float zkPrice = (1 - currElec) * 0.5f;

                float chajiaPrice = 0;
                foreach (int i in data.PlatingIds)
                {
                    chajiaPrice += DataBase.ConfigPlating.getRepairCoefficient(i);
                }
                float znjPrice = data.affixId > 0 ? DataBase.ConfigAffix.getRepairCoefficient(data.affixId) : 0;
                price = price * (1 - zkPrice) * (1 + znjPrice + chajiaPrice);
                price = Mathf.CeilToInt(price);
            }

            //售卖价格的加成
            price *= 1 + Config.PlayerCharacter.SellingPrice;
            if (price > 100)
            {
                price = Mathf.FloorToInt(price);
            }
            else
            {
                //保留2位小数进1
                price = (float)System.Math.Round(price, 2);
                price = Mathf.CeilToInt(price);
            }
            return price;
        }
        public IEnumerator RefreshUI()
        {
            yield return new WaitForFixedUpdate();
            PriceNode.SetActive(false);
            PriceNode.SetActive(true);
        }

        /// <summary>
        /// 卖出物品
        /// </summary>
        public void SellItem()
        {
            // Removes whole stacks while SellCount covers them and trims the first stack it cannot
            // cover; e.g. selling 7 from stacks of 5 and 5 deletes the first and leaves 3 in the
            // second.
            ItemDatas Itemd = ItemsDatas.Bag(0, int.MaxValue);
            foreach (int i in Indexs)
            {
                if (Itemd.Items.ContainsKey(i))
                {
                    var bagdata = Itemd.Items[i];
                    //删除物品
                    if (bagdata.count <= SellCount)
                    {
                        SellCount = SellCount - bagdata.count;
                        Itemd.Items.Remove(i);
                        if(SellCount <= 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        //删除数量
                        bagdata.count -= SellCount;
                        return;
                    }
                }
            }
        }
    }
}
