// The game scene ("GameScene"), built in code as the engine loads it: the camera, the managers the
// scripts find through Config, the game UI under UI/GlobalUI (bag, quick bar, panels) and the Init
// object, which sets up the world and copies the player and the map from their templates.
// Roots, in order: Main Camera, Nodes, GlobalDataManger, UI, PlacementPlanImage, Init (last, so the
// scene's other objects are awake when Init.Awake sets up the game).
using System;
using System.Collections.Generic;
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        public static void Register()
        {
            SceneManager.RegisterSceneBuilder("GameScene", Build);
        }

        private static void Build()
        {
            GamePrefabs.Make();
            Camera();
            var nodes = Kit.Obj("Nodes");
            Kit.Obj("SoundNode", nodes.transform);
            Kit.Obj("OtherNode", nodes.transform);
            // The creatures live under the CreatureList node that the start menu keeps across scenes
            // (InitStartSence), as do the drops (DropItems, found through Config).
            var creatures = GameObject.Find("CreatureList");
            var particles = Kit.Obj("ParticleNode", nodes.transform);

            // The game UI: an overlay canvas; its blank pieces sit at the screen's lower left corner,
            // clear of the world around the player in the middle.
            var ui = Kit.Ui("UI");
            ui.AddComponent<Canvas>();
            ui.AddComponent<CanvasScaler>();
            var global = Kit.Ui("GlobalUI", ui.transform);
            Kit.Ui("NoScaleGlobalUI", ui.transform);
            var esc = StartScenes.BuildSettings(ui.transform, null);

            var mgrObj = Kit.Obj("GlobalDataManger");
            var mgr = mgrObj.AddComponent<GlobalDataManger>();
            mgr.CreatureListNode = creatures;
            mgr.ParticleNode = particles;
            mgr.EscUi = esc.gameObject;
            mgr.MainCameraObj = UnityEngine.Camera.main != null ? UnityEngine.Camera.main.gameObject : null;
            mgrObj.AddComponent<KeyboardManager>().escUI = esc.gameObject;
            var mouse = mgrObj.AddComponent<MouseManager>();
            mouse.BeeHiveRangeObj = Kit.Obj("BeeHiveRange");
            Wire(mouse.BeeHiveRangeObj.AddComponent<BeeHiveRange>());
            Wire(mouse);
            mgrObj.AddComponent<Data>();
            mgrObj.AddComponent<CharacterCreator>();
            Kit.Fill(mgrObj.AddComponent<SoundsPublic>(), ("InGameBgMusic", 2), ("StartUIMusic", 1), ("EcologicalMusic", 10),
                ("OnHitAmberShield", 1), ("Pickup", 1), ("PlaceSomething", 1));
            Kit.Set(mgrObj.GetComponent<SoundsPublic>(), "sceenName", "InGame");
            var pool = mgrObj.AddComponent<WeaponPool>();
            pool.Prefabs = GamePrefabs.Weapons;
            // Bullets fly under their node; blasts sit under the particle node.
            var bullets = mgrObj.AddComponent<BulletManager>();
            bullets.Bullet = GamePrefabs.Bullet;
            bullets.BulletNode = Kit.Obj("BulletNode", nodes.transform);
            mgrObj.AddComponent<ExploedManager>().ExploedPrefabs = GamePrefabs.Explosions;
            mgrObj.AddComponent<Structure>();
            var spawn = mgrObj.AddComponent<MonsterSpawn>();
            spawn.CharacterCreator = mgrObj.GetComponent<CharacterCreator>();
            spawn.MonsterCaches = new MonsterCaches { Prefab = GamePrefabs.Monster, CreatureList = creatures };
            spawn.HumanoidCaches = new MonsterCaches { Prefab = GamePrefabs.Humanoid, CreatureList = creatures };
            spawn.AniamlCaches = new MonsterCaches { Prefab = GamePrefabs.Animal, CreatureList = creatures };
            // Every five seconds a try to spawn, out of sight (beyond the disallowed box around the
            // player) and within the active box (inside the kept box, MonsterActives.FreeRange); never
            // close to the respawn point.
            spawn.SpwanInterval = 250;
            spawn.DisallowRangeX = 10f;
            spawn.DisallowRangeY = 6f;
            spawn.ActiveRangeX = 14f;
            spawn.ActiveRangeY = 10f;
            spawn.ReliveDisallowRange = 8f;
            Kit.Fill(spawn);
            // The kept node and this scene's spawner know each other (nothing in the code links them).
            spawn.Actives = creatures.GetComponent<MonsterActives>();
            spawn.Actives.Spawn = spawn;
            Kit.Fill(mgrObj.AddComponent<DungeonManager>());
            Kit.Fill(mgrObj.AddComponent<LightManager>());
            Wire(mgrObj.AddComponent<ParticleManager>());

            Hud(global.transform);
            Chat(global.transform);
            NewItemTips(global.transform);
            Bag(global.transform, mgr);
            Panels(global.transform, mgr);
            LifePanels(mgr);
            MapPanels(global.transform, mgr);
            DebugPanels(ui.transform, global, mgr);
            Kit.Fill(mgr);

            // The preview of what build mode puts down (PlacementSetup moves it with the mouse); the
            // code finds it once, active, and hides it itself.
            var plan = Kit.Ui("PlacementPlanImage");
            plan.AddComponent<SpriteRenderer>();
            plan.AddComponent<PlacementSetup>();
            Kit.Ui("SubImage", plan.transform).AddComponent<SpriteRenderer>();
            Kit.Ui("PlacementQE", plan.transform);

            var init = Kit.Obj("Init").AddComponent<Init>();
            init.escUiNode = esc;
            init.Player = GamePrefabs.Player;
            init.TiledMap = GamePrefabs.TiledMap;
            init.GlobleUI = global;
            init.UI = ui;
            init.Node = nodes;
            Kit.Fill(init);
        }

        // ---- helpers ----

        /// <summary>
        /// Fills a component as a scene would have it: Kit.Fill for the engine's fields, and a child
        /// object with the script for each unset field of one of the game's scripts (to depth 3).
        /// </summary>
        private static T Wire<T>(T c, params (string field, int count)[] lists) where T : Component
        {
            return Wire(c, 3, lists);
        }

        // The scene's own objects and the things copied from templates: a field of these types is
        // set by the builder or at run time, never given a blank of its own.
        private static readonly Type[] NotWired =
        {
            typeof(Character), typeof(TiledMap), typeof(TiledMapData), typeof(TiledMapCreate), typeof(MonsterSpawn),
            typeof(MonsterActives), typeof(BagInfo), typeof(GlobalDataManger), typeof(MouseManager), typeof(Init),
            typeof(CharacterCreator), typeof(DropItems), typeof(TilePlacement), typeof(TiledObject), typeof(Weapon),
            typeof(AiController), typeof(KeyboardManager), typeof(Messages)
        };

        private static T Wire<T>(T c, int depth, params (string field, int count)[] lists) where T : Component
        {
            Kit.Fill(c, lists);
            Art(c, lists);
            if (depth <= 0)
            {
                return c;
            }
            for (Type t = c.GetType(); t != null && t.Assembly == typeof(Init).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    if (f.IsNotSerialized || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericType
                        || type.Assembly != typeof(Init).Assembly || (UnityEngine.Object)f.GetValue(c) != null || Array.IndexOf(NotWired, type) >= 0)
                    {
                        continue;
                    }
                    var child = c.transform is RectTransform ? Kit.Ui(f.Name, c.transform) : Kit.Obj(f.Name, c.transform);
                    f.SetValue(c, Wire(child.AddComponent(type), depth - 1));
                }
            }
            return c;
        }

        /// <summary>Blank sprites for the component's unset Sprite fields; a Sprite array or list gets the count named for it.</summary>
        internal static void Art(Component c, params (string field, int count)[] lists)
        {
            for (Type t = c.GetType(); t != null && t.Assembly == typeof(Init).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    int count = 0;
                    foreach (var l in lists)
                    {
                        if (l.field == f.Name)
                        {
                            count = l.count;
                        }
                    }
                    object value = f.GetValue(c);
                    if (f.FieldType == typeof(Sprite) && (Sprite)value == null)
                    {
                        f.SetValue(c, BlankSprite(f.Name));
                    }
                    else if (f.FieldType == typeof(Sprite[]) && (value == null || ((Sprite[])value).Length == 0))
                    {
                        var sprites = new Sprite[count];
                        for (int i = 0; i < count; i++)
                        {
                            sprites[i] = BlankSprite(f.Name + i);
                        }
                        f.SetValue(c, sprites);
                    }
                    else if (f.FieldType == typeof(List<Sprite>) && (value == null || ((List<Sprite>)value).Count == 0))
                    {
                        var sprites = new List<Sprite>();
                        for (int i = 0; i < count; i++)
                        {
                            sprites.Add(BlankSprite(f.Name + i));
                        }
                        f.SetValue(c, sprites);
                    }
                }
            }
        }

        private static Sprite BlankSprite(string name)
        {
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A hidden panel of the game UI with its script, wired.</summary>
        private static T Panel<T>(Transform parent, string name, params (string field, int count)[] lists) where T : Component
        {
            var go = Kit.Ui(name, parent);
            var c = Wire(go.AddComponent<T>(), lists);
            go.SetActive(false);
            return c;
        }

        private static void Camera()
        {
            var cam = Kit.Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<UnityEngine.Camera>();
            cam.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            cam.AddComponent<CameraManager>();
            cam.AddComponent<MouseEvents>();
        }

        // ---- the screen's bars ----

        /// <summary>The player's bars (StateBarUI), the clock and floor (GameInfoShow) and the buff cells (BuffManager).</summary>
        private static void Hud(Transform global)
        {
            var bars = Kit.Ui("StateBar", global).AddComponent<StateBarUI>();
            Wire(bars);
            foreach (var warning in new[] { bars.HpWarning, bars.HungerWarning, bars.FullScreenWarning })
            {
                warning.AddComponent<Animator>();
            }
            foreach (var look in new[] { bars.Body, bars.Hair, bars.Armor, bars.Hat })
            {
                look.AddComponent<Image>();
            }
            var info = Kit.Ui("GameInfo", global).AddComponent<GameInfoShow>();
            Wire(info, ("DifficultImageList", 3));
            var buffs = Kit.Ui("Buffs", global).AddComponent<BuffManager>();
            buffs.path = "GlobalUI/Buffs/BuffNode/Buff (";
            buffs.MaxBuffCount = 12;
            buffs.BuffNode = Kit.Ui("BuffNode", buffs.transform);
            for (int i = 0; i < buffs.MaxBuffCount; i++)
            {
                var cell = Kit.Ui("Buff (" + i + ")", buffs.BuffNode.transform).AddComponent<BuffCell>();
                Kit.Fill(cell);
                cell.Slider.AddComponent<Slider>();
                cell.gameObject.AddComponent<Animator>();
            }
        }

        // ---- the panels ----

        /// <summary>
        /// The panels GlobalDataManger holds (hidden until the game opens them): crafting beside the
        /// bag (GlobalUI/Bag/Craft), the tables, chests, shops, item info, confirm, death, pet,
        /// portal, lift, doctor, hive, rift, DNA and achievement panels.
        /// </summary>
        private static void Panels(Transform global, GlobalDataManger mgr)
        {
            Transform bag = global.Find("Bag");
            Equipment(bag);
            Craft(bag, mgr);
            mgr.workbenchFoundryUI = Foundry(bag);
            mgr.foodTableUI = Table(bag, "FoodTable", TileType.FoodTable, 3, true);
            mgr.oneFoodTableUI = Table(bag, "OneFoodTable", TileType.Compfire, 1, false);
            mgr.furnaceTableUI = Table(bag, "FurnaceTable", TileType.Furnace, 1, true);
            NpcPanels(bag, mgr);
            var unpack = Panel<UnPackItem>(bag, "UnPackItem");
            unpack.inputNumber.onValueChanged.AddListener(_ => unpack.OnValueChange());
            unpack.DecBtn.onClick.AddListener(unpack.DecNumber);
            unpack.AddBtn.onClick.AddListener(unpack.AddNumber);
            Kit.Click(Kit.Ui("OK", unpack.transform), unpack.OnClickOK);
            Kit.Click(Kit.Ui("Close", unpack.transform), unpack.OnClickCloseUI);
            mgr.UnPackItemUI = unpack.gameObject;

            var pick = Kit.Ui("PickItem", global);
            pick.AddComponent<Image>();
            Kit.Label(Kit.Ui("Count", pick.transform).AddComponent<Text>());
            pick.SetActive(false);
            mgr.pickItemObj = pick;
            mgr.itemShortInfo = ItemInfo(global, "ItemShortInfo");
            mgr.ItemShortInfoNoScale = ItemInfo(global, "ItemShortInfoNoScale");
            mgr.ConfirmUI = Panel<ConfirmUI>(global, "ConfirmUI").gameObject;
            // The dead screen counts to its slider's end, then the player lives again.
            var dead = Panel<DeadUI>(global, "DeadUI");
            dead.DT.maxValue = 3f;
            mgr.DeadUi = dead.gameObject;
            mgr.ForeverDeadUI = Panel<ForeverDead>(global, "ForeverDeadUI").gameObject;
            mgr.PetFunctionsUI = Pets(global, mgr);
            mgr.ItemBrokenTipsUI = Panel<ItemBrokenTips>(global, "ItemBrokenTips").gameObject;
            mgr.BossVRiftUI = Panel<BossVRiftUI>(global, "BossVRiftUI").gameObject;
            mgr.DNAEditUI = DNAEdit(global);
            mgr.selectPlacementImage = Kit.Ui("SelectPlacementImage", global);
            mgr.selectPlacementImage.SetActive(false);
            mgr.CloseUISound = Kit.Obj("CloseUISound", mgr.transform).AddComponent<AudioSource>();
        }

        // ---- the new item tips ----

        /// <summary>The "got an item" tips (ShowGetNewItemUI): eight seats and the node that keeps used tips.</summary>
        private static void NewItemTips(Transform global)
        {
            var tips = Kit.Ui("GetNewItem", global).AddComponent<ShowGetNewItemUI>();
            tips.GetNewItemInBagUIObj = GamePrefabs.NewItemTip;
            tips.SeatsNode = new GameObject[8];
            for (int i = 0; i < tips.SeatsNode.Length; i++)
            {
                tips.SeatsNode[i] = Kit.Ui("Seat (" + i + ")", tips.transform);
            }
            tips.CacheNode = Kit.Ui("Cache", tips.transform);
            tips.CacheNode.SetActive(false);
        }

        // ---- the chat ----

        /// <summary>The chat lines (Message with its SingleMessage slots) and its input field, hidden until the chat key.</summary>
        private static void Chat(Transform global)
        {
            var chat = Kit.Ui("Message", global).AddComponent<Message>();
            chat.MessageContent = Kit.Ui("MessageContent", chat.transform);
            chat.InputFieldObj = Kit.Ui("InputField", chat.transform);
            chat.InputFieldObj.AddComponent<InputField>();
            chat.SingleMessageList = new GameObject[12];
            for (int i = 0; i < chat.SingleMessageList.Length; i++)
            {
                var line = Kit.Ui("SingleMessage (" + i + ")", chat.MessageContent.transform);
                // The ":" after a player's name; the script colours its Text.
                Kit.Label(Wire(line.AddComponent<SingleMessage>()).Symbol.AddComponent<Text>()).text = ":";
                chat.SingleMessageList[i] = line;
            }
        }

        /// <summary>The item tooltip (SelectItem); its value lines are texts.</summary>
        private static GameObject ItemInfo(Transform global, string name)
        {
            var info = Panel<SelectItem>(global, name, ("PlatingNode", 3), ("PlatingImg", 3), ("PlatingText", 3));
            GamePrefabs.Need<Text>(info.Attack, info.Speed, info.Defence, info.CriticalRate, info.CriticalDamage, info.MusketScale,
                info.DPSValue, info.PenetRate, info.SpecialEffect1);
            return info.gameObject;
        }

        // ---- equipment, repair and crafting by hand ----

        /// <summary>
        /// GlobalUI/Bag/Equipment: the equipment bag (EquipUI, bag 1) with its eight slots
        /// "EquipmentButton (i)", which stay findable like the bag's; and the repair panel
        /// (RepairEquip) with its slot in bag 0 and its button.
        /// </summary>
        private static void Equipment(Transform bag)
        {
            var equipObj = Kit.Ui("Equipment", bag);
            var equip = equipObj.AddComponent<EquipUI>();
            for (int i = 0; i < 8; i++)
            {
                Slot(equipObj.transform, "EquipmentButton (" + i + ")", i).GetComponent<BagItem>().dataId = 1;
            }
            Kit.Fill(equip);

            var repair = Kit.Ui("Repair", bag).AddComponent<RepairEquip>();
            repair.MainUI = Kit.Ui("MainUI", repair.transform);
            repair.Equip = Slot(repair.MainUI.transform, "Equip", RepairSlot);
            Kit.Fill(repair);
            foreach (Component part in new Component[] { repair.CostLabel, repair.CostMoneyCount, repair.HasMoneyCount, repair.SuccessRateText, repair.RepairBtn })
            {
                part.transform.SetParent(repair.MainUI.transform, false);
            }
            repair.RepairBtn.onClick.AddListener(repair.OnClickRepair);
            repair.MainUI.SetActive(false);
        }

        /// <summary>Bag 0's slot of the repair panel (above the bag, the material slots from 100 and the plating slots).</summary>
        private const int RepairSlot = 120;

        /// <summary>
        /// GlobalUI/Bag/Craft, crafting by hand or at a table (CraftInfo): the category list under
        /// ItemsList/Scroll View/Viewport/Content (copies of the CraftListItem template), the five
        /// material slots BaseItems/BaseItemButton (i) (bag 0 from MainMaterialStartIndex), the
        /// result, the count and the craft button (BagInfo's handlers).
        /// </summary>
        private static void Craft(Transform bag, GlobalDataManger mgr)
        {
            var bagInfo = bag.GetComponent<BagInfo>();
            var craftObj = Kit.Ui("Craft", bag);
            var craft = craftObj.AddComponent<CraftInfo>();
            craft.itemsList = Kit.Ui("ItemsList", craftObj.transform);
            craft.listGroup = Kit.Path(craft.itemsList.transform, "Scroll View/Viewport/Content").AddComponent<ToggleGroup>();
            craft.itemBase = GamePrefabs.CraftListItem;
            craft.CraftTips = Kit.Ui("CraftTips", craftObj.transform);
            Kit.Label(craft.CraftTips.AddComponent<Text>());
            var baseItems = Kit.Ui("BaseItems", craftObj.transform);
            craft.baseItemButtons = new GameObject[bagInfo.MainMaterialCount];
            for (int i = 0; i < craft.baseItemButtons.Length; i++)
            {
                craft.baseItemButtons[i] = Slot(baseItems.transform, "BaseItemButton (" + i + ")", bagInfo.MainMaterialStartIndex + i);
            }
            Kit.Fill(craft);

            var result = Kit.Ui("Result", craftObj.transform);
            result.AddComponent<CraftShowItemInfo>();
            bagInfo.handCraftResultImg = new GameObject[3];
            for (int i = 0; i < bagInfo.handCraftResultImg.Length; i++)
            {
                bagInfo.handCraftResultImg[i] = Kit.Ui("ResultImg (" + i + ")", result.transform);
                bagInfo.handCraftResultImg[i].AddComponent<Image>();
            }
            bagInfo.CraftResultNumber = Kit.Ui("ResultNumber", result.transform);
            Kit.Label(bagInfo.CraftResultNumber.AddComponent<Text>());
            bagInfo.handCraftResultText = Kit.Ui("ResultName", result.transform);
            Kit.Label(bagInfo.handCraftResultText.AddComponent<Text>());
            bagInfo.countText = Kit.Ui("Count", craftObj.transform).AddComponent<InputField>();
            bagInfo.countText.text = "1";
            bagInfo.countText.onValueChanged.AddListener(_ => bagInfo.OnCraftCountValueChange());
            bagInfo.countText.onEndEdit.AddListener(_ => bagInfo.OnCraftCountEndEdit());
            Kit.Click(Kit.Ui("Add", craftObj.transform), bagInfo.OnClickAdd);
            Kit.Click(Kit.Ui("Minus", craftObj.transform), bagInfo.OnClickPlus);
            Kit.Click(Kit.Ui("CraftButton", craftObj.transform), bagInfo.CraftItem);
            Kit.Click(Kit.Ui("Close", craftObj.transform), () => Config.MouseManagerScript.ClickCloseCraftUI());
            craftObj.SetActive(false);
            mgr.craftUI = craftObj;
        }

        // ---- the tables ----

        /// <summary>Seconds one piece takes at the food table, campfire and furnace (CraftThing.craftTime).</summary>
        private const float TableCraftTime = 3f;

        /// <summary>
        /// A table that works its materials over time (CraftThing): its slots Panel/Button (i) for the
        /// materials, then the fuel slot (when it burns fuel) and the result slot, found through its
        /// buttonPath; the bag is the table's own (its chest id), set when it opens.
        /// </summary>
        private static GameObject Table(Transform bag, string name, TileType type, int materials, bool fuel)
        {
            var go = Kit.Ui(name, bag);
            var table = go.AddComponent<CraftThing>();
            table.craftType = type;
            table.MaxBagCount = materials;
            table.isNeedFuel = fuel;
            table.craftTime = TableCraftTime;
            table.buttonPath = "GlobalUI/Bag/" + name + "/Panel/";
            var panel = Kit.Ui("Panel", go.transform);
            var slots = new List<CraftFoodItem>();
            for (int i = 0; i < materials + (fuel ? 1 : 0) + 1; i++)
            {
                var slot = TableSlot(panel.transform, "Button (" + i + ")", i, table);
                slots.Add(slot);
            }
            table.resultButton = slots[slots.Count - 1];
            table.fuelButton = fuel ? slots[materials] : null;
            table.baseItemButtons = slots.GetRange(0, slots.Count - 1).ToArray();
            table.foodProcesser = Kit.Ui("FoodProcesser", go.transform).AddComponent<Slider>();
            table.fuelProcesser = Kit.Ui("FuelProcesser", go.transform).AddComponent<Slider>();
            table.curCraftCount = Kit.Label(Kit.Ui("CraftCount", go.transform).AddComponent<Text>());
            Kit.Click(Kit.Ui("Close", go.transform), table.OnClickClose);
            Kit.Fill(table);
            go.SetActive(false);
            return go;
        }

        private static CraftFoodItem TableSlot(Transform parent, string name, int index, CraftThing table)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            var item = go.AddComponent<CraftFoodItem>();
            item.craftThing = table;
            SlotParts(item, index);
            return item;
        }

        /// <summary>The foundry workbench (WorkbenchFoundryUI): its recipe rows (copies of the hidden RecipeTemplate), materials and buttons.</summary>
        private static GameObject Foundry(Transform bag)
        {
            var foundry = Panel<WorkbenchFoundryUI>(bag, "WorkbenchFoundry", ("MaterialIcons", 4), ("MaterialTexts", 4));
            foundry.RecipeListContent = Kit.Path(foundry.transform, "Recipes/Viewport/Content").transform;
            Kit.Label(Kit.Ui("Name", foundry.RecipeTemplate.transform).AddComponent<Text>());
            Kit.Ui("Icon", foundry.RecipeTemplate.transform).AddComponent<Image>();
            foundry.RecipeTemplate.gameObject.SetActive(false);
            foundry.CraftButton.onClick.AddListener(foundry.OnClickCraft);
            foundry.UnlockButton.onClick.AddListener(foundry.OnClickUnlock);
            Kit.Click(Kit.Ui("Close", foundry.transform), foundry.OnClickCloseUI);
            return foundry.gameObject;
        }

        // ---- the bag ----

        /// <summary>
        /// GlobalUI/Bag: the quick bar (ItemBar with QuickButton (0..9)), the big bag (BigBag with
        /// Panel/Button (0..39) and the trash Button (-1)), the bag and craft toggles.
        /// </summary>
        private static void Bag(Transform global, GlobalDataManger mgr)
        {
            var bagObj = Kit.Ui("Bag", global);
            var bag = bagObj.AddComponent<BagInfo>();
            bag.bornItemsId = new[] { 1001, 3001, 401, 1, 2007, 2001, 2, 3012 };
            bag.bornItemsNum = new[] { 1, 20, 5, 10, 20, 1, 15, 5 };
            var bar = Kit.Ui("ItemBar", bagObj.transform);
            bar.AddComponent<QuickItemBar>();
            bag.QuickItemBar = bar;
            bag.QuickItemButton = new GameObject[bag.QuickBarCount];
            for (int i = 0; i < bag.QuickBarCount; i++)
            {
                bag.QuickItemButton[i] = Slot(bar.transform, "QuickButton (" + i + ")", i);
                Kit.Ui("IndexNumber", bag.QuickItemButton[i].transform).AddComponent<Image>();
                bag.QuickItemButton[i].AddComponent<Animator>();
                Kit.Click(bag.QuickItemButton[i], bag.QuickItemButton[i].GetComponent<BagItem>().OnChooseQuickBar);
            }
            // The slots stay active while the window is closed: the code finds them by path then
            // too (durability bars, using up an item); the window (bigBagUI) is what opens and closes.
            var big = Kit.Ui("BigBag", bagObj.transform);
            var panel = Kit.Ui("Panel", big.transform);
            bag.BigBagButtonList = new GameObject[bag.MaxBagCount];
            for (int i = 0; i < bag.MaxBagCount; i++)
            {
                bag.BigBagButtonList[i] = Slot(panel.transform, "Button (" + i + ")", i, true);
            }
            Slot(big.transform, "Button (-1)", -1);
            // Drops the held item on the ground (the drops are kept across scenes, found through Config).
            Kit.Click(Kit.Ui("MoveButton", big.transform), () => Config.DropItems.DropBagItem());
            var window = Kit.Ui("Window", big.transform);
            Kit.Click(Kit.Ui("Sort", window.transform), bag.SortBag);
            Kit.Click(Kit.Ui("MoveToChests", window.transform), bag.MoveBagToChests);
            Kit.Click(Kit.Ui("LockBar", window.transform), bag.LockQuickBar);
            bag.LockBarImg = Kit.Ui("LockBarImg", window.transform);
            bag.UnlockBarImg = Kit.Ui("UnlockBarImg", window.transform);
            window.SetActive(false);
            mgr.bigBagUI = window;
            Kit.Fill(bag, ("handCraftResultImg", 3));

            var bagToggle = Kit.Ui("ButtonBag", bagObj.transform);
            Kit.Toggle(bagToggle, isOn => Config.MouseManagerScript.ClickBigBagButton(isOn));
            var craftToggle = Kit.Ui("ButtonCraft", bagObj.transform);
            Kit.Toggle(craftToggle, isOn => Config.MouseManagerScript.ClickCraftButton(isOn));
        }

        /// <summary>An item slot: BagItem (BigBagItem in the big bag) with its icon, count, highlight, durability and cooldown parts.</summary>
        private static GameObject Slot(Transform parent, string name, int index, bool big = false)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            var item = big ? go.AddComponent<BigBagItem>() : go.AddComponent<BagItem>();
            SlotParts(item, index);
            item.imageChoose.SetActive(false);
            return go;
        }

        /// <summary>A slot's index and its parts: the hidden icon and count, then the other fields blank.</summary>
        private static void SlotParts(BagItem item, int index)
        {
            item.index = index;
            item.selfImage = Kit.Ui("Image", item.transform);
            item.selfImage.AddComponent<Image>();
            item.selfImage.SetActive(false);
            item.itemCount = Kit.Ui("Count", item.transform);
            item.itemCount.AddComponent<TMPro.TextMeshProUGUI>();
            item.itemCount.SetActive(false);
            Kit.Fill(item, ("PlatingImgs", 3));
        }
    }
}

