/*
 * Pet level-up panel that shows the pet's standing sprite, its current stats beside the next
 * level's stats, and the materials the upgrade costs. ShowUI opens the panel, draws the model with
 * SetModel and marks the Kidney stat with ShowKidneyImage. It then fills the rest through
 * ShowProperty, which also caches the next level's values in the New fields and curData.
 * OnClickLevelUp relies on that cache: it spends the materials, writes the new HP and base id,
 * redraws through ShowProperty and plays the effect. In multiplayer it then sends the new base id.
 * The level-up button is disabled at the top level or when any material slot reports not enough.
 */
using DataBase;
using UnityEngine;
using UnityEngine.UI;
using Quavora;
namespace Keplerth
{
    public class PetLevelUpUI : MonoBehaviour
    {
        public PetBaseUI BaseProperty;

        /// <summary>
        /// Set by ShowProperty; OnClickLevelUp writes the upgrade into this same object.
        /// </summary>
        private SelfAnimalData curData;

        /// <summary>
        /// 宠物图片显示相关
        /// </summary>
        public GameObject Body;
        public GameObject Hair;
        public GameObject Armor;
        public GameObject Hat;
        public SpriteRenderer BodyEffect;
        public SpriteRenderer HairEffect;
        public SpriteRenderer ArmorEffect;
        public SpriteRenderer HatEffect;
        /// <summary>
        /// Tint that PlayAni writes to the _AddColor property of the four effect sprites.
        /// </summary>
        public Color EffectColor;

        /// <summary>
        /// 升级表现相关
        /// </summary>
        public ParticleSystem LevelUpParticle;

        /// <summary>
        /// 宠物升级界面显示相关
        /// </summary>
        public Image CurLevelImg;
        public Text CurHp;
        public Text CurAtk;
        public Text CurDef;
        public Text CurSpd;
        public GameObject CurAtkUp;
        public GameObject CurDefUp;
        public GameObject CurSpdUp;
        public Image NewLevelImg;
        public Text MaxLevelText;
        
        /// <summary>
        /// Next-level values computed by ShowProperty and applied by OnClickLevelUp; at the top
        /// level they keep whatever they held before.
        /// </summary>
        private int NewHp;
        private int NewAtk;
        private int NewDef;
        private int NewSpd;
        private int NewBaseId;
        public Text NewHpText;
        public Text NewAtkText;
        public Text NewDefText;
        public Text NewSpdText;
        public GameObject NewAtkUp;
        public GameObject NewDefUp;
        public GameObject NewSpdUp;
        public Text MaterialText;
        /// <summary>
        /// Material slots; ShowProperty fills the first ones in config order.
        /// </summary>
        public GameObject[] MaterialObj;
        public Button LevelUpButton;
        public Text UIItile;
        public Text LevelUpBtnText;
        public Text CancelBtnText;

        /// <summary>
        /// The pet being upgraded, set by ShowUI; its HP is written directly on level-up.
        /// </summary>
        public Character curCreature;

        /// <summary>
        /// Localized labels are refreshed every time the panel is activated.
        /// </summary>
        private void OnEnable()
        {
            MaterialText.text = Config.GetLangText("UIGameInfo56");
            LevelUpBtnText.text = Config.GetLangText("UIGameInfo59");
            CancelBtnText.text = Config.GetLangText("UIMiniMap5");
            MaxLevelText.text = Config.GetLangText("UIGameInfo61");

        }

        /// <summary>
        /// OpenUI runs first so other UI is closed before the panel is filled.
        /// </summary>
        public void ShowUI(Character pet)
        {
            OpenUI();
            SelfAnimalData data = pet.AnimalData.SelfAnimalData;
            curCreature = pet;
            UIItile.text = pet.AnimalData.SelfAnimalData.Name + " " + Config.GetLangText("UIGameInfo59");
            SetModel(pet);
            ShowKidneyImage(data.Kidney);
            ShowProperty(data);
        }

