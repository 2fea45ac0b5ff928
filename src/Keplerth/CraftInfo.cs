/*
 * Rebuilds the category list of a craft table. SetCarftList destroys the existing entries under
 * the toggle group, then creates one toggle for each base id in the table's config. Each toggle is
 * labelled with the localized base name and carries that id on its CraftListItem. The first entry
 * is clicked and switched on, so a category is selected when the list opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class CraftInfo : MonoBehaviour
    {
        public int curChosedIndex = 1;
        /// <summary>
        /// These defaults are replaced by the config's base list on every SetCarftList call.
        /// </summary>
        public int[] handWorkbenchList = new int[] { 1, 2, 3 };

        public GameObject itemsList;
        public GameObject itemBase;
        public ToggleGroup listGroup;

        public GameObject ItemInfo;

        public GameObject CraftTips;

        public int curMaterialMainCount;
        public bool IsPlacementUIOpen;

        public GameObject[] baseItemButtons;
        public GameObject Player;

        void Start()
        {
        }

        public void SetCarftList(int id)
        {
            // Unity's Destroy takes effect later in the frame, so the old children are still
            // present while the new ones are added.
            for (int i = 0; i < listGroup.transform.childCount; i++)
            {
                Destroy(listGroup.transform.GetChild(i).gameObject);
            }

            DataBase.ConfigCraftTable configCraftTable = DataBase.ConfigCraftTable.get(id);
            handWorkbenchList = configCraftTable.CraftBaseList;
            for (int i = 0; i < handWorkbenchList.Length; i++)
            {
                string itemBaseName = "itemBase" + i;
                GameObject itemTemp = GameObject.Find("GlobalUI/Bag/Craft/ItemsList/Scroll View/Viewport/Content/" + itemBaseName);

                // Each entry is a fresh copy of itemBase. It is parented to the toggle group with
                // unit scale and zero local position, so its layout is left to the parent.
                itemTemp = Instantiate(itemBase);
                itemTemp.name = itemBaseName;
                itemTemp.transform.SetParent(listGroup.transform);
                itemTemp.transform.localScale = Vector3.one;
                itemTemp.transform.localPosition = Vector3.zero;
                itemTemp.GetComponent<Toggle>().group = listGroup;
                itemTemp.GetComponentInChildren<Text>().text = Config.GetLangText(DataBase.ConfigCraftBase.getName(handWorkbenchList[i]));
                itemTemp.GetComponent<CraftListItem>().index = handWorkbenchList[i];

                // Only the first entry is clicked and turned on, which makes it the selected
                // category.
                if (i == 0)
                {
                    itemTemp.GetComponent<CraftListItem>().OnClick();
                    itemTemp.GetComponent<Toggle>().isOn = true;
                }
            }
        }
    }
}
