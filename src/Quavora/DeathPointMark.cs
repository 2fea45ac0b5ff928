/*
 * Marks a death point on the minimap and shows its time. SetFloor draws the marker fully opaque on
 * the player's current floor and at 0.6 alpha on any other floor.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class DeathPointMark : MonoBehaviour
    {
        public Text RemainTime;
        long time;
        public int Floor { get; set; }


        public Image Image;

        private void Awake()
        {
            Image = GetComponent<Image>();
        }

        public void SetFloor(int floor , int playerCurFloor)
        {
            this.Floor = floor;

            if(Floor == playerCurFloor)
                Image.color = Color.white;
            else
                Image.color = new Color(1f, 1f, 1f, 0.6f);
        }

        public void SetTime(long deadWorldTick)
        {
            time = deadWorldTick;
            RemainTime.text = MiniMapUI.GetDayTime(time);
        }
    }
}
