/*
 * A clickable recipe entry in the crafting list. A click selects the recipe index, shows as many
 * main-material buttons as the recipe's first craft cell needs, and sets the tip text, the result
 * image and the count. When hovered it shows a short info panel, which is hidden on mouse exit or
 * when the entry is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Keplerth
{
    public class CraftListItem : MonoBehaviour
    {
        public int index;
        public void OnClick()
        {
            // Items already placed are returned to the bag only when switching to a different
            // recipe. Re-clicking the current one keeps them.
            if (Config.CraftInfoScript.curChosedIndex != index)
            {
                Config.BagInfoScript.PutAllCraftItemsBack();
                Config.BagInfoScript.CraftCellId = 0;
            }
            Config.CraftInfoScript.curChosedIndex = index;
            int[] tmpList = DataBase.ConfigCraftBase.getCraftCellList(index);
            // Only the first craft cell sets the material count, so the recipe's cell list must
            // not be empty. For example, 2 main materials with 4 buttons turns on buttons 0 and 1
            // and hides 2 and 3.
            Config.CraftInfoScript.curMaterialMainCount = DataBase.ConfigCraftCell.getMaterialMain(tmpList[0]).Length;
            for (int i = 0; i < Config.CraftInfoScript.baseItemButtons.Length; i++)
            {
                if (i < Config.CraftInfoScript.curMaterialMainCount)
                {
                    Config.CraftInfoScript.baseItemButtons[i].SetActive(true);
                }
                else
                {
                    Config.CraftInfoScript.baseItemButtons[i].SetActive(false);
                }
            }

            Config.CraftInfoScript.CraftTips.GetComponent<UnityEngine.UI.Text>().text = Config.GetLangText(DataBase.ConfigCraftBase.getTips(index));
            Config.BagInfoScript.ShowResultImg(CraftResultType.NotFull);
            Config.BagInfoScript.countText.text = "1";
        }

        /// <summary>
        /// This is static, so it is shared by every list entry. It remembers which recipe the info
        /// panel currently describes.
        /// </summary>
        static int showCraftBaseId;

        private void OnMouseOver()
        {
            // The panel is rebuilt only when hovering a different recipe or after it has been
            // hidden, not on every OnMouseOver frame.
            if (index != showCraftBaseId || !Config.GlobalDataMgr.itemShortInfo.activeSelf)
            {
                showCraftBaseId = index;
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().CraftSelectShowInfo(showCraftBaseId);
            }

        }

        private void OnMouseExit()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        private void OnDisable()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }

}
