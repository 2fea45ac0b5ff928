/*
 * Marker for one DeadData entry. Each frame it places itself relative to the player, clamped
 * inside the rim, and dims or hides itself when the death is on another floor. It destroys itself
 * when the entry is gone from the player's DeadDatas list. It also removes the entry itself once
 * the player revisits an old death spot, or when the death tick lies ahead of the world clock.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsDeath : MonoBehaviour
    {
        public RectTransform rect;

        private float radius;
        private float scale;
        private bool isHalfColor;
        private bool isClearColor;
        private Image image;
        private DeadData deadData;
        private void Awake()
        {
            // Same formula as MiniMapGps, so with the same rect size the markers line up with the
            // other icons.
            radius = rect.sizeDelta.x / 2;
            scale = 2 * (radius / MiniMapManager.MaskRadius);
            image = GetComponent<Image>();
        }

        public void SetDeadData(DeadData _deadData)
        {
            deadData = _deadData;
        }

        Color halfColor = new Color(1, 1, 1, 0.6f);
        private void Update()
        {
            if (!Config.PlayerCharacter.DeadDatas.Contains(deadData))
            {
                Destroy(this.gameObject);
                return;
            }
            Vector2 CurPos = new Vector2(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY);
            Vector2 DeadPos = new Vector2(deadData.DeadPosX, deadData.DeadPosY);
            float distance = Vector2.Distance(CurPos, DeadPos);
            // Example: a death at tick 100, now tick 700 (more than 500 ticks later), with the
            // player 3 units away on the same floor, is removed from DeadDatas. A DeadWorldTick
            // greater than WorldTicks is removed at once.
            if ((deadData.DeadWorldTick < Config.WorldTicks - 500 && (distance < 4) && deadData.DeadFloor == Config.PlayerCharacter.CurFloor) || deadData.DeadWorldTick > Config.WorldTicks)
            {
                Config.PlayerCharacter.DeadDatas.Remove(deadData);
                Destroy(this.gameObject);
                return;
            }
            float distanceGPS = distance * scale;
            Vector2 dirGPS = (DeadPos - CurPos) * scale;
            if (distanceGPS > radius - 4)//出去了
            {
                // Lerp pulls the icon back to radius - 4 along the same direction when it would
                // leave the map.
                dirGPS = Vector3.Lerp(Vector2.zero, dirGPS, (radius - 4) / distanceGPS);
            }
            transform.localPosition = dirGPS;
            // A negative death floor makes the icon invisible and any other floor shows it at 60%
            // alpha; the two flags make each color change happen only once.
            if (deadData.DeadFloor != Config.PlayerCharacter.CurFloor)
            {
                if(deadData.DeadFloor < 0)
                {
                    if (!isClearColor)
                    {
                        isHalfColor = false;
                        isClearColor = true;
                        image.color = Color.clear;
                    }
                }
                else if (!isHalfColor)
                {
                    isHalfColor = true;
                    isClearColor = false;
                    image.color = halfColor;
                }
            }
            else
            {
                if (isHalfColor || isClearColor)
                {
                    isHalfColor = false;
                    isClearColor = false;
                    image.color = Color.white;
                }
            }
        }
    }
}
