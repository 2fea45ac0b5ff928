/*
 * Runs the achievement window, which has a world clue tab and an achievement tab. Each time the
 * window is enabled, it rebuilds both grids from Achievement's data lists, pads them with empty
 * cells, and counts the unread entries that drive the tab badges. Cells call ReadWorldClue or
 * ReadNewAchievement when hovered; these lower the counts and hide the menu button's badge through
 * AchievementButton.instance once both reach zero. This class and WorldClueItem share
 * lastSelectWorldClueItem so that one clue stays selected and shown in the detail area.
 */
using DataBase;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth {
    public class AchievementUI : MonoBehaviour {
        [Header("AchievementUI")]
        public GameObject AchievementUIOnBtn;
        public GameObject AchievementUIOffBtn;
        [Header("Toggle")]
        public Text WorldToggleText;
        public Text AchievementToggleText;
        public Toggle WorldToggle;
        public Toggle AchievementToggle;
        public GameObject WorldNew;
        public GameObject AchievementNew;
        [Header("Panel")]
        public GameObject WorldPanel;
        public GameObject AchievementPanel;
        public GameObject WorldContent;
        public GameObject AchievementContent;
        [Header("WorldContent")]
        public Text WorldTitleText;
        public Image WorldImage;
        public Text WorldDesc;
        public GameObject WorldClueItemPrefeb;
        /// <summary>
        /// Sets the smallest number of clue cells shown; blank cells fill the grid up to this
        /// count.
        /// </summary>
        const int minClueNum = 50;
        public WorldClueItem lastSelectWorldClueItem;
        /// <summary>
        /// Counts unread clues; it is reset on each rebuild and lowered by ReadWorldClue.
        /// </summary>
        int NewWorldClueNum = 0;
        [Header("Achievement")]
        public GameObject AchievementItemPrefeb;
        /// <summary>
        /// Sets the smallest number of achievement cells shown, with blanks filling the rest.
        /// </summary>
        const int minAchievementNum = 108;
        int NewAchievementNum = 0;

        private void OnEnable() {
            WorldToggleText.text = Config.GetLangText("UIStartGame80");
            AchievementToggleText.text = Config.GetLangText("UIStartGame81");
            // Keeps both tabs from being on at once when the window opens.
            if (WorldToggle.isOn) {
                AchievementToggle.isOn = false;
            }
            UpdateWorldCluePanel();
            UpdateAchievementPanel();
        }

        /// <summary>
        /// 更新世界线索面板
        /// </summary>
        private void UpdateWorldCluePanel() {
            this.lastSelectWorldClueItem = null;
            this.NewWorldClueNum = 0;
            WorldClueItem[] itemsFather = this.WorldContent.GetComponentsInChildren<WorldClueItem>();
            // Old cells are removed before rebuilding; Object.Destroy takes effect at the end of
            // the frame, so they are still children while the new cells are added.
            foreach (var item in itemsFather) {
                if (item.gameObject.activeSelf)
                    Object.Destroy(item.gameObject);
            }
            List<WorldClueData> worldClueList = Achievement.GetWorldClueDataList();
            foreach (var worldClue in worldClueList) {
                GameObject obj = Object.Instantiate(this.WorldClueItemPrefeb);
                obj.SetActive(true);
                obj.transform.SetParent(this.WorldContent.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                WorldClueItem worldClueItem = obj.GetComponent<WorldClueItem>();
                worldClueItem.SetData(worldClue);
                // The first clue in the list becomes the selected one.
                if (this.lastSelectWorldClueItem == null) {
                    this.lastSelectWorldClueItem = worldClueItem;
                }
                if (!worldClue.IsRead) {
                    this.NewWorldClueNum++;
                }
            }
            // Rounds up to the next multiple of 5, always adding a row even when the count is
            // already a multiple: 12 clues give 15 and 15 give 20. The result is then raised to at
            // least 50.
            int val = (worldClueList.Count / 5 + 1) * 5;
            if (val <  minClueNum) {
                val = minClueNum;
            }
            // Gives the number of blank padding cells; for example, 12 clues need 50 - 12 = 38.
            int lackCount = val - worldClueList.Count;
            for (int i = 0; i < lackCount; i++) {
                GameObject obj = Object.Instantiate(this.WorldClueItemPrefeb);
                obj.SetActive(true);
                obj.transform.SetParent(this.WorldContent.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                WorldClueItem worldClueItem = obj.GetComponent<WorldClueItem>();
                worldClueItem.SetData(null);
            }
            // With no clues, the detail area is cleared instead.
            if (this.lastSelectWorldClueItem != null) {
                this.lastSelectWorldClueItem.Select();
            }else {
                ShowWorldClue(null);
            }
            WorldNew.SetActive(NewWorldClueNum > 0);
        }

        public void UpdateAchievementPanel() {
            this.NewAchievementNum = 0;
            AchievementItem[] itemsFather = this.AchievementContent.GetComponentsInChildren<AchievementItem>();
            foreach(var item in itemsFather) {
                if (item.gameObject.activeSelf)
                    Object.Destroy(item.gameObject);
            }
            List<AchievementData> achievementList = Achievement.GetAchievementDataList();
            foreach (AchievementData achievement in achievementList) {
                GameObject obj = Object.Instantiate(this.AchievementItemPrefeb);
                obj.SetActive(true);
                obj.transform.SetParent(this.AchievementContent.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                AchievementItem achievementItem = obj.GetComponent<AchievementItem>();
                achievementItem.SetData(achievement);
                if (!achievement.IsRead) {
                    this.NewAchievementNum++;
                }
            }
            // Uses the same padding as the clue grid, with rows of 12 and a floor of 108: 100
            // achievements give 108, and 110 give 120.
            int val = (achievementList.Count / 12 + 1) * 12; if (val < minAchievementNum) {
                val = minAchievementNum;
            }
            int lackCount = val - achievementList.Count;
            for (int i = 0; i < lackCount; i++) {
                GameObject obj = Object.Instantiate(this.AchievementItemPrefeb);
                obj.SetActive(true);
                obj.transform.SetParent(this.AchievementContent.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                AchievementItem achievementItem = obj.GetComponent<AchievementItem>();
                achievementItem.SetData(null);
            }
            AchievementNew.SetActive(NewAchievementNum > 0);
        }

        public void OnValueChanged() {
            if (this.WorldToggle.isOn) {
                this.WorldPanel.SetActive(true);
                this.AchievementPanel.SetActive(false);
            } else {
                this.WorldPanel.SetActive(false);
                this.AchievementPanel.SetActive(true);
            }
        }

        public void ClickAchievementButton() {
            // Makes the menu button toggle the window open and closed.
            if (this.gameObject.activeSelf) {
                this.CloseUI();
            }else {
                this.ShowUI();
            }
        }

        public void ShowUI() {
            // Other windows are closed first, and MouseManager.UiState then records this window as
            // the open one.
            UIManager.CloseAllUI();
            this.gameObject.SetActive(true);
            MouseManager.UiState = UIState.AchievementUIOpen;
            AchievementUIOnBtn.SetActive(true);
            AchievementUIOffBtn.SetActive(false);
        }
        public void CloseUI() {
            this.gameObject.SetActive(false);
            MouseManager.UiState = UIState.None;
            AchievementUIOnBtn.SetActive(false);
            AchievementUIOffBtn.SetActive(true);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public void ShowWorldClue(WorldClueData data) {
            if (data != null) {
                ConfigWorldClue configWorldClue = ConfigWorldClue.get(data.Id);
                this.WorldTitleText.text = Config.GetLangText(configWorldClue.Name);
                this.WorldImage.gameObject.SetActive(true);
                Sprite sprite = CustomResources.Load<Sprite>(configWorldClue.Image);
                this.WorldImage.sprite = sprite;
                // Sizes the image to the sprite's own pixel rect.
                this.WorldImage.rectTransform.sizeDelta = new Vector2(sprite.rect.width,sprite.rect.height);
                // Regex.Unescape turns escape sequences in the localized text, such as \n, into
                // real characters.
                this.WorldDesc.text = Regex.Unescape(Config.GetLangText(configWorldClue.Description));
            } else {
                this.WorldTitleText.text = "";
                this.WorldImage.gameObject.SetActive(false);
                this.WorldDesc.text = "";           
            }
        }

        public void ReadWorldClue(WorldClueData data) {
            // The IsRead check keeps a clue from being counted down twice.
            if (!data.IsRead) {
                data.IsRead = true;
                Achievement.ReadWorldClue(data.Id);
                this.NewWorldClueNum--;
                this.WorldNew.SetActive(this.NewWorldClueNum > 0);
                ShowAchievementButtonNew();
            }
        }

        public void ReadNewAchievement(AchievementData data) {
            // Does not check IsRead itself; AchievementItem only calls this for unread data after
            // setting the flag.
            this.NewAchievementNum--;
            this.AchievementNew.SetActive(NewAchievementNum > 0);
            Achievement.ReadAchievementData(data.Id);
            ShowAchievementButtonNew();
        }

        private void ShowAchievementButtonNew() {
            // Only hides the button badge; showing it again is left to AchievementButton.ShowNew.
            if(this.NewWorldClueNum == 0 && NewAchievementNum == 0) {
                AchievementButton.instance.New.SetActive(false);
            }
        }
    }
}
