/*
 * One floor button in the lift window. Show stores the floor number, the lift's opened height and
 * the owning SimpleLift, switches between the opened and unopened looks, and sets the tooltip.
 * Hover and click events are forwarded to SimpleLift with those two numbers, and SimpleLift
 * decides whether to travel, open the build panel or highlight a range.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class SimpleLiftFloor : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
    {
        public SimpleLift simpleLift;
        public CustomTip tip;
        public GameObject unactive;
        public GameObject active;
        public Text unactiveText;
        public Text activeText;
        public GameObject unactiveSelect;
        /// <summary>
        /// colors[0] and [1] are the opened label when hovered and normal; colors[2] and [3] are
        /// the unopened label when highlighted and normal.
        /// </summary>
        public Color[] colors;

        private int buttonFloor;
        private int maxOpenFloor;

        public void OnPointerEnter(PointerEventData eventData)
        {
            activeText.color = colors[0];
            unactiveText.color = colors[2];

            simpleLift.MouseIn(buttonFloor, maxOpenFloor);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            activeText.color = colors[1];
            unactiveText.color = colors[3];
            simpleLift.MouseOut(buttonFloor, maxOpenFloor);
        }

        public void Show(int _buttonFloor, int _maxOpenFloor, SimpleLift _simpleLift)
        {
            simpleLift = _simpleLift;
            buttonFloor = _buttonFloor;
            maxOpenFloor = _maxOpenFloor;
            unactive.SetActive(buttonFloor > maxOpenFloor);
            active.SetActive(buttonFloor <= maxOpenFloor);
            unactiveText.text = buttonFloor.ToString();
            activeText.text = buttonFloor.ToString();
            activeText.color = colors[1];
            unactiveText.color = colors[3];
            unactiveSelect.SetActive(false);
            tip.Content = GetBuildTipStr(buttonFloor, maxOpenFloor);
        }

        /// <summary>
        /// An opened floor gets UIElevator6, the next floor to open gets UIElevator8, and any
        /// higher floor gets UIElevator7 with the range. For example, opened height 2 and button 5
        /// format 3 and 5.
        /// </summary>
        public static string GetBuildTipStr(int buttonFloor, int maxOpenFloor)
        {
            if (buttonFloor > maxOpenFloor)
            {
                if (buttonFloor == maxOpenFloor + 1)
                {
                    return string.Format(Config.GetLangText("UIElevator8"), buttonFloor);
                }
                else
                {
                    return string.Format(Config.GetLangText("UIElevator7"), (maxOpenFloor + 1), buttonFloor);
                }
            }
            else
            {
                return string.Format(Config.GetLangText("UIElevator6"), buttonFloor);
            }
        }

        public void ClickGoto()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            simpleLift.ClickGoto(buttonFloor, maxOpenFloor);
        }

        public void ClickBuild()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            simpleLift.ClickBuild(buttonFloor, maxOpenFloor);
        }

        /// <summary>
        /// SimpleLift calls this for each floor in the hovered build range; only the unopened look
        /// changes.
        /// </summary>
        public void Select()
        {
            this.unactiveText.color = colors[2];
            unactiveSelect.SetActive(true);
        }

        public void UnSelect()
        {
            this.unactiveText.color = colors[3];
            unactiveSelect.SetActive(false);
        }
    }
}
