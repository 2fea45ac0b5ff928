/*
 * Drives the character creation screen: it picks a personality from the personality table, derives
 * race, model, body and hair from config lookups, and lets buttons randomize or step through each
 * choice. Selection state is kept in paired index and id fields, where each index points into an
 * array fetched again from the config at each step. A change at one level (personality, sex, hair
 * type) therefore re-rolls or clamps the levels below it. Every change ends in ShowInfoInGameUI,
 * which updates the labels, loads part sprites and shows the frame for the current facing. On
 * confirm the chosen ids and race stats go into a new character save and the save list is shown.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
  public class StartUI_CreatChar : MonoBehaviour
  {
    public CharacterCreator cc;
    /// <summary>
    /// 难度参数 1：天真 2：经典 3：黑土地
    /// </summary>
    public static int CharDifficult;
    //char model display
    public GameObject NameText;
    public GameObject RaceText;
    public GameObject SexText;
    public GameObject BodyText;
    public GameObject HairText;
    public GameObject ColorText;

    /// <summary>
    /// ShowInfoInGameUI recomputes isHair and isBody from the ids, so these starting values only
    /// matter before the first refresh.
    /// </summary>
    private bool isHair = true;
    private bool isBody = true;
    private bool isArmor = false;

    public GameObject CharBody;
    public GameObject CharHair;
    public GameObject CharArmor;
    public GameObject CharBody1;
    public GameObject CharBody2;
    public GameObject CharBody3;
    public GameObject CharBody4;
    public GameObject CharHair1;
    public GameObject CharHair2;
    public GameObject CharHair3;
    public GameObject CharHair4;
    public GameObject Armor1;
    public GameObject Armor2;
    public GameObject Armor3;
    public GameObject Armor4;

    /// <summary>
    /// 当前显示人物性格
    /// </summary>
    private List<int> characterisicIdList = new List<int>();
    /// <summary>
    /// Position of the current personality within characterisicIdList; stepping wraps it at both
    /// ends.
    /// </summary>
    private int characterisicIndex;
    private int characterisicId;
    /// <summary>
    /// 当前性格对应种族ID
    /// </summary>
    private int creatureId;
    /// <summary>
    /// 当前性格对应性别
    /// </summary>
    private int sex;
    /// <summary>
    /// 当前性格对应模板ID
    /// </summary>
    private int modelId;
    /// <summary>
    /// 当前性格对应身体ID
    /// </summary>
    private int bodyIndex;
    /// <summary>
    /// Each id below is the element at its paired index in the array the config returns for the
    /// current model or hair type; the index is kept so stepping continues from it and the labels
    /// can show it.
    /// </summary>
    private int bodyId;
    /// <summary>
    /// 当前性格对应发型类型id
    /// </summary>
    private int hairTypeIndex;
    private int hairTypeId;
    /// <summary>
    /// 当前性格对应发型
    /// </summary>
    private int hairIndex;
    private int hairId;

    /// <summary>
    /// 朝向，从朝上开始
    /// </summary>
    private int direction = 1;

    #region 创建人物预制体UI文本
    public Button NextButtonObj;
    public InputField NameInput;
    public Toggle ClassicToggle;

    public SystemUI SystemUIScript;

    [Header("创建人物文本区")]
    [Space(10)]
    public Text CreatTitleText;
    public Text NameHint;
    public Text RaceTitle;
    public Text SexTitle;
    public Text BodyTitle;
    public Text HairTitle;
    public Text ColorTitle;
    public Text NextButton;
    public Text BackButton;
    public Text SeedPlaceholder;
    public Text CharacterisicTitle;
    public Text CharacterisicText;
    public Text DifficultText1;
    public Text DifficultText2;
    public Text DifficultText3;
    public Text DifficultInfo;
    #endregion


    /// <summary>
    /// Indexed by the model's sex value 0 to 2; index 2 is the value forced for creature 7.
    /// </summary>
    string[] sexList = { "ModeSex0", "ModeSex1", "ModeSex2" };
    /// <summary>
    /// On first activation Unity calls OnEnable before Start, so the randomize in OnEnable runs
    /// before this list is built; RandomCreatureId covers that by building the list itself when it
    /// is empty. Next stays disabled until CheckName sees a name.
    /// </summary>
    private void Start()
    {
      GetCharacterisicIDList();
      isHair = true;
      isBody = true;
      isArmor = false;
      RandomizeCharOnClick();
      NextButtonObj.interactable = false;
    }
    /// <summary>
    /// 根据当前语言环境，替换文本
    /// </summary>
    private void OnEnable()
    {
      CreatTitleText.text = Config.GetLangText("UIStartGame14");
      NameHint.text = Config.GetLangText("UIStartGame15");
      RaceTitle.text = Config.GetLangText("UIStartGame16");
      SexTitle.text = Config.GetLangText("UIStartGame17");
      BodyTitle.text = Config.GetLangText("UIStartGame42");
      HairTitle.text = Config.GetLangText("UIStartGame43");
      ColorTitle.text = Config.GetLangText("UIStartGame44");
      DifficultText1.text = Config.GetLangText("UIStartGame54");
      DifficultText2.text = Config.GetLangText("UIStartGame55");
      DifficultText3.text = Config.GetLangText("UIStartGame56");
      NextButton.text = Config.GetLangText("UIStartGame117");
      BackButton.text = Config.GetLangText("UIStartGame20");

      // Re-rolls so that each time the panel is shown a new random character appears.
      RandomizeCharOnClick();
    }
    /// <summary>
    /// 刷新人物人物
    /// </summary>
    public void RandomizeCharOnClick()
    {
      // Order matters: each step reads the id set by the one before it, from creature to model to
      // body and hair type to hair.
      RandomCreatureId();
      RandomSex();
      RandomBodyId();
      RandomHairTypeId();
      RandomHairId();
      ShowInfoInGameUI();
    }

    private void RandomCreatureId()
    {
      if (characterisicIdList == null || characterisicIdList.Count == 0)
      {
        GetCharacterisicIDList();
      }
      // The range comes from the table's count, not the list's; they match because the list is
      // built from the same table's keys. Integer Random.Range excludes the upper bound, so with 6
      // entries the index is 0 to 5.
      int num = DataBase.ConfigCharacterisic.Table.Count;
      characterisicIndex = Random.Range(0, num);
      characterisicId = characterisicIdList[characterisicIndex];
      creatureId = DataBase.ConfigCharacterisic.getCreatureId(characterisicId);
    }
    /// <summary>
    /// 获取性格id列表
    /// </summary>
    public void GetCharacterisicIDList()
    {
      // Cleared first so a repeat call does not add the keys twice.
      characterisicIdList.Clear();
      var itemKeys = DataBase.ConfigCharacterisic.Table.Keys;
      foreach (int key in DataBase.ConfigCharacterisic.Table.Keys)
      {
        characterisicIdList.Add(key);
      }
    }
    private void RandomSex()
    {
      switch (creatureId)
      {
        // Creature 7 is fixed at sex 2; every other creature gets 0 or 1.
        case 7:
          this.sex = 2;
          break;
        default:
          this.sex = Random.Range(0, 2); //0到1
          break;
      }
      int[] k = DataBase.ConfigCreature.getModel(creatureId);
      modelId = k[Random.Range(0, k.Length)];

      // The sex read back from the chosen model replaces the one picked above, and the model is
      // then re-chosen from the list by that sex. Sex 0 takes k[0], sex 1 takes k[1] when the list
      // has it, anything else takes k[0].
      sex = DataBase.ConfigModel.getSex(modelId);
      if (sex <= 1 && sex < k.Length)
      {
        modelId = k[sex];
      }
      else
      {
        modelId = k[0];
      }
    }
    private void RandomBodyId()
    {
      int[] bodyIds = DataBase.ConfigModel.getBodyId(modelId);
      bodyIndex = Random.Range(0, bodyIds.Length);
      bodyId = bodyIds[bodyIndex];
    }
    private void RandomHairTypeId()
    {
      int[] hairTypes = DataBase.ConfigModel.getHairType(modelId);
      hairTypeIndex = Random.Range(0, hairTypes.Length);
      hairTypeId = hairTypes[hairTypeIndex];
    }
    private void RandomHairId()
    {
      // Hair type 0 means no hair: no hair array is looked up, and the zero id later makes
      // ShowInfoInGameUI hide the hair.
      if (hairTypeId == 0)
      {
        hairId = 0;
        hairIndex = 0;
        return;
      }
      int[] hairIds = DataBase.ConfigHair.getHairId(hairTypeId);
      hairIndex = Random.Range(0, hairIds.Length);
      hairId = hairIds[hairIndex];
    }

    public void SwitchAddCreatureId()
    {
      // With 4 personalities, index 3 steps to 4 and wraps back to 0. Sex, body and hair are
      // re-rolled because they depend on the new creature.
      characterisicIndex++;
      if (characterisicIndex == characterisicIdList.Count)
      {
        characterisicIndex = 0;
      }
      characterisicId = characterisicIdList[characterisicIndex];
      creatureId = DataBase.ConfigCharacterisic.getCreatureId(characterisicId);
      RandomSex();
      RandomBodyId();
      RandomHairTypeId();
      RandomHairId();
      ShowInfoInGameUI();
    }
    public void SwitchDecCreatureId()
    {
      characterisicIndex--;
      // Stepping below the first entry wraps to the last one.
      if (characterisicIndex == -1)
      {
        characterisicIndex = characterisicIdList.Count - 1;
      }
      characterisicId = characterisicIdList[characterisicIndex];
      creatureId = DataBase.ConfigCharacterisic.getCreatureId(characterisicId);
      RandomSex();
      RandomBodyId();
      RandomHairTypeId();
      RandomHairId();
      ShowInfoInGameUI();
    }
    public void SwitchSex()
    {
      // Toggles between 0 and 1; creature 7 stays at 2.
      switch (creatureId)
      {
        case 7:
          this.sex = 2;
          break;
        default:
          this.sex = this.sex == 0 ? 1 : 0; //0到1
          break;
      }

      int[] k = DataBase.ConfigCreature.getModel(creatureId);
      // The sex is used as an index into the race's models when it has more than one: with two
      // models, sex 1 picks the second. Sex 2 and single-model races take the first.
      if (k.Length > 1)
      {
        if (sex <= 1)
        {
          modelId = k[sex];
        }
        else
        {
          modelId = k[0];
        }
      }
      else
      {
        modelId = k[0];
      }

      // Body and hair are re-rolled because their arrays depend on the model just chosen.
      RandomBodyId();
      RandomHairTypeId();
      RandomHairId();
      ShowInfoInGameUI();
    }
    public void SwitchAddBodyId()
    {
      int[] bodyIds = DataBase.ConfigModel.getBodyId(modelId);
      // The array is fetched again from the current model so the index points into the same list
      // RandomBodyId used; with 3 bodies, index 2 wraps to 0.
      if (bodyIndex == (bodyIds.Length - 1))
      {
        bodyIndex = 0;
      }
      else
        bodyIndex++;
      bodyId = bodyIds[bodyIndex];
      ShowInfoInGameUI();
    }
    public void SwitchDecBodyId()
    {
      int[] bodyIds = DataBase.ConfigModel.getBodyId(modelId);
      // Stepping back from the first body wraps to the last.
      if (bodyIndex == 0)
      {
        bodyIndex = (bodyIds.Length - 1);
      }
      else
        bodyIndex--;
      bodyId = bodyIds[bodyIndex];
      ShowInfoInGameUI();
    }

    public void SwitchAddHairTypeId()
    {
      int[] hairTypes = DataBase.ConfigModel.getHairType(modelId);
      if (hairTypeIndex == (hairTypes.Length - 1))
      {
        hairTypeIndex = 0;
      }
      else
        hairTypeIndex++;
      hairTypeId = hairTypes[hairTypeIndex];

      // hairIndex is kept across hair type changes so the same colour slot is reused, clamped to
      // the new list: index 3 with a list of 2 becomes 1. For type 0 the id becomes 0 and the
      // index is left as it was.
      if (hairTypeId == 0)
      {
        hairId = 0;
      }
      else
      {
        int[] hairIds = DataBase.ConfigHair.getHairId(hairTypeId);
        int num = hairIds.Length;
        if (hairIndex > (hairIds.Length - 1))
        {
          this.hairIndex = hairIds.Length - 1;
        }
        hairId = DataBase.ConfigHair.getHairId(hairTypeId)[hairIndex];
      }


      ShowInfoInGameUI();
    }
    public void SwitchDecHairTypeId()
    {
      int[] hairTypes = DataBase.ConfigModel.getHairType(modelId);
      if (hairTypeIndex == 0)
      {
        hairTypeIndex = (hairTypes.Length - 1);
      }
      else
        hairTypeIndex--;
      hairTypeId = hairTypes[hairTypeIndex];
      // Same handling as in SwitchAddHairTypeId, only stepping backwards.
      if (hairTypeId == 0)
      {
        hairId = 0;
      }
      else
      {
        int[] hairIds = DataBase.ConfigHair.getHairId(hairTypeId);
        int num = hairIds.Length;
        if (hairIndex > (hairIds.Length - 1))
        {
          this.hairIndex = hairIds.Length - 1;
        }
        hairId = DataBase.ConfigHair.getHairId(hairTypeId)[hairIndex];
      }
      ShowInfoInGameUI();
    }

    public void SwitchAddHairId()
    {
      int[] hairIds = DataBase.ConfigHair.getHairId(hairTypeId);
      int num = hairIds.Length;
      // With no hair type the id stays 0 and the index is untouched; otherwise the index wraps at
      // both ends of the hair list.
      if (hairTypeId == 0)
      {
        hairId = 0;
      }
      else
      {
        if (hairIndex == num - 1)
        {
          hairIndex = 0;
        }
        else
          hairIndex++;
        hairId = hairIds[hairIndex];
      }
      ShowInfoInGameUI();
    }
    public void SwitchDecHairId()
    {
      int[] hairIds = DataBase.ConfigHair.getHairId(hairTypeId);
      int num = hairIds.Length;
      if (hairTypeId == 0)
      {
        hairId = 0;
      }
      else
      {
        if (hairIndex == 0)
        {
          hairIndex = (num - 1);
        }
        else
          hairIndex--;
        hairId = hairIds[hairIndex];
      }
      ShowInfoInGameUI();
    }

    /// <summary>
    /// 刷新UI显示效果
    /// </summary>
    void ShowInfoInGameUI()
    {
      // A zero id means the part is absent, which hides that part's root object.
      if (this.hairId != 0)
      {
        this.isHair = true;
      }
      else
      {
        this.isHair = false;
      }
      if (this.bodyId != 0)
      {
        this.isBody = true;
      }
      else
      {
        this.isBody = false;
      }
      if (this.isBody)
      {
        CharBody.SetActive(true);
      }
      else
      {
        CharBody.SetActive(false);
      }
      if (this.isHair)
      {
        CharHair.SetActive(true);
      }
      else
      {
        CharHair.SetActive(false);
      }
      if (this.isArmor)
      {
        CharArmor.SetActive(true);
      }
      else
      {
        CharArmor.SetActive(false);
      }


      // Labels show 1-based positions, so bodyIndex 0 reads "1". The sex label uses the model's
      // sex from the config, not the sex field.
      RaceText.GetComponent<Text>().text = Config.GetLangText(DataBase.ConfigCreature.getRace(creatureId));
      SexText.GetComponent<Text>().text = Config.GetLangText(sexList[DataBase.ConfigModel.getSex(modelId)]);
      BodyText.GetComponent<Text>().text = (bodyIndex + 1).ToString();
      HairText.GetComponent<Text>().text = (hairTypeIndex + 1).ToString();
      ColorText.GetComponent<Text>().text = (hairIndex + 1).ToString();
      CharacterisicTitle.text = Config.GetLangText(DataBase.ConfigCharacterisic.getName(characterisicId));
      CharacterisicText.text = Config.GetLangText(DataBase.ConfigCharacterisic.getDescription(characterisicId));
      // Sprites are loaded before the direction is applied, so the frame made visible already
      // holds the new sprite.
      InitCharModel();
      CharModelDirection();
    }
    /// <summary>
    /// 按照参数，刷新UI显示人物
    /// </summary>
    public void InitCharModel()
    {
      // The prefix gets a frame number 1 to 4 appended, one sprite per facing.
      string bodyPath = CharacterCreator.GetBodyTexturePath(DataBase.ConfigModel.getType(modelId), bodyId) + "-";
      if (this.isBody)
      {
        CharBody1.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(bodyPath + "1");//主体－1
        CharBody2.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(bodyPath + "2");
        CharBody3.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(bodyPath + "3");
        CharBody4.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(bodyPath + "4");
      }
      // Hidden parts skip loading, so their previous sprites stay under a hidden parent.
      if (this.isHair)
      {
        string hairPath = DataBase.ConfigHairTextureInfo.getHairTexturePath(this.hairId) + "-";
        CharHair1.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(hairPath + "1");
        CharHair2.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(hairPath + "2");
        CharHair3.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(hairPath + "3");
        CharHair4.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(hairPath + "4");
      }

    }
    /// <summary>
    /// 选择朝向，更新对应朝向模型图
    /// </summary>
    public void CharModelDirection()
    {
      // For direction 1 to 4 exactly one body frame and one hair frame are active; any other value
      // changes nothing.
      if (direction == 1)
      {
        CharBody1.SetActive(true);
        CharBody2.SetActive(false);
        CharBody3.SetActive(false);
        CharBody4.SetActive(false);
        CharHair1.SetActive(true);
        CharHair2.SetActive(false);
        CharHair3.SetActive(false);
        CharHair4.SetActive(false);
      }
      if (direction == 2)
      {
        CharBody1.SetActive(false);
        CharBody2.SetActive(true);
        CharBody3.SetActive(false);
        CharBody4.SetActive(false);
        CharHair1.SetActive(false);
        CharHair2.SetActive(true);
        CharHair3.SetActive(false);
        CharHair4.SetActive(false);
      }
      if (direction == 3)
      {
        CharBody1.SetActive(false);
        CharBody2.SetActive(false);
        CharBody3.SetActive(true);
        CharBody4.SetActive(false);
        CharHair1.SetActive(false);
        CharHair2.SetActive(false);
        CharHair3.SetActive(true);
        CharHair4.SetActive(false);
      }
      if (direction == 4)
      {
        CharBody1.SetActive(false);
        CharBody2.SetActive(false);
        CharBody3.SetActive(false);
        CharBody4.SetActive(true);
        CharHair1.SetActive(false);
        CharHair2.SetActive(false);
        CharHair3.SetActive(false);
        CharHair4.SetActive(true);
      }
    }
    /// <summary>
    /// 更新朝向
    /// </summary>
    public void ModelTurnLeftOnClick()
    {
      // Turning left wraps 4 to 1; turning right wraps 1 to 4.
      if (this.direction < 4)
      {
        this.direction++;
      }
      else
      {
        this.direction = 1;
      }
      CharModelDirection();
    }
    public void ModelTurnRightOnClick()
    {
      if (this.direction > 1)
      {
        this.direction--;
      }
      else
      {
        this.direction = 4;
      }
      CharModelDirection();
    }




    /// <summary>
    /// 确认创建存档，隐藏创建存档界面，跳转选择存档页面
    /// </summary>
    public void CreateCharOnClick()
    {
      // The new state is created before the save is written, and the save list is refreshed only
      // after the save exists.
      PlayerStates.NewState(System.DateTime.Now);
      SaveCharState();

      SystemUIScript.CreatCharUi.SetActive(false);
      SystemUIScript.ReadCharSavesUi.SetActive(true);
      SystemUIScript.CharSlectList.GetComponent<CharSelectList>().ReFreshList();
    }
    void SaveCharState()
    {
      CharacterState saveState = new CharacterState();
      // CheckName only enables Next for a non-empty name; nothing here checks the name again.
      saveState.Name = NameInput.GetComponent<InputField>().text;
      saveState.Sex = DataBase.ConfigModel.getSex(modelId);
      saveState.Force = DataBase.ConfigCreature.getForce(creatureId);
      saveState.WeaponId = 0;
      saveState.ArmourId = 0;
      saveState.MaxHp = DataBase.ConfigCreature.getHp(creatureId);
      // Hp and hunger start full at the race's maximum.
      saveState.Hp = saveState.MaxHp;
      saveState.MaxHunger = DataBase.ConfigCreature.getHunger(creatureId);
      saveState.Hunger = saveState.MaxHunger;
      saveState.CreatureId = creatureId;
      saveState.CurFloor = 0;
      // Spawn point and respawn point are set to the same coordinates.
      saveState.CurPosX = 56.749f;
      saveState.CurPosY = 55.315f;
      //重新指定用于重生的楼层与坐标X,Y
      saveState.ReliveFloor = 0;
      saveState.RelivePosX = 56.749f;
      saveState.RelivePosY = 55.315f;
      saveState.ReliveBedX = 113;
      saveState.ReliveBedY = 111;
      saveState.DifficultyLevel = CharDifficult;
      // Part order is body, then hair, then two zero slots.
      saveState.PartIds = new int[] { this.bodyId, this.hairId, 0, 0 };
      CharacterCreator.Save(saveState, false);
    }
    /// <summary>
    /// 检测输入的姓名合法
    /// </summary>
    public void CheckName()
    {
      //检测姓名
      if (NameInput.text == "")
      {
        NextButtonObj.interactable = false;
      }
      else
      {
        // Any non-empty text enables Next, including whitespace only.
        NextButtonObj.interactable = true;
      }
    }

    /// <summary>
    /// 每次进入创建人物界面，重新设置界面
    /// </summary>
    public void InitCreateCharUI()
    {
      // Resets the name and difficulty toggle each time the screen is opened.
      NameInput.text = "";
      ClassicToggle.isOn = true;
    }
  }
}
