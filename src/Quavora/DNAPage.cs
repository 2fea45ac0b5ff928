/*
 * Controls one formula tab, whose position among its siblings is the formula index. It switches
 * between four mutually exclusive panels: plain, selected, rename and delete-confirm, with HideAll
 * clearing the others first. Clicks select the formula, save a new name, or delete it through
 * DNAManager, then tell DNAEditUI to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Keplerth;

namespace Quavora
{
    public class DNAPage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject PanelDefault;
        public Text TxtDefault;
        public GameObject PanelSelected;
        public Text TxtSelected;
        public GameObject BtnSelected;

        public GameObject PanelEdit;
        public Text TxtEditPlaceHold;
        public InputField EditInputField;
        public GameObject PanelDelete;
        public Text TxtDelete;


        public void OnClick()
        {
            DNAEditUI.This.CancelDropDownMenu();
            int index = GetFormulaIndex();
            // Only a tab in its plain state switches formulas, so clicks on the current tab or on
            // one being renamed or confirmed do nothing.
            if (index != DNAManager.This.CurFormulaIndex && PanelDefault.activeSelf)
            {
                DNAManager.SelectFormula((ushort)index);
                DNAEditUI.This.OnChangePage();
            }
        }

        public void Show()
        {
            if (GetFormulaIndex() == DNAManager.This.CurFormulaIndex)
            {
                ShowSelected();
            }
            else
            {
                ShowDefault();
            }
        }

        private void HideAll()
        {
            PanelDefault.SetActive(false);
            PanelSelected.SetActive(false);
            PanelEdit.SetActive(false);
            PanelDelete.SetActive(false);
        }

        private void ShowDefault()
        {
            HideAll();
            PanelDefault.SetActive(true);
            TxtDefault.text = GetFormulaName();
        }

        private void ShowSelected()
        {
            HideAll();
            PanelSelected.SetActive(true);
            TxtSelected.text = GetFormulaName();
        }

        public void OnClickEdit()
        {
            ShowEdit();
        }

        private void ShowEdit()
        {
            DNAEditUI.This.CancelDropDownMenu();
            HideAll();
            PanelEdit.SetActive(true);
            string value = GetFormulaName();
            this.EditInputField.text = value;
            TxtEditPlaceHold.text = Config.GetLangText("UIDNA105");
        }

        public bool IsEditState()
        {
            return this.PanelEdit.activeSelf;
        }

        public void OnClickEditSave()
        {
            int index = GetFormulaIndex();
            string name = EditInputField.text;
            DNAManager.RenameFormulaName((ushort)index, name);
            // Show returns the tab to its selected or plain look after the rename.
            Show();
        }

        public void OnClickEditDelete()
        {
            ShowDelete();
        }

        private void ShowDelete()
        {
            HideAll();
            PanelDelete.SetActive(true);
            TxtDelete.text = Config.GetLangText("UIDNA112");
        }

        public void OnClickDeleteOK()
        {
            int index = GetFormulaIndex();
            DNAManager.DeleteFormula(index);
            // DNAEditUI is told which index was removed after DNAManager deletes it.
            DNAEditUI.This.OnDeletePage(index);
        }

        public void OnClickDeleteCancel()
        {
            // Cancelling a delete goes back to the rename panel, where delete was opened from.
            ShowEdit();
        }

        public int GetFormulaIndex()
        {
            // Tab order in the hierarchy must match formula order, since the index is the sibling
            // index.
            return this.transform.GetSiblingIndex();
        }

        public string GetFormulaName()
        {
            string name = DNAManager.GetFormulaName((ushort)GetFormulaIndex());
            // Unnamed formulas show the same localized text that serves as the rename placeholder.
            if (name.Length == 0)
            {
                name = Config.GetLangText("UIDNA105");
            }
            return name;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            BtnSelected.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            BtnSelected.SetActive(false);
        }


        public void CancelInput()
        {
            // Enter or keypad Enter saves the typed name; any other key does nothing.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                OnClickEditSave();
                return;
            }
        }
    }
}
