/*
 * Drives the map-marker toggles. It picks between two button sets depending on whether any death
 * marks exist, turns the home marker and the death markers on or off from the toggles, and saves
 * each choice in the current world state. The home marker's position and sprite are passed to its
 * GpsMarkItem through SetMark, and from then on that item tracks the position on screen by itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class GpsMarks : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so only the most recently awakened instance is reachable through it.
        /// </summary>
        public static GpsMarks This;
        public GameObject NormalBtnsList;
        public GameObject HardCoreBtnList;
        public GameObject MarkPerfab;
        public GameObject HomeMark;
        public GameObject DeadMark;
        List<GameObject> DeadMarks = new List<GameObject>();
        public List<Toggle> Btns = new List<Toggle>();
        //0 HomeMark
        public List<Toggle> HardCoreBtns = new List<Toggle>();
        public List<Sprite> ImgList = new List<Sprite>();

        private void Awake()
        {
            This = this;
        }

        private void SetBtnsList()
        {
            // With no death marks, the hard-core list is shown, and it has no death toggle;
            // otherwise the normal list is shown with the death toggle switched on.
            if (DeadMarks.Count == 0)
            {
                NormalBtnsList.SetActive(false);
                HardCoreBtnList.SetActive(true);
                BtnHome().isOn = WorldStates.CurrentState().ShowHomeMark;
                HomeMark.SetActive(WorldStates.CurrentState().ShowHomeMark);
            }
            else
            {
                NormalBtnsList.SetActive(true);
                HardCoreBtnList.SetActive(false);
                BtnDead().isOn = true;
                BtnHome().isOn = WorldStates.CurrentState().ShowHomeMark;
                HomeMark.SetActive(WorldStates.CurrentState().ShowHomeMark);
            }
        }

        Toggle BtnHome()
        {
            // The choice depends on the player's DeadDatas, not on DeadMarks, so the toggle read
            // here follows the character data.
            if (Config.PlayerCharacter.DeadDatas.Count == 0)
            {
                return HardCoreBtns[0];
            }
            return Btns[0];
        }

        Toggle BtnDead()
        {
            // Btns needs at least five entries, because the death toggle is the fifth.
            return Btns[4];
        }

        /// <summary>
        /// HomeMark
        /// </summary>
        public void OnClickHomeMarkBtn()
        {
            HomeMark.SetActive(BtnHome().isOn);
            WorldStates.CurrentState().ShowHomeMark = BtnHome().isOn;
            // The revive position is sent again on every click, so the home marker follows a
            // changed revive point even when the click hides it.
            SetMark(HomeMark, 0, Config.PlayerCharacter.RelivePosX, Config.PlayerCharacter.RelivePosY);
        }

        public void OnClickDeadMarkBtn()
        {
            if (BtnDead().isOn)
            {
                foreach (var item in DeadMarks)
                {
                    item.SetActive(true);
                }
            }
            else
            {
                foreach (var item in DeadMarks)
                {
                    item.SetActive(false);
                }
            }
            WorldStates.CurrentState().ShowDeadMark = BtnDead().isOn;
        }

        void SetMark(GameObject mark, int index, float x, float y)
        {
            MarkInfo markInfo = new MarkInfo();
            markInfo.Pos.x = x;
            markInfo.Pos.y = y;
            // index selects the sprite from ImgList and must be within its range; the home marker
            // uses 0.
            markInfo.Img = ImgList[index];
            markInfo.IsShow = true;
            mark.GetComponent<GpsMarkItem>().SetMarkInfo(markInfo);
        }

        public void OnClickMarkBtn(int index)
        {

        }
    }
}
