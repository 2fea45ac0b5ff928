/*
 * Places the respawn point's icon on the circular minimap relative to the player and fades it by
 * floor. Awake derives the pixel radius and a world-to-minimap scale from the rect, and Update
 * reads the player's current and respawn positions and floors from Config every frame. The icon is
 * pulled back to just inside the circle's edge when the respawn point lies farther away.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsRespawn : MonoBehaviour
    {
        /// <summary>
        /// White at 60% alpha, used while the respawn point is on a different, non-negative floor.
        /// </summary>
        private Color halfColor = new Color(1, 1, 1, 0.6f);

        public RectTransform rect;
        private float radius;
        private float scale;

        /// <summary>
        /// These two flags record which tint is applied, so the image colour is only written when
        /// the state changes rather than every frame.
        /// </summary>
        private bool isHalfColor;
        private bool isClearColor;

        private Image image;

        private void Awake()
        {
            radius      = rect.sizeDelta.x / 2;
            // Maps world distance to minimap pixels: twice the icon rect's radius divided by the
            // mask radius.
            scale       = 2 * (radius / MiniMapManager.MaskRadius);
            image       = GetComponent<Image>();
        }

        private void Update()
        {
            // Nothing is placed until a player character exists.
            if (!Config.PlayerCharacter)
                return;

            Vector2 player_pos = new Vector2(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY);
            if (Config.PlayerCharacter.ReliveFloor != Config.PlayerCharacter.CurFloor)
            {
                // A negative respawn floor on a different floor hides the icon entirely; a
                // non-negative one shows it half transparent.
                if (Config.PlayerCharacter.ReliveFloor < 0)
                {
                    if (!isClearColor)
                    {
                        isClearColor    = true;
                        isHalfColor     = false;
                        image.color     = Color.clear;
                    }
                }
                else
                {
                    if (!isHalfColor)
                    {
                        isClearColor    = false;
                        isHalfColor     = true;
                        image.color     = halfColor;
                    }
                }
            }
            else
            {
                if (isHalfColor || isClearColor)
                {
                    isHalfColor     = false;
                    isClearColor    = false;
                    image.color     = Color.white;
                }
            }

            Vector2 point   = new Vector2(Config.PlayerCharacter.RelivePosX, Config.PlayerCharacter.RelivePosY);
            float distance  = Vector2.Distance(player_pos, point) * scale;

            Vector2 child_pos = (point - player_pos) * scale;
            // Clamps to 4 pixels inside the edge: with radius 50 and distance 80, the factor is
            // 46/80 = 0.575, so the icon sits 46 pixels from the centre in the same direction.
            if (distance > radius - 4)
            {
                child_pos = Vector3.Lerp(Vector3.zero, child_pos, (radius - 4f) / distance);
            }

            transform.localPosition = child_pos;
        }
    }
}
