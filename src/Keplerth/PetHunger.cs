/*
 * Drains hunger from the Character on this object: UseHunger runs every 0.2 seconds after a
 * 0.1-second delay, and each drop is saved and shown on the pet model UI.
 */
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// 宠物消耗饥饿
    /// </summary>
    public class PetHunger: MonoBehaviour
    {
        void Start()
        {
            InvokeRepeating("UseHunger", 0.1f, 0.2f);
        }

        public void UseHunger()
        {
            Character character = gameObject.GetComponent<Character>();
            AnimalData animalData = character.AnimalData;
            if (animalData != null)
            {
                // Only action types 1 and 4 use up hunger, and the above-zero check keeps it from
                // going negative.
                if (animalData.SelfAnimalData != null && (animalData.SelfAnimalData.ActionType == 1 || animalData.SelfAnimalData.ActionType == 4) && animalData.SelfAnimalData.CurHunger > 0)
                {
                    animalData.SelfAnimalData.CurHunger -= 1;
                    Messages.SavePetCustomData(character, true);
                    character.PetModelUI.GetComponent<PetModelUI>().UpdateUI(character);
                }
            }
        }
    }
}
