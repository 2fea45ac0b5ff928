using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// The mods screen. Its right-hand panels show the entry last clicked in the language list
    /// (ModItem) or the function mod list (ModFunctionItem); every entry reaches this screen
    /// through ModItemInfo.ModManager. The function mod list shows the enabled mods first, in
    /// load order (Workshop.ActiveMods), then the others; ticking an entry or dragging an enabled
    /// one writes the new order back to ActiveMods. Changes to the set of mods apply on the next
    /// start, when Workshop loads them.
    /// </summary>
    public class ModManager : MonoBehaviour
    {
        // Language mods panel
        public GameObject SelectBtn;
        public GameObject LanguageInfoNode;
        public Text LanguageTitleText;
        public Text LanguageDescriptionText;
        public GameObject LanguageVersionNode;
        public Text LanguageVersion;
        public Text LanguageVersionText;
        public GameObject LanguageAuthorNode;
        public Text LanguageAuthor;
        public Text LanguageAuthorText;
        public GameObject LanguageLinkNode;
        public Text LanguageLink;
        public Button LanguageUnsubscribeButton;
        public Button LanguageWorkshopPageButton;

        // Function mods panel
        public GameObject FunctionModsInfoNode;
        public Image FunctionModsPreview;
        public Text FunctionModsTitleText;
        public Text FunctionModsDescriptionText;
        public GameObject FunctionModsVersionNode;
        public Text FunctionModsVersion;
        public Text FunctionModsVersionText;
        public GameObject FunctionModsAuthorNode;
        public Text FunctionModsAuthor;
        public Text FunctionModsAuthorText;
        public GameObject FunctionModsLinkNode;
        public Text FunctionModsLink;
        public Button FunctionModsUnsubscribeButton;
        public Button FunctionModsWorkshopPageButton;

        /// <summary>
        /// Template of one function mod entry, and the list it is copied into.
        /// </summary>
        public ModFunctionItem FunctionModItemTemplate;
        public Transform FunctionModsContent;

        /// <summary>
        /// Workshop page of the entry shown in a panel; the panels' workshop buttons open it.
        /// </summary>
        public string curWorkShopPageUrl = "";

        /// <summary>
        /// The enabled entry being dragged, and the place in the enabled list it would drop at
        /// (-1: no valid target). ModFunctionItem sets both while dragging.
        /// </summary>
        public GameObject DragModItem;
        public int DragToIndex = -1;

        private readonly List<ModFunctionItem> functionModItems = new List<ModFunctionItem>();
        /// <summary>
        /// Set while the list sets its own toggles, so their change events do not refresh again.
        /// </summary>
        private bool isRefreshing;

        void Awake()
        {
            ModItemInfo.ModManager = this;
        }

        void OnEnable()
        {
            ModItemInfo.ModManager = this;
            DragModItem = null;
            DragToIndex = -1;
            if (functionModItems.Count == 0)
            {
                CreateFunctionModItems();
            }
            ShowFunctionModList(Workshop.ActiveMods);
        }

        /// <summary>
        /// One entry per mod Workshop found, ticked when the mod is enabled.
        /// </summary>
        void CreateFunctionModItems()
        {
            isRefreshing = true;
            foreach (KeyValuePair<ulong, WorkshopMod> pair in Workshop.SubscripteMods)
            {
                WorkshopMod mod = pair.Value;
                ModFunctionItem item = Instantiate(FunctionModItemTemplate);
                item.transform.SetParent(FunctionModsContent, false);
                ModAboutInfo about = mod.ModAboutInfo;
                item.ModKey = pair.Key;
                item.PublishedFileId = new PublishedFileId_t(pair.Key);
                item.isLocalMod = mod.IsLoaclMod;
                item.titleText = about != null && about.ModName != null ? about.ModName : pair.Key.ToString();
                item.versionText = about != null && about.TargetVersion != null ? about.TargetVersion : "";
                item.URLText = about != null && about.Url != null ? about.Url : "";
                item.AuthorText = about != null && about.Author != null ? about.Author : "";
                item.descriptionText = about != null && about.Description != null ? about.Description : "";
                item.PreviewImg.sprite = mod.PreviewSprite;
                item.toggle.isOn = Workshop.ActiveMods.Contains(pair.Key);
                item.gameObject.SetActive(true);
                item.LoadButtonInfo();
                functionModItems.Add(item);
            }
            isRefreshing = false;
        }

        /// <summary>
        /// Orders the entries: the enabled ones in the given load order, then the others in the
        /// order Workshop found them. Each entry's index is its place in that list.
        /// </summary>
        void ShowFunctionModList(List<ulong> activeIds)
        {
            List<ModFunctionItem> ordered = new List<ModFunctionItem>();
            foreach (ulong id in activeIds)
            {
                ModFunctionItem item = functionModItems.Find(one => one.ModKey == id);
                if (item != null && !ordered.Contains(item))
                {
                    ordered.Add(item);
                }
            }
            foreach (ModFunctionItem item in functionModItems)
            {
                if (!ordered.Contains(item))
                {
                    ordered.Add(item);
                }
            }

            isRefreshing = true;
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].index = i;
                ordered[i].toggle.isOn = activeIds.Contains(ordered[i].ModKey);
                ordered[i].transform.SetSiblingIndex(i);
            }
            isRefreshing = false;
            functionModItems.Clear();
            functionModItems.AddRange(ordered);
        }

        /// <summary>
        /// Rebuilds the load order from the ticked entries in their shown order, moves the dragged
        /// entry to DragToIndex (counted in the list without it), saves the order and shows it.
        /// Enabled ids whose mod is not installed now keep their place at the end.
        /// </summary>
        public void ActiveFunctionModListRefresh()
        {
            if (isRefreshing)
            {
                return;
            }
            List<ulong> order = new List<ulong>();
            foreach (ModFunctionItem item in functionModItems)
            {
                if (item.toggle.isOn)
                {
                    order.Add(item.ModKey);
                }
            }
            if (DragModItem != null && DragToIndex != -1)
            {
                ulong dragKey = DragModItem.GetComponent<ModFunctionItem>().ModKey;
                if (order.Remove(dragKey))
                {
                    order.Insert(Mathf.Min(Mathf.Max(DragToIndex, 0), order.Count), dragKey);
                }
            }
            List<ulong> activeIds = Workshop.ActiveMods;
            foreach (ulong id in activeIds)
            {
                if (!Workshop.SubscripteMods.ContainsKey(id) && !order.Contains(id))
                {
                    order.Add(id);
                }
            }
            activeIds.Clear();
            activeIds.AddRange(order);
            Workshop.SaveActiveMods();
            ShowFunctionModList(activeIds);
        }

        /// <summary>
        /// Loads the language of the entry selected in the language list and marks it as the one
        /// in use.
        /// </summary>
        public void OnClickSelect()
        {
            ModItem item = ModItem.LastSelectedItem;
            if (item == null)
            {
                return;
            }
            item.LoadItem();
            if (ModItem.LastCheckedItem != null)
            {
                ModItem.LastCheckedItem.CheckedImg.SetActive(false);
            }
            ModItem.LastCheckedItem = item;
            item.CheckedImg.SetActive(true);
            SelectBtn.GetComponent<Button>().interactable = false;
        }

        public void OnClickWorkShopPage()
        {
            Application.OpenURL(curWorkShopPageUrl);
        }
    }
}
