using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// The 5 by 5 cell overlay around a bee hive (MouseManager.BeeHiveRange). Cells are numbered 0 to
    /// 24 as in TilePlacement.FindFlowerAround: column by column, x outer and y inner. A green cell
    /// holds a flower that feeds the hive; the others show the empty colour.
    /// </summary>
    public class BeeHiveRange : MonoBehaviour
    {
        /// <summary>Shown while the overlay is in use.</summary>
        public GameObject Node;

        /// <summary>The 25 cell renderers, in FindFlowerAround order.</summary>
        public SpriteRenderer[] Cells;

        public Color FlowerColor = new Color(0f, 1f, 0f, 0.5f);
        public Color EmptyColor = new Color(1f, 0f, 0f, 0.5f);

        /// <summary>
        /// Marks the flowers around the hive under the mouse; the hive has just counted them with
        /// FindFlowerAround.
        /// </summary>
        public void ShowBeeHiveAroundFlower()
        {
            TilePlacement hive = MouseManager.LastMouseInPlacement;
            if (hive == null)
            {
                Node.SetActive(false);
                return;
            }
            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i].color = hive.AroundFlowerIndex.Contains(i) ? FlowerColor : EmptyColor;
            }
            Node.SetActive(true);
        }

        /// <summary>While a hive is being placed, every cell of its range shows green.</summary>
        public void PlacedSetAllGreen()
        {
            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i].color = FlowerColor;
            }
        }
    }
}
