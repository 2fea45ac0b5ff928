/*
 * Drives the camp's NPCs, chests and bee hive through typed input lines, then checks bag counts,
 * money, hit points and tile data directly. Each test starts from EnterNewWorld. The helpers turn
 * targets into typed lines: Npc finds a creature, AtTile aims at a tile's centre, and PathOf and
 * Row build the object paths the typed lines click. OpenCampChest and TakeFromChest work on the
 * chest at tile (116, 110), which also supplies the hive and flowers for PlaceHiveAmongFlowers.
 * Several tests walk a few frames after a trade before checking counts.
 */
using System;
using System.Linq;
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// NPCs (dialogue, missions, selling and buying, the doctor), chests and the bee hive, run through the start's
    /// scenes, the frame loop and typed lines. The camp of a new world (structure 999) holds the trader, the doctor,
    /// a shop table, the broken robot WM69 and a chest with a bee hive and flowers.
    /// </summary>
    public class NpcTests : WorldFixture
    {
        /// <summary>
        /// Path prefix shared by the bag, chest, shop, repair and bee hive screens.
        /// </summary>
        const string Bag = "UI/GlobalUI/Bag/";
        /// <summary>
        /// Trader and Doctor are creature ids looked up by Npc; Hive, Flower and Nectar are item
        /// ids counted in the bag or in a chest.
        /// </summary>
        const int Trader = 2401, Doctor = 2402, Hive = 3911, Flower = 121, Nectar = 4;

        /// <summary>Walks with the key held for the frames.</summary>
        void Walk(string key, int frames) => Type("hold " + key, "wait " + frames, "release " + key);

        /// <summary>
        /// Takes the first live Character with that creature id; if there is none, First throws and
        /// the test fails here.
        /// </summary>
        static Character Npc(int id) => UnityEngine.Object.FindObjectsOfType<Character>().First(c => c.CreatureId == id);

        /// <summary>
        /// Tiles are half a unit wide, and the 0.25 offset aims at a tile's centre. For example,
        /// tile (118, 110) maps to (59.25, 55.25), the spot the repaired robot is checked against.
        /// </summary>
        static string AtTile(int x, int y) => At(new Vector3(x / 2f + 0.25f, y / 2f + 0.25f, 0f));

        /// <summary>
        /// Read afresh on every use, so each assert sees the balance at that moment.
        /// </summary>
        static int Money => PlayerStates.CurrentState().Money;

        /// <summary>The path of an object as the typed lines name it ("Name[k]" for the k-th sibling of that name).</summary>
        static string PathOf(Transform t)
        {
            // Roots come from FindObjectsOfType, which skips inactive objects; children are listed
            // in hierarchy order.
            var siblings = t.parent == null
                ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(r => r.parent == null)
                : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild);
            // k counts the active same-named siblings before t. The first "Button" gets no suffix,
            // and the third active one gets k = 2, or "Button[2]".
            int k = siblings.Where(s => s.name == t.name && s.gameObject.activeInHierarchy).TakeWhile(s => s != t).Count();
            // Recurses up to the root, so the result is the full path from the top of the scene.
            return (t.parent == null ? "" : PathOf(t.parent) + "/") + t.name + (k > 0 ? "[" + k + "]" : "");
        }

        /// <summary>The NPC shop's row of the item.</summary>
        static string Row(int itemId)
        {
            // The shop screen is found through the global data manager's shop object, so it must
            // be open (after a right click on the trader).
            var shop = Config.GlobalDataMgr.npcShopUI.GetComponent<NpcShop>();
            // A row is matched by the bag-0 item in its first index slot. An item the shop lists
            // no row for makes First throw.
            return PathOf(shop.itemsScprit.First(r => BaseBag.GetBagItems(0)[r.Indexs[0]].id == itemId).transform);
        }

        /// <summary>Opens the camp's chest (tile 116, 110) and returns its bag id.</summary>
        int OpenCampChest()
        {
            // A right click on the chest tile opens it; the tile's ChestId is the bag id used by
            // Count and GetBagItems.
            Type(AtTile(116, 110), "key mouse1");
            return Config.TiledMap.GetPlacementTile(116, 110).ChestId;
        }

        /// <summary>Moves the item from the open chest into the bag by a right click on its slot.</summary>
        void TakeFromChest(int chestId, int itemId)
        {
            // Picks the first chest slot holding the item, so with several stacks only one moves
            // per call.
            int slot = BaseBag.GetBagItems(chestId).First(p => p.Value.id == itemId).Key;
            Type("rclick " + Bag + "Chest/Panel/Button (" + slot + ")");
        }

        // ---- the jobs ----

        [Fact]
        public void TheTraderBuysFromTheBagAndTheShopTableSellsForTheMoney()
        {
            EnterNewWorld();
            Walk("A", 16);
            Type(At(Npc(Trader)), "key mouse1");
            // Types 20 into the wood row's sell count, then checks and confirms the sale.
            Type("type " + Row(3001) + "/CanSellItem/SellCount 20", "click " + Bag + "NpcShop/SellCheckBtn", "click " + Bag + "NpcShop/ConfirmPanel/Yes");
            Walk("A", 4);
            Assert.Equal(0, Count(3001));
            // 20 of item 3001 bring 200, which is 10 each.
            Assert.Equal(200, Money);

            // The shop table stands at tile (109, 108); one press of BuyBtn is one purchase.
            Type(AtTile(109, 108), "key mouse1", "click " + Bag + "BuyShop/BuyBtn");
            Walk("A", 6);
            Assert.Equal(190, Money);
            // The bag starts with 5 of item 401 (see TooLittleMoneyBuysNothingAtTheShopTable), so
            // one purchase adds 2 for 10 money.
            Assert.Equal(7, Count(401));
        }

        [Fact]
        public void TheDoctorHealsForMoney()
        {
            EnterNewWorld();
            // Hp is lowered so there is something to heal; the checks below need the heal to cost
            // 10.
            Config.PlayerCharacter.Hp = 4000;
            PlayerStates.CurrentState().Money = 15;
            Walk("A", 16);
            Type(At(Npc(Doctor)), "key mouse1", "click UI/GlobalUI/DoctorUI/ConfirmBtn");
            Assert.Equal(Config.PlayerCharacter.MaxHp, Config.PlayerCharacter.Hp);
            // 15 - 10 = 5. SpendingTheLastMoneyShowsZero reaches 0 from 10, and
            // TheDoctorRefusesToHealWithoutTheMoney refuses at 5.
            Assert.Equal(5, Money);
        }

        [Fact]
        public void TheTraderTakesTheItemsItAsksForAndPays()
        {
            EnterNewWorld();
            var trader = Npc(Trader);
            // The trader starts on mission 1, which item 1 from the bag completes.
            Assert.Equal(1, trader.AnimalData.MissionId);
            // The stone between the camp and the trader is gathered out of the way first.
            Type(AtTile(110, 110), "key mouse1", "wait 85");
            Walk("A", 22);
            Mind mind = trader.CharacterMind;
            Assert.True(mind.MissionUI.activeInHierarchy);
            // PathOf turns the mission's give button into a clickable path, because it sits under
            // the trader and not under the UI root.
            Type("click " + PathOf(mind.MissionGiveItemBtn.transform), "wait 55");
            Walk("A", 10);
            Assert.Equal(0, Count(1));
            // Mission 0 means the trader has no mission left.
            Assert.Equal(0, trader.AnimalData.MissionId);
            Assert.True(Money > 0, "the reward money is picked up");
        }

        [Fact]
        public void TheBrokenRobotTalksAndARepairChoiceBringsItBack()
        {
            EnterNewWorld();
            Walk("D", 20);
            // The wait of 85 frames lets the interaction reach the dialogue before the text is
            // read.
            Type(AtTile(118, 110), "key mouse1", "wait 85");
            Assert.Equal("The robot WM69 lies broken beside the landing site.", Get<Text>("UI/Dialogue/DialogueNode/TaklPanel/TalkContent").text);
            Type("click UI/Dialogue/DialogueNode/TaklPanel", "wait 2");
            Assert.Equal("Repair it", Get<Text>("UI/Dialogue/DialogueNode/ChoosePanel/ChooseItem (0)/Default").text);
            Type("click UI/Dialogue/DialogueNode/ChoosePanel/ChooseItem (0)", "wait 2", "click UI/Dialogue/DialogueNode/TaklPanel", "wait 2");
            // (59.25, 55.25) is tile (118, 110) under the AtTile mapping, where the robot lay.
            Assert.Equal(new Vector3(59.25f, 55.25f, 0f), Npc(2301).transform.position);
            Assert.Equal(3, Count(3));
            Assert.False(Config.DialogueScript.DialogueNode.activeSelf);
        }

        [Fact]
        public void TheRobotsToolsRepairAWornSwordForMoney()
        {
            EnterNewWorld();
            PutTheWornSwordInTheRobotsRepair(15);
            Assert.Equal("10", Get<Text>(Bag + "Repair/MainUI/CostMoneyCount").text);
            // The repair succeeds 60% of the time; this seed's first draw is 0.24.
            UnityEngine.Random.InitState(4);
            Type("click " + Bag + "Repair/MainUI/RepairBtn", "key Escape");
            // PutTheWornSwordInTheRobotsRepair halved the durability to 100; a successful repair
            // brings it back to 200.
            Assert.Equal(200, BaseBag.GetBagItems(0)[0].curDurability);
            // 15 - 10, matching the cost label checked above.
            Assert.Equal(5, Money);
        }

        [Fact]
        public void TheCampChestKeepsWhatIsPutInAcrossSaveAndLoad()
        {
            EnterNewWorld();
            int chestId = OpenCampChest();
            int before = Count(401, chestId);
            // Bag slot 2 holds the bag's 5 of item 401, and a right click moves the whole stack
            // into the open chest.
            Type("rclick " + Bag + "BigBag/Panel/Button (2)", "key Escape");
            Assert.Equal(before + 5, Count(401, chestId));
            SaveQuitAndEnterAgain();

            // After reload the same tile gives the same chest id, and the contents are checked
            // again below.
            Assert.Equal(chestId, OpenCampChest());
            Assert.Equal(before + 5, Count(401, chestId));
            Assert.Contains("<401>", Screen(Bag + "Chest/Panel"));
        }

        [Fact]
        public void ABeeHiveAmongFlowersMakesNectarOverTime()
        {
            EnterNewWorld();
            // Three flowers around tile (113, 114) give the FlowerCount of 3 checked below.
            PlaceHiveAmongFlowers();
            Type("key mouse1");
            var hive = Config.TiledMap.GetPlacementGameObject(113, 114).GetComponent<TilePlacement>();
            Assert.Equal(3, hive.FlowerCount);
            Assert.Equal("0%", Get<Text>(Bag + "BeeHive/ProgressText").text);

            // A nectar comes each CreatNectarTime steps of progress; this hive has worked nearly that long.
            hive.TiledObject.Tile.Default2 = hive.CreatNectarTime - 2;
            // About 50 frames add one step per flower (see
            // AHiveGainsAStepPerFlowerEachSecondAndAFullOneStops), so 55 frames add 3 and cross
            // the threshold from 2 short.
            Type("wait 55");
            Assert.Equal(1, Count(Nectar, hive.TiledObject.Tile.ChestId));
            // Hive slot 100 holds the nectar; clicking it and then bag slot 20 carries it into the
            // bag.
            Type("click " + Bag + "BeeHive/Button (100)", "click " + Bag + "BigBag/Panel/Button (20)");
            Assert.Equal(1, Count(Nectar));
        }

        // ---- the rules these jobs rest on ----

        [Fact]
        public void AWornWeaponSellsForLessThanANewOne()
        {
            EnterNewWorld();
            // Slot 0 holds the sword (item 1001), now at half durability.
            BaseBag.GetBagItems(0)[0].curDurability = 100;
            Walk("A", 16);
            Type(At(Npc(Trader)), "key mouse1");
            // Price 20 at half durability: 20 * (1 - 0.5 * 0.5) = 15; the new armour keeps its 20.
            Assert.Equal("15", Get<Text>(Row(1001) + "/PriceNode/PerPrice").text);
            Assert.Equal("20", Get<Text>(Row(2001) + "/PriceNode/PerPrice").text);
        }

        [Fact]
        public void ANegativeSellCountSellsNothingOfThatRow()
        {
            EnterNewWorld();
            int wood = Count(3001);
            Walk("A", 16);
            Type(At(Npc(Trader)), "key mouse1");
            // The -1 on the wood row is ignored while the armour row's 1 still sells.
            Type("type " + Row(3001) + "/CanSellItem/SellCount -1", "type " + Row(2001) + "/CanSellItem/SellCount 1",
                "click " + Bag + "NpcShop/SellCheckBtn", "click " + Bag + "NpcShop/ConfirmPanel/Yes");
            Walk("A", 4);
            Assert.Equal(wood, Count(3001));
            Assert.Equal(0, Count(2001));
            // Only the armour's price of 20 is paid.
            Assert.Equal(20, Money);
        }

        [Fact]
        public void SpendingTheLastMoneyShowsZero()
        {
            EnterNewWorld();
            Config.PlayerCharacter.Hp = 4000;
            PlayerStates.CurrentState().Money = 10;
            Walk("A", 16);
            Type(At(Npc(Doctor)), "key mouse1", "click UI/GlobalUI/DoctorUI/ConfirmBtn");
            Assert.Equal(0, Money);
            // The state bar's label is checked alongside the value, so a zero balance must also
            // show "0".
            Assert.Equal("0", StateBarUI.This.MoneyCount.text);
        }

        [Fact]
        public void StackToChestTopsUpTheChestsStacksOnly()
        {
            EnterNewWorld();
            int chestId = OpenCampChest();
            // The chest's stack of item 1 already exists, which is what StackToChest tops up.
            int slot = BaseBag.GetBagItems(chestId).First(p => p.Value.id == 1).Key;
            Type("click " + Bag + "Chest/StackToChest");
            // The bag's item 1 joins that chest stack (15 in all). Wood, which has no stack in the
            // chest, stays in the bag.
            Assert.Equal(15, BaseBag.GetBagItems(chestId)[slot].count);
            Assert.Equal(15, Count(1, chestId));
            Assert.Equal(0, Count(1));
            Assert.Equal(20, Count(3001));
        }

        [Fact]
        public void AHiveGainsAStepPerFlowerEachSecondAndAFullOneStops()
        {
            EnterNewWorld();
            PlaceHiveAmongFlowers();
            var hive = Config.TiledMap.GetPlacementGameObject(113, 114).GetComponent<TilePlacement>();
            Type("wait 50");
            // Progress is sampled after a first 50 frames, so the next 50 frames are measured from
            // a running hive.
            int progress = hive.TiledObject.Tile.Default2;
            Type("wait 50");
            // Three flowers give three steps in about a second of frames.
            Assert.Equal(progress + 3, hive.TiledObject.Tile.Default2);

            // Fills the hive's nectar slot 100 to MaxNectarCount; a full hive then shows progress
            // 0 after the next wait.
            BaseBag.GetBagItems(hive.TiledObject.Tile.ChestId)[100] = new ItemData(Nectar, hive.MaxNectarCount);
            Type("wait 50");
            Assert.Equal(0, hive.TiledObject.Tile.Default2);
        }

        // ---- the errors the code handles ----

        [Fact]
        public void TooLittleMoneyBuysNothingAtTheShopTable()
        {
            EnterNewWorld();
            Walk("A", 16);
            Type(AtTile(109, 108), "key mouse1");
            // The disabled button is clicked anyway to check that the click does nothing.
            Assert.False(Get<Button>(Bag + "BuyShop/BuyBtn").interactable);
            Type("click " + Bag + "BuyShop/BuyBtn");
            Walk("A", 4);
            Assert.Equal(5, Count(401));
            // The table's slot 0 still holds item 401, so the stock was not taken.
            Assert.Equal(401, BaseBag.GetBagItems(Config.TiledMap.GetPlacementTile(109, 108).ChestId)[0].id);
        }

        [Fact]
        public void TheDoctorRefusesToHealWithoutTheMoney()
        {
            EnterNewWorld();
            Config.PlayerCharacter.Hp = 4000;
            PlayerStates.CurrentState().Money = 5;
            Walk("A", 16);
            Type(At(Npc(Doctor)), "key mouse1");
            // With 5 money against a cost of 10, the confirm button is off.
            Assert.False(Get<Button>("UI/GlobalUI/DoctorUI/ConfirmBtn").interactable);
            Type("click UI/GlobalUI/DoctorUI/ConfirmBtn");
            Assert.Equal(4000, Config.PlayerCharacter.Hp);
            Assert.Equal(5, Money);
        }

        [Fact]
        public void TooLittleMoneyRepairsNothing()
        {
            EnterNewWorld();
            PutTheWornSwordInTheRobotsRepair(9);
            Assert.False(Get<Button>(Bag + "Repair/MainUI/RepairBtn").interactable);
            Type("click " + Bag + "Repair/MainUI/RepairBtn");
            // While in the repair slot the sword sits at bag-0 slot 120, still at 100.
            Assert.Equal(100, BaseBag.GetBagItems(0)[120].curDurability);
            Assert.Equal(9, Money);
        }

        [Fact]
        public void AFullBagLeavesTheChestsItemInTheChest()
        {
            EnterNewWorld();
            // Fills bag slots 0 to 39 with full stacks so the hive has nowhere to go.
            for (int i = 0; i < 40; i++)
            {
                BaseBag.GetBagItems(0)[i] = new ItemData(3001, 20);
            }
            int chestId = OpenCampChest();
            TakeFromChest(chestId, Hive);
            Assert.Equal(1, Count(Hive, chestId));
            // The failed move leaves the hive in the chest and none in the bag.
            Assert.Equal(0, Count(Hive));
        }

        /// <summary>
        /// Leaves the sword (bag slot 0) at half its durability and the player the money, asks the broken robot to mend the gear
        /// (the repair screen opens) and puts the sword in the repair slot.
        /// </summary>
        void PutTheWornSwordInTheRobotsRepair(int money)
        {
            BaseBag.GetBagItems(0)[0].curDurability = 100;
            PlayerStates.CurrentState().Money = money;
            Walk("D", 20);
            // Choice (1) of the robot's dialogue opens the repair screen; a right click on bag
            // slot 0 moves the sword into it.
            Type(AtTile(118, 110), "key mouse1", "wait 85", "click UI/Dialogue/DialogueNode/TaklPanel", "wait 2",
                "click UI/Dialogue/DialogueNode/ChoosePanel/ChooseItem (1)", "wait 2", "rclick " + Bag + "BigBag/Panel/Button (0)");
        }

        /// <summary>
        /// Takes the hive and the flowers from the camp's chest (into quick slots 8 and 9) and places the
        /// flowers two tiles around tile (113, 114), then the hive there.
        /// </summary>
        void PlaceHiveAmongFlowers()
        {
            int chestId = OpenCampChest();
            TakeFromChest(chestId, Hive);
            TakeFromChest(chestId, Flower);
            // The hive went to quick slot 8 and the flowers to 9; key 0 selects slot 9, the
            // flowers.
            Type("click " + Bag + "Chest/Close", "key Alpha0");
            // Each flower is two tiles from (113, 114): left, right and above.
            foreach (var (x, y) in new[] { (111, 114), (115, 114), (113, 116) })
            {
                Type(AtTile(x, y), "key mouse0");
            }
            // Key 9 selects slot 8, the hive, which is placed in the middle of the three flowers.
            Type("key Alpha9", AtTile(113, 114), "key mouse0");
        }
    }
}
