/*
 * Runs a timed crafting station whose bag holds input slots below MaxBagCount, an optional fuel
 * slot and a result slot. CheckCanCraft picks a recipe through the station-specific check for a
 * food table, furnace or campfire, which sets resultId and resultCount. DoCraft then starts a
 * 0.05-second repeating timer that advances progress, burns fuel and, once craftTime passes, adds
 * the result and consumes inputs. On disable, progress, remaining fuel and the world tick are
 * saved in the bag data. InitInfo first calls SetOfflineData, which uses those saved values to
 * credit crafts finished while the window was closed, then refills the slots and runs the check
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class CraftThing : BaseBag
    {
        /// <summary>
        /// Seconds of progress on the current craft. It starts at -1, which keeps Update from
        /// moving the bars until a check or craft sets it.
        /// </summary>
        public float CraftBeingSecs
        {
            get
            {
                return craftBeingSecs;
            }
            set
            {
                craftBeingSecs = value;
            }
        }

        public CraftFoodItem[] baseItemButtons;
        public Slider foodProcesser;
        /// <summary>
        /// Seconds one craft takes, and the full scale of the progress bar.
        /// </summary>
        public float craftTime = 10;
        private float craftBeingSecs = -1f;
        public Slider fuelProcesser;
        public Text curCraftCount;
        public bool isNeedFuel;

        private int resultId;
        private int resultCount;
        /// <summary>
        /// Burn time of the last fuel item read, used as the full scale of the fuel bar.
        /// </summary>
        private int fuelTimeSecs;

        private float fuelLeftSecs;
        /// <summary>
        /// Seconds left from the fuel unit already taken. When it reaches zero, SetCraftBeingSecs
        /// burns the next unit through ConsumeFuel.
        /// </summary>
        public float FuelLeftSecs
        {
            get
            {
                return fuelLeftSecs;
            }
            set
            {
                fuelLeftSecs = value;
            }
        }

        /// <summary>
        /// True while InitInfo refills the slots, so DoCraft returns early and CancelCraft keeps
        /// the timer and result during that time.
        /// </summary>
        bool isIniting;

        /// <summary>
        /// Sub types of the filled input slots, sorted; the list is reused by every CheckBigFood
        /// call.
        /// </summary>
        List<int> craftTypes = new List<int>();

        /// <summary>
        /// Sub types accepted as food table inputs. Any other sub type in an input slot prevents a
        /// recipe match.
        /// </summary>
        static List<int> bigFoodMaterialType;
        static CraftThing()
        {
            bigFoodMaterialType = new List<int>();
            bigFoodMaterialType.Add(1);
            bigFoodMaterialType.Add(2);
            bigFoodMaterialType.Add(3);
            bigFoodMaterialType.Add(4);
            bigFoodMaterialType.Add(6);
            bigFoodMaterialType.Add(7);
            bigFoodMaterialType.Add(8);
            bigFoodMaterialType.Add(9);
            bigFoodMaterialType.Add(48);
        }

        void Update()
        {
            if (CraftBeingSecs >= 0)
            {
                foodProcesser.value = CraftBeingSecs / craftTime;
                if ( isNeedFuel)
                {
                    // The fuel bar shows the remaining burn of the current unit as a share of its
                    // full burn time.
                    fuelProcesser.value = FuelLeftSecs / fuelTimeSecs;
                }
            }
        }

        //离线时无法制作 只能扣除燃料方式 计算离线制作的效果
        public void SetOfflineData()
        {
            // closeTicks is written in OnDisable, so zero means no close has been saved and there
            // is nothing to credit.
            ItemDatas data = ItemsDatas.Bag(Id, int.MaxValue);
            if (data.closeTicks == 0)
            {
                return;
            }
            // Computes resultId and resultCount without starting or resetting a craft. A zero
            // resultId means no valid recipe.
            CheckCanCraft(false, false);
            if (resultId == 0)
            {
                return;
            }
            // Offline time is counted in world ticks, and saved progress seconds are multiplied by
            // 50, so 50 ticks count as one second. For example, a station closed 1000 ticks ago
            // with 2 s of progress gives 1000 + 100 = 1100 ticks.
            long offlineTicks = (Config.WorldTicks - data.closeTicks);
            float offlineSecs = offlineTicks + (data.CraftBeingSecs * 50);
            int offlineFuelTimeSecs = 0;
            // With fuel, usable ticks are capped at every fuel unit's burn time plus the saved
            // remainder, times 50. For example, 3 units of 20 s plus 5 s left gives 3250 ticks, so
            // 1100 stays 1100 but 5000 would drop to 3250.
            if (isNeedFuel)
            {
                int fuelLeftMs = 0;
                if (GetBagItems(Id, int.MaxValue).TryGetValue(fuelButton.index, out ItemData fuelData))
                {
                    offlineFuelTimeSecs = DataBase.ConfigItem.getBurnTime(fuelData.id);
                    fuelLeftMs = Mathf.FloorToInt(((fuelData.count * offlineFuelTimeSecs) + data.fuelLeftSecs) * 50);
                }
                else
                {
                    fuelLeftMs = Mathf.FloorToInt(data.fuelLeftSecs * 50);
                }
                offlineSecs = offlineSecs < (float)fuelLeftMs ? offlineSecs : (float)fuelLeftMs; 
                // With no fuel at all the cap is zero and nothing is credited.
                if (offlineSecs <= 0)
                {
                    return;
                }
            }
            // Whole crafts that fit in the usable ticks. For example, 1100 ticks at craftTime 10
            // (500 ticks per craft) gives 2.
            int finishTimes = Mathf.FloorToInt(offlineSecs / (craftTime * 50));

            int resultMaxCount;
            int resultCanCount = 0;
            // Room in the result slot, measured in whole crafts. With a max of 64, 60 present and
            // resultCount 1 this is 4. A different item in the slot leaves it at 0, and an empty
            // slot gives max / resultCount.
            resultMaxCount = DataBase.ConfigItem.getMaxCount(resultId);
            if (GetBagItems(Id, int.MaxValue).TryGetValue(resultButton.index, out ItemData resultItemData))
            {
                if (resultItemData.id == resultId)
                {
                    resultCanCount = (resultMaxCount - resultItemData.count) / resultCount;
                }
            }
            else
            {
                resultCanCount = (resultMaxCount) / resultCount;
            }

            // The credited count is the smallest of time, result room and inputs.
            int counftCount = resultCanCount < finishTimes ? resultCanCount : finishTimes;

            // Each filled input slot allows count / smelt consume crafts, and the scarcest slot
            // limits the total. The value 999 remains when no input slot is filled.
            int minMaterialMinCount = 999;
            for (int i = 0; i < MaxBagCount; i++)
            {
                if (GetBagItems(Id, int.MaxValue).TryGetValue(i, out ItemData materialItemData))
                {
                    int consume = DataBase.ConfigItem.getSmeltConsume(materialItemData.id);
                    minMaterialMinCount = minMaterialMinCount < materialItemData.count / consume ? minMaterialMinCount : materialItemData.count / consume;
                }
            }
            counftCount = counftCount < minMaterialMinCount ? counftCount : minMaterialMinCount;
            // Takes the credited crafts' worth from every filled input slot. OnlyConsumeItem takes
            // nothing from a slot that cannot cover the amount.
            for (int i = 0; i < MaxBagCount; i++)
            {
                if (GetBagItems(Id, int.MaxValue).TryGetValue(i, out ItemData materialItemData))
                {
                    OnlyConsumeItem(i, i, counftCount);
                }
            }
            // Burn time used is craftTime per credited craft, split into whole fuel units and a
            // remainder. If the saved partial fuel covers the remainder, it is taken from there.
            // Otherwise one more unit is used and the new partial is what is left of it. For
            // example, 2 crafts of 10 s with 20 s units and 5 s saved use one unit, with remainder
            // 0, so 5 s stays.
            if (isNeedFuel)
            {
                float fuelConsumeSecs = craftTime * counftCount;
                int fuelConsumeCount = 0;
                //继续显示当前燃料已经燃烧过的剩余时间
                FuelLeftSecs = fuelConsumeSecs;
                if (offlineFuelTimeSecs > 0)
                {
                    fuelConsumeCount = Mathf.FloorToInt(fuelConsumeSecs / offlineFuelTimeSecs);
                    FuelLeftSecs = fuelConsumeSecs % offlineFuelTimeSecs;
                }
                if (FuelLeftSecs < data.fuelLeftSecs)
                {
                    FuelLeftSecs = data.fuelLeftSecs - FuelLeftSecs;
                }
                else
                {
                    fuelConsumeCount++;
                    FuelLeftSecs = offlineFuelTimeSecs + data.fuelLeftSecs - FuelLeftSecs;
                }
                // Fuel is consumed one unit per count, and list index MaxBagCount selects the
                // button refreshed for the fuel slot.
                OnlyConsumeItem(fuelButton.index, MaxBagCount, fuelConsumeCount);
            }
            // The remaining progress is the saved progress plus offline ticks, minus the credited
            // crafts' time, converted back to seconds and wrapped below craftTime. For example,
            // 1000 ticks, 2 s saved and 2 crafts of 10 s give 1000 + (2 - 20) * 50 = 100 ticks,
            // which is 2 s, and 2 % 10 = 2.
            data.CraftBeingSecs = offlineTicks + (data.CraftBeingSecs - counftCount * craftTime) * 50;
            data.CraftBeingSecs /= 50;
            data.CraftBeingSecs = data.CraftBeingSecs % craftTime;

            //设置合成结果
            if (counftCount > 0)
            {
                // All credited crafts are added as one stack of resultCount times the count.
                // Achievements are recorded only if CraftResultItem accepts it.
                ItemData itemData = new ItemData(resultId, resultCount * counftCount, true);
                if (CraftResultItem(Id, itemData, resultButton.index, buttonPath))
                {
                    if (craftType == TileType.Compfire)
                    {
                        Achievement.SetAchievement((int)resultId, AchievementType.GetItemFromCampfire, resultCount * counftCount);
                    }
                    else if (craftType == TileType.FoodTable)
                    {
                        Achievement.SetAchievement((int)resultId, AchievementType.GetItemFromStove, resultCount * counftCount);
                    }
                }
            }
        }

        void OnDisable()
        {
            // Saves the tick, partial fuel and progress for SetOfflineData to use on the next
            // open. The bag is then sent and crafting stops.
            ItemDatas data2 = ItemsDatas.Bag(Id, int.MaxValue);
            data2.closeTicks = Config.WorldTicks;
            data2.fuelLeftSecs = FuelLeftSecs;
            data2.CraftBeingSecs = CraftBeingSecs;
            SendDataToServer();
            CancelCraft();
            CurOpenBag = null;
        }

        public override void InitInfo(int placementId = 0)
        {
            // Credits offline crafts before the slots are redrawn, so the refills show the updated
            // counts.
            isIniting = true;
            SetOfflineData();
            if (fuelProcesser != null)
            {
                fuelProcesser.value = 0;
            }
            for (int i = 0; i < MaxBagCount; i++)
            {
                AddItemToBag(i);
            }
            if (fuelButton != null)
            {
                AddItemToBag(fuelButton.index);
            }
            AddItemToBag(resultButton.index);
            isIniting = false;
            // With isIniting cleared, a full check with reset runs. It zeroes progress, but
            // DoCraft restores the saved value when a recipe starts.
            CheckCanCraft();
        }

        void DoCraft(bool isFuel = false)
        {
            if (isIniting)
            {
                return;
            }
            ItemDatas data = ItemsDatas.Bag(Id, int.MaxValue);
            // Any running timer is stopped first, so only one repeat is ever scheduled.
            CancelInvoke();
            // A restart caused by fuel keeps current progress. Otherwise progress resumes from the
            // bag's saved value, which is then zeroed so it is applied once.
            if (!isFuel)
            {
                CraftBeingSecs = data.CraftBeingSecs;
                data.CraftBeingSecs = 0;
            }
            // Runs every 0.05 s, matching the 0.05 that each call adds to progress and takes from
            // fuel.
            InvokeRepeating("SetCraftBeingSecs", 0.0f, 0.05f);
        }

        public override void CancelCraft()
        {
            // The slot counter is refreshed even during init; the timer and result are left alone
            // then.
            SetCraftCount();
            if (isIniting)
            {
                return;
            }
            CancelInvoke();
            resultId = 0;
            resultCount = 0;
        }

        void SetCraftBeingSecs()
        {
            // When the current unit is spent, the next fuel unit is burned; with none available
            // the craft stops.
            if (isNeedFuel && FuelLeftSecs <= 0)
            {
                if (!ConsumeFuel())
                {
                    CancelCraft();
                    return;
                }
            }
            FuelLeftSecs -= 0.05f;
            CraftBeingSecs += 0.05f;
            // Once progress passes craftTime it restarts at 0 and one result is added. If the
            // result cannot be placed, crafting stops before any input is taken.
            if (CraftBeingSecs > craftTime)
            {
                CraftBeingSecs = 0;
                ItemData itemData = new ItemData(resultId, resultCount, true);
                if (!CraftResultItem(Id, itemData, resultButton.index, buttonPath))
                {
                    CancelCraft();
                    return;
                }
                if (craftType == TileType.Compfire)
                {
                    Achievement.SetAchievement(resultId, AchievementType.GetItemFromCampfire, resultCount);
                }
                else if (craftType == TileType.FoodTable)
                {
                    Achievement.SetAchievement(resultId, AchievementType.GetItemFromStove, resultCount);
                }
                // Each craft uses one consume amount from every filled input slot; the craft stops
                // once a used slot no longer holds enough for another craft.
                bool isInputShort = false;
                for (int i = 0; i < MaxBagCount; i++)
                {
                    if (GetBagItems(Id, int.MaxValue).TryGetValue(i, out ItemData data))
                    {
                        OnlyConsumeItem(i, i, 1);
                        if (!GetBagItems(Id, int.MaxValue).TryGetValue(i, out data) || data.count < DataBase.ConfigItem.getSmeltConsume(data.id))
                        {
                            isInputShort = true;
                        }
                    }
                }
                if (isInputShort)
                {
                    CancelCraft();
                }
            }
        }

        /// <summary>
        /// Loads FuelLeftSecs with the burn time of the item in the fuel slot and takes one unit of
        /// it. An item with no burn time counts as no fuel. It returns true once a burnable item is
        /// found, but sets the bar full only when a unit is actually removed.
        /// </summary>
        public bool ConsumeFuel()
        {
            if (GetBagItems(Id, int.MaxValue).TryGetValue(fuelButton.index, out ItemData fuelData))
            {
                fuelTimeSecs = DataBase.ConfigItem.getBurnTime(fuelData.id);
                if (fuelTimeSecs > 0)
                {
                    FuelLeftSecs = fuelTimeSecs;
                    if (OnlyConsumeItem(fuelButton.index, MaxBagCount, 1))
                    {
                        fuelProcesser.value = 1;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes times × consume units from slot dataIndex, where consume is the item's smelt
        /// consume, or 1 for the fuel slot. A short slot is left untouched and false is returned,
        /// and a slot that reaches zero is removed. For example, consume 2 and times 3 need 6
        /// units, so a slot of 7 keeps 1.
        /// </summary>
        public bool OnlyConsumeItem(int dataIndex, int listIndex, int times = 1)
        {
            Dictionary<int, ItemData> items = GetBagItems(Id, int.MaxValue);
            if (items.ContainsKey(dataIndex))
            {
                ItemData data = items[dataIndex];
                int consumeCount = DataBase.ConfigItem.getSmeltConsume(data.id);
                if (fuelButton != null && fuelButton.index == dataIndex)
                {
                    consumeCount = 1;
                }
                if (data.count >= times * consumeCount)
                {
                    data.count -= times * consumeCount;
                    if (data.count == 0)
                    {
                        items.Remove(dataIndex);
                    }
                    // listIndex chooses the display button to refresh, which lets the fuel slot
                    // use index MaxBagCount.
                    baseItemButtons[listIndex].ShowItemInfo();
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// isStartCarft false only computes the recipe, and isReset cancels and zeroes progress
        /// first. isFuel marks a check caused by a fuel change, which is ignored while the timer
        /// runs.
        /// </summary>
        public override void CheckCanCraft(bool isStartCarft = true, bool isReset = true, bool isFuel = false)
        {
            SetCraftCount();
            // A fuel change during a running craft needs nothing, because the timer pulls fuel
            // when the current unit runs out.
            if (IsInvoking() & isFuel)
            {
                return;
            }
            if (!isFuel & isReset)
            {
                CancelCraft();
                foodProcesser.value = 0;
                CraftBeingSecs = 0;
            }

            ItemData curResultItem = null;
            // A result slot already at its item's max count stops the check here.
            if (GetBagItems(Id, int.MaxValue).TryGetValue(resultButton.index, out curResultItem))
            {
                if (curResultItem.count >= DataBase.ConfigItem.getMaxCount(curResultItem.id))
                {
                    return;
                }
            }
            Check(curResultItem, isStartCarft, isFuel);
        }

        private void SetCraftCount()
        {
            if (curCraftCount != null)
            {
                Dictionary<int, ItemData> items = GetBagItems(Id, int.MaxValue);
                int curCount = 0;
                for (int i = 0; i < MaxBagCount; i++)
                {
                    if (items.ContainsKey(i))
                    {
                        curCount++;
                    }
                }
                // Shows the filled input slots over a fixed 3, for example "2/3".
                curCraftCount.text = curCount + "/3";
            }
        }

        void Check(ItemData item, bool inStartCarft = true, bool isFuel = false)
        {
            // Any other station type has no recipe check and never starts crafting here.
            switch (craftType)
            {
                case TileType.FoodTable:
                    CheckBigFood(item, inStartCarft, isFuel);
                    break;
                case TileType.Furnace:
                    CheckFurnace(item, inStartCarft, isFuel);
                    break;
                case TileType.Compfire:
                    CheckBbq(item, inStartCarft, isFuel);
                    break;
            }
        }

        bool IsFuelEnough()
        {
            // Fuel counts as enough while burn time remains or the fuel slot holds a burnable
            // item; this check also refreshes fuelTimeSecs.
            if (FuelLeftSecs > 0)
            {
                return true;
            }
            if (GetBagItems(Id, int.MaxValue).TryGetValue(fuelButton.index, out ItemData fuelData))
            {
                fuelTimeSecs = DataBase.ConfigItem.getBurnTime(fuelData.id);
                if (fuelTimeSecs > 0)
                {
                    return true;
                }
            }
            return false;
        }

        void CheckFurnace(ItemData curResultItem, bool inStartCarft = true, bool isFuel = false)
        {
            if (!IsFuelEnough())
            {
                CancelCraft();
                return;
            }
            // Furnaces smelt from input slot 0 only, and a result id of 0 means the item cannot be
            // smelted. A craft starts only if the result fits and slot 0 holds at least one
            // consume amount.
            if (GetBagItems(Id, int.MaxValue).TryGetValue(0, out ItemData data))
            {
                int[] furnaceResult = DataBase.ConfigItem.getSmeltResult(data.id);
                if (furnaceResult[0] != 0)
                {
                    resultId = furnaceResult[0];
                    resultCount = furnaceResult[1];
                    if (CheckResultButton(curResultItem))
                    {
                        if (data.count >= DataBase.ConfigItem.getSmeltConsume(data.id))
                        {
                            if (inStartCarft)
                            {
                                DoCraft(isFuel);
                            }
                        }
                    }
                }
            }
        }

        void CheckBbq(ItemData curResultItem, bool inStartCarft = true, bool isFuel = false)
        {
            // Campfires skip the fuel check and the input amount test; only slot 0's barbecue
            // result and the room in the result slot decide.
            if (GetBagItems(Id, int.MaxValue).TryGetValue(0, out ItemData data))
            {
                int[] bbqResult = DataBase.ConfigItem.getBbqResult(data.id);
                if (bbqResult[0] != 0)
                {
                    resultId = bbqResult[0];
                    resultCount = bbqResult[1];
                    if (CheckResultButton(curResultItem))
                    {
                        if (inStartCarft)
                        {
                            DoCraft(isFuel);
                        }
                    }
                }
            }
        }

        void CheckBigFood(ItemData curResultItem, bool inStartCarft = true, bool isFuel = false)
        {
            if (!IsFuelEnough())
            {
                CancelCraft();
                return;
            }
            craftTypes.Clear();
            // Every input slot must be filled with an accepted sub type. An empty slot or any
            // other sub type ends the check with no recipe.
            for (int i = 0; i < MaxBagCount; i++)
            {
                if (GetBagItems(Id, int.MaxValue).TryGetValue(i, out ItemData data))
                {
                    craftTypes.Add(data.subType);
                    if (bigFoodMaterialType.IndexOf(data.subType) < 0)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Sorting makes the match independent of slot order, since recipes are compared
            // position by position against the sorted sub types.
            craftTypes.Sort();

            bool isRight;
            List<int> duplicateMaterial = new List<int>();
            // Recipes are tried in table order and the first match wins. A 0 in MaterialMain
            // captures the input at that position. A later mismatch still passes if the required
            // sub type was captured, and each captured entry can be used once. For example, sorted
            // inputs [1,2,6] against [0,0,1]: 1 and 2 are captured, then 6 differs from 1, but 1
            // was captured, so the recipe matches.
            foreach (DataBase.ConfigCraftFood config in DataBase.ConfigCraftFood.Table.Values)
            {
                duplicateMaterial.Clear();
                isRight = true;
                if (config.MaterialMain.Length == 0)
                {
                    continue;
                }
                for (int i = 0; i < config.MaterialMain.Length; i++)
                {
                    //0   代表任意物品
                    if (config.MaterialMain[i] == 0)
                    {
                        duplicateMaterial.Add(craftTypes[i]);
                        continue;
                    }
                    if (craftTypes[i] != config.MaterialMain[i])
                    {
                        if (duplicateMaterial.Count != 0)  // 请确保子食谱的复合物品始终靠后
                        {
                            int index = duplicateMaterial.IndexOf(config.MaterialMain[i]);
                            if (index >= 0)
                            {
                                duplicateMaterial.RemoveAt(index);
                                continue;
                            }
                            else
                            {
                                isRight = false;
                                break;
                            }
                        }
                        else
                        {
                            isRight = false;
                            break;
                        }
                    }
                }
                if (isRight)
                {
                    resultId = config.CraftItem;
                    // Food recipes always make a single item.
                    resultCount = 1;
                    if (CheckResultButton(curResultItem))
                    {
                        if (inStartCarft)
                        {
                            DoCraft(isFuel);
                        }
                    }
                    return;
                }
            }
        }

        bool CheckResultButton(ItemData curResultItem)
        {
            // An empty result slot always fits. An occupied slot fits only the same item with room
            // for resultCount more.
            if (curResultItem != null)
            {
                int maxCount = DataBase.ConfigItem.getMaxCount(curResultItem.id);
                if (curResultItem.id == resultId && curResultItem.count + resultCount <= maxCount)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public void OnClickClose()
        {
            transform.gameObject.SetActive(false);
            // Closing returns the input state to the big bag being open.
            MouseManager.UiState = UIState.BigBagUIOpen;
        }

        // Mirror Component
        void MirrorProcessed()
        { }
#pragma warning restore 1591
    }
}
