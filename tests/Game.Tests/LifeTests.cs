/*
 * Each test builds its world first, either through EnterNewWorld or by typing the whole path
 * through the start scenes. It then sets the player's or bag's values directly, advances frames
 * and input with Type, and checks the state and the Screen text. Player and the bag are only read
 * after the world exists. UnlockAndPlaceCard is the shared setup for the DNA tests; it leaves card
 * 2 unlocked on the master grid of formula 0.
 */
using Keplerth;
using Quavora;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Eating, hunger, buffs, death and respawn, and the DNA cards, run through the start's scenes, the frame loop and
    /// typed lines. Hp and hunger count in hundredths: the new character has 10000 Hp and 36000 hunger.
    /// </summary>
    public class LifeTests : WorldFixture
    {
        const string Quick = "UI/GlobalUI/Bag/ItemBar/QuickButton ";
        const string Dna = "UI/GlobalUI/DNAEditUI/ScalePanel/";
        /// <summary>
        /// The second clone in the card list; every test here treats it as card 2, still locked in
        /// a new world.
        /// </summary>
        const string LockedCard = Dna + "Cards/Content/DNAItem(Clone)[1]";

        /// <summary>
        /// Read from Config on each use, so after a death and respawn it still gives the current
        /// character.
        /// </summary>
        static Character Player => Config.PlayerCharacter;

        /// <summary>Unlocks card 2 (five of item 1) and drops it on the master grid's slot 20 (a drag: press, wait, point, drop).</summary>
        void UnlockAndPlaceCard()
        {
            // The card is clicked again after unlocking to pick it up, and the slot is clicked
            // twice with waits between so the press and the drop land as separate steps.
            Type("key G", "click " + LockedCard, "click " + LockedCard + "/MaterialsPanel/UnlockBtn",
                "click " + LockedCard, "wait 30", "click " + Dna + "Master/Slot (20)", "wait 10", "click " + Dna + "Master/Slot (20)");
        }

        // ---- eating, buffs, death and respawn ----

        [Fact]
        public void AMushroomFeedsAndHealsAndItsBuffRunsOut()
        {
            EnterNewWorld();
            // Two mushrooms in bag slot 5, which quick button (5) eats on a right-click.
            BaseBag.GetBagItems(0)[5] = new ItemData(10009, 2);
            Player.Hunger = 18000;
            Player.Hp = 5000;
            Type("rclick " + Quick + "(5)", "wait 110");

            // One mushroom adds about 1000 hunger (18000 to 19000, the lower bound allowing for
            // the standing loss) and about 200 Hp in the first 110 frames.
            Assert.InRange(Player.Hunger, 18980, 19000);
            Assert.InRange(Player.Hp, 5200, 5220);
            Assert.Equal(1, Count(10009));
            Assert.Contains("<10002>", Screen("UI/GlobalUI/Buffs"));

            Type("wait 500");
            Assert.False(Player.BuffCtrl.IsBuffExist(10002));
            Assert.DoesNotContain("<10002>", Screen("UI/GlobalUI/Buffs"));
            // Over the 500 frames until the buff is gone, Hp has reached about 5400 in all.
            Assert.InRange(Player.Hp, 5380, 5420);
        }

        [Fact]
        public void StarvingHurtsTillDeathTheDeadScreenShowsAndThePlayerLivesAgainAtTheBornPoint()
        {
            EnterNewWorld();
            // Walks away first, so coming back to the born point is a real move.
            Type("hold D", "wait 20", "release D");
            Player.Hunger = 0;
            Player.Hp = 700;
            Type("wait 102");
            // Starving at zero hunger takes 400 Hp in these 102 frames (700 to 300).
            Assert.Equal(300, Player.Hp);
            Type("wait 130");
            Assert.False(Player.Alive);
            Assert.Contains("UI/GlobalUI/DeadUI", Screen("UI/GlobalUI"));

            Type("wait 150");
            Assert.True(Player.Alive);
            Assert.Equal(new Vector2(Character.BornX, Character.BornY), (Vector2)Player.transform.position);
            Assert.Equal(Player.MaxHp, Player.Hp);
            // The respawned player gets full Hp but only about half of the 36000 hunger.
            Assert.InRange(Player.Hunger, 17990, 18000);
            Assert.DoesNotContain("UI/GlobalUI/DeadUI", Screen("UI/GlobalUI"));
        }

        [Fact]
        public void AfterSleepingInABedThePlayerLivesAgainThere()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[5] = new ItemData(3106, 1);
            // The bed goes one tile right of the player, who sleeps in it and keeps it as the respawn point.
            Type("key Alpha6", "mouse 1010 534", "key mouse0", "key Alpha1", "key mouse1", "wait 260", "click UI/GlobalUI/ConfirmUI/YesButton");
            Vector2 bed = Player.transform.position;
            Assert.Equal(bed, new Vector2(Player.RelivePosX, Player.RelivePosY));

            // Walks off the bed so that the respawn must bring the player back to it.
            Type("hold A", "wait 20", "release A");
            Player.Hunger = 0;
            Player.Hp = 300;
            Type("wait 280");
            Assert.True(Player.Alive);
            Assert.Equal(bed, (Vector2)Player.transform.position);
        }

        // ---- the rules and error paths of eating and dying ----

        [Fact]
        public void HungerFallsWithTimeAndAFullStomachTradesHungerForHp()
        {
            EnterNewWorld();
            Player.Hp = 5000;
            Type("wait 101");
            // One point each 0.2 s standing, 40 for the 100 Hp healed after 2 s at 75% or more.
            Assert.InRange(Player.Hunger, 36000 - 40 - 12, 36000 - 40 - 9);
            Assert.Equal(5100, Player.Hp);
        }

        [Fact]
        public void APermanentBuffGivenATimeBonusStays()
        {
            EnterNewWorld();
            // Buff 118 with a 0.5 time bonus; it is still there ten frames later.
            Player.BuffCtrl.AttachBuff(118, BuffTypeIndex.None, false, 0.5f);
            Type("wait 10");
            Assert.True(Player.BuffCtrl.IsBuffExist(118));
        }

        [Fact]
        public void WalkingCutsEatingOffAndFoodCoolingDownIsNotEaten()
        {
            EnterNewWorld();
            Player.Hunger = 18000;
            Type("rclick " + Quick + "(2)", "hold D", "wait 110", "release D");
            // Walking during the eat cancels it, so all five of item 401 stay and hunger only
            // falls.
            Assert.Equal(5, Count(401));
            Assert.InRange(Player.Hunger, 17900, 18000);

            Type("rclick " + Quick + "(2)", "wait 105", "rclick " + Quick + "(2)", "wait 105");
            Assert.Equal(4, Count(401));
            // The second click comes during the cooldown and eats nothing: one 401 adds about 3000
            // hunger (18000 to about 21000).
            Assert.InRange(Player.Hunger, 20900, 21000);

            // 401 eaten again cools down; clicked while the mushroom is eaten, it leaves the mushroom to be eaten.
            BaseBag.GetBagItems(0)[5] = new ItemData(10009, 2);
            // After 400 frames the cooldown is over and 401 is eaten once; the mushroom is clicked
            // while that is eaten and is eaten, while the 401 clicked right after it is not.
            Type("wait 400", "rclick " + Quick + "(2)", "wait 105", "rclick " + Quick + "(5)", "rclick " + Quick + "(2)", "wait 110");
            Assert.Equal(3, Count(401));
            Assert.Equal(1, Count(10009));
        }

        [Fact]
        public void OnTheHardestLevelDeathIsForGood()
        {
            // The hardcore difficulty is only set on the character screen, so this test types the
            // start scenes itself.
            Type("wait 110", "click Canvas/StartUi/SinglePlayer", "click Canvas/ReadCharSavesUi/CharSavesNormal/CreateChar",
                "type Canvas/CreatCharUi/NameInput Ada", "click Canvas/CreatCharUi/Difficulty/Hardcore", "click Canvas/CreatCharUi/Next",
                "click Canvas/ReadCharSavesUi/CharSavesNormal/Start", "click Canvas/ReadMapsUi/MapSavesNormal/CreateMap",
                "type Canvas/CreatMapUi/Name A", "click Canvas/CreatMapUi/Create", "click Canvas/ReadMapsUi/MapSavesNormal/Start", "wait 60");
            Player.Hunger = 0;
            Player.Hp = 300;
            Type("wait 300");
            Assert.False(Player.Alive);
            // The permanent death screen shows the day count, here day 1.
            Assert.Contains("UI/GlobalUI/ForeverDeadUI/Days ' 1 '", Screen("UI/GlobalUI"));

            Type("click UI/GlobalUI/ForeverDeadUI/GoToMain", "wait 3");
            Assert.Equal("StartGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        // ---- DNA cards ----

        [Fact]
        public void ACardUnlockedWithMaterialsGoesInASlotAndRaisesMaxHp()
        {
            EnterNewWorld();
            UnlockAndPlaceCard();

            Assert.True(DNAManager.IsUnlockDNA(2));
            // Unlocking took five of the ten of item 1.
            Assert.Equal(5, Count(1));
            Assert.Equal(2u, Get<DNASlot>(Dna + "Master/Slot (20)").CardId);
            Assert.True(DNAManager.GetFormulaDict(0).ContainsValue(2));
            Assert.Equal(12000, Player.MaxHp);
            // Max Hp goes from 10000 to 12000; the properties row shows it in whole units, 120.
            Assert.Contains("Row (0)/Value '120'", Screen(Dna + "Properties"));
            Assert.Contains("Master/Slot (20)/HighLight", Screen(Dna + "Master"));
        }

        // ---- the rules and error paths of the DNA cards ----

        [Fact]
        public void TheCardsValuesFollowTheFormulaInUse()
        {
            EnterNewWorld();
            UnlockAndPlaceCard();
            // The new page becomes formula 1, which holds no card, so max Hp is back at 10000.
            Type("click " + Dna + "Pages/Add");
            Assert.Equal(1, DNAManager.This.CurFormulaIndex);
            Assert.Equal(10000, Player.MaxHp);

            Type("click " + Dna + "Pages/DNAPage(Clone)/Default");
            Assert.Equal(0, DNAManager.This.CurFormulaIndex);
            Assert.Equal(12000, Player.MaxHp);
        }

        [Fact]
        public void ACardIsNotUnlockedWithoutItsMaterialsNorPlacedOnTheOtherGrid()
        {
            EnterNewWorld();
            ItemData wood = BaseBag.GetBagItems(0)[3];
            // Taking out the slot-3 stack leaves the card's materials missing.
            BaseBag.GetBagItems(0).Remove(3);
            Type("key G", "click " + LockedCard, "click " + LockedCard + "/MaterialsPanel/UnlockBtn");
            Assert.False(DNAManager.IsUnlockDNA(2));
            // Output records that the click hit a button that would not react.
            Assert.Contains("UnlockBtn is not interactable", Output.ToString());

            BaseBag.GetBagItems(0)[3] = wood;
            // The card shows its materials anew when the mouse comes onto it again.
            Type("click " + Dna + "SearchSort/All", "click " + LockedCard, "click " + LockedCard + "/MaterialsPanel/UnlockBtn",
                "click " + LockedCard, "wait 30", "click " + Dna + "Others/Slot (20)", "wait 10", "click " + Dna + "Others/Slot (20)");
            Assert.True(DNAManager.IsUnlockDNA(2));
            Assert.Empty(DNAManager.GetFormulaDict(0));
            Assert.Equal(10000, Player.MaxHp);
        }
    }
}
