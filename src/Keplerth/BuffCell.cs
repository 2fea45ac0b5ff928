/*
 * Shows one buff slot. BuffManager sets BuffsIndex and calls UpDateCell to load the id, stack
 * count and sprites. Update then redraws the timer every frame from the player's BuffControl list,
 * which is held by reference. Hovering opens the shared tooltip.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Keplerth
{
    public class BuffCell : MonoBehaviour
    {
        public int BuffId;
        public float LeftTime;
        public int BuffsIndex;
        public GameObject Slider;
        public Image SliderBg, ProgressBg, BuffIcon;
        public Text TimeText;
        public GameObject BuffStage;
        public Text OverlayTimes;
        public List<Buff> Buffs;
        private SelectItem shortInfoScript;

        /// <summary>
        /// Static and shared by all cells, so it records the buff whose tooltip any cell last
        /// opened.
        /// </summary>
        private static int showBuffId;

        void Start()
        {
            Buffs = Config.PlayerObj.GetComponent<BuffControl>().Buffs;
            shortInfoScript = Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>();
        }

        void Update()
        {
            // Buffs with MaxTime -1, or with effect type 6, show a full bar and no time text.
            if (Buffs[BuffsIndex].MaxTime == -1 || DataBase.ConfigBuff.getEffectType(Buffs[BuffsIndex].Id) == 6)
            {
                Slider.GetComponent<Slider>().value = 1;
                TimeText.gameObject.SetActive(false);
                return;
            }
            TimeText.gameObject.SetActive(true);
            Slider.GetComponent<Slider>().value = Buffs[BuffsIndex].LeftTime / Buffs[BuffsIndex].MaxTime;

            // At 60 seconds or more, whole minutes rounded down are shown, so 125 gives "2m".
            // Below that, seconds are rounded up, so 4.2 gives "5s".
            if (Buffs[BuffsIndex].LeftTime >= 60)
            {
                TimeText.text = Mathf.FloorToInt(Buffs[BuffsIndex].LeftTime / 60f).ToString() + "m";
            }
            else
            {
                TimeText.text = Mathf.CeilToInt(Buffs[BuffsIndex].LeftTime).ToString() + "s";
            }
        }

        public void UpDateCell()
        {
            // The list reference is fetched again when it is missing or its count differs from the
            // player's current list.
            if (Buffs == null || Buffs.Count != Config.PlayerObj.GetComponent<BuffControl>().Buffs.Count)
            {
                Buffs = Config.PlayerObj.GetComponent<BuffControl>().Buffs;
            }

            BuffId = Buffs[BuffsIndex].Id;
            LeftTime = Buffs[BuffsIndex].LeftTime;

            // Only stacking buffs show the stage badge and count. Otherwise just BuffStage is
            // hidden.
            if (DataBase.ConfigBuff.getMaxOverlayTimes(BuffId) > 1)
            {
                BuffStage.SetActive(true);
                OverlayTimes.gameObject.SetActive(true);
                OverlayTimes.text = Buffs[BuffsIndex].OverlayTimes.ToString();
            }
            else
            {
                BuffStage.SetActive(false);
            }

            string slider = DataBase.ConfigBuff.getBackGround(BuffId);
            string progress = DataBase.ConfigBuff.getTimeProgress(BuffId);
            SliderBg.sprite = CustomResources.Load<Sprite>(slider);
            ProgressBg.sprite = CustomResources.Load<Sprite>(progress);
            string icon = DataBase.ConfigBuff.getIcon(BuffId);
            BuffIcon.sprite = CustomResources.Load<Sprite>(icon);
        }

        public void PlayGetAni()
        {
            // The Animator is enabled before GetBuff fires, and CloseAni disables it again.
            GetComponent<Animator>().enabled = true;
            transform.GetComponent<Animator>().SetTrigger("GetBuff");
        }

        void SetAniTrigger()
        {
            transform.GetComponent<Animator>().SetTrigger("GetBuff");
        }

        public void CloseAni()
        {
            GetComponent<Animator>().enabled = false;
        }

        void OnMouseOver()
        {
            // The tooltip is rebuilt only for a different buff or after it was hidden, not on
            // every OnMouseOver call.
            if (BuffId != showBuffId || !Config.GlobalDataMgr.itemShortInfo.activeSelf)
            {
                showBuffId = BuffId;

                shortInfoScript.BuffShowInfo(BuffId, Buffs[BuffsIndex].OverlayTimes);
            }
        }

        void OnMouseExit()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
