using System.Linq;
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs in the world (the game scene), run through the start's scenes, the frame loop and typed lines.</summary>
    public class GameSceneTests : WorldFixture
    {
        const string Slot = "UI/GlobalUI/Bag/BigBag/Panel/Button ";

        /// <summary>Runs frames one by one until the condition holds (at most the given frames).</summary>
        bool Until(System.Func<bool> condition, int frames)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Type("wait 1");
            }
            return condition();
        }

        [Fact]
        public void ThePlayerEntersTheWorldSavesAndComesBackWhereItLeft()
        {
            EnterNewWorld();
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Vector3 born = Config.PlayerObj.transform.position;
            Assert.NotEqual(Tile.Empty, Config.TiledMap.GetBaseTile(Structure.WorldPosToAbsPos(born.x), Structure.WorldPosToAbsPos(born.y)));

            Type("hold D", "wait 30", "release D", "key Escape", "click UI/EscUI/EscBg/SaveToMain", "wait 3");
            Assert.Equal("StartGame", SceneManager.GetActiveScene().name);
            Type("click Canvas/StartUi/SinglePlayer", "click " + Chars + "Start", "click " + Maps + "Start", "wait 60");

            Vector3 back = Config.PlayerObj.transform.position;
            Assert.True(back.x > born.x + 0.3f, "moved right and came back there: " + back);
            Assert.Equal(1, PlayerStates.CurrentState().LogTimes);
        }

        [Fact]
        public void ThePlayerWalksAtItsSpeedAndStopsSoonAfterTheKeyIsReleased()
        {
            EnterNewWorld();
            Vector3 born = Config.PlayerObj.transform.position;
            Type("hold A", "wait 20", "release A", "wait 20");
            Vector3 stopped = Config.PlayerObj.transform.position;
            Type("wait 30");
            // 20 steps at the walking speed (MoveSpeed 2.625 * 1.414 units a second), then the drag's short slide.
            Assert.InRange(born.x - stopped.x, 1.55f, 1.7f);
            Assert.Equal(stopped.x, Config.PlayerObj.transform.position.x, 3);
        }
    
        [Fact]
        public void BuildModePlacesAChestAndAWallTheWallIsDugBackAndTheMapKeepsIt()
        {
            EnterNewWorld();
            // The player stands at the screen's centre (960, 540); a tile is 50 pixels.
            Type("key Alpha2", "mouse 1010 434", "key mouse0", "key Alpha5", "mouse 1010 534", "key mouse0");
            Assert.Equal(2007, Config.TiledMap.GetPlacementTile(114, 110).PlacementId);
            Assert.Equal(19, Count(2007));

            Type("key Alpha1", "key mouse0", "wait 30", "key mouse0", "wait 30", "key mouse0", "wait 30", "hold D", "wait 10", "release D");
            Assert.Equal(20, Count(2007));
            SaveQuitAndEnterAgain();

            Assert.Equal(3001, Config.TiledMap.GetPlacementTile(114, 108).PlacementId);
            Assert.Equal(Tile.Empty, Config.TiledMap.GetPlacementTile(114, 110));
            Assert.Equal(19, Count(3001));
        }

        [Fact]
        public void BagItemsAreMovedSplitStackedTrashedAndChosen()
        {
            EnterNewWorld();
            Type("click UI/GlobalUI/Bag/ButtonBag", "hold LeftShift", "click " + Slot + "(3)", "release LeftShift",
                "type UI/GlobalUI/Bag/UnPackItem/inputNumber 4", "click UI/GlobalUI/Bag/UnPackItem/OK", "click " + Slot + "(10)");
            Assert.Equal(4, BaseBag.GetBagItems(0)[10].count);
            Assert.Equal(6, BaseBag.GetBagItems(0)[3].count);

            Type("click " + Slot + "(3)", "click " + Slot + "(10)", "hold LeftControl", "click " + Slot + "(2)", "release LeftControl",
                "click " + Slot + "(1)", "click " + Slot + "(5)", "key Alpha6");
            Assert.Equal(10, BaseBag.GetBagItems(0)[10].count);
            Assert.False(BaseBag.GetBagItems(0).ContainsKey(3));
            Assert.Equal(401, BaseBag.GetBagItems(0)[-1].id);
            Assert.Equal(3001, BaseBag.GetBagItems(0)[5].id);
            Assert.Equal(5, Config.BagInfoScript.curChooseItemIndex);
        }

        [Fact]
        public void AFullBagLeavesAPickedUpItemOnTheGround()
        {
            EnterNewWorld();
            for (int i = 0; i < 40; i++)
            {
                BaseBag.GetBagItems(0)[i] = new ItemData(3001, 20);
            }
            Config.DropItems.DropItem(new ItemData(2007, 1), Config.PlayerObj.transform.position + new Vector3(0.5f, 0f, 0f), DropType.None);
            Type("hold D", "wait 10", "release D");

            Assert.Equal(0, Count(2007));
            Assert.Single(Object.FindObjectsOfType<DropItem>());
        }

        [Fact]
        public void AHeldItemDroppedByTheMoveButtonLandsOnTheGroundAndIsPickedUpAgain()
        {
            EnterNewWorld();
            // The mouse up right of the player: the item lands 0.5 to 1.3 units up right of it.
            Type("click UI/GlobalUI/Bag/ButtonBag", "click " + Slot + "(3)", "mouse 1060 640", "click UI/GlobalUI/Bag/BigBag/MoveButton");
            Assert.Equal(0, Count(1));
            Assert.Equal(10, Assert.Single(Object.FindObjectsOfType<DropItem>()).itemInfo.count);

            Type("hold D", "hold W", "wait 25", "release D", "release W");
            Assert.Equal(10, Count(1));
            Assert.Empty(Object.FindObjectsOfType<DropItem>());
        }

        [Fact]
        public void ArmourWornRaisesDefenceAndTheSwordWearsDownOnAWall()
        {
            EnterNewWorld();
            Type("click UI/GlobalUI/Bag/ButtonBag", "rclick " + Slot + "(5)");
            Assert.Equal(50, Config.PlayerCharacter.Defence);
            Assert.Equal(2001, BaseBag.GetBagItems(1)[0].id);
            // The same armour on stands facing two ways shows each way's sprite.
            ItemData armour = BaseBag.GetBagItems(1)[0];
            Assert.Equal("2001-1", armour.ModelArmourImg(1).name);
            Assert.Equal("2001-2", armour.ModelArmourImg(2).name);
            Assert.Equal("0-1", armour.ModelHatImg(1).name);
            Assert.Equal("0-2", armour.ModelHatImg(2).name);

            Type("click UI/GlobalUI/Bag/ButtonBag", "key Alpha5", "mouse 1010 534", "key mouse0", "key Alpha1", "key mouse0", "wait 30", "key mouse0", "wait 30");
            Assert.Equal(1001, Config.PlayerCharacter.Weapon.WeaponId);
            Assert.InRange(BaseBag.GetBagItems(0)[0].curDurability, 190, 199);
            Type("click UI/GlobalUI/Bag/ButtonBag", "rclick UI/GlobalUI/Bag/Equipment/EquipmentButton (0)");
            Assert.Equal(0, Config.PlayerCharacter.Defence);
        }

        [Fact]
        public void HandCraftingTurnsTenWoodIntoAChestWoodAndStoneIntoASwordAndRefusesWallBlocks()
        {
            EnterNewWorld();
            Type("click UI/GlobalUI/Bag/ButtonCraft", "rclick " + Slot + "(4)", "click UI/GlobalUI/Bag/Craft/CraftButton");
            Assert.Equal(20, Count(3001));
            Assert.Contains("ResultName '???'", Screen("UI/GlobalUI/Bag/Craft/Result"));

            Type("rclick UI/GlobalUI/Bag/Craft/BaseItems/BaseItemButton (0)", "rclick " + Slot + "(3)", "click UI/GlobalUI/Bag/Craft/CraftButton");
            Assert.Equal(21, Count(3001));
            Assert.Equal(0, Count(1));

            // The sword's two materials go in the row's two slots.
            BaseBag.GetBagItems(0)[8] = new ItemData(1, 3);
            Type("rclick " + Slot + "(8)", "rclick " + Slot + "(6)", "click UI/GlobalUI/Bag/Craft/CraftButton");
            Assert.Equal(2, Count(1001));
        }

        [Fact]
        public void HandCraftingCountsTheRecipesSlotWhenAnotherItemLiesBeforeIt()
        {
            EnterNewWorld();
            // Wall blocks (no material of the recipe) in material slot 0, the ten wood in slot 1: one craft is all they pay for.
            Type("click UI/GlobalUI/Bag/ButtonCraft", "rclick " + Slot + "(4)", "rclick " + Slot + "(3)",
                "type UI/GlobalUI/Bag/Craft/Count 3", "click UI/GlobalUI/Bag/Craft/CraftButton");
            Assert.Equal(21, Count(3001));
            Assert.Equal(0, Count(1));
        }

        [Fact]
        public void TheCampsTablesCraftFromTheBagAndTheFoundryWantsItsMaterials()
        {
            EnterNewWorld();
            // The camp's tables around the player: workbench above, furnace up left, campfire
            // below, foundry down right (right-click opens them). Closing the workbench's panel puts
            // the unused stone back in the bag.
            Type("mouse 960 634", "key mouse1", "rclick " + Slot + "(6)", "click UI/GlobalUI/Bag/Craft/CraftButton", "key Escape");
            Assert.Equal(24, Count(2007));
            Assert.Equal(10, BaseBag.GetBagItems(0)[6].count);

            Type("mouse 1060 434", "key mouse1", "click UI/GlobalUI/Bag/WorkbenchFoundry/CraftButton");
            Assert.Equal(1, Count(1001));
            Type("click UI/GlobalUI/Bag/WorkbenchFoundry/UnlockButton", "click UI/GlobalUI/Bag/WorkbenchFoundry/CraftButton", "key Escape");
            Assert.Equal(2, Count(1001));
            Assert.Equal(5, Count(2));

            Type("mouse 960 434", "key mouse1", "rclick " + Slot + "(2)", "key Escape", "mouse 860 634", "key mouse1",
                "rclick " + Slot + "(6)", "rclick " + Slot + "(7)", "key Escape", "wait 200", "mouse 960 434", "key mouse1");
            Assert.Contains("Button (1)/Image <402>", Screen("UI/GlobalUI/Bag/OneFoodTable/Panel"));
            Type("key Escape", "mouse 860 634", "key mouse1");
            Assert.Contains("Button (2)/Image <9601>", Screen("UI/GlobalUI/Bag/FurnaceTable/Panel"));
        }

        [Fact]
        public void TheSwordKillsAMonsterThatDropsItsLoot()
        {
            EnterNewWorld();
            Character monster = Config.MonsterSpawn.CreateCreature(Config.PlayerObj.transform.position + new Vector3(0.7f, 0f, 0f), 201);
            Type("mouse 1030 540", "key mouse0", "wait 26");
            Assert.Equal(900, monster.Hp);

            Type("key mouse0", "wait 26", "key mouse0", "wait 26", "key mouse0", "wait 60", "hold D", "wait 10", "release D");
            Assert.False(monster.Alive);
            Assert.Equal(1, Count(9002));
            Assert.True(PlayerStates.CurrentState().Money >= 5, "money dropped and picked up");
        }

        [Fact]
        public void CreaturesSpawnAroundThePlayerAndAMonsterChasesAndHitsIt()
        {
            EnterNewWorld("12345");
            // The spawner tries every five seconds, by chance (and out of sight).
            // (The camp's villagers are humanoids; the spawner's creatures are animals and monsters.)
            System.Func<bool> spawned = () => Object.FindObjectsOfType<Character>().Any(c => c.type == CharacterType.Animal || c.type == CharacterType.Monster);
            for (int i = 0; i < 20 && !spawned(); i++)
            {
                Type("wait 50");
            }
            Assert.True(spawned());

            Character monster = Config.MonsterSpawn.CreateCreature(Config.PlayerObj.transform.position + new Vector3(1.2f, 0f, 0f), 201);
            Type("wait 40");
            Assert.True(Vector3.Distance(monster.transform.position, Config.PlayerObj.transform.position) < 0.8f);
            Assert.True(Config.PlayerCharacter.Hp < Config.PlayerCharacter.MaxHp);

            // An animal hit by the sword runs away.
            Character animal = Config.MonsterSpawn.CreateCreature(Config.PlayerObj.transform.position + new Vector3(-0.7f, 0f, 0f), 101);
            Type("mouse 890 540", "key mouse0", "wait 26");
            Assert.Equal(ActionStateType.Escape, animal.aiCon.CurState);
            Type("wait 30");
            Assert.True(Vector3.Distance(animal.transform.position, Config.PlayerObj.transform.position) > 1.2f);
        }
    
        [Fact]
        public void TheBossDoorUsedWakesItsBossOnce()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[8] = new ItemData(8040, 1);
            // Placed, then used once the empty hand's swing is over: the door's progress bar, then
            // its start-fight clip, whose end wakes the boss below the door.
            Type("key Alpha9", "mouse 1010 534", "key mouse0", "wait 60", "key mouse1");
            System.Func<int> bosses = () => Object.FindObjectsOfType<Character>().Count(c => c.CreatureId == 5009 && c.IsBoss);
            Assert.True(Until(() => bosses() == 1, 200));

            // The door is claimed: used again (above the boss standing below it), its clip plays to
            // the end but wakes no second boss.
            Animator clip = Config.TiledMap.GetPlacementGameObject(114, 110).GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>().BlackBossAni;
            Type("mouse 1010 554", "key mouse1", "wait 150");
            Assert.InRange(clip.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f, 2f);
            Assert.Equal(1, bosses());
        }

        [Fact]
        public void TheGunFiresNothingWithoutRoundsThenShootsABulletThatHurtsAMonsterAndUsesARoundMovedInTheBag()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[8] = new ItemData(1101, 1);
            // Chosen with no rounds in the bag, it does not fire; it finds the rounds that come later.
            Type("key Alpha9", "mouse 1100 540", "key mouse0", "wait 20");
            Assert.Empty(EngineLoop.Errors);
            BaseBag.GetBagItems(0)[10] = new ItemData(1601, 30);
            // The rounds are picked up and put down whole in another slot.
            Type("click UI/GlobalUI/Bag/ButtonBag", "click " + Slot + "(10)", "click " + Slot + "(12)", "click UI/GlobalUI/Bag/ButtonBag");
            Assert.Equal(30, BaseBag.GetBagItems(0)[12].count);
            Character monster = Config.MonsterSpawn.CreateCreature(Config.PlayerObj.transform.position + new Vector3(1.2f, 0f, 0f), 201);
            // Aimed at the monster's body where it stands (the player is at the screen's centre, 100 pixels a unit).
            Vector3 d = monster.transform.position - Config.PlayerObj.transform.position;
            Type("mouse " + (int)(960 + d.x * 100) + " " + (int)(540 + (d.y + 0.2f) * 100), "key mouse0", "wait 20");
            Assert.Equal(1050, monster.Hp);
            Assert.Equal(29, Count(1601));
        }

        [Fact]
        public void ALitBarrelBlowsUpAndHurtsThePlayerBesideIt()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[8] = new ItemData(5001, 1);
            Type("key Alpha9", "mouse 1010 534", "key mouse0", "wait 2", "key mouse1");
            Assert.Equal(5001, Config.TiledMap.GetPlacementTile(114, 110).PlacementId);

            // Three seconds later it is gone, and the blast (one tile around it) reaches the player.
            Assert.True(Until(() => Config.TiledMap.GetPlacementTile(114, 110).PlacementId == 0, 200));
            Assert.True(Until(() => Config.PlayerCharacter.Hp < Config.PlayerCharacter.MaxHp, 5));
        }

        [Fact]
        public void SwitchedOnSpikesHurtThePlayerStandingOnThem()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[8] = new ItemData(5002, 1);
            // The spikes go on the tile below the player (113, 109), which walks down onto them
            // (the campfire below stops it there).
            Type("key Alpha9", "mouse 960 484", "key mouse0", "wait 2", "key mouse1", "hold S", "wait 10", "release S");
            Assert.True(Config.TiledMap.GetPlacementTile(113, 109).StateSwtich);
            Assert.True(Until(() => Config.PlayerCharacter.Hp < Config.PlayerCharacter.MaxHp, 150));
        }
    
        [Fact]
        public void InAHostGameTheChestAndTheDugWallsDropGoThroughTheServer()
        {
            EnterNewWorld(host: true);
            Assert.True(NetworkServer.active && KNetworkManager.IsMultiple());

            // The camp's chest opens by the server's answer (CmdOpenChest marks it in use and sends
            // its items, TargetOpenChestData) and closing sends its items back (CmdCloseChest).
            Type("mouse 1110 534", "key mouse1");
            int chestId = Config.TiledMap.GetPlacementTile(116, 110).ChestId;
            int before = BaseBag.GetItemCountSum(chestId, 401);
            Assert.NotEqual(int.MaxValue, Structure.GetOneTileData(116, 110, Config.FloorIndex).UsingChestConnId);
            Assert.Equal(chestId, BaseBag.CurOpenBag.Id);
            Type("rclick " + Slot + "(2)", "key Escape");
            Assert.Equal(int.MaxValue, Structure.GetOneTileData(116, 110, Config.FloorIndex).UsingChestConnId);
            Assert.Equal(before + 5, BaseBag.GetItemCountSum(chestId, 401));

            // The dug wall's drop is spawned by the server (CmdSetDropItem); picking it up removes
            // it there (CmdCollectDropItem).
            Type("key Alpha5", "mouse 1010 534", "key mouse0", "key Alpha1", "key mouse0", "wait 30", "key mouse0", "wait 30", "key mouse0", "wait 30");
            Assert.Contains(Object.FindObjectsOfType<DropItem>(), d => d.itemInfo.id == 2007 && d.GetComponent<NetworkIdentity>().netId != 0);
            Type("hold D", "wait 10", "release D");
            Assert.Equal(20, Count(2007));
            Assert.DoesNotContain(Object.FindObjectsOfType<DropItem>(), d => d.itemInfo.id == 2007);
        }

        [Fact]
        public void InAHostGameTheChatShowsEachNewMessageOnTop()
        {
            EnterNewWorld(host: true);
            Type("key Return", "type UI/GlobalUI/Message/InputField hello", "key Return", "key Return", "type UI/GlobalUI/Message/InputField again", "key Return", "wait 5");
            string chat = Screen("UI/GlobalUI/Message");
            Assert.Contains("SingleMessage (0)/MessageText 'again'", chat);
            Assert.Contains("SingleMessage (1)/MessageText 'hello'", chat);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
