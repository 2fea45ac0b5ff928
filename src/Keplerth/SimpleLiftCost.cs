/*
 * Shows one material requirement as an icon and an owned/required count, using colors[0] when the
 * player has fewer than needed and colors[1] otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class SimpleLiftCost : MonoBehaviour
    {
        public Image Bg;

        public Image Icon;

        public Text Num;

        public Color[] colors;

        public void ShowCost(int itemId, int hasNum, int needNum)
        {
            var ico = DataBase.ConfigItem.getDropTexture(itemId);

            Icon.sprite = CustomResources.Load<Sprite>(ico);
            Num.text = hasNum + "/" + needNum;
            if (hasNum < needNum)
            {
                Num.color = colors[0];
            }
            else
            {
                Num.color = colors[1];
            }
        }
    }
}