        /// <summary>
        /// All six up-markers are hidden, then the current and next markers of the stat named by
        /// kidney are shown; an unlisted value leaves all hidden.
        /// </summary>
        public void ShowKidneyImage(int kidney)
        {
            CurAtkUp.SetActive(false);
            CurDefUp.SetActive(false);
            CurSpdUp.SetActive(false);
            NewAtkUp.SetActive(false);
            NewDefUp.SetActive(false);
            NewSpdUp.SetActive(false);
            switch (kidney)
            {
                case (int)KidneyType.Atk:
                    CurAtkUp.SetActive(true);
                    NewAtkUp.SetActive(true);
                    break;
                case (int)KidneyType.Def:
                    CurDefUp.SetActive(true);
                    NewDefUp.SetActive(true);
                    break;
                case (int)KidneyType.Spd:
                    CurSpdUp.SetActive(true);
                    NewSpdUp.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when the panel opens and again after each level-up; getNextLevel gives the next
        /// base id, and 0 means there is none.
        /// </summary>
        public void ShowProperty(SelfAnimalData data)
        {
            curData = data;
            //当前属性显示
            int nextLevel = ConfigPetBase.getNextLevel(data.PetBaseDataId);
            // MaxHp is stored scaled by 100, so 3000 shows as 30.
            CurHp.text = (data.MaxHp / 100).ToString();
            CurAtk.text = data.Attack.ToString();
            CurDef.text = data.Defend.ToString();
            CurSpd.text = data.Speed.ToString();
            // The level index is one-based: level 2 shows LevelImageList[1].
            CurLevelImg.sprite = BaseProperty.LevelImageList[ConfigPetBase.getLevel(data.PetBaseDataId) - 1];

            if (nextLevel == 0)//已达最大等级
            {
                MaxLevelText.gameObject.SetActive(true);
                NewLevelImg.gameObject.SetActive(false);
                NewHpText.text = "--";
                NewAtkText.text = "--";
                NewDefText.text = "--";
                NewSpdText.text = "--";
                // Greys the material label when there is no next level.
                MaterialText.color = new Color(0.6f, 0.6f, 0.6f);
                NewAtkUp.SetActive(false);
                NewDefUp.SetActive(false);
                NewSpdUp.SetActive(false);

            }
            else
            {
                MaterialText.color = Color.white;
                //用宠物配置表数据乘宠物加成
                ConfigPetBase newPetBase = ConfigPetBase.get(nextLevel);              
                MaxLevelText.gameObject.SetActive(false);
                NewLevelImg.gameObject.SetActive(true);
                NewLevelImg.sprite = BaseProperty.LevelImageList[ConfigPetBase.getLevel(nextLevel) - 1];
                // Next-level HP comes straight from the config. Attack, defence and speed multiply
                // the config base by the pet's own bonus and round up: AttackCreature 12 with
                // AddAtk 1.15 gives 13.8, shown as 14.
                NewHp = newPetBase.Hp;
                NewAtk = Mathf.CeilToInt(newPetBase.AttackCreature * data.AddAtk);
                NewDef = Mathf.CeilToInt(newPetBase.Defence * data.AddDefend);
                NewSpd = Mathf.CeilToInt(newPetBase.HorseSpeed * data.AddMoveSpeed);
                // Kept so OnClickLevelUp can write it to PetBaseDataId.
                NewBaseId = nextLevel;
                // NewHp uses the same x100 scale as MaxHp, so it is divided for display only.
                NewHpText.text = (NewHp / 100).ToString();
                NewAtkText.text = NewAtk.ToString();
                NewDefText.text = NewDef.ToString();
                NewSpdText.text = NewSpd.ToString();
            }

            CurHp.color = Color.white;
            NewHpText.color = Color.white;

            // A pet with 0 attack shows both attack values in grey; otherwise the colour is
            // derived from its attack bonus.
            if (data.Attack == 0)
            {
                CurAtk.color = Color.gray;
                NewAtkText.color = Color.gray;              
            }
            else
            {
                CurAtk.color = PetManager.GetProbilityColor(data.AddAtk);
                NewAtkText.color = CurAtk.color;
            }

            // For each stat, the next-level column copies the current column's colour.
            CurDef.color = PetManager.GetProbilityColor(data.AddDefend);
            NewDefText.color = CurDef.color;
            CurSpd.color = PetManager.GetProbilityColor(data.AddMoveSpeed);
            NewSpdText.color = CurSpd.color;

            // At the top level the placeholder dashes are forced back to white, overriding the
            // colours set above.
            if (nextLevel == 0)
            {
                NewHpText.color = Color.white;
                NewAtkText.color = Color.white;
                NewDefText.color = Color.white;
                NewSpdText.color = Color.white;
            }

            //消耗材料设置
            LevelUpButton.interactable = true;
            // Every slot is cleared to item 0, count 0 before the next level's materials are
            // loaded, so slots this level does not use hold no old item.
            foreach (var item in MaterialObj)
            {
                item.GetComponent<DNAMaterial>().SetItem(0, 0);
            }
            if (nextLevel == 0)
            {
                LevelUpButton.interactable = false;              
            }
            else
            {
                // Ids and counts are parallel arrays for the current base id; slot i gets id i and
                // count i, so MaterialObj needs at least as many slots as there are ids.
                int[] materialIds = ConfigPetBase.getLevelUpMaterial(data.PetBaseDataId);
                int[] materialNums = ConfigPetBase.getMaterialNum(data.PetBaseDataId);
                for (int i = 0; i < materialIds.Length; i++)
                {
                    MaterialObj[i].SetActive(true);
                    MaterialObj[i].GetComponent<DNAMaterial>().SetItem(materialIds[i], materialNums[i]);
                    MaterialObj[i].GetComponent<DNAMaterial>().UpdateNum();
                }
            }

            //检查材料够不够
            foreach (var item in MaterialObj)
            {
                if (!item.GetComponent<DNAMaterial>().IsEnough())
                {
                    LevelUpButton.interactable = false;
                    Debug.Log("有材料不足");
                }
            }
        }

        /// <summary>
        /// Closes all other UI, shows the panel and sets the mouse UI state to the bag/pet value.
        /// </summary>
        private void OpenUI()
        {
            UIManager.CloseAllUI();
            gameObject.SetActive(true);
            MouseManager.UiState = UIState.BagAndPetUIOpen;
        }

        /// <summary>
        /// Resets the mouse UI state to None and hides the panel.
        /// </summary>
        public void OnClickClose()
        {
            MouseManager.UiState = UIState.None;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The material check is repeated at click time and stops before anything is spent if any
        /// slot is short.
        /// </summary>
        public void OnClickLevelUp()
        {
            foreach (var item in MaterialObj)
            {
                if (!item.GetComponent<DNAMaterial>().IsEnough())
                {
                    LevelUpButton.interactable = false;
                    Debug.Log("有材料不足");
                    return;
                }
            }
            foreach (var item in MaterialObj)
            {
                item.GetComponent<DNAMaterial>().Cost();
            }
            // After spending, the bag and quick bar are refreshed; if the selected quick slot is
            // now empty, ChooseItem is called again on that index.
            Config.BagInfoScript.UpdateItems(0);
            QuickItemBar.This.UpdateItems();
            if (Config.BagInfoScript.GetItem(Config.BagInfoScript.QuickItemIndex) == null)
            {
                Config.BagInfoScript.ChooseItem(Config.BagInfoScript.QuickItemIndex);
            }
            // Current HP, max HP and HP are all set to NewHp, so the pet ends at full health at
            // the new maximum; only the HP and base id are written on the data here.
            curData.CurHp = NewHp;
            curCreature.MaxHp = NewHp;
            curCreature.Hp = NewHp;
            curData.PetBaseDataId = NewBaseId;
            // Redraws with the new base id, which recomputes the preview and the materials for the
            // following upgrade.
            ShowProperty(curData);
            PlayAni();
            if (KNetworkManager.IsMultiple())
            {
                // The new base id is sent with the pet's network identity after the local change.
                Config.Messages.CmdPetLevelUp(curCreature.netIdentity, curData.PetBaseDataId);
            }
        }

        /// <summary>
        /// Copies the four current model sprites onto the effect renderers, tints them, then fires
        /// the Animator's Start trigger and the particles; it depends on SetModel having set the
        /// sprites for this pet.
        /// </summary>
        private void PlayAni()
        {
            BodyEffect.sprite = Body.GetComponent<SpriteRenderer>().sprite;
            HairEffect.sprite = Hair.GetComponent<SpriteRenderer>().sprite;
            HatEffect.sprite = Hat.GetComponent<SpriteRenderer>().sprite;
            ArmorEffect.sprite = Armor.GetComponent<SpriteRenderer>().sprite;
            BodyEffect.material.SetColor("_AddColor", EffectColor);
            HairEffect.material.SetColor("_AddColor", EffectColor);
            HatEffect.material.SetColor("_AddColor", EffectColor);
            ArmorEffect.material.SetColor("_AddColor", EffectColor);

            transform.GetComponent<Animator>().SetTrigger("Start");
            LevelUpParticle.Play();
        }

        public void SetModel(Character pet)
        {
            // The standing frame is picked by a suffix on each texture path: -1 for LeftRight
            // models, -2 for all others.
            int bodyId = pet.AnimalData.BodyId;
            int hairId = pet.AnimalData.HairId;
            int armourId = pet.AnimalData.ArmourId;
            //获取站立的图片
            string dir = "-2";
            if (pet.IsHumanModel == (int)IsHumanModel.LeftRight)
            {
                dir = "-1";
            }
            else if (pet.IsHumanModel == (int)IsHumanModel.UpDown)
            {
                dir = "-2";
            }

            // The body path comes from the type of the creature's first model id and the pet's
            // body id.
            Sprite bodyPic = CustomResources.Load<Sprite>(CharacterCreator.GetBodyTexturePath(DataBase.ConfigModel.getType(ConfigCreature.getModel(pet.AnimalData.CreatureId)[0]), bodyId) + dir);
            Body.GetComponent<SpriteRenderer>().sprite = bodyPic;
            // A hair id of 0 means no hair, so the hair sprite and its effect are hidden.
            if (hairId == 0)
            {
                Hair.gameObject.SetActive(false);
                HairEffect.gameObject.SetActive(false);
            }
            else
            {
                bodyPic = CustomResources.Load<Sprite>(DataBase.ConfigHairTextureInfo.getHairTexturePath(hairId) + dir);
                Hair.GetComponent<SpriteRenderer>().sprite = bodyPic;
                Hair.gameObject.SetActive(true);
                HairEffect.gameObject.SetActive(true);
            }
            // Without armour, body and hair are re-enabled in case an earlier pet's armour hid
            // them.
            if (armourId == 0)
            {
                Armor.gameObject.SetActive(false);
                ArmorEffect.gameObject.SetActive(false);
                Body.GetComponent<SpriteRenderer>().enabled = true;
                BodyEffect.enabled = true;
                Hair.GetComponent<SpriteRenderer>().enabled = true;
                HairEffect.enabled = true;
            }
            else
            {
                bodyPic = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getArmourTexturePath(armourId) + DataBase.ConfigArmour.getArmourTextureName(armourId) + dir);
                Armor.GetComponent<SpriteRenderer>().sprite = bodyPic;
                Armor.gameObject.SetActive(true);
                ArmorEffect.gameObject.SetActive(true);
                // Armour whose HiddenAll is 1 hides the body and hair renderers and their effects,
                // leaving only armour and hat visible.
                if (DataBase.ConfigArmour.getHiddenAll(armourId) == 1)
                {
                    Body.GetComponent<SpriteRenderer>().enabled = false;
                    BodyEffect.enabled = false;
                    Hair.GetComponent<SpriteRenderer>().enabled = false;
                    HairEffect.enabled = false;
                }
                else
                {
                    Body.GetComponent<SpriteRenderer>().enabled = true;
                    BodyEffect.enabled = true;
                    Hair.GetComponent<SpriteRenderer>().enabled = true;
                    HairEffect.enabled = true;
                }
            }
            // The hat belongs to the armour entry: its path and name come from the armour config,
            // and it shows only when armourId is above 0.
            if (armourId > 0)
            {
                bodyPic = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getHatTexturePath(armourId) + DataBase.ConfigArmour.getHatTextureName(armourId) + dir);
                Hat.GetComponent<SpriteRenderer>().sprite = bodyPic;
                Hat.gameObject.SetActive(true);
                HatEffect.gameObject.SetActive(true);
            }
            else
            {
                Hat.gameObject.SetActive(false);
                HatEffect.gameObject.SetActive(false);
            }
        }
    }
}
