/*
 * Runs one minimap filter toggle: an icon and localised name picked by ToggleType, an on/off state
 * stored in the minimap manager, and a tip describing that state. toggleSprites is indexed 0 for
 * off, 1 for off and hovered, and 2 for on. Clicking flips and saves the state, then asks both the
 * minimap UI and the GPS view to refresh the marks of that type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class MiniMapToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private bool            IsToggleOn;
        public  Image           Icon;
        public  Text            Name;
        public  Image           Select;
        public  MiniMapToggleType ToggleType;
        public  Sprite[]        toggleSprites;
        public  Sprite[]        iconSprites;
        public  CustomTip       tip;

        void OnEnable()
        {
            Icon.sprite = iconSprites[(int)ToggleType];

            // The language key is the toggle type plus 20; for example, type 3 gives
            // "UIMiniMap23". Farmer instead uses "UIMiniMap28".
            var langId = "UIMiniMap" + (20 + (int)ToggleType);
            if (ToggleType == MiniMapToggleType.Farmer)
            {
                langId = "UIMiniMap28";
            }
            Name.text = Config.GetLangText(langId);

            IsToggleOn  = Config.MiniMapManagerScript.GetMiniMapToggle(ToggleType);
            tip.Content = Config.GetLangText(IsToggleOn ? "UIMiniMap27" : "UIMiniMap26");
            // The normal off sprite is used here; after a click the hovered off sprite is used,
            // since the pointer is still over the toggle.
            Select.sprite = IsToggleOn ? toggleSprites[2] : toggleSprites[0];
            Name.color  = Color.white;
        }

        public void OnClick()
        {
            IsToggleOn      = !IsToggleOn;
            tip.Content     = Config.GetLangText(IsToggleOn ? "UIMiniMap27" : "UIMiniMap26");
            // Re-shows the tip so its new text appears without the pointer having to leave and
            // re-enter.
            tip.OnPointerEnter(null);
            Select.sprite   = IsToggleOn ? toggleSprites[2] : toggleSprites[1];
            Config.MiniMapManagerScript.SetMiniMapToggle(ToggleType, IsToggleOn);
            Config.MiniMapManagerScript.MiniMapUI.UpdateToggleMarkShow(ToggleType);
            Config.MiniMapManagerScript.MiniMapGps.UpdateToggleMarkShow(ToggleType);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Select.sprite = IsToggleOn ? toggleSprites[2] : toggleSprites[1];
            Name.color = Color.black;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Select.sprite = IsToggleOn ? toggleSprites[2] : toggleSprites[0];
            Name.color = Color.white;
        }
    }
}
