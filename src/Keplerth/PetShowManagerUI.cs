/*
 * Opens a pet management menu when the pointer enters this element and fills its five button
 * labels with localized text at that moment, so they follow the current language; nothing here
 * hides the menu again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class PetShowManagerUI : MonoBehaviour, IPointerEnterHandler
    {
        public GameObject ManagerUI;
        public Text InfoBtnText;
        public Text EmancipateBtnText;
        public Text AddMarkText;
        public Text RemoveMarkText;
        public Text PetLevelUpText;

        public void OnPointerEnter(PointerEventData eventData)
        {
            ManagerUI.SetActive(true);
            InfoBtnText.text = Config.GetLangText("UIGameInfo21");
            EmancipateBtnText.text = Config.GetLangText("UIGameInfo25");
            AddMarkText.text = Config.GetLangText("UIGameInfo46");
            RemoveMarkText.text = Config.GetLangText("UIGameInfo47");
            PetLevelUpText.text = Config.GetLangText("UIGameInfo57");
        }
    }
}
