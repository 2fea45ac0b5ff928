/*
 * Represents one cell in the achievement grid. SetData fills the cell with an icon and an unread
 * badge, or blanks it when given null, which AchievementUI uses for padding cells. Hovering a
 * filled cell marks an unread achievement as read, tells AchievementUI so its counters and badges
 * update, and shows the shared tooltip; leaving the cell hides the tooltip.
 */
using DataBase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth {
    public class AchievementItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler {
        private AchievementData data;
        public Image Icon;
        public GameObject New;
        public AchievementUI achievementUI;
        public Sprite LockSprite;


        public void OnPointerEnter(PointerEventData eventData) {
            if (data != null && !data.IsRead) {
                data.IsRead = true;
                New.SetActive(false);
                this.achievementUI.ReadNewAchievement(data);
            }
            if (data != null) {
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().AchievementShowInfo(data);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }


        public void SetData(AchievementData _data) {
            data = _data;
            if (data != null) {
                Icon.gameObject.SetActive(true);
                string achievementImageStr = ConfigAchievement.getImage(data.Id);
                if (!data.IsFinish) {
                    // Inserts the prefix right after the last slash, so a path such as "A/B/icon"
                    // becomes "A/B/Locked-icon"; with no slash LastIndexOf returns -1 and the
                    // prefix goes at the start.
                    achievementImageStr = achievementImageStr.Insert(achievementImageStr.LastIndexOf('/') + 1, "Locked-");
                    Icon.sprite = CustomResources.Load<Sprite>(achievementImageStr);
                    // Falls back to the generic lock sprite when no locked variant of this image
                    // is found.
                    if(Icon.sprite == null) {
                        Icon.sprite = LockSprite;
                    }
                } else {
                    Icon.sprite = CustomResources.Load<Sprite>(achievementImageStr);
                }
                New.SetActive(!data.IsRead);
            } else {
                Icon.gameObject.SetActive(false);
                New.SetActive(false);
            }
        }

    }
}
