/*
 * Positions and fills the minimap's coordinate readout each frame. A hovered point mark takes
 * priority, then a hovered other player on floor zero or above, and otherwise the cursor's own map
 * position. For marks and players, the floor is shown as "[G]" or "[B n]" in ColorG or ColorB. For
 * the cursor, the floor text is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapMouse : MonoBehaviour
    {
        public MiniMapUI miniMapUI;
        public Text Point;
        public Text Floor;

        public PointMark        pointMark;
        public OtherPlayerMark  playerMark;

        public Color            ColorG;
        public Color            ColorB;

        /// <summary>
        /// Forwards a pointer-exit to whichever marks are still referenced, so they drop their
        /// hover state when the readout is hidden.
        /// </summary>
        private void OnDisable()
        {
            if (pointMark != null)
            {
                pointMark.OnPointerExit(null);
            }

            if (playerMark != null)
            {
                playerMark.OnPointerExit(null);
            }
        }

        private void Update()
        {
            var mousePos = Input.mousePosition;
            if (pointMark)
            {
                var pos = pointMark.transform.position;
                pos.z = 0;
                // The readout is offset below and to the right of the mark; it is offset further,
                // 0.3 and 0.45, when following the cursor.
                pos.x += 0.15f;
                pos.y -= 0.3f;
                transform.position = pos;
                // The four-space gap in the GPS text is shortened to two for marks and players,
                // but not for the cursor readout.
                Point.text = CameraManager.GetGpsText(pointMark.PointMarkData.X, pointMark.PointMarkData.Y).Replace("    ", "  ");
                if (pointMark.PointMarkData.Floor == 0)
                {
                    Floor.text = "[G]  ";
                    Floor.color = ColorG;
                }
                else
                {
                    Floor.text = "[B" + pointMark.PointMarkData.Floor + "]  ";
                    Floor.color = ColorB;
                }

                return;
            }

            // Players on negative floors fall through to the cursor readout.
            if (playerMark &&
                playerMark.Player &&
                playerMark.Player.CurFloor >= 0)
            {
                Point.text = CameraManager.GetGpsText(playerMark.Player.transform.position.x, playerMark.Player.transform.position.y).Replace("    ", "  ");
                if (playerMark.Player.CurFloor == 0)
                {
                    Floor.text = "[G]  ";
                    Floor.color = ColorG;
                }
                else
                {
                    Floor.text = "[B" + playerMark.Player.CurFloor + "]  ";
                    Floor.color = ColorB;
                }

                return;
            }

            var pos2 = Camera.main.ScreenToWorldPoint(mousePos);
            pos2.z = 0;
            pos2.x += 0.3f;
            pos2.y -= 0.45f;
            transform.position = pos2;

            var point = miniMapUI.GetPoint(mousePos.x, mousePos.y);
            Point.text = CameraManager.GetGpsText(point.x, point.y);
            Floor.text = "";
        }
    }
}
