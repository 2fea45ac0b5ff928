/*
 * Drives the foundry screen: OpenUI activates it, OnEnable rebuilds the recipe rows for
 * CurPartIndex through SelectPart, and every selection change or bag change ends in OnRefreshUI,
 * which redraws the rows and the selected recipe and sets whether the unlock and craft buttons can
 * be pressed. OnClickUnlock and OnClickCraft check the backpack again before spending anything,
 * then call OnRefreshUI so counts and buttons follow the new stock. CurPartIndex, CurRecipeId and
 * recipeRows are the shared state; OnRefreshUI walks recipeRows, so it must hold only the live
 * rows SelectPart created.
 */
using System.Collections.Generic;
using DataBase;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// The foundry screen (GlobalDataManger.workbenchFoundryUI), opened beside the bag at a
    /// WorkbenchFoundry placement. It lists the ConfigWorkbenchFoundry recipes of one part
    /// (PartIndex). A recipe is first unlocked for the world by spending its unlock item
    /// (WorldState.AddWorkbenchFoundryLockedIds keeps the unlocked ids); then each forge turns the
    /// main materials from the backpack into CraftNum of CraftItem.
    /// </summary>
    public class WorkbenchFoundryUI : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and again in OnEnable, so it refers to the instance that was enabled last.
        /// </summary>
        public static WorkbenchFoundryUI This;

        /// <summary>
        /// One row per recipe of the current part, copied from RecipeTemplate (a Button with the
        /// children "Name", a Text, and "Icon", an Image).
        /// </summary>
        public Transform RecipeListContent;
        public Button RecipeTemplate;

        public Image CraftItemIcon;
        public Text CraftItemName;
        public Text TipsText;
        public Text IntroduceText;
        /// <summary>
        /// One icon and "have/need" text per main material; unused ones are hidden.
        /// </summary>
        public Image[] MaterialIcons;
        public Text[] MaterialTexts;
        public Button CraftButton;
        public GameObject UnlockNode;
        public Image UnlockItemIcon;
        public Text UnlockItemText;
        public Button UnlockButton;

        /// <summary>
        /// The part listed on each enable; it starts at 1, so the first opening lists part 1's
        /// recipes.
        /// </summary>
        public int CurPartIndex = 1;
        /// <summary>
        /// Id of the selected recipe; 0 means none, and OnRefreshUI, OnClickUnlock and OnClickCraft
        /// all treat 0 as nothing to show or do.
        /// </summary>
        public int CurRecipeId;

        /// <summary>
        /// Rows keyed by recipe id, so SelectPart can destroy them and OnRefreshUI can find each
        /// row's recipe.
        /// </summary>
        private readonly Dictionary<int, Button> recipeRows = new Dictionary<int, Button>();

        void Awake()
        {
            This = this;
        }

        void OnEnable()
        {
            This = this;
            // Rebuilding on every enable resets the selection to the first recipe of the part and
            // picks up unlocks made since the screen was last open.
            SelectPart(CurPartIndex);
        }

        public void OpenUI()
        {
            // Other screens close first; activating the object then runs OnEnable and its rebuild,
            // and UiState is set last.
            UIManager.CloseAllUI();
            MouseManager.OpenBigUI();
            gameObject.SetActive(true);
            MouseManager.UiState = UIState.BagAndWorkbenchFoundryUIOpen;
        }

        public void OnClickCloseUI()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
            gameObject.SetActive(false);
            // Only this screen is hidden: UiState returns to the bag-only state and the item
            // tooltip is hidden.
            MouseManager.UiState = UIState.BigBagUIOpen;
        }

        /// <summary>
        /// Category tab handler: lists the recipes of that part and selects the first.
        /// </summary>
        public void SelectPart(int partIndex)
        {
            // Old rows are destroyed and the map is cleared before rebuilding, and the selection
            // is reset so the first matching id takes it; if no recipe has this part, it stays 0
            // and OnRefreshUI disables crafting.
            CurPartIndex = partIndex;
            foreach (Button row in recipeRows.Values)
            {
                Destroy(row.gameObject);
            }
            recipeRows.Clear();
            CurRecipeId = 0;

            // Sorting gives a stable order with the lowest id first: ids 12, 5 and 9 of this part
            // list as 5, 9, 12, and 5 is selected.
            List<int> ids = new List<int>(ConfigWorkbenchFoundry.Table.Keys);
            ids.Sort();
            foreach (int id in ids)
            {
                if (ConfigWorkbenchFoundry.getPartIndex(id) != partIndex)
                {
                    continue;
                }
                Button row = Instantiate(RecipeTemplate);
                row.transform.SetParent(RecipeListContent, false);
                row.gameObject.SetActive(true);
                // A local copy per iteration, so each row's listener selects its own recipe.
                int recipeId = id;
                row.onClick.AddListener(() => SelectRecipe(recipeId));
                recipeRows[id] = row;
                if (CurRecipeId == 0)
                {
                    CurRecipeId = id;
                }
            }
            OnRefreshUI();
        }

        public void SelectRecipe(int id)
        {
            CurRecipeId = id;
            OnRefreshUI();
        }

        public static bool IsUnlocked(int id)
        {
            // A recipe with unlock item 0 needs no unlocking; any other counts as unlocked once
            // the world state's list holds its id.
            return ConfigWorkbenchFoundry.getUnlockItem(id) == 0
                || WorldStates.CurrentState().GetWorkbenchFoundryLockedIds().Contains(id);
        }

        /// <summary>
        /// Redraws the rows and the selected recipe from the backpack's current counts; the bag
        /// calls this whenever its items change while the screen is open.
        /// </summary>
        public void OnRefreshUI()
        {
            foreach (KeyValuePair<int, Button> pair in recipeRows)
            {
                int craftItem = ConfigWorkbenchFoundry.getCraftItem(pair.Key);
                string name = Config.GetLangText(ConfigItem.getName(craftItem));
                Text nameText = pair.Value.transform.Find("Name").GetComponent<Text>();
                nameText.text = name;
                // Recipes still to be unlocked are listed greyed out.
                nameText.color = IsUnlocked(pair.Key) ? Color.white : Color.grey;
                pair.Value.transform.Find("Icon").GetComponent<Image>().sprite = CustomResources.Load<Sprite>(ConfigItem.getDropTexture(craftItem));
            }

            int id = CurRecipeId;
            // With no selection or an id missing from the table, crafting is disabled and the
            // unlock node hidden, while the detail fields keep what they last showed.
            if (id == 0 || !ConfigWorkbenchFoundry.Table.ContainsKey(id))
            {
                CraftButton.interactable = false;
                UnlockNode.SetActive(false);
                return;
            }
            int itemId = ConfigWorkbenchFoundry.getCraftItem(id);
            CraftItemIcon.sprite = CustomResources.Load<Sprite>(ConfigItem.getDropTexture(itemId));
            CraftItemName.text = Config.GetLangText(ConfigItem.getName(itemId)) + " x" + ConfigWorkbenchFoundry.getCraftNum(id);
            TipsText.text = Config.GetLangText(ConfigWorkbenchFoundry.getTips(id));
            IntroduceText.text = Config.GetLangText(ConfigWorkbenchFoundry.getIntroduce(id));

            int[] materials = ConfigWorkbenchFoundry.getMaterialMain(id);
            int[] nums = ConfigWorkbenchFoundry.getMainNum(id);
            bool hasAll = true;
            // Loops over the UI slots, not the materials: a slot is used only when both arrays
            // reach it and its material id is nonzero. With materials {3, 0, 7}, nums {2, 1, 4}
            // and four slots, slots 0 and 2 are shown and 1 and 3 hidden.
            for (int i = 0; i < MaterialIcons.Length; i++)
            {
                bool used = i < materials.Length && i < nums.Length && materials[i] != 0;
                MaterialIcons[i].gameObject.SetActive(used);
                MaterialTexts[i].gameObject.SetActive(used);
                if (!used)
                {
                    continue;
                }
                // Counts are summed from bag 0, the same bag OnClickUnlock and OnClickCraft spend
                // from.
                int has = BaseBag.GetItemCountSum(0, materials[i]);
                MaterialIcons[i].sprite = CustomResources.Load<Sprite>(ConfigItem.getDropTexture(materials[i]));
                MaterialTexts[i].text = has + "/" + nums[i];
                MaterialTexts[i].color = has >= nums[i] ? Color.green : Color.red;
                if (has < nums[i])
                {
                    hasAll = false;
                }
            }

            bool unlocked = IsUnlocked(id);
            UnlockNode.SetActive(!unlocked);
            if (!unlocked)
            {
                int unlockItem = ConfigWorkbenchFoundry.getUnlockItem(id);
                int need = ConfigWorkbenchFoundry.getUnlockItemNumber(id);
                int has = BaseBag.GetItemCountSum(0, unlockItem);
                UnlockItemIcon.sprite = CustomResources.Load<Sprite>(ConfigItem.getDropTexture(unlockItem));
                UnlockItemText.text = has + "/" + need;
                UnlockItemText.color = has >= need ? Color.green : Color.red;
                UnlockButton.interactable = has >= need;
            }
            // Crafting needs both the unlock and every shown material in stock; counts of 5/4 and
            // 3/4 leave the button off.
            CraftButton.interactable = unlocked && hasAll;
        }

        public void OnClickUnlock()
        {
            int id = CurRecipeId;
            // The checks are repeated rather than trusting the button state, so a click with too
            // few items spends nothing.
            if (id == 0 || IsUnlocked(id))
            {
                return;
            }
            int unlockItem = ConfigWorkbenchFoundry.getUnlockItem(id);
            int need = ConfigWorkbenchFoundry.getUnlockItemNumber(id);
            if (BaseBag.GetItemCountSum(0, unlockItem) < need)
            {
                return;
            }
            Config.SoundsPublicScript.ButtonClick.Play();
            BaseBag.DeleteItemByCount(0, unlockItem, need);
            // The items are removed before the id is recorded; the refresh then shows the row in
            // white and hides the unlock node.
            WorldStates.CurrentState().AddWorkbenchFoundryLockedIds(id);
            OnRefreshUI();
        }

        /// <summary>
        /// Spends the main materials and puts the result in the backpack; what does not fit is
        /// dropped at the player's feet.
        /// </summary>
        public void OnClickCraft()
        {
            int id = CurRecipeId;
            if (id == 0 || !IsUnlocked(id))
            {
                return;
            }
            int[] materials = ConfigWorkbenchFoundry.getMaterialMain(id);
            int[] nums = ConfigWorkbenchFoundry.getMainNum(id);
            // Both loops cover only the indexes the two arrays share, and zero material ids are
            // skipped when checking and when spending.
            int count = Mathf.Min(materials.Length, nums.Length);
            // Every material is checked before any is deleted, so a shortfall leaves the backpack
            // untouched.
            for (int i = 0; i < count; i++)
            {
                if (materials[i] != 0 && BaseBag.GetItemCountSum(0, materials[i]) < nums[i])
                {
                    return;
                }
            }
            Config.SoundsPublicScript.ButtonClick.Play();
            for (int i = 0; i < count; i++)
            {
                if (materials[i] != 0)
                {
                    BaseBag.DeleteItemByCount(0, materials[i], nums[i]);
                }
            }
            int itemId = ConfigWorkbenchFoundry.getCraftItem(id);
            int itemNum = ConfigWorkbenchFoundry.getCraftNum(id);
            ItemData item = new ItemData(itemId, itemNum);
            BagInfo bag = Config.BagInfoScript;
            // When AddNewItem returns false, item as it stands after the call is dropped at the
            // player's position.
            if (!BaseBag.AddNewItem(bag.Id, ref item, bag.MaxBagCount, bag.buttonPath, true))
            {
                Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
            }
            // The achievement is credited with the full CraftNum, whether the items went into the
            // bag or onto the ground.
            Achievement.SetAchievement(itemId, AchievementType.CraftItem, itemNum);
            OnRefreshUI();
        }
    }
}
