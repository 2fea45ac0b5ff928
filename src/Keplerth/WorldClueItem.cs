/*
 * Represents one cell in the world clue grid of AchievementUI. It tracks whether it is the
 * selected clue and whether the pointer is over it, and picks one of four background sprites from
 * these two flags. Clicking a filled cell that is not selected unselects the previous cell through
 * AchievementUI.lastSelectWorldClueItem and shows this clue's details. Hovering shows the shared
 * tooltip and marks an unread clue as read.
 */
using DataBase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth {
    public class WorldClueItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler{
        public AchievementUI achievementUI;
        public Sprite ToggleOnMouseIn;
        public Sprite ToggleOnMouseOut;
        public Sprite ToggleOffMouseIn;
        public Sprite ToggleOffMouseOut;
        public Image Bg;
        public Image Icon;
        public GameObject New;
        private bool isMouseIn = false;
        private WorldClueData data;
        private bool isOn = false;
        public void SetData(WorldClueData _data) {
            data = _data;
            if (data != null) {
                Icon.gameObject.SetActive(true);
                string worldClueImageStr = ConfigWorldClue.getIcon(data.Id);
                Icon.sprite = CustomResources.Load<Sprite>(worldClueImageStr);
                New.SetActive(!data.IsRead);
            } else {
                Icon.gameObject.SetActive(false);
                New.SetActive(false);
            }
        }

        public void Select() {
            isOn = true;
            if (isMouseIn) {
                this.Bg.sprite = ToggleOnMouseIn;
            } else {
                this.Bg.sprite = ToggleOnMouseOut;
            }
            // For a null clue, ShowWorldClue clears the detail area.
            this.achievementUI.ShowWorldClue(data);
        }
        public void UnSelect() {
            isOn = false;
            if (isMouseIn) {
                this.Bg.sprite = ToggleOffMouseIn;
            } else {
                this.Bg.sprite = ToggleOffMouseOut;
            }
        }

        public void OnClick() {
            // Empty padding cells and the cell that is already selected ignore clicks.
            if (data == null || achievementUI.lastSelectWorldClueItem == this)
                return;
            // The bool test on a UnityEngine.Object also treats a destroyed cell as absent, such
            // as one left over from an earlier rebuild.
            if (achievementUI.lastSelectWorldClueItem) {
                achievementUI.lastSelectWorldClueItem.UnSelect();
            }
            achievementUI.lastSelectWorldClueItem = this;
            achievementUI.lastSelectWorldClueItem.Select();
        }


        public void OnPointerEnter(PointerEventData eventData) {
            if (isOn) {
                this.Bg.sprite = ToggleOnMouseIn;
            } else {
                this.Bg.sprite = ToggleOffMouseIn;
            }
            isMouseIn = true;
            if (data != null) {
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().WorldClueShowInfo(data.Id);
                if (!data.IsRead) {
                    // Only the badge is hidden here; ReadWorldClue updates the data, the counters
                    // and the tab badges.
                    this.New.SetActive(false);
                    this.achievementUI.ReadWorldClue(data);
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (isOn) {
                this.Bg.sprite = ToggleOnMouseOut;
            } else {
                this.Bg.sprite = ToggleOffMouseOut;
            }
            isMouseIn = false;
            // Leaving the cell always hides the tooltip, even for an empty cell.
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
