/*
 * One row in the portal list. It shows a portal's name, star, location or dungeon label and a
 * marker for the portal the player stands at. The player can star the row, rename it in place or
 * pick it as a destination. SetPortalData fills the row from stored portal values. Star and name
 * changes go back through Config.PortalManager by id, and selection is reported to PortalUI.
 * Renaming switches between DisplayBox and InputBox through SetPortalItemState; Enter commits
 * through ClickOk, and leaving the field any other way returns to display after a short delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth {

    public class PortalItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject Unstar;
        public GameObject Star;
        public GameObject Name;
        public GameObject Edit;
        public GameObject Ok;
        public GameObject LocationIcon;
        public GameObject Selected;

        public GameObject DisplayBox;
        public GameObject InputBox;

        public Text TxtName;
        public InputField InputName;
        public Text TxtPoint;
        public Text TxtLevel;
        public Text TxtDungeon;

        private int id;
        private string portalName;
        private bool starred = false;
        private bool isCur = false;
        /// <summary>
        /// Dungeon value of the portal; a nonzero value supplies the name when portalName is empty.
        /// </summary>
        private int duogeons = 0;

        /// <summary>
        /// Current row mode; SetPortalItemState ignores a request for the mode the row is already
        /// in.
        /// </summary>
        private PortalItemState portalItemState = PortalItemState.Default;

        public Color ColorG;
        public Color ColorB;
        public Color ColorGray;
        public Color ColorR;

        public void OnPointerEnter(PointerEventData eventData)
        {
            Edit.SetActive(true);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            Edit.SetActive(false);
        }
        public void DestroyMe()
        {
            GameObject.Destroy(gameObject);
        }
        /// <summary>
        /// Negative floors show a dungeon label in place of location and level: gray text for space
        /// floors, red otherwise. Floor 0 gets its own green label, and positive floors read as
        /// prefix, floor number and suffix in blue.
        /// </summary>
        public void SetPortalData(int _id, bool _starred, string _portalName, float _x, float _y, int _floor, bool _isCur, int _duogeons)
        {
            id = _id;
            portalName = _portalName;
            starred = _starred;
            isCur = _isCur;
            duogeons = _duogeons;
            Unstar.SetActive(!starred);
            Star.SetActive(starred);
            
            showPortalName();

            if (_floor<0)
            {
                if (PlayerSpace.IsInSpaceFloor(_floor))
                {
                    TxtDungeon.text = Config.GetLangText("UIStartGame148");
                    TxtDungeon.color = ColorGray;
                }
                else
                {
                    TxtDungeon.text = Config.GetLangText("UIStartGame98");
                    TxtDungeon.color = ColorR;
                }
                TxtDungeon.gameObject.SetActive(true);
                TxtPoint.gameObject.SetActive(false);
                TxtLevel.gameObject.SetActive(false);
            }
            else
            {
                TxtDungeon.gameObject.SetActive(false);
                TxtPoint.gameObject.SetActive(true);
                TxtLevel.gameObject.SetActive(true);


                // Coordinates are halved before formatting, e.g. x 40 and y -10 become 20 and -5.
                TxtPoint.text = CameraManager.GetGpsText(_x / 2, _y / 2);

                if (_floor == 0)
                {
                    TxtLevel.text = Config.GetLangText("UIStartGame67");
                    TxtLevel.color = ColorG;
                }
                else
                {
                    TxtLevel.text =
                        Config.GetLangText("UIStartGame68") + _floor +
                        Config.GetLangText("UIStartGame69");
                    TxtLevel.color = ColorB;
                }
            }
            LocationIcon.SetActive(isCur);
            Selected.SetActive(false);
            // Because SetPortalItemState returns early for an unchanged mode, this only toggles
            // the boxes when the row was in Edit; a fresh row keeps the boxes it started with.
            SetPortalItemState(PortalItemState.Default);
        }

        public void SetPortalItemState(PortalItemState _portalItemState)
        {
            if (portalItemState == _portalItemState) return;
            portalItemState = _portalItemState;
            DisplayBox.SetActive(portalItemState == PortalItemState.Default);
            InputBox.SetActive(portalItemState == PortalItemState.Edit);
            if (portalItemState == PortalItemState.Edit)
            {
                // Focuses the field so the player can type at once.
                InputName.ActivateInputField();
            }
        }

        public void SetStarred(bool _starred)
        {
            starred = _starred;
            Unstar.SetActive(!starred);
            Star.SetActive(starred);
            // The manager looks the id up in both the world and the space tables.
            Config.PortalManager.SetStar(id, starred);
        }

        public void ClickEdit()
        {
            // Editing starts from the shown text, which may be a fallback name rather than the
            // stored one.
            InputName.text = TxtName.text;
            SetPortalItemState(PortalItemState.Edit);
            // Hides the shared hover tooltip while editing.
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public void Update()
        {
            if (InputName.isFocused)
            {
                // Escape only drops focus; the row stays in Edit mode.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    InputName.DeactivateInputField();
                    return;
                }
            }
            if (portalItemState == PortalItemState.Edit)
            {
                // Enter commits while editing, even after the field has lost focus.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    ClickOk();
                    return;
                }
            }
        }

        /// <summary>
        /// Name fallback: the stored name, else the structure name for the dungeon value, else a
        /// localized label plus the id, e.g. id 7 gives that label followed by 7.
        /// PortalManager.GetPortalName uses the same order.
        /// </summary>
        void showPortalName()
        {
            if (portalName.Length > 0)
            {
                TxtName.text = portalName;
            }
            else if (duogeons > 0)
            {
                TxtName.text = Config.GetLangText(DataBase.ConfigStructure.getName(duogeons));
            }
            else
            {
                TxtName.text = Config.GetLangText("UIPortal13") + id;
            }
        }

        public void ClickOk()
        {
            // An empty entry is stored as empty, so the row falls back to the generated name.
            portalName = InputName.text;
            showPortalName();
            SetPortalItemState(PortalItemState.Default);
            Config.PortalManager.SetPortalName(id, portalName);
        }
        public void CancelOk()
        {
            SetPortalItemState(PortalItemState.Default);
        }

        public void CancelInput()
        {
            // Ending the edit with Enter is left to Update, which calls ClickOk.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                return;
            }
            // Invoked by method name, so renaming CancelOk breaks this call; the edit box stays up
            // for 0.2 seconds first.
            Invoke("CancelOk", 0.2f);
        }

        public void ClickItem()
        {
            // The current portal cannot be chosen as a destination, and clicking an already
            // selected row does nothing.
            if (isCur) return;
            if (Selected.activeSelf) return;
            Selected.SetActive(true);
            Config.GlobalDataMgr.PortalUI.GetComponent<PortalUI>().ClickItem(this);

            // PortalTip is optional on this object.
            var portalTip = gameObject.GetComponent<PortalTip>();
            if (portalTip)
            {
                portalTip.ShowSlectTip();
            }
        }

        public int GetPortalId()
        {
            return id;
        }

        public bool IsCur()
        {
            return isCur;
        }

        public bool IsSelected()
        {
            return Selected.activeSelf;
        }
    }
}
