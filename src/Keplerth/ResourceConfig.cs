using System;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// The UI font: the fonts the player can pick (every Font under Resources/Fonts), the current
    /// pick and its bold style, and the saved choice in PlayerPrefs ("FontName", "FontIsBold").
    /// Picking a font previews it at once (ApplyFont); only SaveFont keeps it, and LoadFont goes
    /// back to the saved choice.
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>Raised when the current font or bold style is applied; CustomText labels redraw.</summary>
        public static event Action OnFontChange;

        private static ResourceConfig instance;

        /// <summary>The one font setting, loaded from PlayerPrefs on first use.</summary>
        public static ResourceConfig resourceConfig
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResourceConfig();
                    instance.LoadFont();
                }
                return instance;
            }
        }

        private Font[] fonts;
        private Font curFont;
        private bool isBold;
        private string savedName;
        private bool savedIsBold;

        /// <summary>The font labels use now (a preview until saved).</summary>
        public static Font CurFont
        {
            get { return resourceConfig.curFont; }
        }

        /// <summary>Every font the player can pick, in the order the list shows them.</summary>
        public static Font[] GetAllFonts()
        {
            var config = resourceConfig;
            if (config.fonts == null)
            {
                config.fonts = Resources.LoadAll<Font>("Fonts");
            }
            return config.fonts;
        }

        public static void SetFont(Font font)
        {
            resourceConfig.curFont = font;
        }

        public static bool GetIsBold()
        {
            return resourceConfig.isBold;
        }

        public static void SetIsBold(bool bold)
        {
            resourceConfig.isBold = bold;
        }

        /// <summary>True when the font or bold style differs from the saved choice.</summary>
        public static bool CanSaveFont()
        {
            var config = resourceConfig;
            return NameOf(config.curFont) != config.savedName || config.isBold != config.savedIsBold;
        }

        /// <summary>Tells every label to redraw with the current font and style.</summary>
        public static void ApplyFont()
        {
            OnFontChange?.Invoke();
        }

        /// <summary>
        /// Goes back to the saved font (matched by name; the first font when none is saved or it is
        /// gone) and style, and applies them.
        /// </summary>
        public void LoadFont()
        {
            Font[] all = GetAllFonts();
            curFont = all.Length > 0 ? all[0] : null;
            string name = PlayerPrefs.GetString("FontName", "");
            foreach (Font font in all)
            {
                if (font.name == name)
                {
                    curFont = font;
                    break;
                }
            }
            savedName = NameOf(curFont);
            savedIsBold = PlayerPrefs.GetInt("FontIsBold", 0) == 1;
            isBold = savedIsBold;
            ApplyFont();
        }

        /// <summary>Keeps the current font and style as the saved choice.</summary>
        public void SaveFont()
        {
            savedName = NameOf(curFont);
            savedIsBold = isBold;
            PlayerPrefs.SetString("FontName", savedName);
            PlayerPrefs.SetInt("FontIsBold", savedIsBold ? 1 : 0);
        }

        private static string NameOf(Font font)
        {
            return font != null ? font.name : "";
        }
    }
}
