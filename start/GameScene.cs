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
    public static class GameScene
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

            // No Canvas: the panels are reached by their paths, and the world takes the mouse.
            var ui = Kit.Ui("UI");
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
            mgrObj.AddComponent<Structure>();
            var spawn = mgrObj.AddComponent<MonsterSpawn>();
            spawn.CharacterCreator = mgrObj.GetComponent<CharacterCreator>();
            spawn.MonsterCaches = new MonsterCaches { Prefab = GamePrefabs.Monster, CreatureList = creatures };
            spawn.HumanoidCaches = new MonsterCaches { Prefab = GamePrefabs.Humanoid, CreatureList = creatures };
            spawn.AniamlCaches = new MonsterCaches { Prefab = GamePrefabs.Animal, CreatureList = creatures };
            Kit.Fill(spawn);
            // The kept node and this scene's spawner know each other (nothing in the code links them).
            spawn.Actives = creatures.GetComponent<MonsterActives>();
            spawn.Actives.Spawn = spawn;
            Kit.Fill(mgrObj.AddComponent<DungeonManager>());
            Kit.Fill(mgrObj.AddComponent<LightManager>());
            Wire(mgrObj.AddComponent<ParticleManager>());

            Hud(global.transform);
            Chat(global.transform);
            Bag(global.transform, mgr);
            Panels(global.transform, mgr);
            mgr.PortalUI = Panel<PortalUI>(global.transform, "PortalUI").gameObject;
            mgrObj.AddComponent<PortalManager>().PortalUI = mgr.PortalUI;
            MiniMap(global.transform, mgrObj);
            Kit.Fill(mgr);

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
            mgr.craftUI = Panel<CraftInfo>(bag, "Craft").gameObject;
            mgr.workbenchFoundryUI = Panel<WorkbenchFoundryUI>(bag, "WorkbenchFoundry").gameObject;
            mgr.foodTableUI = Panel<CraftThing>(bag, "FoodTable").gameObject;
            mgr.oneFoodTableUI = Panel<CraftThing>(bag, "OneFoodTable").gameObject;
            mgr.furnaceTableUI = Panel<CraftThing>(bag, "FurnaceTable").gameObject;
            mgr.chestUI = Panel<ChestUI>(bag, "Chest").gameObject;
            mgr.smallChestUI = Panel<ChestUI>(bag, "SmallChest").gameObject;
            mgr.BeeHiveUI = Panel<BeeHiveUI>(bag, "BeeHive").gameObject;
            mgr.npcShopUI = Panel<NpcShop>(bag, "NpcShop").gameObject;
            mgr.buyShopUI = Panel<BuyShop>(bag, "BuyShop").gameObject;
            mgr.UnPackItemUI = Panel<UnPackItem>(bag, "UnPackItem").gameObject;

            var pick = Kit.Ui("PickItem", global);
            pick.AddComponent<Image>();
            Kit.Ui("Count", pick.transform).AddComponent<Text>();
            pick.SetActive(false);
            mgr.pickItemObj = pick;
            mgr.itemShortInfo = Panel<SelectItem>(global, "ItemShortInfo", ("PlatingNode", 3), ("PlatingImg", 3), ("PlatingText", 3)).gameObject;
            mgr.ItemShortInfoNoScale = Panel<SelectItem>(global, "ItemShortInfoNoScale", ("PlatingNode", 3), ("PlatingImg", 3), ("PlatingText", 3)).gameObject;
            mgr.ConfirmUI = Panel<ConfirmUI>(global, "ConfirmUI").gameObject;
            mgr.DeadUi = Panel<DeadUI>(global, "DeadUI").gameObject;
            mgr.ForeverDeadUI = Panel<ForeverDead>(global, "ForeverDeadUI").gameObject;
            mgr.PetFunctionsUI = Panel<PetFucntionsUI>(global, "PetFunctionsUI").gameObject;
            mgr.AchievementUI = Panel<AchievementUI>(global, "AchievementUI").gameObject;
            mgr.ItemBrokenTipsUI = Panel<ItemBrokenTips>(global, "ItemBrokenTips").gameObject;
            mgr.LiftUI = Panel<SimpleLift>(global, "LiftUI").gameObject;
            mgr.DoctorUI = Panel<DoctorUI>(global, "DoctorUI").gameObject;
            mgr.BossVRiftUI = Panel<BossVRiftUI>(global, "BossVRiftUI").gameObject;
            mgr.DNAEditUI = Panel<DNAEditUI>(global, "DNAEditUI").gameObject;
            mgr.selectPlacementImage = Kit.Ui("SelectPlacementImage", global);
            mgr.selectPlacementImage.SetActive(false);
            mgr.CloseUISound = Kit.Obj("CloseUISound", mgr.transform).AddComponent<AudioSource>();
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
                Wire(line.AddComponent<SingleMessage>());
                chat.SingleMessageList[i] = line;
            }
        }

        // ---- the mini map ----

        /// <summary>The mini map in the corner (MiniMapGps) and the big map panel (MiniMapUI), with their manager.</summary>
        private static void MiniMap(Transform global, GameObject mgrObj)
        {
            var manager = mgrObj.AddComponent<MiniMapManager>();
            var gps = Kit.Ui("MiniMapGps", global).AddComponent<MiniMapGps>();
            gps.rect = (RectTransform)gps.transform;
            gps.rect.sizeDelta = new Vector2(144, 144);
            Wire(gps);
            manager.MiniMapGps = gps;
            manager.MiniMapUI = Panel<MiniMapUI>(global, "MiniMapUI", ("DifficultImageList", 3), ("toggleList", 0));
            manager.MaskMiniMap = Kit.Ui("MaskMiniMap", gps.transform).AddComponent<RawImage>();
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
            bag.bornItemsId = new[] { 1001, 3001, 401, 1 };
            bag.bornItemsNum = new[] { 1, 20, 5, 10 };
            var bar = Kit.Ui("ItemBar", bagObj.transform);
            bar.AddComponent<QuickItemBar>();
            bag.QuickItemBar = bar;
            bag.QuickItemButton = new GameObject[bag.QuickBarCount];
            for (int i = 0; i < bag.QuickBarCount; i++)
            {
                bag.QuickItemButton[i] = Slot(bar.transform, "QuickButton (" + i + ")", i);
                Kit.Ui("IndexNumber", bag.QuickItemButton[i].transform).AddComponent<Image>();
            }
            // The slots stay active while the window is closed: the code finds them by path then
            // too (durability bars, using up an item); the window (bigBagUI) is what opens and closes.
            var big = Kit.Ui("BigBag", bagObj.transform);
            var panel = Kit.Ui("Panel", big.transform);
            bag.BigBagButtonList = new GameObject[bag.MaxBagCount];
            for (int i = 0; i < bag.MaxBagCount; i++)
            {
                bag.BigBagButtonList[i] = Slot(panel.transform, "Button (" + i + ")", i);
            }
            Slot(big.transform, "Button (-1)", -1);
            Kit.Ui("MoveButton", big.transform);
            var window = Kit.Ui("Window", big.transform);
            window.SetActive(false);
            mgr.bigBagUI = window;
            Kit.Fill(bag, ("handCraftResultImg", 3));

            var bagToggle = Kit.Ui("ButtonBag", bagObj.transform);
            Kit.Toggle(bagToggle, isOn => Config.MouseManagerScript.ClickBigBagButton(isOn));
            var craftToggle = Kit.Ui("ButtonCraft", bagObj.transform);
            Kit.Toggle(craftToggle, isOn => Config.MouseManagerScript.ClickCraftButton(isOn));
        }

        /// <summary>An item slot: BagItem with its icon, count, highlight, durability and cooldown parts.</summary>
        private static GameObject Slot(Transform parent, string name, int index)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            var item = go.AddComponent<BagItem>();
            item.index = index;
            item.selfImage = Kit.Ui("Image", go.transform);
            item.selfImage.AddComponent<Image>();
            item.itemCount = Kit.Ui("Count", go.transform);
            item.itemCount.AddComponent<TMPro.TextMeshProUGUI>();
            Kit.Fill(item, ("PlatingImgs", 3));
            item.imageChoose.SetActive(false);
            return go;
        }
    }
}
