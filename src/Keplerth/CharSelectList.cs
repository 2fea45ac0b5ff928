/*
 * Builds the character-selection row from the saved player states. Buttons are pooled in CharList
 * and new ones are instantiated only when there are more states than pooled buttons. ReFreshList
 * resets the row's position and width, hides every pooled button, refills them in list order, then
 * widens the content to fit the count. The last filled button is switched on and clicked, and the
 * Next button is disabled when there are no states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class CharSelectList : MonoBehaviour
    {
        /// <summary>
        /// Buttons are hidden rather than destroyed, so later refreshes reuse them in the same
        /// order.
        /// </summary>
        private List<GameObject> CharList = new List<GameObject>();

        private Vector2 defaultPos = new Vector2(0f, 6f);

        public GameObject SelectCharButton;

		private int charsNumber;

		public Button NextButton;
		private void Start()
        {
            this.ReFreshList();
        }

        public void ReFreshList()
        {
            base.GetComponent<RectTransform>().anchoredPosition = this.defaultPos;
            base.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, base.GetComponent<RectTransform>().sizeDelta.y);
            if (this.CharList.Count != 0)
            {
                foreach (GameObject gameObject in this.CharList)
                {
                    gameObject.SetActive(false);
                }
            }
            this.LoadData();
        }

        private void LoadData()
        {
            this.SetItems();
            this.SetListUI();
        }

        private void SetItems()
        {
            List<KeyValuePair<int, PlayerState>> list = PlayerStates.AllState();
            int index = 0;
            charsNumber = list.Count;
            int index2 = 0;
            if (list.Count > 0)
            {
				NextButton.interactable = true;
				foreach (KeyValuePair<int, PlayerState> playerState in list)
				{
					GameObject item = null;
					if (index < this.CharList.Count)
					{
						item = this.CharList[index];
						item.SetActive(true);
						index2 = index;
					}
					else
					{
						item = UnityEngine.Object.Instantiate<GameObject>(this.SelectCharButton);
						this.CharList.Add(item);
						index2 = this.CharList.Count - 1;
					}
					this.SetItemInfo(playerState.Value, item);
					index++;
				}
				// index2 ends as the last state's button, so that entry is the one selected; both
				// its toggle and its click handler are driven.
				this.CharList[index2].GetComponent<Toggle>().isOn = true;
				this.CharList[index2].GetComponent<CharItem>().OnLeftClickItem();
			}
			else
			{
				NextButton.interactable = false;
			}
        }

        private void SetItemInfo(PlayerState playerState, GameObject item)
        {
            item.transform.SetParent(base.gameObject.transform);
            CharItem component = item.GetComponent<CharItem>();
            component.InitUI();
            component.SetInfo(playerState);
        }

        private void SetListUI()
        {
            // One extra 190-unit slot (180 button plus 10 gap) is counted beyond the characters,
            // plus 40. For example, 4 characters give 5*190+40 = 990, so the width grows by 160
            // past 830, while 3 give 800 and stay at 0.
            int num = (charsNumber + 1) * 180 + (charsNumber + 1) * 10 + 40;
            if (num > 830)
            {
                base.GetComponent<RectTransform>().sizeDelta = new Vector2((float)(num - 830), base.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                base.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, base.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
    }
}
