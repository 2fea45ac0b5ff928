/*
 * One row in the mini map's marker list, linked to its PointMark on the map. Hovering the row sets
 * the mark's IsMouseOnItem flag, which the mark's Update turns into a highlight. Hovering also
 * swaps the placeholder for a settings button that opens edit mode through the map's black panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;
namespace Keplerth
{
    public class PointItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Image Icon;
        public List<Sprite> colors;
        public PointMark pointMark;
        public GameObject Setting;
        public GameObject PlaceHolder;
        public MiniMapUI miniMapUI;
        public PointMarkData PointMarkData { get; set; }
        public Text PointName;
        public void SetColor(int color)
        {
            // The colour number indexes the sprite list directly, so it must lie within colors.
            Icon.sprite = colors[color];
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            pointMark.IsMouseOnItem = true;
            PointName.color = Color.black;
            Setting.SetActive(true);
            PlaceHolder.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            pointMark.IsMouseOnItem = false;
            SetNameColor();
            Setting.SetActive(false);
            PlaceHolder.SetActive(true);
        }
        /// <summary>
        /// Disabling runs the exit logic, so neither the row nor its linked mark stays in the
        /// hovered state.
        /// </summary>
        private void OnDisable()
        {
            OnPointerExit(null);
        }
        
        public void SettingPoint()
        {
            miniMapUI.miniMapBlack.SetEditMode(this);
        }

        public void SetName(string name)
        {
            PointName.text = name;
        }

        public void SetNameColor()
        {
            // Rows for markers on a floor other than the player's are shown in gray.
            if (PointMarkData.Floor!=miniMapUI.PlayerCurFloor)
            {
                PointName.color = Color.gray;
                return;
            }
            PointName.color = Color.white;
        }

        public void SetData(PointMarkData data)
        {
            PointMarkData = data;
            SetName(data.GetDisplayName());
            SetColor(data.Color);
        }
    }
}
