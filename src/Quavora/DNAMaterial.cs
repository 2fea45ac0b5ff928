/*
 * Shows one unlock ingredient of a DNA card: the required item, how many the player holds against
 * the amount needed, and whether that is enough. DNAItem fills it with SetItem and calls UpdateNum
 * before reading IsEnough. Once every ingredient is enough, DNAItem calls Cost to remove the
 * amount. Item id 9027 is counted and spent from the player's money instead of the bag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DataBase;
using Keplerth;

namespace Quavora
{
    public class DNAMaterial : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private static Color NoEnoughIconColor = new Color(1f, 1f, 1f, 0.35f);
        public GameObject Bg;
        public GameObject Bg2;
        public Image Icon;
        public Text Num;

        private int ItemId;
        private int ItemNum;
        private bool isEnough;

        public void SetItem(int id, int num)
        {
            ItemId = id;
            ItemNum = num;
            // Ids of 0 or below hide the slot and count as enough, so unused slots never block an
            // unlock.
            if (ItemId > 0)
            {
                Icon.sprite = CustomResources.Load<Sprite>(ConfigItem.getDropTexture(ItemId));
                gameObject.SetActive(true);
            }
            else
            {
                isEnough = true;
                gameObject.SetActive(false);
            }

        }

        public int GetBagItemNum()
        {
            if (ItemId == 0) { return 0; }
            if (ItemId == 9027)
            {
                return PlayerStates.CurrentState().money;
            }
            // Sums the counts of every bag stack with this id.
            ItemDatas itemDatas = ItemsDatas.Bag(0, int.MaxValue);
            int count = 0;
            foreach (var item in itemDatas.Items)
            {
                if (item.Value.id == ItemId)
                {
                    count += item.Value.count;
                }
            }
            return count;
        }

        internal void UpdateNum()
        {
            // Only real items are refreshed; empty slots keep the true value set in SetItem.
            if (ItemId > 0)
            {
                int myNum = GetBagItemNum();
                isEnough = myNum >= ItemNum;
                Bg.SetActive(isEnough);
                Bg2.SetActive(!isEnough);
                Icon.color = isEnough ? Color.white : NoEnoughIconColor;
                Num.color = isEnough ? Color.green : Color.red;
                // Counts of 10000 or more are shown in thousands, rounded down: 12345 shows as
                // "12k".
                string myNumShow = myNum >= 10000 ? (myNum / 1000) + "k" : myNum.ToString();
                Num.text = string.Format("{0}/{1}", myNumShow, ItemNum);
            }
        }

        public bool IsEnough()
        {
            return this.isEnough;
        }

        public void Cost()
        {
            // Money is clamped at zero rather than going negative.
            if (this.ItemId == 0 || this.ItemNum == 0) { return; }
            if (this.ItemId == 9027)
            {
                if (PlayerStates.CurrentState().Money >= this.ItemNum)
                    PlayerStates.CurrentState().Money -= this.ItemNum;
                else
                    PlayerStates.CurrentState().Money = 0;

                return;
            }
            // Spending runs in two passes. The first walks stacks with this id and records how
            // much to take from each bag key until the need is met. The second applies those
            // amounts and removes stacks that are emptied. Example: needing 5 from stacks of 3 and
            // 4 takes 3 and 2, removing the first stack and leaving 2 in the second.
            ItemDatas itemDatas = ItemsDatas.Bag(0, int.MaxValue);
            int costCount = this.ItemNum;
            Dictionary<int, int> updateItems = new Dictionary<int, int>();
            foreach (var item in itemDatas.Items)
            {
                if (item.Value.id == this.ItemId)
                {
                    if (item.Value.count >= costCount)
                    {
                        updateItems[item.Key] = costCount;
                        costCount = 0;
                        break;
                    }
                    else
                    {
                        updateItems[item.Key] = item.Value.count;
                        costCount -= item.Value.count;
                    }
                }
            }
            foreach (var item in updateItems)
            {
                if (itemDatas.Items.ContainsKey(item.Key))
                {
                    if (itemDatas.Items[item.Key].count <= item.Value)
                    {
                        itemDatas.Items.Remove(item.Key);
                    }
                    else
                    {
                        itemDatas.Items[item.Key].count -= item.Value;
                    }
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering shows the shared item info popup for this ingredient, and leaving hides it.
            SelectItem.GetSelectItem().ShowItemGetInfo(this.ItemId);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SelectItem.GetSelectItem().gameObject.SetActive(false);
        }
    }
}
