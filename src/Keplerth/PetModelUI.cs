/*
 * Drives a small floating panel that shows a pet's name, health and hunger bars, a dying pet's
 * countdown and, in the player region, the player's own name and health. ShowUI, ShowName and
 * ShowPlayerUI turn the panel on and choose which parts are visible. UpdateUI, UpdatePlayerUI and
 * UpdateBeDyingUI only refresh slider values, so a Show method has to set up the layout first.
 * Each bar value is current divided by maximum, which stays in 0 to 1 while the current value
 * stays within its maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class PetModelUI : MonoBehaviour
    {
        public Text NameText;
        public Slider Hp;
        public Slider Hunger;
        public Slider BeDyingSlider;
        public Text BeDyingText;
        public Color Green;
        public Color Gray;
        public Image HpBg;
        public Image HpFill;
        public Image HungerBg;
        public Image HungerFill;
        /// <summary>
        /// Dying time limit, 30 * 60 = 1800, in the same units as BeDyingTime; reaching it makes
        /// the pet die for good.
        /// </summary>
        public const float MaxBeDyingTime = 30 * 60;

        private void OnEnable()
        {
            // The dying label is set each time the panel is enabled, so it follows the current
            // language.
            BeDyingText.text = Config.GetLangText("UIGameInfo41");
        }

        public void ShowUI(Character Pet)
        {
            gameObject.SetActive(true);
            SelfAnimalData animalData = Pet.AnimalData.SelfAnimalData;
            NameText.text = animalData.Name;
            Hp.value = (float) Pet.Hp / (float) Pet.MaxHp;
            Hunger.value = (float) animalData.CurHunger / (float) animalData.MaxHunger;

            NameText.gameObject.SetActive(true);
            // A pet counts as the player's if the player is either its pet owner or its horse
            // owner; unowned animals are styled like the player's own.
            bool isPlayerPet = Pet.PetOnwer == Config.PlayerCharacter || Pet.HorseOnwer == Config.PlayerCharacter;
            bool hasOnwer = Pet.PetOnwer != null || Pet.HorseOnwer != null;
            NameText.color = isPlayerPet || !hasOnwer ? Green : Gray;

            Hp.gameObject.SetActive(true);
            Hunger.gameObject.SetActive(true);
            // Bars of animals owned by someone else are drawn at 40% alpha, matching the gray
            // name.
            Color barColor = isPlayerPet || !hasOnwer ? Color.white : new Color(1, 1, 1, .4f);
            HpBg.color = barColor;
            HpFill.color = barColor;
            HungerBg.color = barColor;
            HungerFill.color = barColor;
        }

        /// <summary>
        /// Name-only variant: the name is always green and both bars are hidden.
        /// </summary>
        public void ShowName(Character Pet)
        {
            gameObject.SetActive(true);
            SelfAnimalData animalData = Pet.AnimalData.SelfAnimalData;
            NameText.text = animalData.Name;

            NameText.gameObject.SetActive(true);
            NameText.color = Green;

            Hp.gameObject.SetActive(false);
            Hunger.gameObject.SetActive(false);
        }

        public void UpdateUI(Character Pet)
        {
            SelfAnimalData animalData = Pet.AnimalData.SelfAnimalData;
            Hp.value = (float) Pet.Hp / (float) Pet.MaxHp;
            Hunger.value = (float) animalData.CurHunger / (float) animalData.MaxHunger;
        }

        public void UpdateBeDyingUI(Character Pet)
        {
            SelfAnimalData animalData = Pet.AnimalData.SelfAnimalData;
            // At or past the limit the pet is killed and the slider keeps its previous value.
            if (animalData.BeDyingTime >= MaxBeDyingTime)
            {
                Pet.PetTrueDie();
                return;
            }

            // The slider drains from 1 to 0 as time passes, e.g. BeDyingTime 450 gives 1 -
            // 450/1800 = 0.75.
            BeDyingSlider.value = 1 - (float) animalData.BeDyingTime / MaxBeDyingTime;
        }
        
        #region player
        public void ShowPlayerUI(Character player)
        {
            gameObject.SetActive(true);
            NameText.text = player.Name;
            Hp.value = (float) player.Hp / (float) player.MaxHp;
            
            NameText.gameObject.SetActive(true);
            // The player layout puts the name at local y 86 and the health bar at y 75, and hides
            // hunger.
            NameText.transform.localPosition = new Vector3(0, 86, 0);
            NameText.color=Color.white;

            Hp.gameObject.SetActive(true);
            Hp.transform.localPosition = new Vector3(0, 75, .1f);
            Hunger.gameObject.SetActive(false);
        }

        public void UpdatePlayerUI(Character player)
        {
            Hp.value = (float) player.Hp / (float) player.MaxHp;
            // Hunger stays hidden after ShowPlayerUI, but its value is still kept current from the
            // player's own hunger fields.
            Hunger.value = (float) player.Hunger / (float) player.MaxHunger;
        }
        #endregion
    }
}
