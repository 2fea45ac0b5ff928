/*
 * Rename dialog for a pet, built on PetBaseUI, whose Pet field it reads. OnEnable clears the
 * input. OnClickYes writes the typed name, or the creature's default name when the input is empty,
 * refreshes the pet's floating PetModelUI and, in multiplayer, sends the name on. Closing the
 * dialog with a blank input resets the name to the default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class PetRenameUI : PetBaseUI
    {
        public InputField Rename;
        public Text NamePlaceholder;
        public Slider Hp;
        public Text HpText;

        private void OnEnable()
        {
            Rename.text = "";
            NamePlaceholder.text = Config.GetLangText("UIStartGame70");
        }

        private void OnDisable()
        {
            // Because of Trim, a whitespace-only entry counts as blank here, while OnClickYes only
            // checks for zero length. Its SetActive(false) runs this method, so such a name is
            // replaced by the default locally.
            if (Rename.text.Trim().Length == 0)
            {
                Pet.AnimalData.SelfAnimalData.Name =
                    Config.GetLangText(DataBase.ConfigCreature.getName(Pet.CreatureId));
                Pet.PetModelUI.GetComponent<PetModelUI>().ShowUI(Pet);
            }
        }

        public void OnClickYes()
        {
            string newName = Rename.text;
            if (newName.Length == 0)
            {
                newName = Config.GetLangText(DataBase.ConfigCreature.getName(Pet.CreatureId));
            }

            Pet.AnimalData.SelfAnimalData.Name = newName;
            Pet.PetModelUI.GetComponent<PetModelUI>().ShowUI(Pet);

            gameObject.SetActive(false);

            if (KNetworkManager.IsMultiple())
            {
                Config.Messages.CmdRenamePet(newName, Pet.netIdentity);
            }
        }

        public override void ShowUI(Character pet)
        {
            base.ShowUI(pet);
            Hp.value = (float) pet.Hp / pet.MaxHp;
            // Health text is scaled down by 100, e.g. Hp 4500 of MaxHp 8000 shows as 45/80.
            HpText.text = (pet.Hp / 100) + "/" + (pet.MaxHp / 100);
        }
    }
}