namespace Start
{
    /// <summary>
    /// The input module's part for objects that take pointer events but are no button or toggle
    /// (the bag's item slots, ...): the mouse moves onto the object, the object under it before
    /// gets OnPointerExit, this one OnPointerEnter, then a click sends down, up and click with the
    /// button to its handlers, as Unity's event system does.
    /// </summary>
    public static class UiPointer
    {
        private static GameObject over;

        /// <summary>Points at the object; false when it takes no pointer events.</summary>
        public static bool Point(GameObject go)
        {
            if (go.GetComponents<UnityEngine.EventSystems.IEventSystemHandler>().Length == 0)
            {
                return false;
            }
            var rect = go.transform as RectTransform;
            if (rect != null)
            {
                var corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                Input.SetMousePosition(CameraCanvas.ScreenPoint(go, (corners[0] + corners[2]) / 2f));
            }
            var data = Data(UnityEngine.EventSystems.PointerEventData.InputButton.Left);
            if (over != go)
            {
                if (over != null)
                {
                    foreach (var h in over.GetComponents<UnityEngine.EventSystems.IPointerExitHandler>())
                    {
                        h.OnPointerExit(data);
                    }
                }
                over = go;
                foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerEnterHandler>())
                {
                    h.OnPointerEnter(data);
                }
            }
            return true;
        }

        /// <summary>The mouse moves off the object pointed at (to a point in the world): it gets OnPointerExit.</summary>
        public static void Leave()
        {
            if (over != null)
            {
                var data = Data(UnityEngine.EventSystems.PointerEventData.InputButton.Left);
                foreach (var h in over.GetComponents<UnityEngine.EventSystems.IPointerExitHandler>())
                {
                    h.OnPointerExit(data);
                }
                over = null;
            }
        }

        /// <summary>Points at the object and clicks it with the button; false when it takes no pointer events.</summary>
        public static bool Click(GameObject go, UnityEngine.EventSystems.PointerEventData.InputButton button)
        {
            if (!Point(go))
            {
                return false;
            }
            var data = Data(button);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>())
            {
                h.OnPointerDown(data);
            }
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>())
            {
                h.OnPointerUp(data);
            }
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
            {
                h.OnPointerClick(data);
            }
            return true;
        }

        private static UnityEngine.EventSystems.PointerEventData Data(UnityEngine.EventSystems.PointerEventData.InputButton button)
        {
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = button };
            data.position = Input.mousePosition;
            if (over != null)
            {
                data.hovered.Add(over);
            }
            return data;
        }
    }
}
