/*
 * Places a named icon for another player on the mini map and moves it each frame to that player's
 * position, converted through the map UI. The icon is invisible while the player's floor is
 * negative, and drawn at 0.6 alpha when the player is on a floor other than Config.FloorIndex.
 * Hovering registers the mark with the map's mouse handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Keplerth
{
    public class OtherPlayerMark: MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        public Character Player;
        public MiniMapUI UI;
        public Text Name;
        public MiniMapMark mark;
        public Image Icon;
        private Color halfColor = new Color(1,1,1,0.6f);

        public void Init(Character player, MiniMapUI ui)
        {
            Player = player;
            UI = ui;
            Name.text = player.Name;
            RefreshPos();
        }

        private void RefreshPos()
        {
            mark.Point = Player.transform.position;
        }


        private void Update()
        {
            if (Player == null)
            {
                return;
            }
            if (Player.CurFloor<0)
            {
                // A clear colour hides the mark without disabling it, so Update keeps running and
                // can show it again once the floor is 0 or above.
                Name.color = Color.clear;
                Icon.color = Color.clear;
                return;
            }
            RefreshPos();
            transform.localPosition = UI.GetLocalPosition(mark.Point);
            Name.color = Player.CurFloor == Config.FloorIndex ? Color.white : halfColor;
            Icon.color = Name.color;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            MiniMapUI.This.miniMapMouse.playerMark = this;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            MiniMapUI.This.miniMapMouse.playerMark = null;
        }
    }
}
