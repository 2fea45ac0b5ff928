/*
 * Tames creatures with a collar and drives the pet's menu, the debug panel and a host game through
 * typed lines, then checks creature ids, Hp, hunger, bag counts and network ids. Wild spawns a
 * creature beside the player and puts a collar in quick slot 9. UseCollar clicks it on the
 * creature, TamedHorse returns the player's resulting pet, and PetMenu opens the pet's menu and
 * clicks an entry. Entry finds a list row's path in Screen's print by its label. Each test starts
 * with EnterNewWorld, and one starts it as host.
 */
using System;
using System.Linq;
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Pets and horses (a collar tames; the pet's menu feeds, levels up, renames, rides and releases it) and the
    /// debug panels, run through the start's scenes, the frame loop and typed lines. Creature 102 is a horse that
    /// a collar (item 6301) always tames into the pet 20102.
    /// </summary>
    public class PetTests : WorldFixture
    {
        /// <summary>
        /// Prefix of the pet's menu entries, which PetMenu appends the entry name to.
        /// </summary>
        const string Menu = "UI/GlobalUI/PetFunctionsUI/FunctionsList/";
        const string Debug = "UI/Debug/DebugUI/";

        /// <summary>
        /// A wild creature half a unit left of the player, and a collar in the last quick slot (key 0). The player
        /// is born in a small room: there is room to move about a unit to the right.
        /// </summary>
        static Character Wild(int creatureId)
        {
            // Bag slot 9 is the last quick slot, which key 0 selects in UseCollar.
            BaseBag.GetBagItems(0)[9] = new ItemData(6301, 1);
            // The creature appears half a unit to the player's left, within reach of the collar.
            return Config.MonsterSpawn.CreateCreature(Config.PlayerObj.transform.position + Vector3.left * 0.5f, creatureId);
        }

        /// <summary>The collar in hand, a click on the creature: the using bar runs for five seconds.</summary>
        void UseCollar(Character creature, int frames = 260) => Type("key Alpha0", At(creature), "key mouse0", "wait " + frames);

        /// <summary>
        /// The horse is converted in place: the returned pet is the same Character, now creature
        /// 20102.
        /// </summary>
        Character TamedHorse()
        {
            UseCollar(Wild(102));
            return Config.PlayerCharacter.Pet;
        }

        /// <summary>Right-clicks the pet and clicks the menu entry ("Manager/ManagerUI/..." points at Manager first).</summary>
        void PetMenu(Character pet, string entry)
        {
            // The 6 frames give the menu time to appear before an entry is clicked.
            Type(At(pet), "key mouse1", "wait 6");
            // Manager entries sit in a submenu, so Manager is clicked first to open it.
            if (entry.StartsWith("Manager/"))
            {
                Type("click " + Menu + "Manager");
            }
            Type("click " + Menu + entry);
        }

        /// <summary>The path of the list entry with this label, as print shows it.</summary>
        static string Entry(string list, string label)
        {
            // Takes the first printed line ending in the quoted label; a missing label makes First
            // throw.
            string line = Screen(list).Split('\n').First(l => l.EndsWith("'" + label + "'"));
            // Keeps the path before the bracketed component list, so "A/B [Button] 'X'" gives
            // "A/B".
            return line.Substring(0, line.IndexOf(" ["));
        }

        [Fact]
        public void ACollaredHorseFollowsIsRiddenAndLeftIsRenamedAndReleased()
        {
            EnterNewWorld();
            Character pet = TamedHorse();
            Assert.Equal(20102, pet.CreatureId);
            Assert.Same(Config.PlayerCharacter, pet.PetOnwer);
            // The collar is used up, so slot 9 is empty.
            Assert.False(BaseBag.GetBagItems(0).ContainsKey(9));

            PetMenu(pet, "Horse");
            float x = pet.transform.position.x;
            Type("hold D", "wait 5", "release D");
            Assert.Same(pet, Config.PlayerCharacter.Horse);
            // Five frames of riding move the horse more than 0.2 units, and the player stays
            // within 0.15 of it.
            Assert.True(pet.transform.position.x > x + 0.2f);
            Assert.True(Math.Abs(Config.PlayerObj.transform.position.x - pet.transform.position.x) < 0.15f);
            PetMenu(pet, "Horse");
            Assert.Null(Config.PlayerCharacter.Horse);
            // Dismounting clears Horse and makes the horse the following pet again.
            Assert.Same(pet, Config.PlayerCharacter.Pet);

            PetMenu(pet, "Manager/ManagerUI/Info");
            Type("click UI/GlobalUI/PetInfo/ReNameButton", "type UI/GlobalUI/PetInfo/ReNameInputUI Bucephalus",
                "click UI/GlobalUI/PetInfo/ReNameOKButton", "click UI/GlobalUI/PetInfo/CancelBtn");
            Assert.Equal("Bucephalus", pet.PetModelUI.GetComponent<PetModelUI>().NameText.text);

            PetMenu(pet, "Manager/ManagerUI/Emancipate");
            Type("click UI/GlobalUI/ConfirmUI/YesButton");
            // Release turns the pet back into the wild horse, creature 102.
            Assert.Equal(102, pet.CreatureId);
            Assert.Null(Config.PlayerCharacter.Pet);
        }

        [Fact]
        public void TheDebugPanelGivesAnItemCreatesACreatureDropsAnItemAndAddsAPet()
        {
            EnterNewWorld();
            // Holding X, V and N while clicking Switch opens the debug panel.
            Type("hold X", "hold V", "hold N", "click UI/Debug/Switch", "release X", "release V", "release N", "click " + Debug + "Item");
            Type("click " + Entry(Debug + "Items", "9601"));
            Assert.Contains(Object.FindObjectsOfType<DropItem>(), d => d.itemInfo.id == 9601 && d.itemInfo.count == 9999);

            Type("click " + Debug + "Creature");
            Type("click " + Entry(Debug + "Creatures", "Wild Horse"));
            Assert.Contains(Object.FindObjectsOfType<Character>(), c => c.CreatureId == 102);

            // Typing an item id into DropItem drops it, and the short walk picks up 999 collars.
            Type("type " + Debug + "DropItem/ItemId 6301", "hold D", "wait 3", "release D");
            Assert.Equal(999, BaseBag.GetItemCountSum(0, 6301));

            Type("type " + Debug + "Pet/PetId 20101", "click " + Debug + "Pet/AddPet");
            Assert.Equal(20101, Config.PlayerCharacter.Pet.CreatureId);
        }

        [Fact]
        public void InAHostGameTamingAndRidingBindThePetAndTheHorseOnTheServer()
        {
            EnterNewWorld(host: true);
            Character pet = TamedHorse();
            var player = Config.PlayerCharacter.GetComponent<CreatureSync>();
            // A nonzero netId shows the pet was spawned on the running server.
            Assert.True(NetworkServer.active && pet.netId != 0);
            Assert.Equal(pet.netId, player.petNetId);
            Assert.Equal(Config.PlayerCharacter.netId, pet.GetComponent<CreatureSync>().petOnwerNetId);

            PetMenu(pet, "Horse");
            Assert.Equal(pet.netId, player.horseNetId);
            // Mounting moves the id from petNetId to horseNetId and leaves petNetId at 0.
            Assert.Equal(0u, player.petNetId);
        }

        // ---- the rules: taming chance, feeding, levelling up, riding speed ----

        [Fact]
        public void EachMissRaisesTheChanceToTameTheSameCreature()
        {
            EnterNewWorld();
            var controller = Config.PlayerObj.GetComponent<PlayerController>();
            Assert.False(controller.TargetCompensateSuccess(101, 0f));
            Assert.False(controller.TargetCompensateSuccess(101, 0f));
            // Two misses on creature 101 count 2.
            Assert.Equal(2, controller.CompensateTime);
            // A different creature id restarts the count, at 1 after this miss.
            Assert.False(controller.TargetCompensateSuccess(201, 0f));
            Assert.Equal(1, controller.CompensateTime);

            // 0.1 * 1.05^48 is above 1: the catch is certain, and the misses count from 0 again.
            controller.CompensateTime = 48;
            Assert.True(controller.TargetCompensateSuccess(201, 0.1f));
            Assert.Equal(0, controller.CompensateTime);
        }

        [Fact]
        public void FeedingGivesThePetTheFoodsHpAndHungerUpToItsMaximum()
        {
            EnterNewWorld();
            Character pet = TamedHorse();
            pet.Hp = 2000;
            pet.AnimalData.SelfAnimalData.CurHunger = 4000;

            // Item 401 gives a pet 500 Hp and 3000 hunger; the horse's hunger stops at 6000.
            PetMenu(pet, "Feed");
            Type("rclick UI/GlobalUI/Bag/BigBag/Panel/Button (2)", "click UI/GlobalUI/Bag/PetFeed/FeedBtn", "click UI/GlobalUI/Bag/PetFeed/FeedBtn");
            // Two feeds of 500 each take Hp from 2000 to 3000.
            Assert.Equal(3000, pet.Hp);
            // 4000 + 3000 + 3000 is capped at 6000; the range allows for hunger lost during the
            // frames.
            Assert.InRange(pet.AnimalData.SelfAnimalData.CurHunger, 5990, 6000);

            Type("click UI/GlobalUI/Bag/PetFeed/Close");
            // The 5 items of 401 lose 2 to the feeds, and closing leaves nothing in bag slot 140.
            Assert.Equal(3, BaseBag.GetItemCountSum(0, 401));
            Assert.False(BaseBag.GetBagItems(0).ContainsKey(140));
        }

        [Fact]
        public void LevellingUpNeedsItsMaterialsSpendsThemAndHealsToTheNextLevel()
        {
            EnterNewWorld();
            Character pet = TamedHorse();
            pet.Hp = 1000;
            PetMenu(pet, "Manager/ManagerUI/LevelUp");
            Type("click UI/GlobalUI/PetLevelUp/LevelUpButton");
            Assert.Equal(1, pet.AnimalData.SelfAnimalData.PetBaseDataId);
            // Without item 9601 the level-up does nothing: the pet stays at level 1 with its Hp.
            Assert.Equal(1000, pet.Hp);

            BaseBag.GetBagItems(0)[20] = new ItemData(9601, 2);
            Type("click UI/GlobalUI/PetLevelUp/CancelButton");
            PetMenu(pet, "Manager/ManagerUI/LevelUp");
            Type("click UI/GlobalUI/PetLevelUp/LevelUpButton");
            Assert.Equal(2, pet.AnimalData.SelfAnimalData.PetBaseDataId);
            Assert.Equal(15000, pet.MaxHp);
            Assert.Equal(15000, pet.Hp);
            // One of the two 9601 is spent; the button is off again with one left.
            Assert.Equal(1, BaseBag.GetItemCountSum(0, 9601));
            Assert.Contains("LevelUpButton [Button, off]", Screen("UI/GlobalUI/PetLevelUp"));
        }

        [Fact]
        public void AReleasedPetKeepsTheHpOfTheLevelItReached()
        {
            EnterNewWorld();
            Character pet = TamedHorse();
            BaseBag.GetBagItems(0)[20] = new ItemData(9601, 1);
            PetMenu(pet, "Manager/ManagerUI/LevelUp");
            Type("click UI/GlobalUI/PetLevelUp/LevelUpButton", "click UI/GlobalUI/PetLevelUp/CancelButton");
            Assert.Equal(2, pet.AnimalData.SelfAnimalData.PetBaseDataId);

            PetMenu(pet, "Manager/ManagerUI/Emancipate");
            Type("click UI/GlobalUI/ConfirmUI/YesButton");
            Assert.Equal(102, pet.CreatureId);
            // The released horse keeps level 2's 15000 MaxHp and is full.
            Assert.Equal(15000, pet.MaxHp);
            Assert.Equal(15000, pet.Hp);
        }

        [Fact]
        public void ARiddenHorseRunsFasterByItsPetSpeedWhileItIsNotHungryAndStopsWithNoKeyHeld()
        {
            EnterNewWorld();
            Character pet = TamedHorse();
            PetMenu(pet, "Horse");
            // The speed is the step's move: the drag slows the velocity after it.
            Type("hold D", "wait 1");
            float x = pet.transform.position.x;
            Type("wait 1");
            // Speed is the position change in one frame divided by that frame's delta time.
            float riding = (pet.transform.position.x - x) / Time.deltaTime;
            pet.AnimalData.SelfAnimalData.CurHunger = 0;
            x = pet.transform.position.x;
            Type("wait 1");
            float hungry = (pet.transform.position.x - x) / Time.deltaTime;
            float onFoot = Config.PlayerCharacter.MoveSpeed * 1.414f;
            // Riding speed is onFoot * (1 + Speed / 100), so a pet Speed of 20 gives 1.2 times
            // onFoot; compared to 3 places.
            Assert.Equal(onFoot * (1f + pet.AnimalData.SelfAnimalData.Speed / 100f), riding, 3);
            // At hunger 0 the pet bonus drops, leaving the on-foot speed.
            Assert.Equal(onFoot, hungry, 3);

            // With no key held the horse comes to a stop.
            Type("release D", "wait 10");
            Vector3 stopped = pet.transform.position;
            Type("wait 250");
            // After 250 more frames the horse has moved less than 0.01.
            Assert.True(Vector3.Distance(stopped, pet.transform.position) < 0.01f);
        }

        // ---- the error paths ----

        [Fact]
        public void ACollarOnACreatureThatTakesNoneStartsNothing()
        {
            EnterNewWorld();
            Character monster = Wild(201);
            // Five frames are enough to see that no using bar starts.
            UseCollar(monster, 5);
            Assert.Equal(ProgressType.None, Config.PlayerObj.GetComponent<SliderControler>().CurProgressType);
            Assert.Equal(1, BaseBag.GetItemCountSum(0, 6301));
            // The collar is kept and the monster stays creature 201.
            Assert.Equal(201, monster.CreatureId);
        }
    }
}
