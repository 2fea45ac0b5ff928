/*
 * Drives one entry in the function mod list. Clicking it fills the shared ModManager detail panel
 * with this mod's fields and makes it the selected entry, and the selected entry keeps its hover
 * outline. Entries whose toggle is on can be dragged to reorder the list. StartDrag sets the
 * static drag flag, OnMouseOver on the entry under the pointer writes a target index into
 * ModManager.DragToIndex, and EndDrag asks for a list refresh only when a target was set, then
 * clears the drag state. Selection and drag state are static, so all entries share them.
 */
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class ModFunctionItem : ModItemInfo
    {
        public PublishedFileId_t PublishedFileId;
        public int index;
        // 按键
        public Text ButtonName;
        public Color NormalTextColor;
        public Color SelectTextColor;
        public Image TypeImage;
        public Sprite LocaleImage;
        public Sprite CanUseImage;
        public Sprite CanNotUseImage;
        public GameObject OutLine;
        public bool isCoreMods;
        public Toggle toggle;

        //拖动相关
        public static bool isDrag = false;
        public GameObject LineUp;
        public GameObject LineDown;
        /// <summary>
        /// The single entry selected across all instances. CloseOutLine leaves its outline on.
        /// </summary>
        public static ModFunctionItem LastSelectedItem = null;

        void OnEnable()
        {
            LoadButtonInfo();
        }
        void Update()
        {
            // Hides both insertion markers every frame while no drag is running, so markers left
            // on when a drag ends are cleared on the next frame.
            if (!isDrag)
            {
                LineUp.SetActive(false);
                LineDown.SetActive(false);
            }
        }
        public string GetWorkShopPage()
        {
            return "https://steamcommunity.com/sharedfiles/filedetails/?id=" + this.PublishedFileId.m_PublishedFileId + "&searchtext=";
        }
        public void ClickGoWorkShopPage()
        {
            Application.OpenURL(GetWorkShopPage());
        }

        public void onButtonClick()
        {
            ShowPreviewImage();
            //按键
            if ((LastSelectedItem != null))
            {
                LastSelectedItem.OutLine.SetActive(false);
                LastSelectedItem.ButtonName.color = NormalTextColor;
            }
            LastSelectedItem = this;
            OpenOutLine();


            //标题
            if (isCoreMods)
            {
                ModManager.FunctionModsWorkshopPageButton.gameObject.SetActive(false);
                ModManager.FunctionModsUnsubscribeButton.gameObject.SetActive(false);
            }
            else if (isLocalMod)
            {
                ModManager.FunctionModsWorkshopPageButton.gameObject.SetActive(false);
                ModManager.FunctionModsUnsubscribeButton.gameObject.SetActive(false);
            }
            else
            {
                ModManager.FunctionModsWorkshopPageButton.gameObject.SetActive(true);
                ModManager.FunctionModsUnsubscribeButton.gameObject.SetActive(true);
            }
            ModManager.FunctionModsTitleText.text = this.titleText;

            // Each optional field hides its whole node when the string is empty, so a value from
            // the previously clicked entry does not stay visible.
            if (versionText == "")
            {
                ModManager.FunctionModsVersionNode.SetActive(false);
            }
            else
            {
                ModManager.FunctionModsVersion.text = Config.GetLangText("WorkShop15");
                ModManager.FunctionModsVersionText.text = versionText;
                ModManager.FunctionModsVersionNode.SetActive(true);
            }

            if (URLText == "")
            {
                ModManager.FunctionModsLinkNode.SetActive(false);
            }
            else
            {
                ModManager.FunctionModsLink.text = URLText;
                ModManager.FunctionModsLinkNode.SetActive(true);
            }

            if (AuthorText == "")
            {
                ModManager.FunctionModsAuthorNode.SetActive(false);
            }
            else
            {
                ModManager.FunctionModsAuthor.text = Config.GetLangText("WorkShop16");
                ModManager.FunctionModsAuthorText.text = AuthorText;
                ModManager.FunctionModsAuthorNode.SetActive(true);
            }

            string aha = descriptionText;
            // Regex.Unescape turns escape sequences stored in the text, such as \n, into the real
            // characters before they are shown.
            aha = Regex.Unescape(aha);
            ModManager.FunctionModsDescriptionText.text = aha;

            ModManager.curWorkShopPageUrl = GetWorkShopPage();
            
            StartCoroutine(RefreshInfo());
        }
        /// <summary>
        /// Waits one frame, then turns the info panel off and on so Unity rebuilds its layout
        /// around the new texts.
        /// </summary>
        IEnumerator RefreshInfo()
        {
            yield return null;
            ModManager.FunctionModsInfoNode.SetActive(false);
            ModManager.FunctionModsInfoNode.SetActive(true);
        }

        public void EnterOpenOutLine()
        {
            if (isDrag)
                return;
            OpenOutLine();
        }
        public void ExitCloseOutLine()
        {
            if (isDrag)
                return;
            CloseOutLine();
        }
        public void OpenOutLine()
        {
            OutLine.SetActive(true);
            ButtonName.color = SelectTextColor;
        }
        public void CloseOutLine()
        {
            if (LastSelectedItem == this)
                return;
            OutLine.SetActive(false);
            ButtonName.color = NormalTextColor;
        }
        
        /// <summary>
        /// Local mods get the local icon and skip the version check. Any other entry gets the
        /// usable icon only when versionText exactly equals the current game version's name.
        /// </summary>
        public void LoadButtonInfo()
        {
            ButtonName.text = this.titleText;

            if(this.isLocalMod)
            {
                TypeImage.sprite = LocaleImage;
                return;
            }

            if(this.versionText== Config.VersionName[Config.Version])
                TypeImage.sprite = CanUseImage;
            else
                TypeImage.sprite = CanNotUseImage;
        }

        /// <summary>
        /// Copies the preview sprite and scales the size so the height becomes 240 while keeping
        /// the aspect ratio. For example, a 400 by 120 preview gives t = 2 and a size of 800 by
        /// 240.
        /// </summary>
        public void ShowPreviewImage()
        {
            ModManager.FunctionModsPreview.sprite = PreviewImg.sprite;
            float t = 1;
            t = 240 / PreviewImg.rectTransform.sizeDelta.y;
            ModManager.FunctionModsPreview.rectTransform.sizeDelta = PreviewImg.rectTransform.sizeDelta * t;
        }
        public void ClickEnableMod()
        {
            ModManager.ActiveFunctionModListRefresh();
        }


        //排序
        public void StartDrag()
        {
            // Only enabled entries can be dragged. The dragged GameObject is published on
            // ModManager so the hover handlers of other entries can read its index.
            if(toggle.isOn)
            {
                isDrag= true;
                ModManager.DragModItem = gameObject;
            }
        }
        public void EndDrag()
        {
            // DragToIndex is still -1 when the drop lands outside any enabled entry, because
            // OnMouseExit and disabled entries reset it, so in that case the list is not
            // refreshed.
            if(ModManager.DragToIndex != -1)
                ModManager.ActiveFunctionModListRefresh();
            isDrag = false;
            ModManager.DragModItem = null;
            ModManager.DragToIndex = -1;
        }
        void OnMouseOver()
        {
            if (isDrag)
            {
                if (toggle.isOn)
                {
                    Camera camera = Camera.main;
                    Vector3 worldPos = camera.ScreenToWorldPoint(Input.mousePosition);
                    // Compares the pointer with the entry's pivot. At or above the pivot the drop
                    // goes before this entry; below it, the drop goes after.
                    if (worldPos.y >= transform.position.y)
                    {
                        LineUp.SetActive(true);
                        LineDown.SetActive(false);
                        // When the dragged entry sits above this one, the target is one lower.
                        // Dragging index 2 over index 5 gives 4 in the upper half and 5 in the
                        // lower half. Dragging index 7 over index 5 gives 5 and 6.
                        if (ModManager.DragModItem.GetComponent<ModFunctionItem>().index < this.index)
                            ModManager.DragToIndex = index-1;
                        else
                            ModManager.DragToIndex = index;
                    }
                    else
                    {
                        LineUp.SetActive(false);
                        LineDown.SetActive(true);
                        if (ModManager.DragModItem.GetComponent<ModFunctionItem>().index < this.index)
                            ModManager.DragToIndex = index;
                        else
                            ModManager.DragToIndex = index + 1;
                    }
                }
                else
                {
                    // Hovering a disabled entry clears the target, so a disabled entry never
                    // becomes a drop position.
                    ModManager.DragToIndex = -1;
                }
            }
        }

        void OnMouseExit()
        {
            LineUp.SetActive(false);
            LineDown.SetActive(false);
            ModManager.DragToIndex = -1;
        }
    }
}
