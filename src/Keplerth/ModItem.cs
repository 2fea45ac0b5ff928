/*
 * Represents one language entry on the mod screen. Clicking it fills the shared language detail
 * panel. LoadItem switches the game's language either to the default set or to the Language.txt
 * found in this Workshop item's install folder. When the item is not installed yet, LoadItem
 * starts a Steam download or leaves one running, and the DownloadItemResult_t callback registered
 * in Start loads the language once Steam reports the download done. Selection is tracked in a
 * static field that all entries share.
 */
using Steamworks;
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class ModItem : ModItemInfo
    {
        public GameObject SelectImg;
        public GameObject CheckedImg;

        public PublishedFileId_t PublishedFileId;
        CallResult<DownloadItemResult_t> DownloadItemResult_t;
        Callback<DownloadItemResult_t> m_DownloadItemCallback;

        public bool IsDefaultItem;
        public static ModItem LastCheckedItem = null;
        public static ModItem LastSelectedItem = null;

        void Start()
        {
            DownloadItemResult_t = CallResult<DownloadItemResult_t>.Create(OnDownloadItemResult);
            // Steam broadcasts this callback for every finished download, so only results matching
            // this item's PublishedFileId are handled.
            m_DownloadItemCallback = Callback<DownloadItemResult_t>.Create(p =>
            {
                if (p.m_nPublishedFileId == PublishedFileId)
                {
                    OnDownloadItemResult(p, false);
                }
            });
        }
        public string GetWorkShopPage()
        {
            return "https://steamcommunity.com/sharedfiles/filedetails/?id=" + this.PublishedFileId.m_PublishedFileId + "&searchtext=";
        }

        public void ClickItem()
        {
            // After this entry is marked selected, the select button is enabled only when this
            // entry is not already the checked one.
            SetLastSelectedItem();
            //刷新底部按钮
            ModManager.SelectBtn.GetComponent<Button>().interactable = !CheckedImg.activeSelf;

            //刷新右侧信息
            if (IsDefaultItem)
            {
                // The default entry fills the panel from localized texts and hides both Workshop
                // buttons.
                ModManager.LanguageTitleText.text = Config.GetLangText("WorkShop7");
                ModManager.LanguageDescriptionText.text = Regex.Unescape(Config.GetLangText("WorkShop8"));
                ModManager.LanguageAuthorNode.SetActive(true);
                ModManager.LanguageAuthorText.text = Config.GetLangText("WorkShop16") + Config.GetLangText("WorkShop11");
                ModManager.LanguageLinkNode.SetActive(true);
                ModManager.LanguageLink.text = "https://steamcommunity.com/app/747200/workshop/";
                ModManager.LanguageUnsubscribeButton.gameObject.SetActive(false);
                ModManager.LanguageWorkshopPageButton.gameObject.SetActive(false);
            }
            else if (isLocalMod)
            {
                // A local mod only hides the Workshop buttons. The title, description and other
                // fields keep whatever was shown before.
                ModManager.LanguageUnsubscribeButton.gameObject.SetActive(false);
                ModManager.LanguageWorkshopPageButton.gameObject.SetActive(false);
            }
            else
            {
                ModManager.LanguageUnsubscribeButton.gameObject.SetActive(true);
                ModManager.LanguageWorkshopPageButton.gameObject.SetActive(true);
                ModManager.LanguageTitleText.text = this.titleText;

                if (versionText == "")
                {
                    ModManager.LanguageVersionNode.SetActive(false);
                }
                else
                {
                    ModManager.LanguageVersion.text = Config.GetLangText("WorkShop15");
                    ModManager.LanguageVersionText.text = versionText;
                    ModManager.LanguageVersionNode.SetActive(true);
                }

                if (URLText == "")
                {
                    ModManager.LanguageLinkNode.SetActive(false);
                }
                else
                {
                    ModManager.LanguageLink.text = URLText;
                    ModManager.LanguageLinkNode.SetActive(true);
                }

                if (AuthorText == "")
                {
                    ModManager.LanguageAuthorNode.SetActive(false);
                }
                else
                {
                    ModManager.LanguageAuthor.text = Config.GetLangText("WorkShop16");
                    ModManager.LanguageAuthorText.text = AuthorText;
                    ModManager.LanguageAuthorNode.SetActive(true);
                }

                string aha = descriptionText;
                aha = Regex.Unescape(aha);
                ModManager.LanguageDescriptionText.text = aha;

                ModManager.curWorkShopPageUrl = GetWorkShopPage();
            }
            StartCoroutine(RefreshLanguageInfo());
        }

        public void SetLastSelectedItem()
        {
            // Only SelectImg moves between entries; CheckedImg is not touched here.
            if (LastSelectedItem != null)
            {
                LastSelectedItem.SelectImg.SetActive(false);
            }
            LastSelectedItem = this;

            SelectImg.SetActive(true);
        }

        IEnumerator RefreshLanguageInfo()
        {
            //有时候不刷新  Unity界面布局不会立即刷新
            yield return null;
            ModManager.LanguageInfoNode.SetActive(false);
            ModManager.LanguageInfoNode.SetActive(true);
        }

        public void LoadItem()
        {
            // The ModLanguage preference is set to 0 before any branch runs, including the
            // branches that load nothing yet.
            PlayerPrefs.SetInt("ModLanguage", 0);
            if (IsDefaultItem)
            {
                Config.LoadDefaultLang();
                return;
            }
            //  https://partner.steamgames.com/doc/api/ISteamUGC#EItemState

            uint state = SteamUGC.GetItemState(PublishedFileId);

            //EItemState_Installed 安装
            if ((state & (uint)EItemState.k_EItemStateInstalled) == (uint)EItemState.k_EItemStateInstalled)
            {
                // The installed state is checked first, so an installed item that also needs an
                // update loads its installed files without starting a download.
                SetLanguage(PublishedFileId);
                return;
            }

            //EItemState_Downloading 下载中
            if ((state & (uint)EItemState.k_EItemStateDownloading) == (uint)EItemState.k_EItemStateDownloading)
            {
                // Nothing is loaded while the download runs; the callback from Start loads the
                // language when Steam finishes.
                UInt64 punBytesDownloaded, punBytesTotal;
                SteamUGC.GetItemDownloadInfo(PublishedFileId, out punBytesDownloaded, out punBytesTotal);
                return;
            }

            //EItemState_NeedsUpdate 需要下载
            if ((state & (uint)EItemState.k_EItemStateNeedsUpdate) == (uint)EItemState.k_EItemStateNeedsUpdate)
            {
                // Starts a normal-priority download, and its completion arrives through the
                // callback registered in Start.
                SteamUGC.DownloadItem(PublishedFileId, false);
            }
        }

        /// <summary>
        /// Loads whatever is installed for the reported id. SetLanguage does nothing when Steam
        /// returns no install info for that id.
        /// </summary>
        void OnDownloadItemResult(DownloadItemResult_t pCallback, bool bIOFailure)
        {
            SetLanguage(pCallback.m_nPublishedFileId);
        }
        static void SetLanguage(PublishedFileId_t publishedFileId)
        {
            UInt64 punSizeOnDisk;
            string pchFolder;
            UInt32 cchFolderSize;
            // 1024 is the largest folder path length Steam may write into pchFolder.
            if (SteamUGC.GetItemInstallInfo(publishedFileId, out punSizeOnDisk, out pchFolder, 1024, out cchFolderSize))
            {
                LoadLanguage(pchFolder);
            }
        }
        /// <summary>
        /// Falls back to Config.DefaultLanguagePath when the folder is missing or holds no
        /// Language.txt. Otherwise it uses the first match from a recursive search and saves the
        /// folder in PlayerPrefs. In every case the language is reset and the dictionary reloaded.
        /// </summary>
        public static void LoadLanguage(string floder)
        {
            string fileName = Config.DefaultLanguagePath;
            if (Directory.Exists(floder))
            {
                string PatternStr = "Language.txt";
                string[] Path = Directory.GetFiles(floder, PatternStr, SearchOption.AllDirectories);

                if (Path.Length > 0)
                {
                    PlayerPrefs.SetString("ModLanuageSelectFloder", floder);
                    fileName = Path[0];
                }
            }

            Config.ResetLanguage(fileName);
            Config.LoadLandDict();
        }
    }
}
