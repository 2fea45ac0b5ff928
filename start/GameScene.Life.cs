// The game scene's parts for eating, hunger, death and the DNA cards, built in code as the scene holds them:
//   Player (prefab)             PlayerHunger (hunger falls with time, hurts at zero, heals when full; food is eaten
//                               through it); the sleeping pictures the bed shows
//   UI/GlobalUI/DeadUI          the dead screen's text (DeadUIanguage); ForeverDeadUI/GoToMain (the hardest level's
//                               death); the confirm box's buttons (a bed asks there whether it becomes the respawn point)
//   UI/GlobalUI/DNAEditUI       the DNA card editor (DNAEditUI, key G), drawn through the camera like the game's UI
//                               canvas (100 pixels a world unit): ScalePanel holds
//     Pages/DNAPage(Clone)      one tab per card formula (DNAPage), Add makes another
//     SearchSort                the filters (DNATypeButton: All, the card types, Points1..8) and Unlock, the
//                               locked/unlocked menu (DNADropDownMenu: Menu/All, Locked, Unlocked, Unlockable)
//     Cards/Content             the cards (copies of the DNAItem template: Icon, CardName, CardDesc, Set (0..2);
//                               a locked card under the mouse shows MaterialsPanel with Material (0..3) and UnlockBtn)
//     Master/Slot (i), Others/Slot (i)   the two slot grids (DNAPanel with DNASlot): Master takes type 0 cards,
//                               Others the rest; 44 slots each, in rows of 5, 6, 7, 8, 7, 6, 5 laid as hexagons
//     Properties/Row (i)        the player's values (DNAProperties)
//     QuickItems/QuickItem (i)  the card quick bar (DNAQuickItemPanel, DNAQuickItem) and Clean
//     DragObject/DragImage      the card that follows the mouse while dragged
// A card is dragged by pressing on it for half a second (or moving away from it), then dropped by clicking a slot
// once the card is over it; a right click on a placed card takes it off.
using System.Collections.Generic;
using Keplerth;
using Quavora;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class GamePrefabs
    {
        public static GameObject DNACardItem;
        public static GameObject DNAFormulaPage;
        public static GameObject DNAPlacedCard;

        /// <summary>The player's hunger and sleeping pictures; the DNA editor's card, tab and placed card templates.</summary>
        private static void LifePrefabs()
        {
            Need<PlayerHunger>(Player);
            var slider = Player.GetComponent<SliderControler>();
            var sleep = new List<GameObject>();
            sleep.AddRange(slider.SleepBody);
            sleep.AddRange(slider.SleepHair);
            sleep.AddRange(slider.SleepBed);
            Need<SpriteRenderer>(sleep.ToArray());

            DNACardItem = DNACardTemplate();
            DNAFormulaPage = DNAPageTemplate();
            // A placed card's picture, the size of a one-slot card.
            DNAPlacedCard = Kit.Prefab("DNAImage", typeof(RectTransform), typeof(Image));
            ((RectTransform)DNAPlacedCard.transform).sizeDelta = new Vector2(50f, 58f);
        }

        /// <summary>A card of the editor's list (DNAItem): its picture, texts, set lines, states and unlock materials.</summary>
        private static GameObject DNACardTemplate()
        {
            var go = Kit.Prefab("DNAItem", typeof(RectTransform), typeof(Quavora.DNAItem));
            var item = go.GetComponent<Quavora.DNAItem>();
            ((RectTransform)go.transform).sizeDelta = new Vector2(240f, 300f);
            item.Icon = Kit.Ui("Icon", go.transform).AddComponent<Image>();
            item.Icon.rectTransform.sizeDelta = new Vector2(50f, 58f);
            item.CardName = Kit.Label(Kit.Ui("CardName", go.transform).AddComponent<Text>());
            item.CardDesc = Kit.Label(Kit.Ui("CardDesc", go.transform).AddComponent<Text>());
            item.CardDesc.fontSize = 14;
            item.CardDescTip = item.CardDesc.gameObject.AddComponent<CustomTip>();
            item.CardSetTexts = new Text[3];
            for (int i = 0; i < item.CardSetTexts.Length; i++)
            {
                item.CardSetTexts[i] = Kit.Label(Kit.Ui("Set (" + i + ")", go.transform).AddComponent<Text>());
            }
            item.InSlotPanel = Kit.Ui("InSlotPanel", go.transform);
            item.InSlotTxt = Kit.Label(Kit.Ui("InSlotTxt", item.InSlotPanel.transform).AddComponent<Text>());
            item.InactivePanel = Kit.Ui("InactivePanel", go.transform);
            item.InactiveTxt = Kit.Label(Kit.Ui("InactiveTxt", item.InactivePanel.transform).AddComponent<Text>());
            item.MaterialsPanel = Kit.Ui("MaterialsPanel", go.transform);
            item.Materials = new DNAMaterial[4];
            for (int i = 0; i < item.Materials.Length; i++)
            {
                var material = Kit.Ui("Material (" + i + ")", item.MaterialsPanel.transform).AddComponent<DNAMaterial>();
                material.Icon = Kit.Ui("Icon", material.transform).AddComponent<Image>();
                material.Num = Kit.Label(Kit.Ui("Num", material.transform).AddComponent<Text>());
                Kit.Fill(material);
                item.Materials[i] = material;
            }
            item.UnlockBtn = Kit.Click(Kit.Ui("UnlockBtn", item.MaterialsPanel.transform), item.ClickUnlockButton);
            item.UnlockBtnTxt = Kit.Label(Kit.Ui("Text", item.UnlockBtn.transform).AddComponent<Text>());
            Fill(item);
            return go;
        }

        /// <summary>A formula tab (DNAPage): its plain, chosen, renaming and deleting faces with their buttons.</summary>
        private static GameObject DNAPageTemplate()
        {
            var go = Kit.Prefab("DNAPage", typeof(RectTransform), typeof(Quavora.DNAPage));
            var page = go.GetComponent<Quavora.DNAPage>();
            page.PanelDefault = Kit.Ui("Default", go.transform);
            Kit.Click(page.PanelDefault, page.OnClick);
            page.TxtDefault = Kit.Label(Kit.Ui("Text", page.PanelDefault.transform).AddComponent<Text>());
            page.PanelSelected = Kit.Ui("Selected", go.transform);
            page.TxtSelected = Kit.Label(Kit.Ui("Name", page.PanelSelected.transform).AddComponent<Text>());
            page.BtnSelected = Kit.Ui("Edit", page.PanelSelected.transform);
            Kit.Click(page.BtnSelected, page.OnClickEdit);
            page.PanelEdit = Kit.Ui("Editing", go.transform);
            page.EditInputField = Kit.Ui("Name", page.PanelEdit.transform).AddComponent<InputField>();
            page.TxtEditPlaceHold = Kit.Label(Kit.Ui("Placeholder", page.EditInputField.transform).AddComponent<Text>());
            Kit.Click(Kit.Ui("Save", page.PanelEdit.transform), page.OnClickEditSave);
            Kit.Click(Kit.Ui("Delete", page.PanelEdit.transform), page.OnClickEditDelete);
            page.PanelDelete = Kit.Ui("Deleting", go.transform);
            page.TxtDelete = Kit.Label(Kit.Ui("Question", page.PanelDelete.transform).AddComponent<Text>());
            Kit.Click(Kit.Ui("OK", page.PanelDelete.transform), page.OnClickDeleteOK);
            Kit.Click(Kit.Ui("Cancel", page.PanelDelete.transform), page.OnClickDeleteCancel);
            return go;
        }
    }

    public static partial class GameScene
    {
        /// <summary>The dead screens' text and button, and the confirm box's buttons (unless wired already).</summary>
        private static void LifePanels(GlobalDataManger mgr)
        {
            var deadText = mgr.DeadUi.GetComponent<DeadUIanguage>() ?? mgr.DeadUi.AddComponent<DeadUIanguage>();
            if (deadText.DeadText == null)
            {
                deadText.DeadText = Kit.Label(Kit.Ui("DeadText", mgr.DeadUi.transform).AddComponent<Text>());
            }
            // On the hardest level the dead screen is for good; its button goes back to the start menu.
            var forever = mgr.ForeverDeadUI.GetComponent<ForeverDead>();
            Kit.Click(Kit.Ui("GoToMain", forever.transform), forever.OnClickGoToMainScene);
            forever.BtnText.transform.SetParent(forever.transform.Find("GoToMain"), false);
            var confirm = mgr.ConfirmUI.GetComponent<ConfirmUI>();
            foreach (var (button, handler) in new (GameObject, UnityAction)[] { (confirm.YesButton, confirm.OnClickYes), (confirm.NoButton, confirm.OnClickNo), (confirm.OkButton, confirm.OnClickYes) })
            {
                if (button.GetComponent<Button>() == null)
                {
                    Kit.Click(button, handler);
                }
            }
        }

        // ---- the DNA card editor ----

        /// <summary>One slot's size in the grid: the next slot of a row is 60 pixels on, the next row 52 down and 30 left.</summary>
        private static readonly Vector2 DNASlotSize = new Vector2(60f, 52f);

        /// <summary>The DNA card editor (hidden), laid out in the screen's pixels around its middle.</summary>
        private static GameObject DNAEdit(Transform global)
        {
            var go = Kit.Ui("DNAEditUI", global);
            // The game's UI canvas is drawn through the camera; the card dragging measures in its world units.
            go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            go.AddComponent<CameraCanvas>();
            var edit = go.AddComponent<DNAEditUI>();
            // The editor scales its panel by this full-screen node's size against 1920x1080.
            ((RectTransform)global.parent.Find("NoScaleGlobalUI")).sizeDelta = new Vector2(1920f, 1080f);
            edit.ScalePanel = Kit.Ui("ScalePanel", go.transform);
            ((RectTransform)edit.ScalePanel.transform).sizeDelta = new Vector2(1920f, 1080f);
            Transform panel = edit.ScalePanel.transform;

            edit.PageContainer = At(Kit.Ui("Pages", panel), -600f, 480f);
            edit.PageContainer.AddComponent<ContentSizeFitter>();
            edit.PagePrefeb = GamePrefabs.DNAFormulaPage;
            edit.PageAddBtn = Kit.Ui("Add", edit.PageContainer.transform);
            Kit.Click(edit.PageAddBtn, edit.ClickAddPage);

            edit.SearchSortPanel = At(Kit.Ui("SearchSort", panel), -600f, -100f);
            DNAFilter(edit.SearchSortPanel.transform, "All", -1, -1);
            foreach (DNADesignerInfo.DNADesignerType type in System.Enum.GetValues(typeof(DNADesignerInfo.DNADesignerType)))
            {
                DNAFilter(edit.SearchSortPanel.transform, type.ToString(), (int)type, -1);
            }
            for (int points = 1; points <= 8; points++)
            {
                DNAFilter(edit.SearchSortPanel.transform, "Points" + points, -1, points);
            }
            edit.DropDownMenu = DNAUnlockMenu(edit.SearchSortPanel.transform);

            edit.ScrollView = At(Kit.Ui("Cards", panel), -600f, -300f).AddComponent<ScrollRect>();
            edit.DNAItemContainer = Kit.Ui("Content", edit.ScrollView.transform);
            edit.ScrollView.content = (RectTransform)edit.DNAItemContainer.transform;
            edit.DNAItemPrefeb = GamePrefabs.DNACardItem;

            edit.LeftFormulaPanel = DNASlots(panel, "Master", -800f);
            edit.RightFormulaPanel = DNASlots(panel, "Others", 100f);
            edit.DNAPanel = edit.LeftFormulaPanel.gameObject;

            edit.Properties = At(Kit.Ui("Properties", panel), 700f, 350f).AddComponent<DNAProperties>();
            edit.Properties.PropertiesName = new Text[10];
            edit.Properties.PropertiesValue = new Text[10];
            for (int i = 0; i < 10; i++)
            {
                var row = At(Kit.Ui("Row (" + i + ")", edit.Properties.transform), 0f, -30f * i);
                edit.Properties.PropertiesName[i] = Kit.Label(Kit.Ui("Name", row.transform).AddComponent<Text>());
                edit.Properties.PropertiesValue[i] = Kit.Label(Kit.Ui("Value", row.transform).AddComponent<Text>());
            }

            edit.DNAQuickItemPanel = DNAQuickItems(panel);

            edit.DragObject = Kit.Ui("DragObject", panel);
            edit.DragImage = Kit.Ui("DragImage", edit.DragObject.transform).AddComponent<Image>();
            // Its corner 3 (bottom right) is the point the card's slots are measured from; it takes
            // the card picture's size (blank art: 100 pixels square), so the card is centred on the mouse.
            edit.DragImage.rectTransform.pivot = new Vector2(1f, 0f);
            edit.DragImage.rectTransform.sizeDelta = new Vector2(100f, 100f);
            edit.DragObject.SetActive(false);

            Kit.Click(At(Kit.Ui("Close", panel), 900f, 500f), edit.CloseUI);
            go.SetActive(false);
            return go;
        }

        private static GameObject At(GameObject go, float x, float y)
        {
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        /// <summary>A filter of the card list by type (points -1) or by the slots a card takes (type -1).</summary>
        private static void DNAFilter(Transform parent, string name, int type, int points)
        {
            var go = Kit.Ui(name, parent);
            go.AddComponent<CustomTip>();
            var button = go.AddComponent<DNATypeButton>();
            button.DNAType = type;
            button.PointCount = points;
            Kit.Fill(button);
            button.SelectedBg.AddComponent<Image>();
            button.SelectedBg.AddComponent<LayoutElement>();
        }

        /// <summary>The menu that shows all, the locked, the unlocked or the unlockable cards.</summary>
        private static DNADropDownMenu DNAUnlockMenu(Transform parent)
        {
            var menu = Kit.Ui("Unlock", parent).AddComponent<DNADropDownMenu>();
            menu.Title = Kit.Label(Kit.Ui("Title", menu.transform).AddComponent<Text>());
            Kit.Fill(menu);
            Kit.Click(menu.gameObject, menu.OnClick);
            string[] names = { "All", "Locked", "Unlocked", "Unlockable" };
            for (int i = 0; i < names.Length; i++)
            {
                var entry = Kit.Ui(names[i], menu.MenuPanel.transform).AddComponent<DNADropDownItem>();
                entry.DNAUnlockType = i - 1;
                entry.text = Kit.Label(Kit.Ui("Text", entry.transform).AddComponent<Text>());
                Kit.Fill(entry);
                Kit.Click(entry.gameObject, entry.OnClick);
            }
            return menu;
        }

        /// <summary>
        /// A grid of slots (DNAPanel) with its capacity text and placed card pictures. The slots are
        /// its DNASlot children in the order DNAEditUI numbers them: rows 0..6 of the 8 by 7 board,
        /// cut to a hexagon (5, 6, 7, 8, 7, 6, 5 slots); slot (row, column) sits at
        /// ((2 column - row) 30, -52 row) pixels, as the card shapes are drawn.
        /// </summary>
        private static DNAPanel DNASlots(Transform parent, string name, float x)
        {
            var panel = At(Kit.Ui(name, parent), x, 380f).AddComponent<DNAPanel>();
            int half = DNAEditUI.Heigth / 2;
            int n = 0;
            for (int i = 0; i < DNAEditUI.Heigth; i++)
            {
                for (int j = 0; j < DNAEditUI.Width; j++)
                {
                    if ((i >= half || j + (half - i) < DNAEditUI.Width) && (i <= half || j >= i - half))
                    {
                        var slot = At(Kit.Ui("Slot (" + n++ + ")", panel.transform), (2 * j - i) * 30f, -52f * i).AddComponent<DNASlot>();
                        ((RectTransform)slot.transform).sizeDelta = DNASlotSize;
                        slot.Images = new List<GameObject>();
                        string[] faces = { "Empty", "Full", "HighLight", "BigEmpty", "BigFull", "BigHighLight", "Disable", "Enable" };
                        foreach (string face in faces)
                        {
                            var image = Kit.Ui(face, slot.transform);
                            image.AddComponent<Image>().sprite = BlankSprite(face);
                            slot.Images.Add(image);
                        }
                    }
                }
            }
            panel.Capacity = Kit.Label(At(Kit.Ui("Capacity", panel.transform), 0f, 40f).AddComponent<Text>());
            panel.DNAImageContainer = Kit.Ui("Cards", panel.transform);
            panel.DNAImagePrefeb = GamePrefabs.DNAPlacedCard;
            return panel;
        }

        /// <summary>The card quick bar: six cells (DNAQuickItem) with their delete buttons, and Clean.</summary>
        private static DNAQuickItemPanel DNAQuickItems(Transform parent)
        {
            var quick = At(Kit.Ui("QuickItems", parent), 700f, -100f).AddComponent<DNAQuickItemPanel>();
            quick.Title = Kit.Label(Kit.Ui("Title", quick.transform).AddComponent<Text>());
            quick.CleanUpButton = Kit.Ui("Clean", quick.transform).AddComponent<CustomButton>();
            quick.CleanUpButton.onClick.AddPersistentListener(quick.CleanAllItems);
            quick.ButtonTxt = Kit.Label(Kit.Ui("Text", quick.CleanUpButton.transform).AddComponent<Text>());
            for (int i = 0; i < 6; i++)
            {
                var cell = At(Kit.Ui("QuickItem (" + i + ")", quick.transform), 80f * i, -60f).AddComponent<DNAQuickItem>();
                cell.ThisButton = cell.gameObject.AddComponent<CustomButton>();
                cell.Icon = Kit.Ui("Icon", cell.transform).AddComponent<Image>();
                cell.Bg = cell.gameObject.AddComponent<Image>();
                cell.DeleteBtn = Kit.Ui("Delete", cell.transform);
                Kit.Click(cell.DeleteBtn, cell.ClickDelete);
                Art(cell);
            }
            return quick;
        }
    }

    /// <summary>
    /// Stands in for the engine's placing of a canvas drawn through the camera (Screen Space - Camera):
    /// the canvas keeps to the camera's middle and a screen pixel is as wide as the camera shows it
    /// (at the game's camera size, a hundredth of a world unit).
    /// </summary>
    internal class CameraCanvas : MonoBehaviour
    {
        private void OnEnable()
        {
            Place();
        }

        private void LateUpdate()
        {
            Place();
        }

        private void Place()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            float scale = 2f * cam.orthographicSize / Screen.height;
            // The game UI above it is not scaled.
            transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, transform.position.z);
            transform.localScale = new Vector3(scale, scale, 1f);
        }

        /// <summary>The screen point of a world point of the object: through the camera when its canvas is drawn so.</summary>
        public static Vector3 ScreenPoint(GameObject go, Vector3 world)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            Camera cam = Camera.main;
            if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay || cam == null)
            {
                return world;
            }
            Vector3 viewport = cam.WorldToViewportPoint(world);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0f);
        }
    }
}
