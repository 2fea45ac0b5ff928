/*
 * Shows the saved worlds as a list of selectable buttons and keeps those button objects in a pool
 * between refreshes. ReFreshList resets the content position and hides every pooled button.
 * SetItems then reuses or creates one button per loaded world state and selects the last one.
 * SetListUI widens the content node to fit the number of worlds.
 */
using System.Collections.Generic;
using DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class MapSelectList : MonoBehaviour
    {
        List<GameObject> MapList = new List<GameObject>();
        int mapNumber;
        Vector2 defaultPos = new Vector2(0, -3);
        public GameObject SelectMapButton;
        public GameObject MapSelectListNode;

        public Button StartButton;

        void Start()
        {
            ReFreshList();
        }

        public void ReFreshList()
        {
            MapSelectListNode.GetComponent<RectTransform>().anchoredPosition=defaultPos;
            if (MapList.Count > 0)
            {
                foreach (GameObject g in MapList)
                {
                    // Hidden buttons stay in MapList; if fewer worlds load than before, the extra
                    // buttons stay hidden.
                    g.SetActive(false);
                }
            }

            LoadData();
        }

        private void LoadData()
        {
            SetItems();
            SetListUI();
        }

        private void SetItems()
        {
            List<KeyValuePair<int, WorldState>> thisMapStates = WorldStates.LoadStates();
            int listIndex = 0;
            // SetListUI reads mapNumber, so it must run after this assignment.
            this.mapNumber = thisMapStates.Count;
            if (thisMapStates.Count > 0)
            {
                StartButton.interactable = true;
                for (int index = 0; index < thisMapStates.Count; index++)
                {
                    GameObject item = null;
                    // Pooled buttons are reused by position first, and a new button is
                    // instantiated only once the pool runs out.
                    if (listIndex < MapList.Count)
                    {
                        item = MapList[listIndex];
                        item.SetActive(true);
                    }
                    else
                    {
                        item = Instantiate(SelectMapButton);
                        MapList.Add(item);
                    }

                    SetItemInfo(MapSelectListNode.transform, thisMapStates[index].Value, item);
                    listIndex++;
                    // The last world gets its toggle turned on and its click handler run, so a
                    // world is selected after each refresh.
                    if (index == thisMapStates.Count - 1)
                    {
                        item.GetComponent<Toggle>().isOn = true;
                        item.GetComponent<MapItem>().OnLeftClickItem();
                    }
                }
            }
            else
            {
                // With no saved worlds there is nothing to select, so starting is blocked.
                StartButton.interactable = false;
            }
        }

        private void SetItemInfo(Transform fatherNode, WorldState worldState, GameObject item)
        {
            item.transform.SetParent(fatherNode);
            var modelItem = item.GetComponent<MapItem>();
            modelItem.InitUI();
            modelItem.SetInfo(worldState);
        }

        private void SetListUI()
        {
            const float widthPerItem = 180+10;
            // With 5 maps, width is 6 * 190 + 40 = 1180, so sizeDelta.x becomes 350; with 3 maps,
            // width is 800, which leaves 0.
            float width = ((float)mapNumber+1) * widthPerItem+40;
            if (width > 830)
            {
                MapSelectListNode.GetComponent<RectTransform>().sizeDelta = new Vector2(width-830,
                    GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                MapSelectListNode.GetComponent<RectTransform>().sizeDelta = new Vector2(0,
                    GetComponent<RectTransform>().sizeDelta.y);
            }
        }
    }
}
