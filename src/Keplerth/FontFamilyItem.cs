/*
 * One row in the font list: SetFont stores the font and draws the row's label in that font, and a
 * click passes the row to its FontUI.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Keplerth
{
    public class FontFamilyItem : MonoBehaviour
    {
        public Font ItemFont;
        public Text TxtFontName;
        public FontFamilyUI FontUI;
        public GameObject SelectIcon;

        public void SetFont(Font font)
        {
            this.ItemFont = font;
            this.TxtFontName.text = font.name;
            this.TxtFontName.font = font;
        }

        public void OnClick()
        {
            FontUI.SelectFont(this);
        }
    }
}
