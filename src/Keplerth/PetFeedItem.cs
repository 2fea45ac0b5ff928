/*
 * A bag slot inside the pet feeding panel. Showing its info also turns the feed button on, and
 * previews the HP and hunger gain, only when the slot holds food.
 */
using UnityEngine.UI;
namespace Keplerth
{
    public class PetFeedItem : BagItem
    {
        public PetFeedUI PetFeedUI;

        public override void ShowItemInfo()
        {
            ShowItemInfo(index);
            ItemData data = GetItem(index);
            if (data != null && data.type == ItemType.Food)
            {
                PetFeedUI.FeedBtn.interactable = true;
                PetFeedUI.SetFeedInfo(DataBase.ConfigFood.getPetEatHp(data.id),
                    DataBase.ConfigFood.getPetEatHunger(data.id));
            }
            else
            {
                // An empty or non-food slot disables feeding and resets the preview to the pet's
                // current values.
                PetFeedUI.FeedBtn.interactable = false;
                PetFeedUI.SetFeedInfo(0, 0);
            }
        }
    }
}
