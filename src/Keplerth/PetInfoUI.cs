/*
 * Pet detail panel that shows the pet's name, HP and hunger and lets the player rename it. ShowUI
 * fills the values and puts the buttons in normal mode. ReNameButtonOnClick switches to rename
 * mode. ReName, called from the button or the Enter key in Update, switches back, stores the name
 * and sends it to the network and to the pet's overhead label.
 */
using DataBase;
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class PetInfoUI : PetBaseUI
    {
        public Text NameText;
        public Slider Hp;
        public Slider Hunger;
        public Text HpText;
        public Text HungerText;
        public GameObject PetFunctionsUI;
        public InputField ReNameInputUI;
        public Text ReNamePlaceholder;
        public GameObject LevelUpBtn;
        public GameObject CancelBtn;
        public GameObject ReNameOKButton;
        public Text LevelUpBtnText;
        public Text CancelBtnText;

        /// <summary>
        /// The panel closes if the pet is gone, dead or too far from the player, before Enter is
        /// handled.
        /// </summary>
        private void Update()
        {
            //怪物死亡时关闭UI
            if (Pet == null
                || Pet.IsBeDying
                || !Pet.Alive)
            {
                OnClickClose();
                return;
            }

            //过远时关闭UI
            if (Vector2.Distance(Pet.transform.position, Config.PlayerObj.transform.position)
                  > UIManager.CloseUIDistance)
            {
                OnClickClose();
                return;
            }

            // Enter submits only while the rename field is visible, so it does nothing in normal
            // mode.
            if (ReNameInputUI.gameObject.activeSelf)
            {
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    ReName();
                }
            }

        }

        public override void ShowUI(Character pet)
        {
            // Base ShowUI runs first; the panel is then reset to normal mode with the rename field
            // hidden.
            base.ShowUI(pet);
            LevelUpBtn.SetActive(true);
            CancelBtn.SetActive(true);
            ReNameOKButton.SetActive(false);
            ReNameInputUI.gameObject.SetActive(false);
            SelfAnimalData data = pet.AnimalData.SelfAnimalData;
            NameText.text = data.Name;
            ReNameInputUI.text = data.Name;
            Hp.value = (float)pet.Hp / pet.MaxHp;
            Hunger.value = (float)data.CurHunger / data.MaxHunger;
            // HP values are stored scaled by 100 and shown with integer division: Hp 2550 and
            // MaxHp 5000 display as 25/50.
            HpText.text = (pet.Hp / 100).ToString() + "/" + (pet.MaxHp / 100).ToString();
            // The hunger percent is truncated: CurHunger 30 of MaxHunger 80 gives 3000/80 = 37.5,
            // shown as 37%.
            HungerText.text = ((int)((float)data.CurHunger * 100 / data.MaxHunger)).ToString() + "%";
            ReNamePlaceholder.text = Config.GetLangText("UIGameInfo58");
            LevelUpBtnText.text = Config.GetLangText("UIGameInfo57");
            CancelBtnText.text = Config.GetLangText("UIMiniMap5");
        }

        public void ReNameButtonOnClick ()
        {
            LevelUpBtn.SetActive(false);
            CancelBtn.SetActive(false);
            ReNameOKButton.SetActive(true);
            ReNameInputUI.gameObject.SetActive(true);
            // The field is refilled with the saved name and focused so typing can start at once.
            ReNameInputUI.text = Pet.AnimalData.SelfAnimalData.Name;
            ReNameInputUI.ActivateInputField();
        }

        public void ReName ()
        {
            LevelUpBtn.SetActive(true);
            CancelBtn.SetActive(true);
            ReNameOKButton.SetActive(false);
            ReNameInputUI.gameObject.SetActive(false);
            string name = ReNameInputUI.text;
            // An empty entry falls back to the localized config name of the creature.
            if (name.Length==0)
            {
                name= Config.GetLangText(ConfigCreature.getName(Pet.CreatureId));
            }
            Pet.AnimalData.SelfAnimalData.Name = name;
            NameText.text = name;
            // In multiplayer the new name is also sent with the pet's network identity; the local
            // data and labels are updated either way.
            if (KNetworkManager.IsMultiple())
            {
                Config.Messages.CmdRenamePet(name, Pet.netIdentity);
            }
            Pet.PetModelUI.GetComponent<PetModelUI>().NameText.text = name;

        }
    }
}
