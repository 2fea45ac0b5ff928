using DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// The repair screen an NPC opens beside the bag. A worn weapon or armour piece goes into the
    /// Equip slot (a panel slot of the player's bag); repairing costs money and succeeds with the
    /// chance the NPC offers, restoring full durability. A failed repair keeps the money spent.
    /// </summary>
    public class RepairEquip : MonoBehaviour
    {
        public static RepairEquip This;

        public GameObject MainUI;
        public GameObject Equip;
        public Text CostLabel;
        public Text CostMoneyCount;
        public Text HasMoneyCount;
        public Text SuccessRateText;
        public Button RepairBtn;

        /// <summary>
        /// Chance of a repair to succeed, 0 to 1, as given by ShowUI.
        /// </summary>
        private float successRate;
        private int costMoney;

        void Awake()
        {
            This = this;
        }

        /// <summary>
        /// Opens the screen for one service (successRate 0.6 is the basic repair) or closes it,
        /// handing the slot's item back to the bag. Every repair type repairs the same way; the
        /// type names the NPC's service.
        /// </summary>
        public void ShowUI(bool isShow, float successRate, RepairType type)
        {
            if (isShow)
            {
                UIManager.CloseAllUI();
                MouseManager.OpenBigUI();
                this.successRate = successRate;
                MainUI.SetActive(true);
                MouseManager.UiState = UIState.BagAndRepairUIOpen;
                CostLabel.text = Config.GetLangText("UIRepair2");
                SuccessRateText.text = Mathf.FloorToInt(successRate * 100) + "%";
                Equip.GetComponent<BagItem>().ShowItemInfo();
                OnEquipChange();
            }
            else
            {
                Config.BagInfoScript.MoveItemBack(Equip);
                MainUI.SetActive(false);
                MouseManager.UiState = UIState.BigBagUIOpen;
            }
        }

        /// <summary>
        /// Only weapons and armour that have lost durability can be repaired.
        /// </summary>
        public static bool CanRepair(ItemData item)
        {
            return item != null && (item.type == ItemType.Equip || item.type == ItemType.Weapon)
                && item.maxDurability > 0 && item.curDurability < item.maxDurability;
        }

        /// <summary>
        /// The missing share of durability times the item's price, raised by the repair
        /// coefficients of its affix and platings. Example: price 120 at 30/60 durability with a
        /// 0.1 affix gives ceil(120 * 0.5 * 1.1) = 66.
        /// </summary>
        public static int GetRepairCost(ItemData item)
        {
            float coefficient = 1f;
            if (item.affixId > 0)
            {
                coefficient += ConfigAffix.getRepairCoefficient(item.affixId);
            }
            foreach (int platingId in item.PlatingIds)
            {
                coefficient += ConfigPlating.getRepairCoefficient(platingId);
            }
            float missing = 1f - (float)item.curDurability / item.maxDurability;
            return Mathf.CeilToInt(ConfigItem.getPrice(item.id) * missing * coefficient);
        }

        /// <summary>
        /// Redraws cost, money and the repair button; the bag calls this whenever the slot's item
        /// changes.
        /// </summary>
        public void OnEquipChange()
        {
            int hasMoney = PlayerStates.CurrentState().Money;
            HasMoneyCount.text = hasMoney.ToString();
            ItemData item = Equip.GetComponent<BagItem>().GetItem();
            if (!CanRepair(item))
            {
                costMoney = 0;
                CostMoneyCount.text = "0";
                CostMoneyCount.color = Color.grey;
                RepairBtn.interactable = false;
                return;
            }
            costMoney = GetRepairCost(item);
            CostMoneyCount.text = costMoney.ToString();
            bool isMoneyEnough = costMoney <= hasMoney;
            CostMoneyCount.color = isMoneyEnough ? Color.green : Color.red;
            RepairBtn.interactable = isMoneyEnough;
        }

        public void OnClickRepair()
        {
            ItemData item = Equip.GetComponent<BagItem>().GetItem();
            if (!CanRepair(item) || PlayerStates.CurrentState().Money < costMoney)
            {
                return;
            }
            Config.SoundsPublicScript.ButtonClick.Play();
            PlayerStates.CurrentState().Money -= costMoney;
            bool isSuccess = Random.Range(0f, 1f) < successRate;
            if (isSuccess)
            {
                item.curDurability = item.maxDurability;
                item.repairTimes++;
            }
            Achievement.CheckRepairEquip(isSuccess);
            Equip.GetComponent<BagItem>().ShowItemInfo();
            OnEquipChange();
        }
    }
}
