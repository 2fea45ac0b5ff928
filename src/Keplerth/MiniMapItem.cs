/*
 * Drives one row in the minimap's marker list: a name, a floor label and a background that swap on
 * hover. While hovered, the row registers itself as miniMapUI.mouseOnItem, and exit or disable
 * clears that again. Clicking centres the minimap view on the row only for floors zero and up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class MiniMapItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Text Name;
        public MiniMapUI miniMapUI;
        public Text Floor;
        private int _floor;
        public Image Bg;
        public Sprite[] bgList;

        public Vector3 Point { get; set; }

        public void SetFloor(int floor)
        {
            // Kept even when no Floor label is wired, because OnClick reads it.
            _floor = floor;
            if (Floor)
            {
                // Floor 0 shows no label, positive floors show "[B" plus the number, and negative
                // floors show a localised name. The space-floor check runs before the -1 check, so
                // any floor it accepts takes the space label.
                if (floor == 0)
                {
                    Floor.text = "";
                }
                else if (floor > 0)
                {
                    Floor.text = "[B" + floor + "]";
                }
                else if (PlayerSpace.IsInSpaceFloor(floor))
                {
                    Floor.text = string.Format("[{0}]", Config.GetLangText("UIStartGame148"));
                }
                else if (floor == -1)
                {
                    Floor.text = string.Format("[{0}]", Config.GetLangText("UIStartGame98"));
                }
                else
                {
                    Floor.text = string.Format("[{0}]", Config.GetLangText("UIStartGame149"));
                }

                // Every negative floor uses the dungeon colour; zero and positive floors use the
                // default one.
                Floor.color = floor < 0 ? MiniMapUI.This.DungeonFloorColor : MiniMapUI.This.DefaultFloorColor;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Name)
            {
                Name.color = Color.black;
            }

            if (Bg)
            {
                // bgList index 1 is the hovered background and index 0 the normal one.
                Bg.sprite = bgList[1];
            }

            miniMapUI.mouseOnItem = this;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (Name)
            {
                Name.color = Color.white;
            }

            if (Bg)
            {
                Bg.sprite = bgList[0];
            }

            miniMapUI.mouseOnItem = null;
        }

        void OnDisable()
        {
            // Resets the highlight and clears mouseOnItem, so a row hidden under the pointer does
            // not stay registered as hovered.
            OnPointerExit(null);
        }

        public void OnClick()
        {
            // Negative floors are not centred on; the click does nothing for them.
            if (_floor >= 0)
            {
                miniMapUI.SightOnMark(this);
            }
        }

        public void SetName(string name)
        {
            if (Name)
            {
                Name.text = name;
            }
        }
    }
}
