/*
 * Drives the achievement menu button. Once a second it asks Achievement to check for newly
 * completed achievements. It shows the New badge when any world clue or achievement is unread.
 * When PlayRefresh is called, it plays a refresh animation with a random pickup sound. The static
 * instance lets other scripts, such as AchievementUI and AchievementTip, reach it directly.
 */
using Keplerth;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Keplerth {
    public class AchievementButton : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler {
        public GameObject New;
        public Animator anim;

        public static AchievementButton instance;

        void Awake() {
            InvokeRepeating("CheckNewAchievementDone", 1, 1);
            instance = this;
        }
        void Start() {
            ShowNew();
        }

        public void CheckNewAchievementDone() {
            Achievement.CheckNewAchievementDone();
        }

        public void ShowNew() {
            bool hasNew = Achievement.HasNewWorldClueUnread() || Achievement.HasNewAchievementUnread();
            New.SetActive(hasNew);
        }

        public void PlayRefresh() {
            anim.SetTrigger("Refresh");
            var sounds = Config.SoundsPublicScript.Pickup;
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
            // be picked.
            SoundsPublic.PlaySound(sounds[Random.Range(0, sounds.Length)],
                this.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }


        public void OnPointerEnter(PointerEventData eventData) {
            Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().PortalTipShowInfo(Config.GetLangText("UIStartGame97"));
        }

        public void OnPointerExit(PointerEventData eventData) {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
