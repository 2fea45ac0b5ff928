/*
 * Shows a pet's icon on the minimap, with its hover sprites, floor-based tint and a dying
 * countdown slider. SetData initialises the countdown from the stored dying time plus the world
 * ticks elapsed since it was recorded. Update then advances it by frame time and removes the pet
 * through the linked list row once it reaches 1800. The slider falls from 1 toward 0 as the
 * countdown runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavora;

namespace Keplerth
{
    public class MiniMapPetMark : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Slider Slider;
        public MiniMapUI miniMapUI;
        public MiniMapPetItem miniMapPetItem;
        public Image Icon;

        public Sprite LiveIn;
        public Sprite LiveOut;
        public Sprite DyingIn;
        public Sprite DyingOut;

        private Color halfColor = new Color(1, 1, 1, 0.6f);

        public MiniMapPetData MiniMapPetData { get; set; }
        private float beDyingTime;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A dying pet uses the Dying sprites and a living one the Live sprites, in both hover
            // and normal states.
            if (MiniMapPetData.BeDyingTime > 0)
            {
                Icon.sprite = DyingIn;
            }
            else
            {
                Icon.sprite = LiveIn;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (MiniMapPetData.BeDyingTime > 0)
            {
                Icon.sprite = DyingOut;
            }
            else
            {
                Icon.sprite = LiveOut;
            }
        }

        private void OnDisable()
        {
            OnPointerExit(null);
        }

        public void SetData(MiniMapPetData data)
        {
            MiniMapPetData = data;
            if (MiniMapPetData.BeDyingTime > 0)
            {
                Icon.sprite = DyingOut;
                // The tick difference is divided by 50 as an integer before it is added. With
                // BeDyingTime 100 and 500 elapsed ticks, beDyingTime is 110 and the slider is
                // (1800 - 110) / 1800, about 0.94.
                beDyingTime = MiniMapPetData.BeDyingTime + (Config.WorldTicks - MiniMapPetData.WorldTick) / 50L;
                Slider.value = (1800 - beDyingTime) / 1800;
                Slider.gameObject.SetActive(true);
            }
            else
            {
                Icon.sprite = LiveOut;
                beDyingTime = 0;
                Slider.gameObject.SetActive(false);
            }

            // On the player's floor the icon is fully shown. On another negative floor it is
            // hidden along with the slider, and on another non-negative floor it is half
            // transparent.
            if (MiniMapPetData.Floor == miniMapUI.PlayerCurFloor)
            {
                Icon.color = Color.white;
            }
            else if (MiniMapPetData.Floor < 0)
            {
                Icon.color = Color.clear;
                Slider.gameObject.SetActive(false);
            }
            else
            {
                Icon.color = halfColor;
            }
        }

        void Update()
        {
            // Only a running countdown advances; a living pet keeps beDyingTime at 0.
            if (beDyingTime > 0)
            {
                beDyingTime += Time.deltaTime;
                Slider.value = (1800 - beDyingTime) / 1800;
                if (beDyingTime >= 1800)
                {
                    // Removing the row also destroys this mark, so the countdown stops.
                    miniMapPetItem.Remove();
                }
            }
        }
    }
}
