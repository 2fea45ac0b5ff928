// The game scene's pet panels and debug panels, built in code as the scene holds them:
//   UI/GlobalUI/PetFunctionsUI   the menu over a pet (PetFucntionsUI): FunctionsList with Feed, Follow, Bag, Horse, Stand and
//                                Manager (PetShowManagerUI: pointing at it shows ManagerUI with Info, Emancipate, AddMark,
//                                RemoveMark, LevelUp)
//   UI/GlobalUI/Bag/PetFeed      feeding beside the bag (PetFeedUI, its slot PetFeedItem in bag 0 at PetFeedSlot)
//   UI/GlobalUI/PetInfo          the pet's values and its renaming (PetInfoUI); PetLevelUp (PetLevelUpUI); PetRename (PetRenameUI)
//   UI/Debug                     the debug panel (DebugFunc): Switch (with X, V and N held) shows UI/Debug/DebugUI, whose
//                                entries are the Debug* scripts' buttons and fields
// PetManager (GlobalDataManger's object) knows the four pet panels.
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>Bag 0's slot of the feeding panel (above the bag, the material, repair and plating slots).</summary>
        private const int PetFeedSlot = 140;

        /// <summary>
        /// The pet panels and the pet menu (returned, for GlobalDataManger.PetFunctionsUI); PetManager
        /// on the manager's object; and the confirm box's buttons (releasing a pet asks there first).
        /// </summary>
        private static GameObject Pets(Transform global, GlobalDataManger mgr)
        {
            var menu = Kit.Ui("PetFunctionsUI", global).AddComponent<PetFucntionsUI>();

            // The info panel also holds the level pictures the other panels read (BaseProperty).
            var info = Kit.Ui("PetInfo", global).AddComponent<PetInfoUI>();
            info.PetFunctionsUI = menu.gameObject;
            info.LevelUpBtn = Label(info.transform, "LevelUpBtn", menu.OnClickLevelUpUI, out info.LevelUpBtnText);
            info.CancelBtn = Label(info.transform, "CancelBtn", info.OnClickClose, out info.CancelBtnText);
            info.ReNameOKButton = Label(info.transform, "ReNameOKButton", info.ReName, out _);
            Label(info.transform, "ReNameButton", info.ReNameButtonOnClick, out _);
            PetBase(info, info);
            Art(info, ("LevelImageList", 2));

            var feed = Kit.Ui("PetFeed", global.Find("Bag")).AddComponent<PetFeedUI>();
            feed.PetFunctionsUI = menu.gameObject;
            feed.FeedBtn = Label(feed.transform, "FeedBtn", feed.OnClickFeed, out feed.FeedBtnText).GetComponent<Button>();
            Label(feed.transform, "Close", feed.OnClickClose, out _);
            var slot = Kit.Ui("PetFeedItem", feed.transform);
            slot.AddComponent<Image>();
            feed.PetFeedItem = slot.AddComponent<PetFeedItem>();
            feed.PetFeedItem.index = PetFeedSlot;
            feed.PetFeedItem.PetFeedUI = feed;
            feed.PetFeedItem.selfImage = Kit.Ui("Image", slot.transform);
            feed.PetFeedItem.selfImage.AddComponent<Image>();
            feed.PetFeedItem.itemCount = Kit.Ui("Count", slot.transform);
            feed.PetFeedItem.itemCount.AddComponent<TMPro.TextMeshProUGUI>();
            Kit.Fill(feed.PetFeedItem, ("PlatingImgs", 3));
            // Empty: its picture and count show once an item is put in.
            feed.PetFeedItem.imageChoose.SetActive(false);
            feed.PetFeedItem.selfImage.SetActive(false);
            feed.PetFeedItem.itemCount.SetActive(false);
            Kit.Fill(feed);

            var levelUp = Kit.Ui("PetLevelUp", global).AddComponent<PetLevelUpUI>();
            levelUp.gameObject.AddComponent<Animator>();
            levelUp.BaseProperty = info;
            levelUp.LevelUpButton = Label(levelUp.transform, "LevelUpButton", levelUp.OnClickLevelUp, out levelUp.LevelUpBtnText).GetComponent<Button>();
            Label(levelUp.transform, "CancelButton", levelUp.OnClickClose, out levelUp.CancelBtnText);
            levelUp.MaterialObj = new GameObject[3];
            for (int i = 0; i < levelUp.MaterialObj.Length; i++)
            {
                var material = Kit.Ui("Material (" + i + ")", levelUp.transform).AddComponent<DNAMaterial>();
                Kit.Fill(material);
                levelUp.MaterialObj[i] = material.gameObject;
            }
            Kit.Fill(levelUp);
            GamePrefabs.Need<SpriteRenderer>(levelUp.Body, levelUp.Hair, levelUp.Armor, levelUp.Hat);

            var rename = Kit.Ui("PetRename", global).AddComponent<PetRenameUI>();
            Label(rename.transform, "Yes", rename.OnClickYes, out _);
            PetBase(rename, info);

            menu.BaseUI = info;
            menu.PetFeedUI = feed.gameObject;
            menu.PetInfoUI = info.gameObject;
            menu.PetLevelUpUI = levelUp.gameObject;
            menu.FunctionsList = Kit.Ui("FunctionsList", menu.transform);
            Transform list = menu.FunctionsList.transform;
            Label(list, "Feed", menu.OnClickPetFeedUI, out menu.FeedBtnText);
            Label(list, "Follow", menu.OnClickFollow, out menu.FollowBtnText);
            Label(list, "Bag", menu.OnClickBag, out menu.BagBtnText);
            Label(list, "Horse", menu.OnClickHorse, out menu.HorseBtnText);
            Label(list, "Stand", menu.OnClickStand, out menu.StandBtnText);
            var manager = Kit.Ui("Manager", list).AddComponent<PetShowManagerUI>();
            manager.gameObject.AddComponent<Image>();
            menu.ManagerBtnText = Kit.Label(Kit.Ui("Text", manager.transform).AddComponent<Text>());
            manager.ManagerUI = Kit.Ui("ManagerUI", manager.transform);
            menu.PetManagerUI = manager.ManagerUI;
            Transform sub = manager.ManagerUI.transform;
            Label(sub, "Info", menu.OnClickPetInfoUI, out manager.InfoBtnText);
            Label(sub, "Emancipate", menu.OnClickEmancipate, out manager.EmancipateBtnText);
            menu.AddMarkBtn = Label(sub, "AddMark", menu.OnClickAddMark, out manager.AddMarkText);
            menu.RemoveMarkBtn = Label(sub, "RemoveMark", menu.OnClickRemoveMark, out manager.RemoveMarkText);
            Label(sub, "LevelUp", menu.OnClickLevelUpUI, out manager.PetLevelUpText);
            Kit.Fill(menu);
            menu.FunctionsList.SetActive(false);

            var pets = mgr.gameObject.AddComponent<PetManager>();
            pets.PetInfoUI = info;
            pets.PetFeedUI = feed;
            pets.PetLevelUpUI = levelUp;
            pets.PetRenameUI = rename;

            // Releasing a pet asks the confirm box first: its buttons answer (unless wired already).
            var confirm = mgr.ConfirmUI.GetComponent<ConfirmUI>();
            foreach (var (button, handler) in new (GameObject, UnityAction)[] { (confirm.YesButton, confirm.OnClickYes), (confirm.NoButton, confirm.OnClickNo), (confirm.OkButton, confirm.OnClickYes) })
            {
                if (button.GetComponent<Button>() == null)
                {
                    Kit.Click(button, handler);
                }
            }

            foreach (Component panel in new Component[] { menu, info, feed, levelUp, rename })
            {
                panel.gameObject.SetActive(false);
            }
            return menu.gameObject;
        }

        /// <summary>
        /// What every pet panel shows (PetBaseUI): the values with their bonus marks, the affix, the
        /// skill cells (PetSkillCell) and the pet's look in four sprite layers.
        /// </summary>
        private static void PetBase(PetBaseUI panel, PetBaseUI levels)
        {
            panel.BaseProperty = levels;
            panel.SkillNode = Kit.Ui("SkillNode", panel.transform);
            panel.SkillList = new GameObject[4];
            for (int i = 0; i < panel.SkillList.Length; i++)
            {
                var cell = Kit.Ui("Skill (" + i + ")", panel.SkillNode.transform).AddComponent<PetSkillCell>();
                cell.SkillIcon = Kit.Ui("SkillIcon", cell.transform).AddComponent<Image>();
                panel.SkillList[i] = cell.gameObject;
            }
            Kit.Fill(panel);
            GamePrefabs.Need<SpriteRenderer>(panel.Body, panel.Hair, panel.Armor, panel.Hat);
        }

        // ---- the debug panels ----

        /// <summary>
        /// UI/Debug (DebugFunc, and KNetworkTest for its message test): the Switch button toggles
        /// DebugUI while X, V and N are held. DebugUI holds DebugFunc's buttons, the item list
        /// (Items: DebugItems, a DebugClickGetItem button per item in category panels), the
        /// creature list (Creatures: DebugCreateCharacter, a DebugClickCreateCreature button per
        /// creature), and one object per Debug* script with its input fields and buttons. An input
        /// field's handler runs when its typing ends.
        /// </summary>
        private static void DebugPanels(Transform ui, GameObject global, GlobalDataManger mgr)
        {
            var debug = Kit.Ui("Debug", ui).AddComponent<DebugFunc>();
            debug.gameObject.AddComponent<KNetworkTest>();
            debug.GlobalUI = global;
            Kit.Click(Kit.Ui("Switch", debug.transform), debug.SwichDebugUIShow);
            debug.DebugUI = Kit.Ui("DebugUI", debug.transform);
            Transform panel = debug.DebugUI.transform;
            Buttons(panel, ("Item", debug.ClickItem), ("Creature", debug.ClickCreature), ("ShowUI", debug.SwichShowUI),
                ("ShowMap", debug.ShowMap), ("UnlockAllDNA", debug.UnlockAllDNA), ("GreatAmountMessage", debug.GreatAmountMessage),
                ("Disconnect", debug.Disconnect));
            debug.ShowDamageToggle = Kit.Toggle(Kit.Ui("ShowDamage", panel), debug.SwichShowDamage);

            var items = Kit.Ui("Items", panel).AddComponent<DebugItems>();
            items.itemObj = GamePrefabs.DebugItem;
            Kit.Fill(items);
            Buttons(items.transform, ("ShowMaterials", items.ShowMaterials), ("ShowFood", items.ShowFood), ("ShowWeapon", items.ShowWeapon),
                ("ShowArmor", items.ShowArmor), ("ShowPlacement", items.ShowPlacement), ("ShowHandUse", items.ShowHandUse),
                ("ShowWorkbench", items.ShowWorkbench), ("ShowFloor", items.ShowFloor));
            debug.ItemNode = items.gameObject;

            var creatures = Kit.Ui("Creatures", panel).AddComponent<DebugCreateCharacter>();
            creatures.itemObj = GamePrefabs.DebugCreature;
            Kit.Fill(creatures);
            Buttons(creatures.transform, ("ShowNormal", creatures.ShowNormalCreature), ("ShowPet", creatures.ShowPetCreature));
            debug.CreatureNode = creatures.gameObject;

            var drop = Kit.Add<DebugDropItem>(panel, "DropItem");
            drop.itemIdText = Input(drop.transform, "ItemId", drop.EndEdit);
            var pet = Kit.Add<DebugPet>(panel, "Pet");
            pet.PetId = Input(pet.transform, "PetId", null);
            Buttons(pet.transform, ("AddPet", pet.AddPetToHero));
            var horse = Kit.Add<DebugHorse>(panel, "Horse");
            horse.PetId = Input(horse.transform, "PetId", null);
            Buttons(horse.transform, ("AddHorse", horse.AddHorse), ("DeleteHorse", horse.DeleteHorse));

            var player = Kit.Add<DebugPlayerNB>(panel, "Player");
            player.speedText = Input(player.transform, "Speed", null);
            player.buffText = Input(player.transform, "Buff", null);
            player.StartDialogueId = Input(player.transform, "DialogueId", null);
            Kit.Fill(player);
            Buttons(player.transform, ("NB", player.NBOnClick), ("YS", player.YSOnClick), ("Normal", player.NormalOnClick),
                ("SetSpeed", player.SetSpeed), ("AddBuff", player.AddBuff), ("TestDialogue", player.TestDialogue),
                ("SoundTest", player.SoundTest), ("CatchTest", player.Tteest), ("NewBuildMode", player.OpenNewBuildMode));

            var map = Kit.Add<DebugMap>(panel, "Map");
            map.itemIdText = Input(map.transform, "AreaId", map.EndEdit);
            var area = Kit.Add<DebugMap>(panel, "TempArea");
            area.itemIdText = Input(area.transform, "TempAreaId", area.EndTempAreaEdit);

            var light = Kit.Add<DebugLight>(panel, "Light");
            Buttons(light.transform, ("Light", light.LightButtonOnClick));
            var none = Kit.Add<DebugNoCreature>(panel, "NoCreature");
            Buttons(none.transform, ("NoCreature", none.NoCreature));
            var achievements = Kit.Add<DebugAchievement>(panel, "Achievement");
            achievements.achievementUI = mgr.AchievementUI.GetComponent<AchievementUI>();
            achievements.inGameGuidanceUI = Find<InGameGuidance>(global.transform);
            achievements.achievementButton = Find<AchievementButton>(global.transform);
            Buttons(achievements.transform, ("ClearAchievements", achievements.ClearAllAchievements),
                ("ClearWorldClues", achievements.ClearAllWorldClues), ("ClearGuidances", achievements.ClearAllGuidances));
            var help = Kit.Add<DebugAddHelpInfo>(panel, "HelpInfo");
            // The help id is typed into a field, which shows its text in its Text (InfoText), as the engine's does.
            var helpId = Input(help.transform, "HelpId", null);
            help.InfoText = Kit.Label(Kit.Ui("Text", helpId.transform).AddComponent<Text>());
            helpId.onValueChanged.AddListener(text => help.InfoText.text = text);
            Buttons(help.transform, ("AddHelpInfo", help.AddHelpInfo));
            var dnas = Kit.Add<DebugDNAs>(panel, "DNAs");
            dnas.ItemObj = GamePrefabs.DebugDNA;
            Kit.Fill(dnas);
            dnas.ItemsPanel.SetActive(false);
            Buttons(dnas.transform, ("DNAs", dnas.OnClickDNAs));
            var screen = Kit.Add<DeBugResolution>(panel, "Resolution");
            Buttons(screen.transform, ("FullScreen", screen.Quanping), ("Window", screen.Chuangkou));
            var structure = Kit.Add<DebugTesStructure>(panel, "Structure");
            Buttons(structure.transform, ("TestStructure", structure.OnClick));
            var server = Kit.Add<DebugTestServer>(debug.transform, "TestServer");
            Kit.Fill(server);
            server.Panel.SetActive(false);

            // The lists are made by their scripts' Start (Init), which finds the entries' labels on
            // active objects only: the panel stays open until the scene's first frame has run them.
            debug.gameObject.AddComponent<CloseDebugPanel>();
        }

        /// <summary>Buttons (blank, named) under the parent, each wired to its handler.</summary>
        private static void Buttons(Transform parent, params (string name, UnityAction handler)[] buttons)
        {
            foreach (var (name, handler) in buttons)
            {
                Kit.Ui(name, parent).AddComponent<Image>();
                Kit.Click(parent.Find(name).gameObject, handler);
            }
        }

        /// <summary>An input field under the parent; the handler (if any) runs when typing into it ends.</summary>
        private static InputField Input(Transform parent, string name, UnityAction handler)
        {
            var field = Kit.Ui(name, parent).AddComponent<InputField>();
            if (handler != null)
            {
                field.onEndEdit.AddListener(_ => handler());
            }
            return field;
        }

        /// <summary>The first component of the type under the root, inactive objects included (null: none).</summary>
        private static T Find<T>(Transform root) where T : Component
        {
            T found = root.GetComponent<T>();
            for (int i = 0; found == null && i < root.childCount; i++)
            {
                found = Find<T>(root.GetChild(i));
            }
            return found;
        }

        /// <summary>A button with its "Text" label, wired to the handler.</summary>
        private static GameObject Label(Transform parent, string name, UnityAction handler, out Text label)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            Kit.Click(go, handler);
            label = Kit.Label(Kit.Ui("Text", go.transform).AddComponent<Text>());
            return go;
        }
    }

    public static partial class GamePrefabs
    {
        public static GameObject DebugItem;
        public static GameObject DebugCreature;
        public static GameObject DebugDNA;

        /// <summary>
        /// What the pets need on the creature templates (PetHunger: a following or ridden pet gets
        /// hungry), and the entries the debug lists copy: an item button (DebugClickGetItem), a
        /// creature button (DebugClickCreateCreature) and a DNA card button (DebugClickDNA), each
        /// with its "Text" label.
        /// </summary>
        private static void PetPrefabs()
        {
            Need<PetHunger>(Monster, Humanoid, Animal);
            DebugItem = Kit.Prefab("DebugItem", typeof(RectTransform), typeof(Image), typeof(DebugClickGetItem));
            Kit.Click(DebugItem, DebugItem.GetComponent<DebugClickGetItem>().OnClick);
            Kit.Label(Kit.Obj("Text", DebugItem.transform).AddComponent<Text>());
            DebugCreature = Kit.Prefab("DebugCreature", typeof(RectTransform), typeof(Image), typeof(DebugClickCreateCreature));
            Kit.Click(DebugCreature, DebugCreature.GetComponent<DebugClickCreateCreature>().OnClick);
            Kit.Label(Kit.Obj("Text", DebugCreature.transform).AddComponent<Text>());
            DebugDNA = Kit.Prefab("DebugDNA", typeof(RectTransform), typeof(DebugClickDNA));
            var card = DebugDNA.GetComponent<DebugClickDNA>();
            card.BgImg = DebugDNA.AddComponent<Image>();
            Kit.Click(DebugDNA, card.OnClickDNA);
            card.Name = Kit.Label(Kit.Obj("Text", DebugDNA.transform).AddComponent<Text>());
        }
    }

    /// <summary>
    /// Closes the debug panel at the end of the scene's first frame, after the Start of its lists
    /// has run, as the scene keeps it (closed, its lists made).
    /// </summary>
    internal class CloseDebugPanel : MonoBehaviour
    {
        private void LateUpdate()
        {
            var debug = GetComponent<DebugFunc>();
            debug.CloseAllSecondNode();
            debug.DebugUI.SetActive(false);
            Destroy(this);
        }
    }
}
