/*
 * A font picker. Awake creates one FontFamilyItem per font from ResourceConfig. It works in two
 * modes, chosen by whether TxtTitle is assigned. With a title, it relabels that shared title and
 * moves TitleBg up 0.8 on enable and back down on disable. Without one, it shows its own dark
 * background and sets its UI state, returning to the settings state on disable. Choosing a font or
 * toggling bold applies it at once, Apply saves, and OnDisable calls LoadFont.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class FontFamilyUI : MonoBehaviour
    {
        public GameObject blackBg;
        public GameObject TitleBg;
        public Text TxtTitle;
        public GameObject FontFamilyItemPrefeb;
        public GameObject FontListContent;
        public GameObject BoldSelect;
        public GameObject BoldUnselect;
        public Button BtnApply;

        public Text TxtBack;
        public Text TxtApply;
        public Text TxtBoldSelect;
        public Text TxtBoldUnselect;

        private FontFamilyItem SelectItem;

        void Awake()
        {
            foreach (var font in ResourceConfig.GetAllFonts())
            {
                // Rows are built once in Awake, so fonts added later do not appear.
                var go = GameObject.Instantiate(this.FontFamilyItemPrefeb);
                go.transform.SetParent(this.FontListContent.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                var fontFamilyItem = go.GetComponent<FontFamilyItem>();
                fontFamilyItem.SetFont(font);
                fontFamilyItem.FontUI = this;
            }
        }

        void OnEnable()
        {
            // Unity's object test is false when TxtTitle is unassigned or destroyed.
            if (TxtTitle)
            {
                blackBg.SetActive(false);
                TxtTitle.text = Config.GetLangText("UIFontFamily1");
                if(TitleBg != null)
                {
                    // Matched by an equal move down in OnDisable, so repeated opening and closing
                    // returns TitleBg to where it started.
                    TitleBg.transform.Translate(Vector3.up * 0.8f);
                }
            }
            else
            {
                blackBg.SetActive(true);
                MouseManager.UiState = UIState.FontFamilyUIOpen;
            }

            var isBold = ResourceConfig.GetIsBold();
            BoldSelect.SetActive(isBold);
            BoldUnselect.SetActive(!isBold);

            var font = ResourceConfig.CurFont;
            foreach (var item in this.FontListContent.GetComponentsInChildren<FontFamilyItem>())
            {
                // Matched by name; if several rows match, the last one becomes SelectItem, and if
                // none matches, SelectItem keeps its previous value.
                if(item.ItemFont.name == font.name)
                {
                    item.SelectIcon.SetActive(true);
                    this.SelectItem = item;
                }
                else
                {
                    item.SelectIcon.SetActive(false);
                }
            }
            TxtBack.text = Config.GetLangText("UIFontFamily2");
            TxtApply.text = Config.GetLangText("UIFontFamily3");
            TxtBoldSelect.text = Config.GetLangText("UIFontFamily4");
            // Both bold labels use the same key.
            TxtBoldUnselect.text = Config.GetLangText("UIFontFamily4");

            refreshBtnApplyState();
        }

        private void refreshBtnApplyState()
        {
            BtnApply.interactable = ResourceConfig.CanSaveFont();
        }

        public void SelectFont(FontFamilyItem fontFamilyItem)
        {
            if(this.SelectItem != null)
            {
                this.SelectItem.SelectIcon.SetActive(false);
            }
            this.SelectItem = fontFamilyItem;
            this.SelectItem.SelectIcon.SetActive(true);
            // The chosen font is applied right away, before anything is saved.
            ResourceConfig.SetFont(this.SelectItem.ItemFont);
            ResourceConfig.ApplyFont();
            refreshBtnApplyState();
        }

        public void OnDisable()
        {
            if (TxtTitle)
            {
                TxtTitle.text = Config.GetLangText("UIStartGame34");
                MouseManager.UiState = UIState.None;
                if (TitleBg != null)
                {
                    TitleBg.transform.Translate(Vector3.down * 0.8f);
                }
            }
            else
            {
                MouseManager.UiState = UIState.SettingUIOpen;
            }

            ResourceConfig.resourceConfig.LoadFont();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                OnEsc();
        }

        public void OnEsc()
        {
            // Escape goes through the parent's EscUI, which must be present on the parent object.
            gameObject.transform.parent.GetComponent<EscUI>().CancelFontFamily();
        }

        public void OnClickBold()
        {
            // Flips both objects, relying on them being opposite, which OnEnable sets from the
            // stored bold flag.
            BoldSelect.SetActive(!BoldSelect.activeSelf);
            BoldUnselect.SetActive(!BoldUnselect.activeSelf);
            ResourceConfig.SetIsBold(BoldSelect.activeSelf);
            ResourceConfig.ApplyFont();
            refreshBtnApplyState();
        }
        public void OnClickApply()
        {
            ResourceConfig.resourceConfig.SaveFont();
            // Refreshed after saving so the button reflects ResourceConfig's new CanSaveFont
            // answer.
            refreshBtnApplyState();
        }
    }
}
