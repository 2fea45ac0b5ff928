/*
 * Marker for one player-set point mark. SetPointData chooses its sprite from the colors list, and
 * Update places it at its offset from the player each frame, dimming it when the mark is on
 * another floor. Unlike the other markers it is not clamped to the rim, and it is removed only
 * through MiniMapGps.RemovePoint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsPoint : MonoBehaviour
    {
        public RectTransform rect;

        private float radius;
        private float scale;

        PointMarkData data;

        Color fullColor = Color.white;
        Color halfColor = new Color(1, 1, 1, 0.35f);
        public Image image;
        public List<Sprite> colors;
        private bool isHalfColor;
        public void SetPointData(PointMarkData _data)
        {
            data = _data;
            // data.Color is used as an index into colors, so it must be between 0 and colors.Count
            // - 1 or the indexer throws.
            image.sprite = colors[_data.Color];
        }

        private void Awake()
        {
            radius = rect.sizeDelta.x / 2;
            scale = 2 * (radius / MiniMapManager.MaskRadius);
            // Awake replaces any inspector value of image with this object's own Image component.
            image = GetComponent<Image>();
        }

        private void Update()
        {
            if (!Config.PlayerCharacter) return;
            Vector2 CurPos = new Vector2(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY);
            // Marks on another floor are drawn at 35% alpha; isHalfColor stops the color from
            // being reassigned every frame.
            if (data.Floor != Config.PlayerCharacter.CurFloor)
            {
                if (!isHalfColor)
                {
                    isHalfColor = true;
                    image.color = halfColor;
                }
            }
            else
            {
                if (isHalfColor)
                {
                    isHalfColor = false;
                    image.color = fullColor;
                }
            }
            Vector2 posGPS = new Vector2(data.X, data.Y);
            Vector2 dirGPS = (posGPS - CurPos) * scale;
            transform.localPosition = dirGPS;
        }
    }
}
