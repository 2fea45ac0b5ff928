/*
 * Drives the plating screen, which rerolls an item's random plating properties. It uses one target
 * slot and two material slots, where one material must be a bar and the other the item whose id
 * equals MaterialId. CheckIsCanPlating is meant to run whenever the slots change. It checks the
 * target type, both material counts and the money, shows the cost, and fills the PlatingIds cache
 * for the bar level and target subType. OnClickPlatingBtn relies on that: it reads BarIndex,
 * MainMaterialIndex, the cost text and the cache. It then removes the old durability bonus,
 * consumes materials and money, and draws new property ids. Finally it re-applies durability and
 * plays the animation.
 */
using System.Collections.Generic;
using DataBase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class PlatingPool : MonoBehaviour
    {
        public GameObject MainUI;
        public Text UIName;
        public Text UITitle;
        public Text PlatingTipNoBar;
        public Text PlatingTipHasBar;
        public Text MaterialTip;
        public GameObject CostMoneyAniNode;
        public Image CostMoneyAniImage;
        public Text CostMoneyAniNumber;
        public Image MaterialImage;
        public Image MaterialImageAniEffect;
        /// <summary>
        /// PlayAni indexes this list with the bar level (1 to 4), so it must hold at least five
        /// entries.
        /// </summary>
        private List<Color> PlatingEffectColor = new List<Color>()
        {
            new Color(1.0f, 1.0f, 1.0f),
            new Color(1.0f, 0.64f, 0.0f),
            new Color(0.0f, 0.58f, 1.0f),
            new Color(1.0f, 1.0f, 1.0f),
            new Color(1.0f, 1.0f, 0.0f),
        };


        public GameObject[] MaterialItems;
        public GameObject TargetItem;
        public Text TargetTips;
        public GameObject PlatingAllPropertyNodes;
        public List<GameObject> PlatingPropertyNodes;
        public List<Image> PlatingLevelImgs;
        public List<Text> PlatingPropertyNames;
        public List<Sprite> LevelImgs;

        /// <summary>
        /// Item types, compared against ConfigItem's ItemType, that CheckTarget accepts as plating
        /// targets.
        /// </summary>
        public static int[] CanPlatingItems = {10, 11, 12, 13, 14, 15, 16, 17, 18, 51, 52, 57, 58, 60};
        /// <summary>
        /// Indexed by bar level minus one, and one entry is drawn uniformly. For example, a level 2
        /// bar yields 1, 2 or 3 properties.
        /// </summary>
        public static int[][] CanPlatingNums = {new[] {1, 2}, new[] {1, 2, 3}, new[] {2, 3, 4}, new[] {3, 4}};
        /// <summary>
        /// Bars consumed per plating. The main material costs CostMainMaterialCountBase plus the
        /// bar level, so a level 3 bar needs 4 of it.
        /// </summary>
        public const int CostBarCount = 2;
        public const int CostMainMaterialCountBase = 1;

        public Button PlatingBtn;
        public Text PlatingBtnText;

        public Text CostMoneyCount;
        public Text HasMoneyCount;

        // PlatingPool.PlatingIds[3][itemSubType] 获取可词条的id
        public Dictionary<int, Dictionary<int, List<int>>> PlatingIds = new Dictionary<int, Dictionary<int, List<int>>>();
        public int MaterialId = 3220;
        /// <summary>
        /// Material slot (0 or 1) holding the bar, or -1, as set by the last CheckMaterials call.
        /// </summary>
        public int BarIndex;
        /// <summary>
        /// Material slot holding the MaterialId item, or -1, as set by the last CheckMaterials
        /// call.
        /// </summary>
        public int MainMaterialIndex;
        public static PlatingPool This;

        void Awake()
        {
            PlatingPool.This = this;
        }

        public void ShowUI(bool isShow = true)
        {
            // Closing puts items in the plating slots back into the bag and returns the UI state
            // to the big bag.
            MainUI.SetActive(isShow);
            if (isShow)
            {
                //关闭其他所有UI
                UIManager.CloseAllUI();
                MouseManager.OpenBigUI();
                MouseManager.UiState = UIState.BagAndPlatingUIOpen;
                SetUIInfo();
            }
            else
            {
                //如果有内容，返回强化池
                Config.BagInfoScript.PutAllPlatingItemsBack();
                // 其他关闭后，需要重置状态，为大背包开启
                MouseManager.UiState = UIState.BigBagUIOpen;
            }
        }

        public void SetUIInfo()
        {
            ShowMoney();
            UIName.text = Config.GetLangText("UIStartGame90");
            UITitle.text = Config.GetLangText("UIStartGame91");
            MaterialTip.text = Config.GetLangText("UIStartGame92");
            PlatingBtnText.text = Config.GetLangText("UIStartGame93");
            PlatingTipNoBar.text = Config.GetLangText("UIStartGame94");
            PlatingTipNoBar.gameObject.SetActive(true);
            PlatingTipHasBar.gameObject.SetActive(false);
            PlatingBtn.interactable = false;

            TargetItem.GetComponent<BagItem>().ShowItemInfo();
        }

        public void ShowMoney()
        {
            HasMoneyCount.text = PlayerStates.CurrentState().Money.ToString();
        }

        public void ShowPlatingInfo()
        {
            PlatingAllPropertyNodes.SetActive(false);
            // Every property node is hidden first, so only nodes for the item's current properties
            // end up visible.
            for (int i = 0; i < PlatingPropertyNodes.Count; i++)
            {
                PlatingPropertyNodes[i].SetActive(false);
            }

            ItemData itemData = TargetItem.GetComponent<BagItem>().GetItem();
            if (itemData == null)
            {
                TargetTips.gameObject.SetActive(true);
                TargetTips.text = Config.GetLangText("UIStartGame95");
                return;
            }

            TargetTips.gameObject.SetActive(true);
            if (itemData.PlatingIds.Count == 0)
            {
                PlatingAllPropertyNodes.SetActive(false);
                TargetTips.text = Config.GetLangText("UIStartGame96");
            }
            else
            {
                PlatingAllPropertyNodes.SetActive(true);
                TargetTips.gameObject.SetActive(false);
            }

            //统一设置，可以少放节点
            for (int i = 0; i < itemData.PlatingIds.Count; i++)
            {
                PlatingPropertyNodes[i].SetActive(true);
                // Property levels run from 1 to 4 and map to LevelImgs indices 0 to 3.
                var platingLevel = ConfigPlating.getLevel(itemData.PlatingIds[i]) - 1;
                PlatingLevelImgs[i].sprite = LevelImgs[platingLevel];
                PlatingPropertyNames[i].text = Config.GetLangText(ConfigPlating.getName(itemData.PlatingIds[i]));
                LayoutRebuilder.ForceRebuildLayoutImmediate(PlatingPropertyNodes[i].GetComponent<RectTransform>());
            }
        }

        /// <summary>
        /// For each property whose plating type is 1, durability is scaled by (1 + effect), or
        /// divided by it when isAdd is false, with a ceiling each time. For example, max 100 with
        /// effect 0.2 becomes 120 when added and returns to 100 when removed.
        /// </summary>
        private static void SetDurability(ItemData targetItem, bool isAdd)
        {
            for (int i = 0; i < targetItem.PlatingIds.Count; i++)
            {
                var platingId = targetItem.PlatingIds[i];
                if (ConfigPlating.getPlatingType(platingId) == 1)
                {
                    if (isAdd)
                    {
                        targetItem.maxDurability =
                            Mathf.CeilToInt(targetItem.maxDurability * (1f + ConfigPlating.getEffect(platingId)));
                        targetItem.curDurability =
                            Mathf.CeilToInt(targetItem.curDurability * (1f + ConfigPlating.getEffect(platingId)));
                    }
                    else
                    {
                        targetItem.maxDurability =
                            Mathf.CeilToInt(targetItem.maxDurability / (1f + ConfigPlating.getEffect(platingId)));
                        targetItem.curDurability =
                            Mathf.CeilToInt(targetItem.curDurability / (1f + ConfigPlating.getEffect(platingId)));
                    }
                }
            }
        }

        public void OnClickPlatingBtn()
        {
            //随机词条数量
            int platingLevel = GetPlatingLevel(MaterialItems[BarIndex].GetComponent<BagItem>().GetItem().id);
            var platingNum = CanPlatingNums[platingLevel - 1][Random.Range(0, CanPlatingNums[platingLevel - 1].Length)];
            ItemData targetItem = TargetItem.GetComponent<BagItem>().GetItem();
            // The old bonus has to be removed while the old properties are still in the list,
            // because SetDurability reads PlatingIds. Clearing first would leave the bonus baked
            // in.
            SetDurability(targetItem, false);
            targetItem.PlatingIds.Clear();
            MaterialItems[BarIndex].GetComponent<BagItem>().ItemCountReduce(CostBarCount);
            MaterialItems[MainMaterialIndex].GetComponent<BagItem>().ItemCountReduce(CostMainMaterialCountBase + platingLevel);
            CostMoneyAniNumber.text = CostMoneyCount.text;
            // The cost is parsed back from the text CheckMoneyEnough wrote, so it is correct only
            // if a check ran for the current slot contents.
            PlayerStates.CurrentState().Money -= int.Parse(CostMoneyCount.text);
            int platingNumLvL4Num = 0;
            // This lookup needs the cache entry GetPlatingIds creates when the check succeeds.
            // Without it, the dictionary indexer throws.
            List<int> targetTypeLevelPlatingIds = PlatingIds[platingLevel][targetItem.subType];
            for (int i = 0; i < platingNum; i++)
            {
                bool isSameType = true;
                //词条ID 
                int platingId = 0;
                // Redraws up to 10 times to avoid a property type the item already has. If all 10
                // draws clash, the last draw is kept anyway.
                for (int j = 0; isSameType && j < 10; j++)
                {
                    isSameType = false;
                    platingId = targetTypeLevelPlatingIds[Random.Range(0, targetTypeLevelPlatingIds.Count)];
                    int platingType = ConfigPlating.getType(platingId);
                    for (int k = 0; k < targetItem.PlatingIds.Count; k++)
                    {
                        if (platingType == ConfigPlating.getType(targetItem.PlatingIds[k]))
                        {
                            isSameType = true;
                            break;
                        }
                    }
                }

                if (platingId > 0)
                {
                    targetItem.PlatingIds.Add(platingId);
                    // With probability BetterPlating, the next id in the table is tried. It
                    // replaces the drawn one only if its level does not exceed the bar level, so a
                    // level 2 bar never yields a level 3 property.
                    if (Random.Range(0.0f, 1.0f) < Config.PlayerCharacter.BetterPlating &&
                        ConfigPlating.getLevel(platingId) < 4 &&
                        ConfigPlating.Table.ContainsKey(platingId + 1))
                    {
                        platingId += 1;
                        if (ConfigPlating.getLevel(platingId) <= platingLevel)
                        {
                            targetItem.PlatingIds[i] = platingId;
                        }
                    }

                    // The level 4 count reads platingId after the possible increment above.
                    if (ConfigPlating.getLevel(platingId) >= 4)
                    {
                        platingNumLvL4Num++;
                    }
                }
            }

            //按稀有度降序展示
            targetItem.PlatingIds.Sort((a, b) =>
                ConfigPlating.getLevel(a) <= ConfigPlating.getLevel(b) ? 1 : -1);
            Achievement.SetAchievement(targetItem.id, AchievementType.Plating, 1);
            // The HighLevelEquip achievement needs four or more level 4 properties in a single
            // roll.
            if (platingNumLvL4Num >= 4)
            {
                Achievement.SetAchievement(AchievementType.HighLevelEquip, 1);
            }

            SetDurability(targetItem, true);
            //显示词条UI
            TargetItem.GetComponent<BagItem>().ShowItemInfo();
            //动画效果
            PlayAni(platingLevel);
            // The button stays disabled until the next CheckIsCanPlating validates the slots
            // again.
            PlatingBtn.interactable = false;
        }

        private void PlayAni(int barLevel)
        {
            MaterialImageAniEffect.sprite = MaterialImage.sprite;
            // Tints the effect through the "_AddColor" material property using the bar level's
            // color, then fires the "Plaing" animator trigger.
            Color color = PlatingEffectColor[barLevel];
            MaterialImageAniEffect.material.SetColor("_AddColor", color);
            transform.GetComponent<Animator>().SetTrigger("Plaing");
        }

        public void CheckIsCanPlating()
        {
            ShowPlatingInfo();
            PlatingBtn.interactable = false;
            //条件1,前两个格子有满足的物品
            var isTargetReady = CheckTarget();
            var isMaterialsReady = CheckMaterials();
            // The money check still runs when the others fail so it can reset the cost to a grey
            // "0". The cache is filled only when all three checks pass.
            var isMoneyReady = CheckMoneyEnough(isTargetReady & isMaterialsReady);

            if (isTargetReady && isMaterialsReady && isMoneyReady)
            {
                //ready
                GetPlatingIds(BarIndex);
            }
        }

        private bool CheckMoneyEnough(bool isOtherReady)
        {
            PlatingBtn.interactable = false;
            if (!isOtherReady)
            {
                CostMoneyCount.text = "0";
                CostMoneyCount.color = Color.grey;
                PlatingBtnText.color = Color.grey;
                return false;
            }

            ItemData targetItem = TargetItem.GetComponent<BagItem>().GetItem();
            int platingLevel = GetPlatingLevel(MaterialItems[BarIndex].GetComponent<BagItem>().GetItem().id);
            // Cost is ceil((price / 2 + 8 * level) * (1 + 0.25 * level)). For example, price 100
            // with a level 2 bar gives (50 + 16) * 1.5 = 99, and price 30 with level 1 gives 23 *
            // 1.25 = 28.75, which rounds up to 29.
            int costMoney = Mathf.CeilToInt((ConfigItem.getPrice(targetItem.id) / 2f + platingLevel * 8) *
                                            (1f + 0.25f * platingLevel));
            CostMoneyCount.text = costMoney.ToString();
            int hasMoney = PlayerStates.CurrentState().Money;
            if (costMoney > hasMoney)
            {
                CostMoneyCount.color = Color.red;
                PlatingBtnText.color = Color.red;
                return false;
            }

            CostMoneyCount.color = Color.green;
            PlatingBtnText.color = Color.green;
            PlatingBtn.interactable = true;
            return true;
        }

        public bool CheckTarget()
        {
            ItemData targetItem = TargetItem.GetComponent<BagItem>().GetItem();
            if (targetItem == null)
            {
                return false;
            }

            for (int i = 0; i < CanPlatingItems.Length; i++)
            {
                // Accepts the target as soon as its configured ItemType matches one entry. A null
                // target was already rejected above.
                if (ConfigItem.get(targetItem.id).ItemType == CanPlatingItems[i])
                {
                    return true;
                }
            }

            return false;
        }

        public bool CheckMaterials()
        {
            PlatingTipNoBar.gameObject.SetActive(true);
            PlatingTipHasBar.gameObject.SetActive(false);
            ItemData data1 = MaterialItems[0].GetComponent<BagItem>().GetItem();
            ItemData data2 = MaterialItems[1].GetComponent<BagItem>().GetItem();

            if (data1 == null || data2 == null)
            {
                return false;
            }

            // Slot 1 is checked last, so if both slots hold bars, slot 1 is used. The main
            // material below follows the same rule.
            BarIndex = -1;
            if (GetPlatingLevel(data1.id) > 0)
            {
                BarIndex = 0;
            }

            if (GetPlatingLevel(data2.id) > 0)
            {
                BarIndex = 1;
            }

            bool isBarCountEnough = false;
            // Defaults to 1 when no bar is present, so the main material label still shows a cost
            // of 2.
            var platingLevel = 1;
            if (BarIndex != -1)
            {
                isBarCountEnough = SetMaterialCount(BarIndex, CostBarCount);
                platingLevel = GetPlatingLevel(MaterialItems[BarIndex].GetComponent<BagItem>().GetItem().id);
                PlatingTipNoBar.gameObject.SetActive(false);
                PlatingTipHasBar.gameObject.SetActive(true);
                // The tip key is built from the bar level, so level 1 reads "UIStartGame86" and
                // level 4 reads "UIStartGame89".
                PlatingTipHasBar.text = Config.GetLangText("UIStartGame8" + (5 + platingLevel));
            }

            MainMaterialIndex = -1;
            if (data1.id == MaterialId)
            {
                MainMaterialIndex = 0;
            }

            if (data2.id == MaterialId)
            {
                MainMaterialIndex = 1;
            }

            bool isMaterialCountEnough = false;
            if (MainMaterialIndex != -1)
            {
                var cost = CostMainMaterialCountBase + platingLevel;
                isMaterialCountEnough = SetMaterialCount(MainMaterialIndex, cost);
            }

            // Count labels for both found slots are refreshed before this early return, so the
            // player sees what is short even when a slot is wrong.
            if (MainMaterialIndex == -1 || BarIndex == -1)
            {
                return false;
            }

            return isBarCountEnough && isMaterialCountEnough;
        }

        private bool SetMaterialCount(int index, int costCount)
        {
            // Writes "have/need" on the slot's count label, in green when enough and red
            // otherwise, and returns whether it is enough.
            int count = MaterialItems[index].GetComponent<BagItem>().GetItem().count;
            TextMeshProUGUI itemText = this.MaterialItems[index].GetComponent<BagItem>().itemCount.GetComponent<TextMeshProUGUI>();
            itemText.text = count + "/" + costCount;
            if (count >= costCount)
            {
                itemText.color = Color.green;
                return true;
            }
            else
            {
                itemText.color = Color.red;
                return false;
            }
        }

        /// <summary>
        /// Builds the candidate list once per bar level and target subType. It holds every plating
        /// id whose Level is at most the bar level and whose TargetType includes the subType. Later
        /// calls for the same pair return early, so a level 3 bar's list includes levels 1 to 3.
        /// </summary>
        private void GetPlatingIds(int barIndex)
        {
            int platingLevel = GetPlatingLevel(MaterialItems[barIndex].GetComponent<BagItem>().GetItem().id);
            if (!PlatingIds.ContainsKey(platingLevel))
            {
                PlatingIds.Add(platingLevel, new Dictionary<int, List<int>>());
            }

            ItemData targetItem = TargetItem.GetComponent<BagItem>().GetItem();
            if (PlatingIds[platingLevel].ContainsKey(targetItem.subType))
            {
                return;
            }

            PlatingIds[platingLevel].Add(targetItem.subType, new List<int>());
            foreach (var VARIABLE in ConfigPlating.Table)
            {
                if (VARIABLE.Value.Level <= platingLevel)
                {
                    for (int i = 0; i < VARIABLE.Value.TargetType.Length; i++)
                    {
                        if (VARIABLE.Value.TargetType[i] == targetItem.subType)
                        {
                            PlatingIds[platingLevel][targetItem.subType].Add(VARIABLE.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the four bar item ids to levels 1 to 4. Any other id gives 0, which CheckMaterials
        /// takes to mean "not a bar".
        /// </summary>
        public int GetPlatingLevel(int itemId)
        {
            switch (itemId)
            {
                case 9011:
                    return 1;
                case 9012:
                    return 2;
                case 9013:
                    return 3;
                case 9014:
                    return 4;
                default:
                    return 0;
            }
        }

        public void ShowPlatingInfoAni()
        {
        }
    }
}
