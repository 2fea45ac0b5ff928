/*
 * Shows a hover tooltip for bag and chest buttons: when the pointer enters, it looks up a
 * language-table text chosen by State and passes it to the shared item-info panel, and when the
 * pointer leaves, it hides that panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Keplerth{
    public class BagTip : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Public, so each button can be given its own value; it selects which text key is looked
        /// up.
        /// </summary>
        public BagTipState State;
        public void OnPointerEnter(PointerEventData eventData)
        {
            string tip = "";
            if (State == BagTipState.LockQuickBar)
            {
                tip = Config.GetLangText("UIBag1");
            }
            else if (State == BagTipState.UnlockQuickBar)
            {
                tip = Config.GetLangText("UIBag2");
            }
            else if (State == BagTipState.SortBag)
            {
                tip = Config.GetLangText("UIBag3");
            }
            else if (State == BagTipState.MoveToNearChests)
            {
                 tip = Config.GetLangText("UIBag4");
            }
            else if (State == BagTipState.SortChest)
            {
                tip = Config.GetLangText("UIBag5");
            }
            else if (State == BagTipState.MoveSameToChest)
            {
                tip = Config.GetLangText("UIBag6");
            }
            else if (State == BagTipState.MoveToChest)
            {
                 tip = Config.GetLangText("UIBag7");
            }
            else if (State == BagTipState.MoveToBag)
            {
                 tip = Config.GetLangText("UIBag8");
            }
            // OnPointerExit deactivates this same shared object directly, without going through
            // SelectItem.
            Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().PortalTipShowInfo(tip);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Hides the whole panel instead of clearing its text.
            Config.GlobalDataMgr.itemShortInfo.SetActive(false); 
        }
    }
}
