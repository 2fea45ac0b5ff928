/*
 * Runs the pet feeding panel. ShowUI records the pet, fills the name, HP and hunger bars, and
 * opens the panel with the feed button off until a food slot is chosen through PetFeedItem. Update
 * closes the panel once the pet is missing, dying or dead, or farther than
 * UIManager.CloseUIDistance from the player. Feeding uses one unit from the feed slot, raises HP
 * and hunger, redraws the bars and, in multiplayer, sends the new hunger value.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;
namespace Keplerth
{
    public class PetFeedUI : MonoBehaviour
    {
        public GameObject PetFunctionsUI;

        public Text NameText;
        public Text HpText;
        public Text HungerText;
        public Slider Hp;
        public Slider Hunger;
        public Slider HpFeed;
        public Slider HungerFeed;
        public Button FeedBtn;
        public Text FeedBtnText;
        public Text InfoText;

        public PetFeedItem PetFeedItem;

        public Character Pet;

        private void Update()
        {
            if (Pet == null || Pet.IsBeDying || !Pet.Alive)
            {
                OnClickClose();
                return;
            }

            if (Vector2.Distance(Pet.transform.position, Config.PlayerObj.transform.position) >
                UIManager.CloseUIDistance)
            {
                OnClickClose();
                return;
            }
        }

        public void ShowUI(Character pet)
        {
            Pet = pet;
			SelfAnimalData data = Pet.AnimalData.SelfAnimalData;
            SetHp();
            NameText.text = data.Name;
            FeedBtnText.text = Config.GetLangText("UIGameInfo16");
            InfoText.text = Config.GetLangText("UIGameInfo51");
            OpenUI();
        }

        public void SetHp()
        {
			SelfAnimalData data = Pet.AnimalData.SelfAnimalData;
            Hp.value = (float)Pet.Hp / (float)Pet.MaxHp;
            Hunger.value = (float)data.CurHunger / (float)data.MaxHunger;
            // Both HP values are divided by 100 with integer division, so an Hp of 2550 and a
            // MaxHp of 5000 show "25/50".
            HpText.text = (Pet.Hp / 100).ToString() + "/" + (Pet.MaxHp / 100).ToString();
            // Hunger shows as a truncated percentage, so 30 of 120 gives "25%".
            HungerText.text = ((int)(data.CurHunger * 100f / data.MaxHunger)).ToString() + "%";
            SetFeedInfo(0, 0);
        }

        public void SetFeedInfo(int hp, int hunger)
        {
            if(Pet!=null&&Pet.AnimalData!=null&&Pet.AnimalData.SelfAnimalData!=null)
            {
            SelfAnimalData data = Pet.AnimalData.SelfAnimalData;
            // The preview bars show the values after eating. For example, an Hp of 3000 with a
            // MaxHp of 5000 plus 1000 from food gives 0.8.
            HpFeed.value = (float)(Pet.Hp + hp) / (float)Pet.MaxHp;
            HungerFeed.value = (float)(data.CurHunger + hunger) / (float)data.MaxHunger;
            }
        }

        private void OpenUI()
        {
            UIManager.CloseAllUI();
            MouseManager.OpenBigUI();
            gameObject.SetActive(true);
            MouseManager.UiState = UIState.BagAndPetUIOpen;
            FeedBtn.interactable = false;
        }

        public void OnClickClose()
        {
            // Before hiding, the feed slot's index is passed to the bag script's AutoMoveCraftItem
            // and the slot view is refreshed. The mouse state then returns to the big bag rather
            // than to None.
            Config.BagInfoScript.AutoMoveCraftItem(PetFeedItem.index);
            PetFeedItem.UpdateInfo();
            gameObject.SetActive(false);
            MouseManager.UiState = UIState.BigBagUIOpen;
        }

        public void OnClickFeed()
        {
            if (Pet == null || Pet.IsBeDying || !Pet.Alive)
            {
                OnClickClose();
                return;
            }

            // A missing entry or a non-food entry at the feed slot's index makes the click do
            // nothing.
            if (BaseBag.GetBagItems().TryGetValue(PetFeedItem.index, out ItemData data))
            {
                if (data.type != ItemType.Food)
                {
                    return;
                }

                data.count--;
                // Removing the last unit deletes the bag entry, but data still holds the item, so
                // its id is used below.
                if (data.count <= 0)
                {
                    BaseBag.GetBagItems().Remove(PetFeedItem.index);
                }

                Pet.Hp += DataBase.ConfigFood.getPetEatHp(data.id);
                Pet.AnimalData.SelfAnimalData.CurHunger += DataBase.ConfigFood.getPetEatHunger(data.id);
                if (Pet.AnimalData.SelfAnimalData.CurHunger > Pet.AnimalData.SelfAnimalData.MaxHunger)
                {
                    Pet.AnimalData.SelfAnimalData.CurHunger = Pet.AnimalData.SelfAnimalData.MaxHunger;
                }
                PetFeedItem.UpdateInfo();
                SetHp();
                // The preview is reapplied only while food remains. After the last unit, the bars
                // keep the plain current values set by SetHp.
                if (data != null)
                {
                    if (data.count > 0)
                    {
                        SetFeedInfo(DataBase.ConfigFood.getPetEatHp(data.id),
                            DataBase.ConfigFood.getPetEatHunger(data.id));
                    }
                }

                if (KNetworkManager.IsMultiple())
                {
                    Config.Messages.CmdSetPetHunger(Pet.netIdentity, Pet.AnimalData.SelfAnimalData.CurHunger);
                }
            }
        }
    }
}
