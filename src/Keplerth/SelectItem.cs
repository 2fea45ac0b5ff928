/*
 * Drives one tooltip panel that follows the mouse and describes whatever is hovered: an item,
 * buff, character, craft or foundry entry, equipment slot, portal, world clue, achievement, skill,
 * item source or DNA card. Each public entry point positions the panel with SetPos, hides every
 * section through ClearAllInfo, then fills and reveals only the sections that apply. Text comes
 * from DataBase config tables and is localized with Config.GetLangText, and several sections treat
 * the string "0" as "nothing to show". While the panel is active, Update keeps calling SetPos, and
 * the ReActiveInfo coroutines toggle the object off and on over the next two frames. GetSelectItem
 * chooses which of two tooltip instances callers should use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class SelectItem : MonoBehaviour
    {
        /// <summary>
        /// Reads Config.PlayerCharacter on every access, so the character page uses whatever player
        /// character is current when it is filled.
        /// </summary>
        public Character Player => Config.PlayerCharacter;

        public Canvas BaseCanvas;
        /// <summary>
        /// Panel that a mission tooltip is anchored to. SetPos hides the tooltip and clears this
        /// reference once that panel is no longer active in the hierarchy. ClearAllInfo resets it
        /// to null, so only MissionItemShowInfo keeps an anchor, because it assigns this after
        /// clearing.
        /// </summary>
        public GameObject BaseUI;
        //基础属性
        public GameObject BaseText;
        public Text ItemNameText;
        public GameObject UseNode;
        public Text UseText;
        public GameObject PriceNode;
        public Text PriceText;
        public Text TypeText;
        public GameObject BaseProperty;
        /// <summary>
        /// Localization key for the defence label on the character page; the player's defence value
        /// is appended right after the translated text.
        /// </summary>
        readonly string CharPropetryDefenceLang = "UIGameInfo9";
        //攻击
        public GameObject Attack;
        //速度
        public GameObject Speed;
        //防御
        public GameObject Defence;
        //暴击率
        public GameObject CriticalRate;
        //暴击伤害
        public GameObject CriticalDamage;
        //枪械系数
        public GameObject MusketScale;
        //每秒DPS
        public GameObject DPSValue;
        //穿甲能力
        public GameObject PenetRate;

        //镀层属性
        public GameObject PlatingAreaNode;
        /// <summary>
        /// Plating slots, matched by index with PlatingImg and PlatingText. ShowPlatingProperty
        /// fills one slot per plating id, so these arrays need at least as many entries as an item
        /// can carry platings.
        /// </summary>
        public GameObject[] PlatingNode;
        public Image[] PlatingImg;
        public Text[] PlatingText;

        //食物类
        public GameObject FoodProperty;
        public GameObject HealthNode;
        public Text HealthText;
        public GameObject HungerNode;
        public Text HungerText;

        public GameObject SpecialEffectNode;
        public GameObject SpecialEffect1;

        //装备增益
        public GameObject EquipBuff;
        public Text EquipBuffText;

        //吃了增益
        public GameObject EatBuffNode;
        public Text EatBuffText;

        //物品功能
        public GameObject ItemFunctionNode;
        public Text ItemFunctionText;

        //装备信息
        public GameObject ClothesInfo;
        public Text ClothesInfoText;
        //性别
        readonly string[] sexList = new string[] { "ModeSex0", "ModeSex1", "ModeSex2" };
        //物品
        public GameObject ItemInfo;
        public Text ItemInfoText;
        //获取渠道
        public GameObject ItemGetInfo;
        public Text ItemGetInfoNameText;
        public Text ItemGetInfoText;
        //操作方法
        public GameObject UseInfo;
        public GameObject MouseLeftClickNode;
        public Text LeftCkickInfo;
        public GameObject MouseRightClickNode;
        public Text RightkickInfo;
        public GameObject KeyboardNode;
        public Text KeyboardCkick;
        public Text KeyboardInfo;

        //UI载入时信息获取
        readonly string attackLang = "UIGameInfo2";
        readonly string defenceLang = "UIGameInfo3";
        readonly string attackSpeedLang = "UIGameInfo4";
        readonly string CharacterisicTitleLang = "UIGameInfo5";
        readonly string CriticalRateLang = "UIGameInfo6";
        readonly string CriticalDamageLang = "UIGameInfo55";
        readonly string MusketScaleLang = "UIGameInfo7";
        readonly string ClothesInfoLang = "UIGameInfo8";
        readonly string dpsLang = "UIGameInfo42";
        readonly string PenetRateLang = "UIGameInfo43";
        readonly string FoodHealthLang = "UIGameInfo44";
        readonly string FoodHungerLang = "UIGameInfo45";

        /// <summary>
        /// Maps an item type number to its localization key. Because it is static, every SelectItem
        /// instance shares it. ShowItemType creates it on first use and adds one entry for each new
        /// type it sees.
        /// </summary>
        public static Dictionary<int, string> ItemTypeDic;

        //Buff
        public GameObject BuffInfo;
        public Text BuffName;
        public Text BuffText;
        /// <summary>
        /// Set to true by BuffShowInfo and CharPropetryShowInfo, and to false by the item, mission,
        /// skill and item-source entry points; the other entry points leave it unchanged.
        /// </summary>
        public bool IsInBuff;

        public GameObject CharPropertyInfo;
        public Text CharName;
        public Text Race;
        public Text Sex;
        public Text CharacterisicTitle;
        public Text Characterisic;
        public Text DefenceInfo;

        //工作台信息
        public GameObject CraftBaseInfo;
        public Text CraftBaseInfoText;

        //线索
        public GameObject ClueInfo;
        public Text ClueInfoText;

        //传送门
        public GameObject PortalTip;
        public Text PortalTipText;

        //世界线索
        public GameObject WorldClueInfo;
        public Text WorldClueText;

        //成就
        public GameObject AchievementInfo;
        public Text AchievementName;
        public Text AchievementType;
        public Text AchievementDone;
        public Text AchievementNoDone;
        public Text AchievementDesc;
        public Slider AchievementSlider;
        public Text AchievementSliderText;
        public GameObject AchievementSliderDone;

        //DNA技能
        public GameObject SkillInfo;
        public Text SkillName;
        public Text SkillText;

        void Start()
        {

        }


        /// <summary>
        /// Unity calls Update only while the component is enabled and its object is active, so once
        /// shown, the tooltip is repositioned every frame to follow the cursor.
        /// </summary>
        private void Update()
        {
            if (gameObject.activeSelf)
            {
                SetPos();
            }
        }

        /// <summary>
        /// Waits one frame, then deactivates and reactivates the tooltip. This re-runs
        /// OnDisable/OnEnable on it and its children, so Unity UI layout components recompute sizes
        /// for the new content. A second toggle follows one frame later.
        /// </summary>
        IEnumerator ReActiveInfo()
        {

            yield return null;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            // Started only after the object is active again, because StartCoroutine cannot start
            // on an inactive object and deactivation ends coroutines already running on it.
            StartCoroutine(ReActiveInfo2());
        }

        IEnumerator ReActiveInfo2()
        {
            yield return null;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Places the tooltip beside the cursor. It then shifts the tooltip left, or moves it below
        /// the cursor, when its scaled local position plus a fixed width or its actual height
        /// passes half the screen size.
        /// </summary>
        void SetPos()
        {
            //判断之前固定跟随的位置是否关闭
            if (BaseUI != null)
            {
                // Mission tooltips follow BaseUI. Once that panel closes, the tooltip hides itself
                // and drops the reference, so this check does not fire again.
                if (!BaseUI.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                    BaseUI = null;
                }
            }

            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

            //UI不同模式下，位置设定不一样

            if (BaseCanvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                // In ScreenSpaceCamera mode positions are in world units, so the offset is a small
                // world-space step from the cursor's world point.
                transform.position = new Vector3(x + 0.5f, y + 0.25f, 0);
            }
            else
            {
                // Otherwise the mouse position in pixels is used directly, with an offset of 75 to
                // the right and 25 up.
                transform.position = new Vector3(Input.mousePosition.x + 75, Input.mousePosition.y + 25, 0);
            }

            Vector3 pos = transform.localPosition;
            Vector3 oPos = pos;
            // Combines the ratio to a 1080-pixel-high screen with Config.UiScale read as a
            // percentage. For example, a 2160-high screen at UiScale 100 gives 2 * 100 / 100 = 2,
            // and a 1080-high screen at UiScale 80 gives 0.8.
            float uiScale2 = (float)Screen.height / (float)1080;
            float uiScale = (Config.UiScale * uiScale2) / 100;
            // Horizontal shift, for example: with uiScale 1 on a 1920-wide screen, a local x of
            // 800 gives (800 + 250) * 1 = 1050 > 960, so the tooltip moves 310 units to the left.
            if ((pos.x + 250) * uiScale > Screen.width / 2)
            {
                pos.x -= 310;
            }
            float height = gameObject.GetComponent<RectTransform>().rect.height;
            // The vertical test uses the tooltip's real rect height, so taller content flips
            // sooner. When it flips, the tooltip moves down by its own height plus 50 from the
            // original position.
            if ((pos.y + height) * uiScale > Screen.height / 2)
            {
                pos.y = oPos.y - height - 50;
            }
            transform.localPosition = new Vector3(pos.x, pos.y, 0);
        }


        public void ItemShowInfo(ItemData item, bool isClothes = false)
        {
            IsInBuff = false;
            int itemId = item.id;

            SetPos();

            ClearAllInfo();

            // Clothes show only name, type, uses, a fixed clothes notice, description and
            // controls. Every other item goes through all item sections. SetPos runs before
            // ClearAllInfo, and ReActiveInfo starts only after the object is active, as
            // StartCoroutine requires.
            if (isClothes)
            {
                ShowBaseText(item);
                ShowUsesInfo(itemId);
                ShowClothesInfo();
                ShowItemInfo(itemId);
                ShowUseInfo(itemId);
            }
            else
            {
                ShowBaseText(item);
                ShowUsesInfo(itemId);
                ShowBaseProperty(item);
                ShowPlatingProperty(item);
                ShowFoodInfo(itemId);
                ShowSpecialEffect(item);
                ShowEquipBuff(itemId);
                ShowEatBuff(itemId);
                ShowItemFunctionInfo(itemId);
                ShowClueInfo(item);
                ShowItemInfo(itemId);
                ShowUseInfo(itemId);
            }

            gameObject.SetActive(true);
            StartCoroutine(ReActiveInfo());

        }

        /// <summary>
        /// BaseUI is assigned after ClearAllInfo, because ClearAllInfo resets it to null. From then
        /// on SetPos closes this tooltip once baseUI is hidden. Only name and type are shown, and
        /// no layout refresh coroutine is started.
        /// </summary>
        public void MissionItemShowInfo(GameObject baseUI, int itemId)
        {
            IsInBuff = false;

            SetPos();

            ClearAllInfo();
            BaseUI = baseUI;
            ShowItemNameInMission(itemId);

            gameObject.SetActive(true);

        }

        /// <summary>
        /// overlayTimes is the current stack count; ShowBuffInfo uses it to scale the description
        /// of stackable buffs.
        /// </summary>
        public void BuffShowInfo(int buffId, int overlayTimes)
        {
            IsInBuff = true;

            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowBuffInfo(buffId, overlayTimes);

            StartCoroutine(ReActiveInfo());

        }

        /// <summary>
        /// Shows the player character page (name, race, sex, defence and characteristic) and sets
        /// IsInBuff the same way the buff tooltip does.
        /// </summary>
        public void CharPropetryShowInfo()
        {
            IsInBuff = true;

            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowCharPropetryInfo();

            StartCoroutine(ReActiveInfo());
        }

        /// <summary>
        /// Uses the CraftBaseInfo section for foundry entries. If the introduction is "0", the
        /// tooltip stays active with every section hidden.
        /// </summary>
        public void WorkbenchFoundrySelectShowInfo(int id)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowWorkbenchFoundryListItemShortInfo(id);
        }

        /// <summary>
        /// Unlike the foundry variant, ShowCraftShortInfo hides the whole tooltip when the entry
        /// has no introduction.
        /// </summary>
        public void CraftSelectShowInfo(int id)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowCraftShortInfo(id);
        }

        public void PortalTipShowInfo(string str)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowPortalTip(str);
        }

        /// <summary>
        /// Explains an equipment bar slot chosen by index, using the CraftBaseInfo section.
        /// </summary>
        public void EquipBarShowInfo(int index)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();
            ShowEquipBarInfo(index);
        }

        public void BuildModeShowInfo(int id, int type)
        {
        }

        /// <summary>
        /// 清除所有信息
        /// </summary>
        void ClearAllInfo()
        {
            //跟随模式
            BaseUI = null;

            //基础属性
            BaseText.SetActive(false);
            // Only section containers are hidden here. Inner nodes such as PriceNode, HealthNode,
            // the stat lines and the plating slots are set by the Show method that owns them.
            UseNode.SetActive(false);
            BaseProperty.SetActive(false);
            PlatingAreaNode.SetActive(false);

            //食物类
            FoodProperty.SetActive(false);
            SpecialEffectNode.SetActive(false);


            //装备增益
            EquipBuff.SetActive(false);

            //吃了增益
            EatBuffNode.SetActive(false);

            //物品功能
            ItemFunctionNode.SetActive(false);

            //装备信息
            ClothesInfo.SetActive(false);

            //物品
            ItemInfo.SetActive(false);

            //获取途径
            ItemGetInfo.SetActive(false);

            //操作方法
            UseInfo.SetActive(false);

            BuffInfo.SetActive(false);

            CharPropertyInfo.SetActive(false);

            CraftBaseInfo.SetActive(false);

            ClueInfo.SetActive(false);

            PortalTip.SetActive(false);

            WorldClueInfo.SetActive(false);

            AchievementInfo.SetActive(false);

            SkillInfo.SetActive(false);

            // DNAInfo is declared at the end of the class but is hidden here like the other
            // sections, so a DNA card is not left showing in the next tooltip.
            DNAInfo.SetActive(false);
        }

        /// <summary>
        /// Fills only the name and type. The price node is switched on and then off, so it ends up
        /// hidden.
        /// </summary>
        public void ShowItemNameInMission(int itemId)
        {
            //显示道具名称

            string ItemName = Config.GetLangText(DataBase.ConfigItem.getName(itemId));

            ItemNameText.text = ItemName;

            //是否显示类型

            ShowItemType(itemId);

            PriceNode.SetActive(true);

            BaseText.SetActive(true);

            PriceNode.SetActive(false);
        }

        /// <summary>
        /// The key is "ItemType" followed by the item's type number; for example, type 102 gives
        /// "ItemType102". The first lookup for a type stores that key, and later lookups reuse it.
        /// </summary>
        void ShowItemType(int itemId)
        {
            if (ItemTypeDic == null)
            {
                ItemTypeDic = new Dictionary<int, string>();
            }

            string typeStr;

            if (ItemTypeDic.ContainsKey(DataBase.ConfigItem.getItemType(itemId)))
            {
                typeStr = Config.GetLangText(ItemTypeDic[DataBase.ConfigItem.getItemType(itemId)]);
                TypeText.text = typeStr;
            }
            else
            {
                string langStr = "ItemType" + DataBase.ConfigItem.getItemType(itemId);
                ItemTypeDic.Add(DataBase.ConfigItem.getItemType(itemId), langStr);

                typeStr = Config.GetLangText(langStr);
                TypeText.text = typeStr;
            }

        }


        /// <summary>
        /// The affix name is prefixed to the item name, with no space for Chinese and one space
        /// otherwise; for example, affix text A and name B give "AB" or "A B". An item holding cage
        /// data is instead shown as its base name with the creature's name in parentheses, without
        /// the affix.
        /// </summary>
        public void ShowBaseText(ItemData item)
        {
            int itemId = item.id;

            //显示道具名称

            string name = Config.GetLangText(DataBase.ConfigItem.getName(itemId));
            if (Config.SelectLanguage == LanguageType.Chinese)
            {
                ItemNameText.text = item.affixId == 0 ? name : Config.GetLangText(DataBase.ConfigAffix.getName(item.affixId)) + name;
            }
            else
            {
                ItemNameText.text = item.affixId == 0 ? name : Config.GetLangText(DataBase.ConfigAffix.getName(item.affixId)) + " " + name;
            }

            if (item.cageData != null)
            {
                string creatureName = Config.GetLangText(DataBase.ConfigCreature.getName(item.cageData.CreatureId));
                ItemNameText.text = name + "(" + creatureName + ")";
            }

            //是否显示类型

            ShowItemType(itemId);

            //是否显示价格

            if (DataBase.ConfigItem.getPrice(item.id) != 0)
            {
                // A zero configured price hides the price. Otherwise the shown value comes from
                // NpcShopListItem.CalculateItemPrice for this item instance, not from the raw
                // configured price.
                PriceNode.SetActive(true);
                PriceText.text = NpcShopListItem.CalculateItemPrice(item).ToString();
            }
            else
            {
                PriceNode.SetActive(false);
            }


            BaseText.SetActive(true);

        }

        /// <summary>
        /// Builds the list of use codes from the config. It appends code 2 when the item has a burn
        /// time and code 3 when its first smelt result is nonzero. Each nonzero code c is shown as
        /// the localized "ItemUsesInfo" + c after the localized "ItemUsesInfo0" heading.
        /// </summary>
        public void ShowUsesInfo(int itemId)
        {

            int[] usesInfo = DataBase.ConfigItem.getUsesInfo(itemId);

            List<int> usesTemp = new List<int>(usesInfo);
            if (DataBase.ConfigItem.getBurnTime(itemId) != 0)
            {
                usesTemp.Add(2);
            }

            if (DataBase.ConfigItem.getSmeltResult(itemId)[0] != 0)
            {
                usesTemp.Add(3);
            }

            usesInfo = usesTemp.ToArray();

            // The section is hidden only when the final list is exactly one zero, that is, the
            // config gave [0] and neither extra code was added.
            if (usesInfo.Length == 1 && usesInfo[0] == 0)
            {
                UseNode.SetActive(false);
                return;
            }

            string str = Config.GetLangText("ItemUsesInfo0");
            string langStr = "ItemUsesInfo";
            // The first shown entry gets no comma when it sits at index 0, or at index 1 behind a
            // leading zero; every later entry is joined with ", ". For example, [0, 2, 3] gives
            // heading + text2 + ", " + text3, and [1, 2] gives heading + text1 + ", " + text2.
            for (int i = 0; i < usesInfo.Length; i++)
            {
                if (usesInfo[i] != 0)
                {
                    if (i == 0)
                    {
                        str += Config.GetLangText(langStr + usesInfo[i]);
                    }
                    else
                    {
                        if (i == 1 && usesInfo[0] == 0)
                        {
                            str += Config.GetLangText(langStr + usesInfo[i]);
                        }
                        else
                        {
                            str = str + ", " + Config.GetLangText(langStr + usesInfo[i]);
                        }
                    }
                }
            }

            UseText.text = str;
            UseNode.SetActive(true);
        }


        /// <summary>
        /// Every slot is hidden first, so slots left over from a previously shown item with more
        /// platings do not stay visible.
        /// </summary>
        public void ShowPlatingProperty(ItemData item)
        {
            //忘记隐藏内容
            PlatingAreaNode.SetActive(false);
            for (int i = 0; i < PlatingNode.Length; i++)
            {
                PlatingNode[i].SetActive(false);
            }

            if (item.platingIds != null && item.PlatingIds.Count > 0)
            {
                PlatingAreaNode.SetActive(true);
                for (int i = 0; i < item.PlatingIds.Count; i++)
                {
                    PlatingNode[i].SetActive(true);
                    // Plating levels start at 1 and map to LevelImgs at level minus one; for
                    // example, level 3 uses LevelImgs[2].
                    int index = DataBase.ConfigPlating.getLevel(item.PlatingIds[i]) - 1;
                    PlatingImg[i].sprite = PlatingPool.This.LevelImgs[index];
                    PlatingText[i].text = Config.GetLangText(DataBase.ConfigPlating.getName(item.PlatingIds[i]));
                }
            }
        }

        /// <summary>
        /// Every stat line and the container are hidden first. For weapons (type 2, or item type
        /// 102 or 103), the texts are written and the weapon type then decides which of Attack,
        /// Speed and DPSValue become visible. Musket scale, penetration and critical lines appear
        /// whenever their configured value is nonzero.
        /// </summary>
        public void ShowBaseProperty(ItemData item)
        {
            int itemId = item.id;

            Speed.SetActive(false);
            Attack.SetActive(false);
            Defence.SetActive(false);
            CriticalRate.SetActive(false);
            CriticalDamage.SetActive(false);
            MusketScale.SetActive(false);
            DPSValue.SetActive(false);
            PenetRate.SetActive(false);

            BaseProperty.SetActive(false);
            PlatingAreaNode.SetActive(false);

            //只有武器显示属性
            if (DataBase.ConfigItem.getType(itemId) == 2
                || DataBase.ConfigItem.getItemType(itemId) == 102
                || DataBase.ConfigItem.getItemType(itemId) == 103)
            {
                //攻击伤害
                Attack.GetComponent<Text>().text = (item.Attack.ToCreatual + item.Attack.ExploedDamage) + " " + Config.GetLangText(attackLang);
                //攻击速度
                Speed.GetComponent<Text>().text = item.Attack.Speed + " " + Config.GetLangText(attackSpeedLang);
                //枪械系数

                if (DataBase.ConfigWeapon.getBulletDamageScale(itemId) != 0)
                {
                    // Positive scales get an explicit plus sign, while negative ones already carry
                    // a minus; for example, 0.25 shows "+25% " and -0.5 shows "-50% " before the
                    // label.
                    if (DataBase.ConfigWeapon.getBulletDamageScale(itemId) > 0)
                    {
                        MusketScale.GetComponent<Text>().text = "+" + (DataBase.ConfigWeapon.getBulletDamageScale(itemId) * 100) + "% " + Config.GetLangText(MusketScaleLang);
                    }
                    else
                    {
                        MusketScale.GetComponent<Text>().text = (DataBase.ConfigWeapon.getBulletDamageScale(itemId) * 100) + "% " + Config.GetLangText(MusketScaleLang);
                    }

                    MusketScale.SetActive(true);
                }


                //每秒伤害
                DPSValue.GetComponent<Text>().text = (item.Attack.ToCreatual / 10f) + Config.GetLangText(dpsLang);

                //穿甲能力

                if (DataBase.ConfigWeapon.getPenetrate(itemId) != 0)
                {
                    // Penetration is stored as a fraction and shown as a percentage; for example,
                    // 0.5 becomes "50% ".
                    PenetRate.GetComponent<Text>().text = (DataBase.ConfigWeapon.getPenetrate(itemId) * 100) + "% " + Config.GetLangText(PenetRateLang);
                    PenetRate.SetActive(true);
                }

                //暴击率
                if (DataBase.ConfigWeapon.getCriticalRate(itemId) != 0)
                {
                    // Critical rate and critical damage are also fractions shown as percentages;
                    // for example, 0.25 shows "25% ".
                    float crit = (DataBase.ConfigWeapon.getCriticalRate(itemId) * 100);
                    CriticalRate.GetComponent<Text>().text =
                            crit + "% " + Config.GetLangText(CriticalRateLang);
                    CriticalRate.SetActive(true);
                }

                //暴击伤害
                if (DataBase.ConfigWeapon.getCriticalDamage(itemId) != 0)
                {
                    float crit = (DataBase.ConfigWeapon.getCriticalDamage(itemId) * 100);
                    CriticalDamage.GetComponent<Text>().text =
                            crit + "% " + Config.GetLangText(CriticalDamageLang);
                    CriticalDamage.SetActive(true);
                }

                //不同武器显示不同的内容
                int weaponType = DataBase.ConfigWeapon.getType(itemId);

                // Weapon types 2, 3, 7, 11 and 12 show only speed, 4 shows attack and speed, 5
                // only attack, 9 only damage per second, and any other type shows attack and
                // speed.
                if (weaponType == 2)
                {
                    Speed.SetActive(true);
                }
                else if (weaponType == 3)
                {
                    Speed.SetActive(true);
                }
                else if (weaponType == 4)
                {
                    Attack.SetActive(true);
                    Speed.SetActive(true);
                }
                else if (weaponType == 7)
                {
                    Speed.SetActive(true);
                }
                else if (weaponType == 9)
                {
                    // DPSValue's text is the weapon's ToCreatual divided by 10; for example, 45
                    // gives 4.5.
                    DPSValue.SetActive(true);
                }
                else if (weaponType == 11)
                {
                    Speed.SetActive(true);
                }
                else if (weaponType == 12)
                {
                    Speed.SetActive(true);
                }
                else if (weaponType == 5)
                {
                    Attack.SetActive(true);
                }
                else
                {
                    Speed.SetActive(true);
                    Attack.SetActive(true);
                }

                // Every weapon-type branch above reveals at least one line, so the container shown
                // here always has a stat in it.
                BaseProperty.SetActive(true);
            }
            else if (DataBase.ConfigItem.getType(itemId) == 5)
            {
                //显示护甲

                if (DataBase.ConfigArmour.getDefence(itemId) != 0)
                {
                    // Armour shows this instance's defence value, but only when the configured
                    // base defence is nonzero; otherwise the container stays hidden.
                    Defence.GetComponent<Text>().text = item.defence + " " + Config.GetLangText(defenceLang);
                    Defence.SetActive(true);
                    BaseProperty.SetActive(true);
                }
                else
                {
                    BaseProperty.SetActive(false);
                }
            }
            else
            {
                BaseProperty.SetActive(false);
            }
        }

        public void ShowSpecialEffect(ItemData item)
        {
            SpecialEffectNode.SetActive(false);

            SpecialEffect1.SetActive(false);

            // Only the first special effect entry is described. A null array or a zero first id
            // leaves the section hidden.
            if (item.specialEffect != null && item.specialEffect[0] != 0)
            {
                SpecialEffect1.GetComponent<Text>().text = Config.GetLangText(DataBase.ConfigSpecialEffect.getDescription(item.specialEffect[0]));
                SpecialEffect1.SetActive(true);

                SpecialEffectNode.SetActive(true);
            }
        }

        /// <summary>
        /// Weapons and armour are detected with the same tests as in ShowBaseProperty. Other items
        /// keep buffId 0, which hides the section.
        /// </summary>
        public void ShowEquipBuff(int itemId)
        {
            //确认ID
            int buffId = 0;
            if (DataBase.ConfigItem.getType(itemId) == 2
                || DataBase.ConfigItem.getItemType(itemId) == 102
                || DataBase.ConfigItem.getItemType(itemId) == 103)
            {
                buffId = DataBase.ConfigWeapon.getEquipBuffId(itemId);
            }
            else if (DataBase.ConfigItem.getType(itemId) == 5)
            {
                buffId = DataBase.ConfigArmour.getEquipBuffId(itemId);
            }

            //输出内容
            if (buffId != 0)
            {
                EquipBuffText.text = Config.GetLangText(DataBase.ConfigBuff.getDescription(buffId));
                EquipBuff.SetActive(true);
            }
            else
            {
                EquipBuff.SetActive(false);
            }
        }

        public void ShowEatBuff(int itemId)
        {
            EatBuffNode.SetActive(false);

            // The same three item types are checked in ShowFoodInfo, which reads ConfigFood for
            // them.
            if (DataBase.ConfigItem.getType(itemId) == 1 || DataBase.ConfigItem.getType(itemId) == 6
                || DataBase.ConfigItem.getType(itemId) == 8)
            {
                string langID = Config.GetLangText(DataBase.ConfigFood.getEatBuffDescription(itemId));

                // The localized text is compared with "0", the same empty marker used by the other
                // text sections in this class.
                if (langID != "0")
                {
                    EatBuffText.text = langID;

                    EatBuffNode.SetActive(true);
                }
                else
                {
                    EatBuffNode.SetActive(false);
                }
            }

        }

        public void ShowItemFunctionInfo(int itemId)
        {
            ItemFunctionNode.SetActive(false);

            string langID = Config.GetLangText(DataBase.ConfigItem.getFunctionDes(itemId));

            if (langID != "0")
            {
                ItemFunctionText.text = langID;

                ItemFunctionNode.SetActive(true);
            }
            else
            {
                ItemFunctionNode.SetActive(false);
            }

        }

        /// <summary>
        /// Shows a fixed localized notice; nothing about the specific item is used.
        /// </summary>
        public void ShowClothesInfo()
        {
            ClothesInfoText.text = Config.GetLangText(ClothesInfoLang);
            ClothesInfo.SetActive(true);
        }

        public void ShowItemInfo(int itemId)
        {
            string langID = Config.GetLangText(DataBase.ConfigItem.getDescription(itemId));

            if (langID != "0")
            {
                ItemInfoText.text = langID;
                ItemInfo.SetActive(true);
            }
            else
            {
                ItemInfo.SetActive(false);
            }
        }

        public void ShowUseInfo(int itemId)
        {
            DataBase.ConfigItem ci = DataBase.ConfigItem.get(itemId);
            // A missing config entry returns early. ItemShowInfo has already hidden UseInfo
            // through ClearAllInfo, so nothing from a previous tooltip stays visible.
            if (ci == null) return;

            // "0" marks an unused control. The whole section hides only when left click, right
            // click and keyboard are all unused; otherwise each control row is switched on or off
            // by itself.
            if (ci.MouseLeft == "0" && ci.MouseRight == "0" && ci.Keyboard == "0")
            {
                UseInfo.SetActive(false);
            }
            else
            {
                UseInfo.SetActive(true);

                if (ci.MouseLeft != "0")
                {
                    LeftCkickInfo.text = Config.GetLangText(ci.MouseLeft);
                    MouseLeftClickNode.SetActive(true);
                }
                else
                {
                    MouseLeftClickNode.SetActive(false);
                }

                if (ci.MouseRight != "0")
                {
                    RightkickInfo.text = Config.GetLangText(ci.MouseRight);
                    MouseRightClickNode.SetActive(true);
                }
                else
                {
                    MouseRightClickNode.SetActive(false);
                }

                if (ci.Keyboard != "0")
                {
                    KeyboardCkick.text = Config.GetLangText(ci.Keyboard);

                    KeyboardInfo.text = Config.GetLangText(ci.KeyboardInfo);

                    KeyboardNode.SetActive(true);
                }
                else
                {
                    KeyboardNode.SetActive(false);
                }

            }

        }

        //Buff类信息

        public void ShowBuffInfo(int buffId, int overlayTimes)
        {
            BuffName.text = Config.GetLangText(DataBase.ConfigBuff.getName(buffId));

            //只有可叠加的Buff，才需要作出一些额外改动
            if (DataBase.ConfigBuff.getMaxOverlayTimes(buffId) > 1)
            {

                // For stackable buffs, each description parameter is multiplied by the stack count
                // and passed as the first three format arguments; for example, parameters [5, 2,
                // 1] at 3 stacks give 15, 6 and 3. A buff with a maximum of one stack shows its
                // description unchanged.
                float[] overlayParameters = new float[DataBase.ConfigBuff.getOverlayDesParameter(buffId).Length];
                for (var i = 0; i < overlayParameters.Length; i++)
                {
                    overlayParameters[i] = DataBase.ConfigBuff.getOverlayDesParameter(buffId)[i] * overlayTimes;
                }

                BuffText.text = string.Format(Config.GetLangText(DataBase.ConfigBuff.getDescription(buffId))
                        , overlayParameters[0], overlayParameters[1], overlayParameters[2]);
            }
            else
            {
                BuffText.text = Config.GetLangText(DataBase.ConfigBuff.getDescription(buffId));
            }

            BuffInfo.SetActive(true);
        }

        public void ShowCharPropetryInfo()
        {
            CharName.text = Player.Name;

            Race.text = Config.GetLangText(Player.Race);

            // Player.Sex indexes sexList, which holds three keys, so it must be 0, 1 or 2.
            Sex.text = Config.GetLangText(sexList[Player.Sex]);

            DefenceInfo.text = Config.GetLangText(CharPropetryDefenceLang) + Player.Defence;

            CharacterisicTitle.text = Config.GetLangText(CharacterisicTitleLang);

            // The characteristic is found through the player's creature id, then that creature's
            // characteristic id, then its in-game description. Regex.Unescape turns escape
            // sequences such as \n stored in the text into real characters.
            Characterisic.text = Regex.Unescape(
               Config.GetLangText(DataBase.ConfigCharacterisic.getDescriptionInGame(DataBase.ConfigCreature.getCharacterisic(Player.CreatureId))));

            CharPropertyInfo.SetActive(true);
        }

        //UI功能信息

        public void ShowWorkbenchFoundryListItemShortInfo(int id)
        {
            // An introduction that localizes to "0" hides the section but leaves the tooltip
            // itself active.
            string langID = Config.GetLangText(DataBase.ConfigWorkbenchFoundry.getIntroduce(id));

            if (langID != "0")
            {
                CraftBaseInfoText.text = langID;

                CraftBaseInfo.SetActive(true);
            }
            else
            {
                CraftBaseInfo.SetActive(false);
            }
        }

        public void ShowCraftShortInfo(int id)
        {
            string langID = Config.GetLangText(DataBase.ConfigCraftBase.getIntroduce(id));

            if (langID != "0")
            {
                CraftBaseInfoText.text = langID;

                CraftBaseInfo.SetActive(true);
            }
            else
            {
                CraftBaseInfo.SetActive(false);
                // With no introduction, the whole tooltip is hidden rather than shown empty.
                gameObject.SetActive(false);
            }
        }

        public void ShowPortalTip(string str)
        {
            // The string is shown as given, without Config.GetLangText; an empty string hides the
            // portal section.
            if (str.Length > 0)
            {
                PortalTipText.text = str;
                PortalTip.SetActive(true);
            }
            else
            {
                PortalTip.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the localized world clue name. An empty result hides the section, while the
        /// tooltip itself stays active.
        /// </summary>
        public void WorldClueShowInfo(int id)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();

            string str = Config.GetLangText(DataBase.ConfigWorldClue.getName(id));

            if (str.Length > 0)
            {
                WorldClueText.text = str;
                WorldClueInfo.SetActive(true);
            }
            else
            {
                WorldClueInfo.SetActive(false);
            }

            StartCoroutine(ReActiveInfo());
        }

        public void AchievementShowInfo(AchievementData data)
        {
            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();

            AchievementInfo.SetActive(true);

            DataBase.ConfigAchievement a = DataBase.ConfigAchievement.get(data.Id);

            string Name = Config.GetLangText(a.Name);

            AchievementName.text = Name;

            AchievementType.text = Config.GetLangText("UIGameInfo48");

            //是否完成
            if (data.IsFinish)
            {
                AchievementDone.text = Config.GetLangText("UIGameInfo49");
                AchievementDone.gameObject.SetActive(true);
                AchievementNoDone.gameObject.SetActive(false);
                // For a finished achievement with more than one step, the counter reads
                // target/target, for example 5/5, and the done marker on the slider is shown.
                if (a.TargetCount > 1)
                {
                    AchievementSliderDone.SetActive(true);
                    AchievementSliderText.text = a.TargetCount + "/" + a.TargetCount;
                }
            }
            else
            {
                AchievementNoDone.text = Config.GetLangText("UIGameInfo50");
                AchievementDone.gameObject.SetActive(false);
                AchievementNoDone.gameObject.SetActive(true);
                AchievementSliderDone.SetActive(false);

                if (a.TargetCount > 1)
                {
                    // Progress is the current count over the target; for example, 3 of 10 gives a
                    // slider value of 0.3 and the text "3/10". Casting the target to float keeps
                    // the division from truncating to zero.
                    ulong Count = Achievement.GetAchievementCount(a);
                    AchievementSlider.value = Count / (float)a.TargetCount;

                    AchievementSliderText.text = Count + "/" + a.TargetCount;
                }
            }


            //描述
            AchievementDesc.text = Config.GetLangText(DataBase.ConfigAchievement.getDescription(data.Id));


            //目标数值
            AchievementSlider.gameObject.SetActive(a.TargetCount > 1);

            StartCoroutine(ReActiveInfo());
        }

        public void ShowEquipBarInfo(int index)
        {
            string lang;

            // Slot indices 0 to 4 each have their own key (index 3 uses UIGameInfo15 and index 4
            // uses UIGameInfo13), indices 5 to 7 share UIGameInfo14, and any other index yields
            // "0", which hides the section.
            switch (index)
            {
                case 0:
                    lang = Config.GetLangText("UIGameInfo10");
                    break;
                case 1:
                    lang = Config.GetLangText("UIGameInfo11");
                    break;
                case 2:
                    lang = Config.GetLangText("UIGameInfo12");
                    break;
                case 4:
                    lang = Config.GetLangText("UIGameInfo13");
                    break;
                case 5:
                    lang = Config.GetLangText("UIGameInfo14");
                    break;
                case 6:
                    lang = Config.GetLangText("UIGameInfo14");
                    break;
                case 7:
                    lang = Config.GetLangText("UIGameInfo14");
                    break;
                case 3:
                    lang = Config.GetLangText("UIGameInfo15");
                    break;
                default:
                    lang = "0";
                    break;
            }

            if (lang != "0")
            {
                CraftBaseInfoText.text = lang;

                CraftBaseInfo.SetActive(true);
            }
            else
            {
                CraftBaseInfo.SetActive(false);
            }
        }

        public void ShowClueInfo(ItemData item)
        {
            ClueInfo.SetActive(false);

            if (item.VilliageData != null)
            {
                int i = item.VilliageData.FloorIndex;
                // The offset is subtracted as a float, the result is truncated to int, and then
                // doubled; for example, X = 60 gives (int)3.3 = 3, then 6.
                int x = (int)(item.VilliageData.X - 56.7f) * 2;
                int y = (int)(item.VilliageData.Y - 55.25f) * 2;

                string str = "";

                // Floor 0 has its own text. Other floors put the floor number between two
                // localized pieces.
                if (i == 0)
                {
                    str = Config.GetLangText("UIStartGame67");
                }
                else
                {
                    str = Config.GetLangText("UIStartGame68") + i.ToString() + Config.GetLangText("UIStartGame69");
                }

                // The coordinates go on a second line after a CRLF.
                ClueInfoText.text = str + "\r\nx " + x + " ; y " + y;
                ClueInfo.SetActive(true);
            }
        }

        public void ShowFoodInfo(int itemId)
        {
            HealthNode.SetActive(false);
            HungerNode.SetActive(false);
            FoodProperty.SetActive(false);

            if (DataBase.ConfigItem.getType(itemId) == 1 || DataBase.ConfigItem.getType(itemId) == 6
                || DataBase.ConfigItem.getType(itemId) == 8)
            {
                DataBase.ConfigFood food = DataBase.ConfigFood.get(itemId);

                if (food.EffectHp != 0)
                {
                    HealthNode.SetActive(true);


                    // EffectHp is divided by 100 with integer division; for example, 250 shows "+
                    // 2" and -150 shows "- 1". Positive values are green and negative ones purple,
                    // with the sign written separately from the absolute value.
                    int hp = food.EffectHp / 100;
                    if (hp > 0)
                    {
                        HealthText.text = "<color=lime>+ <size=20>" + hp + "</size></color> <color=white>" + Config.GetLangText(FoodHealthLang) + "</color>";
                    }
                    else if (hp < 0)
                    {
                        HealthText.text = "<color=#B758FF>- <size=20>" + Mathf.Abs(hp) + "</size></color> <color=white>" + Config.GetLangText(FoodHealthLang) + "</color>";
                    }

                    FoodProperty.SetActive(true);
                }

                if (food.EffectHunger != 0)
                {
                    HungerNode.SetActive(true);
                    // Hunger is shown as a percentage of 36000; for example, 9000 gives 9000 * 100
                    // / 36000 = 25%. A zero result takes the minus branch.
                    int hunger = food.EffectHunger * 100 / 36000;
                    if (hunger > 0)
                    {
                        HungerText.text = "<color=lime>+ <size=20>" + hunger + "</size>%</color> <color=white>" + Config.GetLangText(FoodHungerLang) + "</color>";
                    }
                    else
                    {
                        HungerText.text = "<color=#B758FF>- <size=20>" + Mathf.Abs(hunger) + "</size>%</color> <color=white>" + Config.GetLangText(FoodHungerLang) + "</color>";
                    }

                    FoodProperty.SetActive(true);
                }
            }

        }

        /// <summary>
        /// Shows a creature skill's localized name and description, with every other section
        /// hidden.
        /// </summary>
        public void ShowSkillInfo(int skillId)
        {
            IsInBuff = false;

            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();

            SkillInfo.SetActive(true);

            SkillName.text = Config.GetLangText(DataBase.ConfigCreatureSkill.getName(skillId));

            SkillText.text = Config.GetLangText(DataBase.ConfigCreatureSkill.getDescription(skillId));
        }

        public void ShowDNAInfo(uint CardId)
        {
            SetPos();
            gameObject.SetActive(true);
            ClearAllInfo();
            DNAInfo.SetActive(true);

            // The card must already be in DNAEditUI.This.DNAItemDict; the Dictionary indexer
            // throws KeyNotFoundException for an unknown id. Name and description are copied from
            // the card's own UI, not read from config.
            DNAItem DNAItem = DNAEditUI.This.DNAItemDict[CardId];
            DNAName.text = DNAItem.CardName.text;
            DNADesc.text = DNAItem.CardDescTip.Content;

            // Each set line copies the visibility of the matching text on the card, and the set
            // panel is shown if either line is visible.
            DNASet0.gameObject.SetActive(DNAItem.CardSetTexts[0].gameObject.activeSelf);
            DNASet1.gameObject.SetActive(DNAItem.CardSetTexts[1].gameObject.activeSelf);
            DNASetPanel.SetActive(DNASet0.gameObject.activeSelf || DNASet1.gameObject.activeSelf);
            if (DNASet0.gameObject.activeSelf)
            {
                DNASet0.text = DNAItem.CardSetTexts[0].text;
                // A card set text object named "0" gets the inactive colour; any other name gets
                // the active colour.
                DNASet0.color = DNAItem.CardSetTexts[0].name == "0" ? DNASetColorInactive : DNASetColorActive;
            }
            if (DNASet1.gameObject.activeSelf)
            {
                DNASet1.text = DNAItem.CardSetTexts[1].text;
                DNASet1.color = DNAItem.CardSetTexts[1].name == "0" ? DNASetColorInactive : DNASetColorActive;
            }
        }

        /// <summary>
        /// While the mini map or the DNA editor is open, returns the ItemShortInfoNoScale instance;
        /// in every other UI state returns the regular itemShortInfo instance.
        /// </summary>
        public static SelectItem GetSelectItem()
        {
            if (MouseManager.UiState==UIState.MiniMapUIOpen || MouseManager.UiState == UIState.DNAEditUIOpen)
            {
                return Config.GlobalDataMgr.ItemShortInfoNoScale.GetComponent<SelectItem>();
            }
            else
            {
                return Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>();
            }
        }

        /// <summary>
        /// Shows how to obtain an item: its localized name and the localized text of its get-info
        /// key, with every other section hidden.
        /// </summary>
        public void ShowItemGetInfo(int itemId)
        {
            IsInBuff = false;

            SetPos();

            gameObject.SetActive(true);

            ClearAllInfo();

            ItemGetInfo.SetActive(true);

            ItemGetInfoNameText.text = Config.GetLangText(DataBase.ConfigItem.getName(itemId));

            ItemGetInfoText.text = Config.GetLangText(DataBase.ConfigItem.getGetInfo(itemId));
        }

        /// <summary>
        /// DNA card section: ShowDNAInfo fills it, and ClearAllInfo hides it like every other
        /// section.
        /// </summary>
        public GameObject DNAInfo;
        public Text DNAName;
        public Text DNADesc;
        public GameObject DNASetPanel;
        /// <summary>
        /// Colours for a DNA set line, chosen for each line in ShowDNAInfo by the name of the
        /// card's matching text object.
        /// </summary>
        public Color DNASetColorInactive;
        public Color DNASetColorActive;
        public Text DNASet0;
        public Text DNASet1;
    }
}
