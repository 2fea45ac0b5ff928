/*
 * A marker icon on the mini map for one saved point. Each frame, Update marks it selected when the
 * pointer is on the icon or on its list row, or when the map is sighted on it; selection swaps the
 * sprite, shows the name and draws the icon on top. Pressing Enter while sighted opens the edit
 * panel. ClickRemove deletes the saved data and both UI objects, then schedules a page reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;
namespace Keplerth
{
    public class PointMark : MonoBehaviour ,IPointerEnterHandler, IPointerExitHandler
    {
        public Text Name;
        public Image Icon;
        public List<Sprite> colors;
        private int color;
        /// <summary>
        /// The index of the sprite currently shown, kept so Selected and UnSelected can skip
        /// repeated swaps.
        /// </summary>
        private int colorIndex;
        private Color halfColor = new Color(1,1,1,0.35f);
        public MiniMapUI miniMapUI;
        public PointItem pointItem;
        public bool IsSightAt { get; set; }
        public bool IsMouseOnItem { get; set; }
        public bool IsMouseIn { get; set; }
        public PointMarkData PointMarkData { get; set; }
        public int Floor { get; set; }
        public void SetName(string name)
        {
            if (Name)
            {
                Name.text = name;
            }
        }

        public void SetFloor(int floor)
        {
            Floor = floor;
            RefreshFloor();
        }

        public void RefreshFloor()
        {
            if (Floor == miniMapUI.PlayerCurFloor)
            {
                Icon.color = Color.white;
                return;
            }
            // Markers on other floors are drawn at 0.35 alpha.
            Icon.color = halfColor;
        }

        public void SetColor(int _color)
        {
            color = _color;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            IsMouseIn = true;
            miniMapUI.miniMapMouse.pointMark = this;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            IsMouseIn = false;
            if (miniMapUI.miniMapMouse.pointMark != null)
            {
                // The handler's mark is cleared only if it is this one, matched by index, so a
                // mark the pointer has already entered is kept.
                if (miniMapUI.miniMapMouse.pointMark.PointMarkData.Index == this.PointMarkData.Index)
                {
                    miniMapUI.miniMapMouse.pointMark = null;
                }

            }
        }

        private void OnDisable()
        {
            OnPointerExit(null);
        }

        public void Selected()
        {
            // colors holds two sprites per colour: the selected one at 2·color and the unselected
            // one at 2·color+1. Colour 2 therefore uses sprites 4 and 5.
            if (color * 2 == colorIndex) return;
            colorIndex = color * 2;
            Icon.sprite = colors[colorIndex];
            Name.gameObject.SetActive(true);
            isSelect = true;
            // The sibling position is saved before moving to last, so UnSelected can restore the
            // icon's draw order.
            lastSibling = transform.GetSiblingIndex();
            gameObject.transform.SetAsLastSibling();
        }

        public void UnSelected()
        {
            if (color * 2 + 1 == colorIndex) return;
            colorIndex = color * 2 + 1;
            Icon.sprite = colors[colorIndex];
            Name.gameObject.SetActive(false);
            if (isSelect)
            {
                isSelect = false;
                var index = lastSibling;
                gameObject.transform.SetSiblingIndex(index);
            }
        }


        private bool isSelect = false;
        private int lastSibling;
        void Update()
        {
            // Enter opens editing only while the tip bar is in its default state, and the
            // selection check is skipped for that frame.
            if (IsSightAt && miniMapUI.GetTipBarState()==KeyTipBarState.Default && Input.GetKeyDown((KeyCode.Return)))
            {
                pointItem.SettingPoint();
                return;
            }
            if (IsMouseIn || IsMouseOnItem || IsSightAt)
            {
                Selected();
            }
            else
            {
                UnSelected();
            }
        }

        public void SetData(PointMarkData data)
        {
            PointMarkData = data;
            SetName(data.GetDisplayName());
            SetColor(data.Color);
        }

        public void ClickRemove()
        {
            // The data is removed from the manager and from the per-floor dictionary before the
            // list row and this icon are destroyed. The page reset runs after a 0.02 second delay.
            Config.MiniMapManagerScript.RemovePointMarkData(PointMarkData.Index);
            miniMapUI.curFloorPointMarkDict.Remove(PointMarkData.Index);
            Destroy(pointItem.gameObject);
            Destroy(gameObject);
            miniMapUI.DelayResetPage(0.02f);
        }
    }
}
