// The game scene's NPC, shop, chest and bee hive parts, built in code as the scene holds them:
//   UI/GlobalUI/Bag/Chest        a chest beside the bag (ChestUI, 40 slots Panel/Button (i)); Sort, StackToChest, PutAll,
//                                TakeAll (BagInfo's chest handlers) and Close
//   UI/GlobalUI/Bag/SmallChest   a table's few slots (ChestUI with BtnList, the slot pictures, the stand's tear-down)
//   UI/GlobalUI/Bag/BeeHive      the hive panel (BeeHiveUI): its product in Button (100) (slot 100 of the hive's chest)
//   UI/GlobalUI/Bag/NpcShop      selling to a shop NPC (NpcShop): List of rows (copies of GamePrefabs.NpcShopRow),
//                                SellCheckBtn, ConfirmPanel with Yes and No, Close
//   UI/GlobalUI/Bag/BuyShop      a shop table's ware (BuyShop): ItemBtn, BuyBtn, Close
//   UI/GlobalUI/DoctorUI         the doctor (DoctorUI): ConfirmBtn, Close
//   UI/Dialogue                  the story talk (Dialogue): DialogueNode with TaklPanel, NarrationPanel (a click goes on),
//                                ChoosePanel with ChooseItem (0..3), AnimationPanel
// and the bee pool (BeeManager, its bees under Nodes/BeeNode) and the cells of the hive range overlay.
using System.Collections.Generic;
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>Slots of a chest (RandomChest fills at most 40) and of a table's small chest.</summary>
        private const int ChestSlots = 40;
        private const int SmallChestSlots = 3;

        /// <summary>
        /// The container, shop, doctor and hive panels (GlobalDataManger's), the dialogue beside the
        /// game UI, the bee pool and the hive range's cells.
        /// </summary>
        private static void NpcPanels(Transform bag, GlobalDataManger mgr)
        {
            Transform global = bag.parent;
            var bagInfo = bag.GetComponent<BagInfo>();
            var mouse = mgr.GetComponent<MouseManager>();
            mgr.chestUI = Chest(bag, "Chest", ChestSlots, bagInfo).gameObject;
            mgr.smallChestUI = Chest(bag, "SmallChest", SmallChestSlots, bagInfo).gameObject;
            mgr.BeeHiveUI = Hive(bag, mgr.furnaceTableUI.GetComponent<CraftThing>()).gameObject;
            mgr.npcShopUI = NpcShop(bag, mouse).gameObject;
            mgr.buyShopUI = BuyShop(bag, mouse).gameObject;
            mgr.DoctorUI = Doctor(global).gameObject;
            Dialogue(global);

            var bees = mgr.gameObject.AddComponent<BeeManager>();
            bees.BeeNode = Kit.Path(null, "Nodes/BeeNode");
            bees.BeeFlyPrefab = GamePrefabs.BeeFly;
            var range = mouse.BeeHiveRangeObj.GetComponent<BeeHiveRange>();
            range.Cells = new SpriteRenderer[25];
            for (int i = 0; i < range.Cells.Length; i++)
            {
                // Column by column around the hive, half a unit apart (FindFlowerAround's order).
                range.Cells[i] = Kit.Obj("Cell (" + i + ")", range.Node.transform).AddComponent<SpriteRenderer>();
                range.Cells[i].transform.localPosition = new Vector3((i / 5 - 2) * 0.5f, (i % 5 - 2) * 0.5f, 0f);
            }
            range.Node.SetActive(false);
        }

        private static GameObject NpcButton(Transform parent, string name, UnityAction handler)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<Image>();
            Kit.Click(go, handler);
            return go;
        }

        private static Text NpcText(Transform parent, string name)
        {
            return Kit.Label(Kit.Ui(name, parent).AddComponent<Text>());
        }

        /// <summary>An item slot of a container panel (T: ChestItem or CraftFoodItem), as the bag's.</summary>
        private static T ItemSlot<T>(Transform parent, int index) where T : BagItem
        {
            var go = Kit.Ui("Button (" + index + ")", parent);
            go.AddComponent<Image>();
            var item = go.AddComponent<T>();
            item.index = index;
            item.selfImage = Kit.Ui("Image", go.transform);
            item.selfImage.AddComponent<Image>();
            item.itemCount = Kit.Ui("Count", go.transform);
            item.itemCount.AddComponent<TMPro.TextMeshProUGUI>();
            Kit.Fill(item, ("PlatingImgs", 3));
            Art(item);
            item.imageChoose.SetActive(false);
            return item;
        }

        // ---- chests ----

        /// <summary>
        /// A chest panel: its slots under Panel (found by buttonPath). The big chest shows no item
        /// picture (ChestUI.Init then leaves its slots alone); the small one shows the table's picture
        /// and its slots are the BtnList that Init limits by the table's type.
        /// </summary>
        private static ChestUI Chest(Transform bag, string name, int slots, BagInfo bagInfo)
        {
            var chest = Kit.Ui(name, bag).AddComponent<ChestUI>();
            chest.buttonPath = "GlobalUI/Bag/" + name + "/Panel/";
            chest.MaxBagCount = slots;
            var panel = Kit.Ui("Panel", chest.transform);
            var buttons = new GameObject[slots];
            for (int i = 0; i < slots; i++)
            {
                var slot = ItemSlot<ChestItem>(panel.transform, i);
                slot.chestUI = chest;
                // A chest of a placement has no carried-chest look (ChestItem.OnUIOpen leaves it).
                slot.SeldarioChestEffect = null;
                buttons[i] = slot.gameObject;
            }
            chest.ItemText = NpcText(chest.transform, "ItemText");
            NpcButton(chest.transform, "Close", chest.OnClickClose);
            bool small = slots == SmallChestSlots;
            if (small)
            {
                chest.BtnList = buttons;
                chest.ItemImg = Kit.Ui("ItemImg", chest.transform).AddComponent<Image>();
                chest.ButtonBackImg = Kit.Ui("ButtonBackImg", chest.transform).AddComponent<Image>();
                chest.BtnTearDown = NpcButton(chest.transform, "TearDown", chest.TearDownDamageTestModel);
                chest.BtnTearDown.AddComponent<CustomTip>();
                chest.DefanceNode = Kit.Ui("Defance", chest.transform);
                chest.DefanceNode.AddComponent<CustomTip>();
                chest.DefanceText = NpcText(chest.DefanceNode.transform, "DefanceText");
            }
            else
            {
                chest.BtnList = new GameObject[0];
                NpcButton(chest.transform, "Sort", bagInfo.SortChest);
                NpcButton(chest.transform, "StackToChest", bagInfo.MoveBagToChestByChest);
                NpcButton(chest.transform, "PutAll", bagInfo.MoveBagToChest);
                NpcButton(chest.transform, "TakeAll", bagInfo.MoveChestToBag);
            }
            Kit.Fill(chest);
            Art(chest, ("btnBackImgs", 6));
            if (!small)
            {
                chest.ItemImg = null;
            }
            chest.SeldarioChestTipsNode.SetActive(false);
            chest.gameObject.SetActive(false);
            return chest;
        }

        // ---- the bee hive ----

        /// <summary>
        /// The hive panel: the product slot Button (100) (the hive keeps its nectar in slot 100 of
        /// its chest), the counts, the progress bar and the "new nectar" animation. The hive takes
        /// nothing from the bag (no slots of its own). The product slot is the furnace panel's kind of
        /// result slot (CraftFoodItem) and answers to that panel's bag (its tips, moving an item out).
        /// </summary>
        private static BeeHiveUI Hive(Transform bag, CraftThing furnace)
        {
            var hive = Kit.Ui("BeeHive", bag).AddComponent<BeeHiveUI>();
            hive.buttonPath = "GlobalUI/Bag/BeeHive/";
            hive.MaxBagCount = 0;
            hive.resultButton = ItemSlot<CraftFoodItem>(hive.transform, (int)ItemEnum.Nectar);
            hive.resultButton.gameObject.AddComponent<Animator>();
            hive.resultButton.craftThing = furnace;
            hive.MaxCountText = NpcText(hive.transform, "MaxCountText");
            hive.AroundFlowerText = NpcText(hive.transform, "AroundFlowerText");
            hive.SpeedText = NpcText(hive.transform, "SpeedText");
            hive.BeeHiveProgress = Kit.Ui("BeeHiveProgress", hive.transform).AddComponent<Slider>();
            hive.ProgressText = NpcText(hive.transform, "ProgressText");
            hive.PlacementName = NpcText(hive.transform, "PlacementName");
            hive.BeeHiveImage = Kit.Ui("BeeHiveImage", hive.transform).AddComponent<Image>();
            hive.GetNewNectarAniNode = Kit.Ui("GetNewNectar", hive.transform);
            hive.GetNewNectarAniNode.AddComponent<Animator>();
            NpcButton(hive.transform, "Close", hive.CloseUI);
            hive.gameObject.SetActive(false);
            return hive;
        }

        // ---- shops ----

        /// <summary>
        /// Selling to a shop NPC: the rows (one per item kind of the bag) under List, the check and
        /// confirm buttons and the total.
        /// </summary>
        private static NpcShop NpcShop(Transform bag, MouseManager mouse)
        {
            var shop = Kit.Ui("NpcShop", bag).AddComponent<NpcShop>();
            shop.List = Kit.Ui("List", shop.transform);
            shop.ShopListItem = GamePrefabs.NpcShopRow;
            shop.sliderObj = Kit.Ui("Scrollbar", shop.transform).AddComponent<Scrollbar>();
            // Nothing picked: the sell button stays grey.
            shop.SellBtn = Kit.Ui("SellBtn", shop.transform);
            shop.SellBtn.AddComponent<Image>();
            shop.SellBtn.AddComponent<Button>().interactable = false;
            shop.SellText = NpcText(shop.SellBtn.transform, "Text");
            shop.SellCheckBtn = NpcButton(shop.transform, "SellCheckBtn", shop.OnClickCheckSell);
            shop.NoneSellText = NpcText(shop.transform, "NoneSellText");
            shop.CheckSumPriceText = NpcText(shop.transform, "CheckSumPrice");
            shop.ConfirmPanel = Kit.Ui("ConfirmPanel", shop.transform);
            shop.ConfirmText1 = NpcText(shop.ConfirmPanel.transform, "ConfirmText1");
            shop.ResultPrice = NpcText(shop.ConfirmPanel.transform, "ResultPrice");
            shop.ConfirmText2 = NpcText(shop.ConfirmPanel.transform, "ConfirmText2");
            shop.YesText = NpcText(NpcButton(shop.ConfirmPanel.transform, "Yes", shop.ShopYes).transform, "Text");
            shop.NoText = NpcText(NpcButton(shop.ConfirmPanel.transform, "No", shop.ShopCancle).transform, "Text");
            NpcButton(shop.transform, "Close", mouse.ClickCloseNpcShopUI);
            shop.gameObject.SetActive(false);
            return shop;
        }

        /// <summary>A shop table's ware (slot 0 of the table's chest): its picture, count, name and price, and the buy button.</summary>
        private static BuyShop BuyShop(Transform bag, MouseManager mouse)
        {
            var shop = Kit.Ui("BuyShop", bag).AddComponent<BuyShop>();
            shop.MaxBagCount = 0;
            shop.ItemBtn = Kit.Ui("ItemBtn", shop.transform).AddComponent<ShopBuyItem>();
            shop.ItemBtn.gameObject.AddComponent<Image>();
            shop.Icon = Kit.Ui("Icon", shop.ItemBtn.transform).AddComponent<Image>();
            shop.Count = NpcText(shop.ItemBtn.transform, "Count");
            shop.Name = NpcText(shop.transform, "Name");
            shop.Price = NpcText(shop.transform, "Price");
            shop.BuyBtn = NpcButton(shop.transform, "BuyBtn", shop.OnClickBuy);
            shop.BuyText = NpcText(shop.BuyBtn.transform, "Text");
            NpcButton(shop.transform, "Close", mouse.ClickCloseBuyShopUI);
            shop.gameObject.SetActive(false);
            return shop;
        }

        /// <summary>The doctor's panel: the price of healing and the confirm button.</summary>
        private static DoctorUI Doctor(Transform global)
        {
            var doctor = Kit.Ui("DoctorUI", global).AddComponent<DoctorUI>();
            doctor.Content = NpcText(doctor.transform, "Content");
            doctor.CostLabel = NpcText(doctor.transform, "CostLabel");
            doctor.CostNum = NpcText(doctor.transform, "CostNum");
            doctor.ConfirmBtn = NpcButton(doctor.transform, "ConfirmBtn", doctor.OnClickConfirm).GetComponent<Button>();
            NpcButton(doctor.transform, "Close", doctor.CloseUI);
            doctor.gameObject.SetActive(false);
            return doctor;
        }

        // ---- the dialogue ----

        /// <summary>
        /// The story talk beside the game UI (which it hides while it runs): its node holds the
        /// talk and narration panels (a click on them goes on to the next line), the choice panel
        /// with four choices and the cut-scene panel.
        /// </summary>
        private static void Dialogue(Transform global)
        {
            var dialogue = Kit.Ui("Dialogue", global.parent).AddComponent<Dialogue>();
            dialogue.GlobalUI = global.gameObject;
            dialogue.DialogueNode = Kit.Ui("DialogueNode", dialogue.transform);
            dialogue.DialogueAni = dialogue.DialogueNode.AddComponent<Animator>();
            Transform node = dialogue.DialogueNode.transform;
            dialogue.BackImg = Kit.Ui("BackImg", node).AddComponent<Image>();
            dialogue.ForwardPortraitImg = Kit.Ui("ForwardPortrait", node).AddComponent<SpriteRenderer>();
            dialogue.BackPortraitImg = Kit.Ui("BackPortrait", node).AddComponent<SpriteRenderer>();

            dialogue.TaklPanel = NpcButton(node, "TaklPanel", dialogue.DialogueOnClick);
            dialogue.TalkTitle = NpcText(dialogue.TaklPanel.transform, "TalkTitle");
            dialogue.TalkTitleBg = Kit.Ui("TalkTitleBg", dialogue.TaklPanel.transform).AddComponent<Image>();
            dialogue.TalkContent = NpcText(dialogue.TaklPanel.transform, "TalkContent");
            dialogue.NarrationPanel = NpcButton(node, "NarrationPanel", dialogue.DialogueOnClick);
            dialogue.NarrationTitle = NpcText(dialogue.NarrationPanel.transform, "NarrationTitle");
            dialogue.NarrationTitleBg = Kit.Ui("NarrationTitleBg", dialogue.NarrationPanel.transform).AddComponent<Image>();
            dialogue.NarrationContent = NpcText(dialogue.NarrationPanel.transform, "NarrationContent");

            dialogue.ChoosePanel = Kit.Ui("ChoosePanel", node);
            dialogue.ChooseTitle = NpcText(dialogue.ChoosePanel.transform, "ChooseTitle");
            dialogue.ChooseTitleBg = Kit.Ui("ChooseTitleBg", dialogue.ChoosePanel.transform).AddComponent<Image>();
            dialogue.ChooseItems = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                var choice = Kit.Ui("ChooseItem (" + i + ")", dialogue.ChoosePanel.transform).AddComponent<ChooseItem>();
                choice.DialogueScript = dialogue;
                choice.ItemImage = choice.gameObject.AddComponent<Image>();
                choice.DefaultTextNode = Kit.Ui("Default", choice.transform);
                choice.DefaultText = Kit.Label(choice.DefaultTextNode.AddComponent<Text>());
                choice.ChooseTextNode = Kit.Ui("Choose", choice.transform);
                choice.ChooseText = Kit.Label(choice.ChooseTextNode.AddComponent<Text>());
                dialogue.ChooseItems.Add(choice.gameObject);
            }
            dialogue.AnimationPanel = Kit.Ui("AnimationPanel", node);
            // The cut-scenes (Animation 1..3 of the story lines): at the robot, at Matthew's door and
            // at the dying V (the story moves them there).
            dialogue.AnimationList = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                var cut = Kit.Ui("Animation (" + i + ")", dialogue.AnimationPanel.transform);
                cut.AddComponent<Animator>();
                cut.AddComponent<DialogueAniControl>().AnimationPanel = dialogue.AnimationPanel;
                cut.SetActive(false);
                dialogue.AnimationList.Add(cut);
            }
            foreach (var panel in new[] { dialogue.TaklPanel, dialogue.NarrationPanel, dialogue.ChoosePanel, dialogue.AnimationPanel })
            {
                panel.SetActive(false);
            }
            dialogue.DialogueNode.SetActive(false);
        }
    }

    public static partial class GamePrefabs
    {
        public static GameObject BeeFly;
        public static GameObject NpcShopRow;

        /// <summary>
        /// The bee (BeeManager copies it), the row of the NPC shop, and the creatures' request: its
        /// give button hands the wanted items over (Mind.GiveMissionItem), its item shows a tip.
        /// </summary>
        private static void NpcPrefabs()
        {
            BeeFly = Kit.Prefab("BeeFly", typeof(SpriteRenderer), typeof(Animator), typeof(BeeFly));

            NpcShopRow = Kit.Prefab("ShopListItem", typeof(RectTransform), typeof(Image), typeof(NpcShopListItem));
            var row = NpcShopRow.GetComponent<NpcShopListItem>();
            Transform t = row.transform;
            row.Icon = Kit.Ui("Icon", t).AddComponent<Image>();
            row.Name = Kit.Label(Kit.Ui("Name", t).AddComponent<Text>());
            row.CountText = Kit.Label(Kit.Ui("Count", t).AddComponent<Text>());
            row.PriceNode = Kit.Ui("PriceNode", t);
            row.PerPriceText = Kit.Label(Kit.Ui("PerPrice", row.PriceNode.transform).AddComponent<Text>());
            row.Discount = Kit.Label(Kit.Ui("Discount", row.PriceNode.transform).AddComponent<Text>());
            row.Durability = Kit.Ui("Durability", t).AddComponent<Slider>();
            row.CanSellItem = Kit.Ui("CanSellItem", t);
            Kit.Click(Kit.Ui("Sub", row.CanSellItem.transform), row.Sub);
            row.SellCountText = Kit.Ui("SellCount", row.CanSellItem.transform).AddComponent<InputField>();
            row.SellCountText.onEndEdit.AddPersistentListener(row.CountChange);
            Kit.Click(Kit.Ui("Add", row.CanSellItem.transform), row.Add);
            row.MoneyIcon2 = Kit.Ui("MoneyIcon", row.CanSellItem.transform).AddComponent<Image>();
            row.SumPriceText = Kit.Label(Kit.Ui("SumPrice", row.CanSellItem.transform).AddComponent<Text>());
            row.CannotSellItem = Kit.Ui("CannotSellItem", t);
            Kit.Label(row.CannotSellItem.AddComponent<Text>());

            foreach (var creature in new[] { Player, Monster, Humanoid, Animal })
            {
                var mind = creature.GetComponent<Character>().CharacterMind;
                Kit.Click(mind.MissionGiveItemBtn, mind.GiveMissionItem);
                mind.MissionItemInfo = mind.MissionItemImg.gameObject.AddComponent<MissionItemInfo>();
            }
        }
    }
}
