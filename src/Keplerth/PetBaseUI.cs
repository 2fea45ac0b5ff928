/*
 * Shows a pet's stat panel: attack, defence and speed coloured by PetManager, a marker on the stat
 * picked by Kidney, a level badge, the visible skills and a layered sprite model. ShowUI closes
 * all other UI, sets the mouse state, fills every part and only then activates the panel.
 * OnClickClose resets the state to None and hides the panel. ShowUI is virtual, so a derived panel
 * can extend this sequence.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class PetBaseUI : MonoBehaviour
    {
        /// <summary>
        /// The level badge sprite is taken from this referenced panel's LevelImageList, not from
        /// this instance's own list.
        /// </summary>
        public PetBaseUI BaseProperty;

        public Text AtkText;
        public Text DefText;
        public Text SpdText;
        public GameObject AtkAdd;
        public GameObject DefAdd;
        public GameObject SpdAdd;

        public Text Cautions;

        public Text InfoTitle;

        public GameObject SkillNode;
        public GameObject[] SkillList;

		public SpriteRenderer LevelImage;
        public Sprite[] LevelImageList;

        public Character Pet;

        public GameObject Body;
        public GameObject Hair;
        public GameObject Armor;
        public GameObject Hat;

        public virtual void ShowUI(Character pet)
        {
            UIManager.CloseAllUI();
            MouseManager.UiState = UIState.BagAndPetUIOpen;
            Pet = pet;
			SelfAnimalData data = pet.AnimalData.SelfAnimalData;
            AtkText.text = data.Attack.ToString();
            int petBase = data.PetBaseDataId;
            // A stored pet base id of 0 falls back to the creature's configured pet base.
            if (petBase == 0)
            {
                petBase = DataBase.ConfigCreature.getPetBase(pet.CreatureId);
            }
            DataBase.ConfigPetBase.get(petBase);
            // Levels start at 1, so level n uses entry n-1; for example, level 3 shows
            // LevelImageList[2].
            LevelImage.sprite = BaseProperty.LevelImageList[DataBase.ConfigPetBase.getLevel(petBase) - 1];
            // An attack of zero is shown in gray instead of the colour of its roll.
            if (data.Attack == 0)
            {
                AtkText.color = Color.gray;
            }
            else
            {
                AtkText.color = PetManager.GetProbilityColor(data.AddAtk);
            }
            
            DefText.text = data.Defend.ToString();
            DefText.color = PetManager.GetProbilityColor(data.AddDefend);
            // Speed reads as a percentage bonus, so a Speed of 15 shows " + 15%".
            SpdText.text = " + " + data.Speed.ToString() + "%";
            SpdText.color = PetManager.GetProbilityColor(data.AddMoveSpeed);
            // Kidney 1, 2 and 3 mark attack, defence and speed. Any other value leaves the three
            // markers as the previous pet set them.
            switch (data.Kidney)
            {
                case 1:
                    AtkAdd.SetActive(true);
                    DefAdd.SetActive(false);
                    SpdAdd.SetActive(false);
                    break;
                case 2:
                    AtkAdd.SetActive(false);
                    DefAdd.SetActive(true);
                    SpdAdd.SetActive(false);
                    break;
                case 3:
                    AtkAdd.SetActive(false);
                    DefAdd.SetActive(false);
                    SpdAdd.SetActive(true);
                    break;
            }
            // A Kidney of 0 leaves the caution text as it was.
            if (data.Kidney != 0)
            {
                Cautions.text = Config.GetLangText(DataBase.ConfigPetAffix.getName(data.Kidney));
            }
            InfoTitle.text = Config.GetLangText("UIGameInfo31");

            // All skill slots are hidden first, so slots filled for an earlier pet do not stay
            // visible.
            foreach (GameObject go in SkillList)
            {
                go.SetActive(false);
            }
            int[] SkillIDList = DataBase.ConfigCreature.getCreatureSkill(pet.CreatureId);

            // Skills map to slots by position. A hidden skill leaves its slot empty instead of
            // shifting later skills down. Skills beyond the slot count are dropped after a log
            // message.
            for (int i = 0; i < SkillIDList.Length; i++)
            {
                if (i >= SkillList.Length)
                {
                    Debug.Log("不支持更多的技能数量");
                    break;
                }
                if (DataBase.ConfigCreatureSkill.getVisable(SkillIDList[i]) == 1)
                {
                    SkillList[i].SetActive(true);
                    SkillList[i].GetComponent<PetSkillCell>().SetSkill(SkillIDList[i]);
                }
            }

            SetModel(pet);
            gameObject.SetActive(true);
        }

        public void OnClickClose()
        {
            // The shared tooltip is closed only while it is showing skill info. Any other tooltip
            // is left open.
            if (Config.GlobalDataMgr.itemShortInfo.activeSelf)
            {
                if (Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().SkillInfo.activeSelf)
                {
                    Config.GlobalDataMgr.itemShortInfo.SetActive(false);
                }
            }
            MouseManager.UiState = UIState.None;
            gameObject.SetActive(false);
        }

        public void SetModel(Character pet)
        {
            int BodyId = pet.AnimalData.BodyId;
            int HairId = pet.AnimalData.HairId;
            int ArmorId = pet.AnimalData.ArmourId;
            string HeadName;
            // IsHumanModel 1 selects the "-1" sprite variant, while 2 and every other value select
            // "-2".
            if (pet.IsHumanModel == 1)
            {
                HeadName = "-1";
            }
            else if (pet.IsHumanModel == 2)
            {
                HeadName = "-2";
            }
            else
            {
                HeadName = "-2";
            }
            // Body and hair renderers are re-enabled first, because hide-all armour on a
            // previously shown pet may have disabled them.
            Body.GetComponent<SpriteRenderer>().enabled = true;
            Hair.GetComponent<SpriteRenderer>().enabled = true;
            Sprite NewBodySprite1 =
                CustomResources
                    .Load<Sprite>(CharacterCreator.GetBodyTexturePath(
                            DataBase.ConfigModel.getType(
                                DataBase.ConfigCreature.getModel(pet.AnimalData.CreatureId)[0]), BodyId) +
                        HeadName);
            Body.GetComponent<SpriteRenderer>().sprite = NewBodySprite1;

            if (HairId == 0)
            {
                Hair.gameObject.SetActive(false);
            }
            else
            {
                NewBodySprite1 =
                    CustomResources.Load<Sprite>(DataBase.ConfigHairTextureInfo.getHairTexturePath(HairId) + HeadName);
                Hair.GetComponent<SpriteRenderer>().sprite = NewBodySprite1;
                Hair.gameObject.SetActive(true);
            }

            if (ArmorId == 0)
            {
                Armor.gameObject.SetActive(false);
                Body.GetComponent<SpriteRenderer>().enabled = true;
                Hair.GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                NewBodySprite1 = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getArmourTexturePath(ArmorId) +
                                                              DataBase.ConfigArmour.getArmourTextureName(ArmorId) +
                                                              HeadName);
                Armor.GetComponent<SpriteRenderer>().sprite = NewBodySprite1;
                Armor.gameObject.SetActive(true);

                // Hide-all armour covers the figure, so the body and hair renderers are disabled.
                if (DataBase.ConfigArmour.getHiddenAll(ArmorId) == 1)
                {
                    Body.GetComponent<SpriteRenderer>().enabled = false;
                    Hair.GetComponent<SpriteRenderer>().enabled = false;
                }
                else
                {
                    Body.GetComponent<SpriteRenderer>().enabled = true;
                    Hair.GetComponent<SpriteRenderer>().enabled = true;
                }
            }

            // The hat layer appears only when an armour id is set, and its path and name are
            // looked up from that armour id.
            if (ArmorId > 0)
            {
                NewBodySprite1 = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getHatTexturePath(ArmorId) +
                                                              DataBase.ConfigArmour.getHatTextureName(ArmorId) +
                                                              HeadName);
                Hat.GetComponent<SpriteRenderer>().sprite = NewBodySprite1;
                Hat.gameObject.SetActive(true);
            }
            else
            {
                Hat.gameObject.SetActive(false);
            }
        }
    }
}
