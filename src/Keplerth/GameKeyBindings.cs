/*
 * Fills the HUD's key-hint images with the sprite of whichever key is currently bound to each
 * action, looked up through KeyBindings.LoadKeyIconSprite. UpdateUI runs each per-widget updater
 * in turn, and because it is public it can be called again after Awake to refresh every hint at
 * once. Each updater skips a widget whose reference is unassigned, so a scene can wire up any
 * subset of them. The quick item bar refreshes its own key icons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class GameKeyBindings : MonoBehaviour
    {
        //界面按键图标
        public SpriteRenderer QIcon;
        public SpriteRenderer EIcon;

        //各按钮
        public Image MiniMapIcon;
        public Image DNAIcon;
        public QuickItemBar QuickItemBar;
        public GameObject Backpack;
        public GameObject Handcraft;

        //界面按键图标
        public Image BackpackKeyIcon;
        public Image HandcraftKeyIcon;

        //按钮悬停文本
        public Text TxtBackpack;
        public Text TxtHandcraft;

        /// <summary>
        /// Runs before the first frame, so the hints already show the bound keys when the HUD
        /// appears.
        /// </summary>
        public void Awake()
        {
            // 更新UI
            this.UpdateUI();
        }

        public void UpdateUI()
        {
            // 更新蜂园操作图标
            this.UpdateUEKeyIcon();
            // 更新背包按钮图标
            this.UpdateBackpackKeyIcon();
            // 更新手工坊按钮图标
            this.UpdateHandCraftKeyIcon();
            // 更新道具栏按键图标
            this.UpdateItemBarKeyIcons();
            // 更新小地图按钮图标
            this.UpdateMiniMapIcon();
            // 更新DNA按钮图标
            this.UpdateDNAIcon();
        }

        /// <summary>
        /// The Q and E icons are SpriteRenderers rather than UI Images, and show the keys bound to
        /// anticlockwise and clockwise rotation.
        /// </summary>
        public void UpdateUEKeyIcon()
        {
            if (this.QIcon != null)
            {
                this.QIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.Anticlockwise, 0);
            }

            if (this.EIcon != null)
            {
                this.EIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.Clockwise, 0);
            }
        }

        public void UpdateBackpackKeyIcon()
        {
            if (this.BackpackKeyIcon != null)
            {
                this.BackpackKeyIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.Backpack, 0);
            }
        }

        public void UpdateHandCraftKeyIcon()
        {
            if (this.HandcraftKeyIcon != null)
            {
                this.HandcraftKeyIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.Handcraft, 0);
            }
        }

        /// <summary>
        /// Delegates to the bar, which owns one key icon per slot; nothing happens when no bar is
        /// assigned.
        /// </summary>
        public void UpdateItemBarKeyIcons()
        {
            if (this.QuickItemBar != null)
            {
                this.QuickItemBar.UpdateKeyIcons();
            }
        }

        public void UpdateMiniMapIcon()
        {
            if (this.MiniMapIcon != null)
            {
                this.MiniMapIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMap, 0);
            }
        }

        public void UpdateDNAIcon()
        {
            if (this.DNAIcon != null)
            {
                this.DNAIcon.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.DNA, 0);
            }
        }

        public void OnBackpackValueChange(Toggle change)
        {
        }

        public void OnHandcraftValueChange(Toggle change)
        {
        }
    }
}
