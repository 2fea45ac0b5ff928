/*
 * Shows one entry in the in-game guide list, with a task's localized description. InGameGuidance
 * creates it, switches its background on hover, and triggers its Show or Hide animation; the Hide
 * animation also plays the completion sound.
 */
using DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth {
    public class GuidanceItem : MonoBehaviour {
        private ConfigAchievement task;
        public Text taskText;
        public Image Bg;
        public Animator animator;
        public void SetTask(ConfigAchievement _task) {
            task = _task;
            this.SetLang();
        }

        public void SetLang() {
            // Reads the text again from task so the entry follows a language change; SetTask must
            // have run first.
            this.taskText.text = Config.GetLangText(task.Description);
        }

        public void SetMouseIn() {
            this.Bg.enabled = true;
        }

        public void SetMouseOut() {
            this.Bg.enabled = false;
        }

        public void Destroy() {
            Object.Destroy(this.gameObject);
        }

        public void ShowAnim() {
            animator.SetTrigger("Show");
        }

        public void HideAnim() {
            animator.SetTrigger("Hide");
            SoundsPublic.PlaySound(Config.SoundsPublicScript.GuideMissionCompleteSound, 
                this.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }
    }
}
