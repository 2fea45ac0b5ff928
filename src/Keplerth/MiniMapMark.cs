/*
 * Draws a named mark on the minimap whose name label appears only while the pointer is over it,
 * with the icon swapping between the MouseIn and MouseOut sprites. Disabling the mark runs the
 * exit logic so it never stays in its hovered look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class MiniMapMark : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Vector3 Point { get; set; }

        public void SetFloor(int floor)
        {
            if (Floor)
            {
                // Floor 0 reads "[G]", and every other value, negatives included, reads "[B" plus
                // the number.
                if (floor == 0)
                {
                    Floor.text = "[G]";
                }
                else
                {
                    Floor.text = "[B" + floor + "]";
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Name)
            {
                Name.gameObject.SetActive(true);
            }

            if (Icon)
            {
                Icon.sprite = MouseIn;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (Name)
            {
                Name.gameObject.SetActive(false);
            }

            if (Icon)
            {
                Icon.sprite = MouseOut;
            }
        }

        void OnDisable()
        {
            // Sends a null event so the name hides and the icon reverts when the mark is hidden
            // while hovered.
            OnPointerExit(null);
        }

        public void SetName(string name)
        {
            if (Name)
            {
                Name.text = name;
            }
        }

        public Text        Name;
        public MiniMapUI   miniMapUI;
        public Text        Floor;
        public Image       Icon;

        public Sprite      MouseIn;
        public Sprite      MouseOut;
    }
}
