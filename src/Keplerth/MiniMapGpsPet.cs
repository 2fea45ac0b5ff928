/*
 * Marker for one pet. SetPetData stores the latest data and, when the pet enters the dying state,
 * schedules PetDie to tell the manager to remove it. Update chooses the live or dying icon, places
 * the marker relative to the player clamped inside the rim, and sets the same floor-based
 * transparency as death markers.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsPet : MonoBehaviour
    {
        public Image Live;
        public Image Dying;
        public RectTransform rect;

        private float radius;
        private float scale;
        private bool isHalfColor;
        private bool isClearColor;
        private bool isDyingInvoke;

        private MiniMapPetData petData;

        Color fullColor = Color.white;
        Color halfColor = new Color(1, 1, 1, 0.6f);
        private void Awake()
        {
            radius = rect.sizeDelta.x / 2;
            scale = 2 * (radius / MiniMapManager.MaskRadius);
        }

        public void SetPetData(MiniMapPetData data)
        {
            petData = data;
            // A BeDyingTime of 0 means the pet is alive and cancels any pending removal; any other
            // value starts at most one timer.
            if(petData.BeDyingTime == 0)
            {
                if (isDyingInvoke)
                {
                    // Clearing isDyingInvoke lets a later dying state start a new
                    // timer.
                    CancelInvoke();
                    isDyingInvoke = false;
                }
            }else
            {
                if (!isDyingInvoke)
                {
                    isDyingInvoke = true;
                    // Time already spent dying is BeDyingTime plus world ticks since the data was
                    // made divided by 50; the Invoke delay is in seconds. Example: BeDyingTime 100
                    // and 500 ticks later give 110, so PetDie runs after 1690.
                    float DyingTime = data.BeDyingTime + (Config.WorldTicks - data.WorldTick) / 50;
                    Invoke(nameof(PetDie), 1800f - DyingTime);
                }
            }
        }

        public void PetDie()
        {
            Config.MiniMapManagerScript.PetRemove(petData.Id);
        }
        /// <summary>
        /// Update reads petData every frame, so SetPetData must have been called before the first
        /// frame.
        /// </summary>
        private void Update()
        {
            Live.gameObject.SetActive(petData.BeDyingTime == 0);
            Dying.gameObject.SetActive(petData.BeDyingTime !=0);
            Vector2 CurPos = new Vector2(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY);
            Vector2 PetPos = new Vector2(petData.X, petData.Y);
            float distance = Vector2.Distance(CurPos, PetPos);
            float distanceGPS = distance * scale;
            Vector2 dirGPS = (PetPos - CurPos) * scale;
            // Same rim clamp as the death marker: the icon stays radius - 4 from the centre.
            if (distanceGPS > radius - 4)//出去了
            {
                dirGPS = Vector3.Lerp(Vector2.zero, dirGPS, (radius - 4) / distanceGPS);
            }
            transform.localPosition = dirGPS;
            // A negative floor hides both icons, another floor sets both to 60% alpha, and the
            // same floor restores white; the flags avoid reapplying colors every frame.
            if (petData.Floor != Config.PlayerCharacter.CurFloor)
            {
                
                if (petData.Floor < 0)
                {
                    if (!isClearColor)
                    {
                        isClearColor = true;
                        isHalfColor = false;
                        Live.color = Color.clear;
                        Dying.color = Color.clear;
                    }
                }
                else if (!isHalfColor)
                {
                    isClearColor = false;
                    isHalfColor = true;
                    Live.color = halfColor;
                    Dying.color = halfColor;
                }
            }
            else
            {
                if (isHalfColor || isClearColor)
                {
                    isHalfColor = false;
                    isClearColor = false;
                    Live.color = fullColor;
                    Dying.color = fullColor;
                }
            }
        }
    }
}
