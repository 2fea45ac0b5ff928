using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Keplerth;
using Quavora;
namespace Keplerth
{
    /// <summary>
    /// Chest slot whose bag is the chest UI it belongs to; a bag id of -1 gets the Seldario look.
    /// </summary>
    public class ChestItem : BagItem
    {
        public ChestUI chestUI;
        public GameObject SeldarioChestEffect;
        public Sprite SeldarioChestBgImage;
        public Sprite NormalChestBgImage;
        public UnityEngine.UI.Image BgImage;
        public override BaseBag Bag
        {
            get
            {
                return chestUI;
            }
        }
        /// <summary>
        /// Nothing changes when no effect object is assigned, and the background sprite is also
        /// left alone in that case.
        /// </summary>
        public void OnUIOpen()
        {
            if (SeldarioChestEffect != null)
            {
                if (Bag.Id == -1)
                {
                    SeldarioChestEffect.SetActive(true);
                    BgImage.sprite = SeldarioChestBgImage;
                }
                else
                {
                    SeldarioChestEffect.SetActive(false);
                    BgImage.sprite = NormalChestBgImage;
                }
            }
        }
    }
}
