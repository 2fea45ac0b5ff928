/*
 * Runs the minimap's right-click context menu. Show places the menu at the cursor and records the
 * map point and any hovered point mark at that moment. It then shows only the add or remove option
 * that applies to points and to the waypoint. The button handlers later act on those recorded
 * values, not on where the mouse is by then. Update closes the menu on any key or button press
 * outside it, or on any scroll.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class MiniMapMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public MiniMapUI miniMapUI;
        public GameObject AddPoint;
        public GameObject RemovePoint;
        public GameObject AddWaypoint;
        public GameObject RemoveWaypoint;
        /// <summary>
        /// Captured when the menu opens, so Remove Point acts on the mark that was hovered then.
        /// </summary>
        private PointMark pointMark;
        private Vector2 menuPoint;

        private bool isMouseOnMenu;
        private bool isShow;

        public void Show()
        {
            isShow = true;
            // Cancels any pending Invoke calls on this behaviour before reopening.
            CancelInvoke();

            var mousePos = Input.mousePosition;
            var pos = Camera.main.ScreenToWorldPoint(mousePos);
            var trans = gameObject.GetComponent<RectTransform>();
            // Shifts the menu left by its width (scaled by 0.01 into world units) when the cursor
            // is within one menu-width of the right edge of the screen. The next check shifts it
            // up when the cursor is within one menu-height of the bottom.
            if (mousePos.x > Screen.width - trans.sizeDelta.x)
            {
                var temp = Vector3.left * trans.sizeDelta.x * 0.01f;
                pos = pos + temp;
            }

            if (mousePos.y < trans.sizeDelta.y)
            {
                var temp = Vector3.up * trans.sizeDelta.y * 0.01f;
                pos = pos + temp;
            }

            pointMark = miniMapUI.miniMapMouse.pointMark;
            // Converts the cursor's screen position to a map point once, for the Add Point and Add
            // Waypoint buttons.
            menuPoint = miniMapUI.GetPoint(mousePos.x, mousePos.y);
            gameObject.SetActive(true);
            gameObject.transform.position = new Vector3(pos.x, pos.y, 0);
            // Position is set in world space first, then local z is zeroed so the menu lies flat
            // in its parent.
            var localPos = gameObject.transform.localPosition;
            localPos.z = 0;
            gameObject.transform.localPosition = localPos;
            var bPointMark = miniMapUI.miniMapMouse.pointMark != null;
            var bWaypoint = miniMapUI.WaypointMark.activeSelf;

            // Exactly one option of each pair is visible: remove when something already exists,
            // add otherwise.
            AddPoint.SetActive(!bPointMark);
            RemovePoint.SetActive(bPointMark);
            AddWaypoint.SetActive(!bWaypoint);
            RemoveWaypoint.SetActive(bWaypoint);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isMouseOnMenu = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isMouseOnMenu = false;
        }

        private void OnDisable()
        {
            OnPointerExit(null);
            Hide();
        }

        public void Hide()
        {
            // The isShow guard makes Hide do nothing when the menu is already hidden, including
            // when OnDisable calls it after Hide has deactivated the object.
            if (isShow)
            {
                isShow = false;
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // Input.anyKeyDown includes mouse buttons, so clicks on the menu's own buttons are let
            // through by isMouseOnMenu while clicks elsewhere close it.
            if (Input.anyKeyDown && !isMouseOnMenu)
            {
                Hide();
                return;
            }

            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                Hide();
                return;
            }
        }

        public void ClickAddPoint()
        {
            miniMapUI.AddPoint(menuPoint.x, menuPoint.y);
            Hide();
        }

        public void ClickRemovePoint()
        {
            if (pointMark)
                pointMark.ClickRemove();

            Hide();
        }

        public void ClickAddWaypoint()
        {
            miniMapUI.AddWaypoint(menuPoint.x, menuPoint.y);
            Hide();
        }

        public void ClickRemoveWaypoint()
        {
            miniMapUI.RemoveWaypoint();
            Hide();
        }
    }
}
