/*
 * One cell in the DNA editing grid. Images holds sprite objects by position: 0 to 2 are small
 * empty, full and highlight, 3 to 5 are their big versions, 6 is disable and 7 is enable. Slots
 * whose Index is below Width*Heigth use the small images and the rest use the big ones. Show hides
 * everything and then activates the one image for the state. Pointer events go to DNAEditUI: enter
 * and exit report the index, and presses on a filled slot take the card off or start a drag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DNASlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// White at half alpha, so dimming lowers opacity without changing the hue.
        /// </summary>
        static Color DarkColor = new Color(1f, 1f, 1f, 0.5f);

        public uint CardId;
        public ushort Index;
        /// <summary>
        /// Needs at least 8 entries in the order described above.
        /// </summary>
        public List<GameObject> Images;

        public void Show(DNASlotState state)
        {
            HideAll();
            // A state not listed leaves every image hidden.
            switch (state)
            {
                case DNASlotState.Empty:
                    ShowEmpty();
                    break;
                case DNASlotState.Full:
                    ShowFull();
                    break;
                case DNASlotState.HighLight:
                    ShowHighLight();
                    break;
                case DNASlotState.Enable:
                    ShowEnable();
                    break;
                case DNASlotState.Disable:
                    ShowDisable();
                    break;
            }
        }

        public void HideAll()
        {
            foreach (GameObject go in Images)
                go.SetActive(false);
        }

        public void ShowEmpty()
        {
            // For example, if Width is 5 and Heigth is 4, indexes 0 to 19 are small slots and 20
            // and above are big.
            if (Index < DNAEditUI.Width * DNAEditUI.Heigth)
            {
                Images[0].SetActive(true); // use small
            }
            else
            {
                Images[3].SetActive(true); // use big
            }
        }

        public void ShowFull()
        {
            if (Index < DNAEditUI.Width * DNAEditUI.Heigth)
            {
                Images[1].SetActive(true); // use small
            }
            else
            {
                Images[4].SetActive(true); // use big
            }
        }

        public void ShowHighLight()
        {
            if (Index < DNAEditUI.Width * DNAEditUI.Heigth)
            {
                Images[2].SetActive(true); // use small
            }
            else
            {
                Images[5].SetActive(true); // use big
            }
        }

        public void ShowEnable()
        {
            // The enable and disable images ignore the slot's size.
            Images[7].SetActive(true);
        }

        public void ShowDisable()
        {
            Images[6].SetActive(true);
        }

        public void SetDark()
        {
            // Only the empty and full images are tinted, whichever of them is active; the
            // highlight image keeps its colour.
            if (Index < DNAEditUI.Width * DNAEditUI.Heigth)
            {
                Images[0].GetComponent<Image>().color = DarkColor; // use small
                Images[1].GetComponent<Image>().color = DarkColor; // use small
            }
            else
            {
                Images[3].GetComponent<Image>().color = DarkColor; // use big
                Images[4].GetComponent<Image>().color = DarkColor; // use big
            }
        }

        public void SetNormal()
        {
            if (Index < DNAEditUI.Width * DNAEditUI.Heigth)
            {
                Images[0].GetComponent<Image>().color = Color.white;
                Images[1].GetComponent<Image>().color = Color.white;
            }
            else
            {
                Images[3].GetComponent<Image>().color = Color.white;
                Images[4].GetComponent<Image>().color = Color.white;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            DNAEditUI.This.OnMouseIn(Index);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DNAEditUI.This.OnMouseOut(Index);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DNAEditUI.This.CancelDropDownMenu();
            DNAEditUI.This.CancelEditPage();
            // On a filled slot with no drag, a right press takes the card off and a left press
            // starts a drag; a middle press does nothing.
            if (!DNAEditUI.This.IsDrag() && CardId != 0)
            {
                if(eventData.pointerId == PointerInputModule.kMouseRightId)
                {
                    DNAEditUI.This.TakeOffDNA(CardId);
                }
                else if(eventData.pointerId == PointerInputModule.kMouseLeftId)
                {
                    DNAEditUI.This.StartDrag(CardId, Index);
                }
            }
            else
            {
                // Reached for empty slots or during a drag.
                DNAEditUI.This.OnPointerDown(eventData);
                DNAEditUI.This.ShowDNACardTip(CardId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            DNAEditUI.This.OnPointerUp(eventData);
        }
    }
}
