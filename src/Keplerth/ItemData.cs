/*
 * Holds one inventory item's saved state and fills in derived combat and armour values from the
 * config tables by id. Creating an item by id runs SetBaseData, then SetShopCage,
 * SetWeaponBaseData and SetAffixData in that order, so a rolled affix scales the attack, speed,
 * defence and durability that were just loaded. Loaded items get Init instead, which rebuilds the
 * same values from config and reapplies the saved affixId. Sprites are looked up on first use and
 * cached on the instance. The durability methods lower curDurability and refresh or consume the
 * matching bag and quick-bar buttons, and a static cache groups shop entries by refresh type and
 * level for GetRandomShopItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using DataBase;
using Keplerth;
using Quavora;


namespace Keplerth
{
    /// <summary>
    /// Only members with a ProtoMember tag are saved; the sprites, the cached directions and the
    /// static tables are rebuilt at runtime.
    /// </summary>
    [ProtoContract]
    public class ItemData
    {

        [ProtoMember(1)]
        public int id;//物品id
        [ProtoMember(4)]
        public int maxDurability;//最大耐久度
        [ProtoMember(5)]
        public int curDurability;//现有耐久度
        [ProtoMember(6)]
        public int count;//物品数量
        /// <summary>
        /// Private but still serialized; readers go through Attack, which runs Init when this is
        /// null.
        /// </summary>
        [ProtoMember(7)]
        WeaponAttack attack;//武器攻击
        [ProtoMember(8)]
        public ItemType type;//物品类型
        [ProtoMember(9)]
        public int subType;//物品子类型
        [ProtoMember(10)]
        public int affixId;//词缀id
        [ProtoMember(11)]
        public int defence;//防御力
        [ProtoMember(12)]
        public int equipBuff;//装备Buff
        [ProtoMember(13)]
        public int[] specialEffect; //专属效果
        [ProtoMember(14)]
        public CageData cageData;//捕兽笼数据
        [ProtoMember(15)]
        public int shopId;
        [ProtoMember(16)]
        public DropItemData dropItemData;
        [ProtoMember(18)]
        public VilliageData VilliageData;
        [ProtoMember(20)]
        public int repairTimes;

        /// <summary>
        /// Can become null after SetBaseData or deserialization; PlatingIds replaces a null with an
        /// empty list on read.
        /// </summary>
        [ProtoMember(19)]
        public List<int> platingIds = new List<int>();
        public List<int> PlatingIds
        {
            get
            {
                if (platingIds == null)
                {
                    platingIds = new List<int>();
                }
                return platingIds;
            }
            set { platingIds = value; }
        }

        /// <summary>
        /// The getter runs Init when attack is null, but Init only creates attack for weapons and
        /// flying knives or swords, so other items still read null here.
        /// </summary>
        public WeaponAttack Attack
        {
            get
            {
                if (attack == null)
                {
                    Init();
                }
                return attack;
            }

            set
            {
                attack = value;
            }
        }

        /// <summary>
        /// Not serialized; SetBaseData clears these and the image methods fill them on first call.
        /// </summary>
        public Sprite icon ;
        public Sprite placementImg;
        public Sprite modelArmourImg;
        public Sprite modelHatImg;
        /// <summary>
        /// Direction of the sprite currently cached in modelArmourImg or modelHatImg, so that a
        /// request for a different direction forces a reload.
        /// </summary>
        int modelArmourDirector;
        int modelHatDirector;

        /// <summary>
        /// Built once by GetRandomShopItem: the key is (FreshType, level) and the value is parallel
        /// arrays of shop keys and their AppearChance values.
        /// </summary>
        public static Dictionary<Tuple<int, int>, Tuple<int[], int[]>> ShopItems;
        public static List<int> meatSubTypes = new List<int> { 1, 3, 5, 8 };
        public static List<int> vegetarianSubTypes = new List<int> { 2, 4, 6, 7, 25, 48 };
        /// <summary>
        /// Creature ids from which SetShopCage picks one at random for cage items.
        /// </summary>
        public static List<int> creature = new List<int> { 10003, 10010, 10011, 10012, 10014 };

        public ItemData() { }


        /// <summary>
        /// Copies fields one by one, so the list and array fields end up shared with the source
        /// instance, while the sprite caches start empty and reload on demand.
        /// </summary>
        public ItemData(ItemData i)
        {
            id = i.id;
            maxDurability = i.maxDurability;
            curDurability = i.curDurability;
            count = i.count;
            attack = i.attack;
            type = i.type;
            subType = i.subType;
            affixId = i.affixId;
            defence = i.defence;
            equipBuff = i.equipBuff;
            specialEffect = i.specialEffect;
            cageData = i.cageData;
            shopId = i.shopId;
            dropItemData = i.dropItemData;
            VilliageData = i.VilliageData;
            platingIds = i.platingIds;
            repairTimes = i.repairTimes;
        }

        /// <summary>
        /// Cage items get base data with a count of 1 and the given cage, but no weapon stats or
        /// affix roll.
        /// </summary>
        public ItemData(int _id, CageData cage)
        {
            SetBaseData(_id, 1);
            cageData = cage;
        }

        //构造一个空物品
        public ItemData(int _id, int _count, bool isAffix = true, int isAffixGood = 0)
        {
            // SetWeaponBaseData has to create attack before SetAffixData scales its values.
            ConfigItem itemData = SetBaseData(_id, _count);
            SetShopCage();
            SetWeaponBaseData(itemData);
            SetAffixData(itemData, isAffix, isAffixGood);
        }

        /// <summary>
        /// Only weapons (Type 2) and armour (Type 5) roll an affix, and flying knives and swords
        /// never do. An affixId of 0 means none was picked, and the stats stay unscaled. After
        /// either branch, durability is scaled and refilled: maxDurability 200 with MaxDurabilityP
        /// 0.1 gives 220, and a nonzero CurDurabilityP then drops the current value to ceil(220*r)
        /// with r from 0.2 to 0.6, so r 0.5 gives 110.
        /// </summary>
        public void SetAffixData(ConfigItem itemData, bool isAffix = true, int isAffixGood = 0)
        {
            if (itemData.ItemType == (int)ResourceItemType.FlyingKnife || itemData.ItemType == (int)ResourceItemType.FlyingSword)
            {
                return;
            }
            if (isAffix == true)
            {
                if (itemData.Type == 2 || itemData.Type == 5)
                {
                 
                    ConfigAffix affix;
                    if (itemData.Type == 2)//武器
                    {
                        var weaponAffixs = ConfigWeapon.getAffix(id);
                        affixId = GetOneAffix(weaponAffixs, isAffixGood);
                        if (affixId == 0)
                        {
                            return;
                        }
                        affix = ConfigAffix.get(affixId);
                        // Relies on attack having been set by SetWeaponBaseData earlier in the
                        // constructor.
                        attack.ToCreatual = GetPersentAffix(attack.ToCreatual, affix.AttackP);
                        attack.Speed = attack.Speed * (1 + affix.AtkSpeed);
                    }
                    else//防具
                    {
                        var armourAffixs = ConfigArmour.getAffix(id);
                        affixId = GetOneAffix(armourAffixs, isAffixGood);
                        if (affixId == 0)
                        {
                            return;
                        }
                        affix = ConfigAffix.get(affixId);
                        // Defence is recomputed from the armour config rather than from the
                        // current field, so the affix applies to the base value.
                        defence = GetPersentAffix(ConfigArmour.getDefence(id), affix.DefenceP);
                    }
                    maxDurability = GetPersentAffix(maxDurability, affix.MaxDurabilityP);
                    curDurability = maxDurability;
                    if (affix.CurDurabilityP != 0)//悲惨：词缀有这个值时，当前耐久度会降低
                    {
                        float rand = UnityEngine.Random.Range(0.2f, 0.6f);
                        curDurability = Mathf.CeilToInt(curDurability * rand);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random entry of ids. With isAffixGood 1, a nonzero pick whose affix type is
        /// negative is redrawn; with 2, zero picks are redrawn as well. After six redraws without
        /// success it returns 0. Each redraw ranges from the last index to the end, so picks only
        /// move toward the end: for ids {0, 7, 9} with a first pick at index 1, the next draw comes
        /// from indices 1..2.
        /// </summary>
        public int GetOneAffix(int[] ids, int isAffixGood)
        {
            int resAffix = 0;
            int randomIndex = UnityEngine.Random.Range(0, ids.Length);//随机一个数
            resAffix = ids[randomIndex];
            if (isAffixGood != 0)
            {
                if (isAffixGood == 1)
                {
                    int j = 0;
                    while (resAffix != 0 && ConfigAffix.getAffixType(resAffix) < 0)
                    {
                        randomIndex = UnityEngine.Random.Range(randomIndex, ids.Length);
                        resAffix = ids[randomIndex];
                        j++;
                        if (j == 6)
                        {
                            resAffix = 0;
                            break;
                        }
                    }
                }
                else if (isAffixGood == 2)//isAffixGood等于2时正面词缀
                {
                    int j = 0;
                    while (resAffix == 0 || ConfigAffix.getAffixType(resAffix) < 0)//非正面词缀会循环赋予随机词缀
                    {
                        randomIndex = UnityEngine.Random.Range(randomIndex, ids.Length);
                        resAffix = ids[randomIndex];
                        j++;
                        if (j == 6)
                        {
                            resAffix = 0;
                            break;
                        }
                    }
                }
            }
            return resAffix;
        }

        private void SetShopCage()
        {
            // Picks a creature, then one of its models, then a hair type, body id and hair id,
            // each chosen uniformly from its config array.
            if (subType == (int)CreatureItemType.Cage)
            {
                var creatureId = creature[UnityEngine.Random.Range(0, creature.Count)];
                var modelIds = ConfigCreature.getModel(creatureId);
                var model = ConfigModel.get(modelIds[UnityEngine.Random.Range(0, modelIds.Length)]);
                var hair = ConfigHair.get(model.HairType[UnityEngine.Random.Range(0, model.HairType.Length)]);
                CageData cage = new CageData();
                cage.CreatureId = creatureId;
                cage.BodyId = model.BodyId[UnityEngine.Random.Range(0, model.BodyId.Length)];
                cage.HairId = hair.HairId[UnityEngine.Random.Range(0, hair.HairId.Length)];
                cageData = cage;
            }
        }

        private void SetWeaponBaseData(ConfigItem itemData)
        {
            // The flying knife and sword check uses subType, so these items get attack values even
            // when their Type is not Weapon.
            if (IsWeapon() || subType == (int)ResourceItemType.FlyingKnife || subType == (int)ResourceItemType.FlyingSword)
            {
                attack = new WeaponAttack();
                var config = ConfigWeapon.get(id);
                attack.ToCreatual = config.Attack;
                attack.KnockBack = config.KnockBack;
                attack.DestroyLevel = config.DestroyLevel;
                attack.Speed = config.AttackSpeed;
                attack.Range = config.AttackRange;
                attack.ToTree = itemData.AttTree;
                attack.ToWall = itemData.AttWall;
                attack.ToBuild = itemData.AttBuild;
                attack.ExploedDamage = config.ExploedDamage;
                attack.ExploedType = config.ExploedType;
                attack.AttackType = config.Type;
                attack.CriticalChance = config.CriticalRate;
                attack.CriticalDamage = config.CriticalDamage;
                equipBuff = ConfigWeapon.getEquipBuffId(id);
                specialEffect = ConfigWeapon.getSpecialEffectId(id);
            }
            else if (itemData.Type == 5)
            {
                defence = ConfigArmour.getDefence(id);
                equipBuff = ConfigArmour.getEquipBuffId(id);
                specialEffect = ConfigArmour.getSpecialEffectId(id);
            }
        }

        /// <summary>
        /// Rebuilds derived fields from config for an item that carries only its id and saved
        /// fields, as after loading; the Attack getter also calls it. Affix scaling starts from the
        /// config base values, so calling it again does not compound. If no config row exists,
        /// nothing changes.
        /// </summary>
        public void Init()
        {
            var item = ConfigItem.get(id);
            if (item==null)
            {
                return;
            }
            subType = item.ItemType;
            type = (ItemType)item.Type;
            if (type == ItemType.Weapon || subType == (int)ResourceItemType.FlyingKnife || subType == (int)ResourceItemType.FlyingSword)
            {
                var config = ConfigWeapon.get(id);
                if (attack == null)
                {
                    // An existing attack object is updated in place rather than replaced.
                    attack = new WeaponAttack();
                }
                attack.ToCreatual = config.Attack;
                attack.KnockBack = config.KnockBack;
                attack.DestroyLevel = config.DestroyLevel;
                attack.Speed = config.AttackSpeed;
                attack.Range = config.AttackRange;
                attack.ToTree = item.AttTree;
                attack.ToWall = item.AttWall;
                attack.ToBuild = item.AttBuild;
                attack.ExploedDamage = config.ExploedDamage;
                attack.ExploedType = config.ExploedType;
                attack.AttackType = config.Type;
                attack.CriticalChance = config.CriticalRate;
                attack.CriticalDamage = config.CriticalDamage;
                equipBuff = ConfigWeapon.getEquipBuffId(id);
                specialEffect = ConfigWeapon.getSpecialEffectId(id);
                if (affixId != 0)
                {
                    ConfigAffix affix = ConfigAffix.get(affixId);
                    // Scales from config.Attack and config.AttackSpeed rather than the current
                    // attack values, so repeated Init calls give the same result.
                    attack.ToCreatual = GetPersentAffix(config.Attack, affix.AttackP);
                    attack.Speed = config.AttackSpeed * (1 + affix.AtkSpeed);
                }
            }
            else if (subType == (int)ResourceItemType.Hat || subType == (int)ResourceItemType.Armour || subType == (int)ResourceItemType.Shoe)
            {
                if (affixId == 0)
                {
                    defence = ConfigArmour.getDefence(id);
                }
                else
                {
                    ConfigAffix affix = ConfigAffix.get(affixId);
                    defence = GetPersentAffix(ConfigArmour.getDefence(id), affix.DefenceP);
                }
                equipBuff = ConfigArmour.getEquipBuffId(id);
                specialEffect = ConfigArmour.getSpecialEffectId(id);
            }
        }

        /// <summary>
        /// The first call builds ShopItems from ConfigShop. Each entry is listed at its own Level
        /// and at every level above it up to 4, so an entry with Level 2 is offered at levels 2, 3
        /// and 4.
        /// </summary>
        public static ItemData GetRandomShopItem(TileType type)
        {
            if (ShopItems == null)
            {
                int maxLevel = 4;
                Dictionary<Tuple<int, int>, Tuple<List<int>, List<int>>> tempDic = new Dictionary<Tuple<int, int>, Tuple<List<int>, List<int>>>();
                foreach (var item in ConfigShop.Table)
                {
                    for (int type2 = item.Value.Level; type2 <= maxLevel; type2++)
                    {
                        var tuple = new Tuple<int, int>((int)item.Value.FreshType, type2);
                        if (!tempDic.ContainsKey(tuple))
                        {
                            tempDic.Add(tuple, new Tuple<List<int>, List<int>>(new List<int>(), new List<int>()));
                        }
                        tempDic[tuple].Item1.Add(item.Key);
                        tempDic[tuple].Item2.Add(item.Value.AppearChance);
                    }
                }
                ShopItems = new Dictionary<Tuple<int, int>, Tuple<int[], int[]>>();
                foreach (var item in tempDic)
                {
                    ShopItems.Add(item.Key, new Tuple<int[], int[]>(item.Value.Item1.ToArray(), item.Value.Item2.ToArray()));
                }

            }
            // Groups the deepest floor by fives: floors 0 to 4 give level 1 and floor 12 gives 3.
            // From floor 20 up the level is 5 or more, which has no key, so the method returns
            // null.
            int floorLevel = WorldStates.CurrentState().DeepestFloor / 5 + 1;
            Tuple<int, int> lockup = new Tuple<int, int>((int)type, floorLevel);
            if (ShopItems.ContainsKey(lockup))
            {
                // The shop keys and their AppearChance values are passed side by side to
                // Utility.RandomIn.
                var shopItemKey = Utility.RandomIn(ShopItems[lockup].Item1, ShopItems[lockup].Item2);
                // Shop items roll affixes with isAffixGood 1, and shopId records which shop key
                // produced the item.
                return new ItemData(ConfigShop.getItemId(shopItemKey), ConfigShop.getNumber(shopItemKey), true, 1)
                {
                    shopId = shopItemKey
                };
            }
            return null;
        }

        /// <summary>
        /// Resets id, count, durability, type and subtype from ConfigItem and returns the config
        /// row for the later setup steps; a config row must exist for the id. The cached sprites
        /// are cleared because they belong to the previous id. platingIds is set to null and comes
        /// back as an empty list through PlatingIds.
        /// </summary>
        public ConfigItem SetBaseData(int _id, int _count)
        {
            id = _id;
            count = _count;
            var item = ConfigItem.get(id);
            maxDurability = item.Durability;
            curDurability = maxDurability;
            type = (ItemType)item.Type;
            subType = item.ItemType;
            //先清空
            icon = null;
            placementImg = null;
            modelArmourImg = null;
            modelHatImg = null;
            repairTimes = 0;
            platingIds = null;
            return item;
        }

        

        /// <summary>
        /// Scales v by 1+p and rounds up, makes any negative p lower the value by at least 1, and
        /// floors the result at 0. For example, v 100 with p 0.2 gives 120, and v 10 with p -0.05
        /// gives ceil(9.5) = 10, which equals v, so it becomes 9.
        /// </summary>
        public int GetPersentAffix(int v, float p)
        {
            int res = Mathf.CeilToInt((float)(v * (1.0f + p)));
            if (p < 0 && res == v)
            {
                res--;
            }
            if (res < 0)
            {
                res = 0;
            }
            return res;
        }
        #region IMAGE
        public Sprite PlacementImg()
        {
            // Loaded once from the texture of the item's placement id and kept until SetBaseData
            // clears it.
            if (placementImg == null)
            {
                string resource = ConfigPlacement.getTexture(ConfigItem.getPlacenmentId(id));
                placementImg = CustomResources.Load<Sprite>(resource);
            }

            return placementImg;
        }
        //0 下 1 上 2状态切换 
        public Sprite ModelArmourImg(int director)
        {
            if (director == 0)
            {
                director = 1;
            }
            if (modelArmourImg == null || modelArmourDirector != director)
            {
                ConfigArmour armour = ConfigArmour.get(id);
                string resource = "Armour/" + armour.ArmourTextureName + "-" + director;
                modelArmourImg = CustomResources.Load<Sprite>(resource);
                modelArmourDirector = director;
            }
            return modelArmourImg;
        }

        /// <summary>
        /// Uses the same caching as ModelArmourImg, with its own direction field and the Hat
        /// folder.
        /// </summary>
        public Sprite ModelHatImg(int director)
        {
            if (director == 0)
            {
                director = 1;
            }
            if (modelHatImg == null || modelHatDirector != director)
            {
                ConfigArmour armour = ConfigArmour.get(id);
                string resource = "Hat/" + armour.HatTextureName + "-" + director;
                modelHatImg = CustomResources.Load<Sprite>(resource);
                modelHatDirector = director;

            }
            return modelHatImg;
        }

        //图片是会释放的
        public Sprite Icon()
        {
            // Loads from the item's drop texture; Unity objects compare equal to null once
            // released, so this check also covers a released sprite.
            if (icon == null)
            {
                string resource = ConfigItem.getDropTexture(id);
                icon = CustomResources.Load<Sprite>(resource);
            }
            return icon;
        }
        #endregion

        #region bool
        /// <summary>
        /// Only Type decides here; flying knives and swords need the separate subType checks used
        /// elsewhere.
        /// </summary>
        public bool IsWeapon()
        {
            return type == ItemType.Weapon;
        }
        #endregion

        #region 设置耐久
        /// <summary>
        /// When durability reaches 0, one item is consumed from slot ItemIndex through EquipUI and
        /// durability is clamped at 0; no bars are refreshed here.
        /// </summary>
        public void DecEquipDurabilityOnHit(int ItemIndex, int decValue = 1)
        {
            curDurability -= decValue;     //修改装备耐久

            if (curDurability <= 0)
            {
                EquipUI.This.ConsumeItem(ItemIndex, 1);
                curDurability = 0;
            }


        }

        /// <summary>
        /// At 0 it clamps and returns without refreshing the bars or removing the item;
        /// DurabilityJudge removes items at exactly 0. Indices below 10 also have a quick-bar
        /// button, so both bars are refreshed for them.
        /// </summary>
        public void DecDurabilityWhenAttack(int ItemIndex, int decValue = 1)
        {

            curDurability -= decValue;
            if (curDurability <= 0)   //没有耐久的道具不支持Attack()
            {
                curDurability = 0;
                return;
            }
            if (ItemIndex < 10)
            {
                ShowDurabilityBar(ItemIndex, "GlobalUI/Bag/ItemBar/Quick");  //显示
            }
            
            ShowDurabilityBar(ItemIndex, Config.BagInfoScript.buttonPath);   //显示
        }
        void ShowDurabilityBar(int ItemIndex, string buttonpath)
        {
            // The button is found by the name "<path>Button (<index>)" and must carry a BagItem
            // component.
            var DBText = GameObject.Find(buttonpath + "Button (" + ItemIndex + ")");
            Slider _DurabilityBar = DBText.GetComponent<BagItem>().DurabilityBar;  //把这个背包和快捷栏的按钮中的滑块赋给DurabilityBar
            SetShowDurabilityBar(_DurabilityBar);

            if (DBText.GetComponent<BagItem>().EquipBrokenImage != null)
            {
                // The broken marker shows only while the bar is visible and durability is below a
                // quarter, for example at 24/100.
                if (_DurabilityBar.gameObject.activeSelf && (float)curDurability / maxDurability < 0.25f)
                {
                    DBText.GetComponent<BagItem>().EquipBrokenImage.SetActive(true);
                }
                else
                {
                    DBText.GetComponent<BagItem>().EquipBrokenImage.SetActive(false);
                }
            }
        }

        public void SetShowDurabilityBar(Slider DB)
        {
            if (DB != null)
            {
                // Items without durability never show a bar, and this check also keeps the
                // division below away from a zero divisor.
                if (maxDurability > 0)//耐久
                {
                    DB.maxValue = maxDurability;
                    DB.value = curDurability;

                    // Hides the bar on near-full items: 99/100 is 0.99 and stays hidden, while
                    // 98/100 shows the bar.
                    if ((float)curDurability / (float)maxDurability < 0.99f)//显示耐久条
                    {
                        DB.gameObject.SetActive(true);
                    }
                    else                                                    //耐久条消失
                    {
                        DB.gameObject.SetActive(false);
                    }
                }
                else
                {
                    DB.gameObject.SetActive(false);
                }
            }
        }

        #endregion

        #region 耐久归零
        public void DurabilityJudge(int ItemIndex)
        {
            // Removes the item only at exactly 0 and only for items that have durability, so items
            // with maxDurability 0 are never removed here.
            if (curDurability == 0 && maxDurability > 0)
            {
                DestoryItem(ItemIndex);
            }
        }

        void DestoryItem(int ItemIndex)
        {
            // Consumes one item from the bag slot through Config.BagInfoScript.
            Config.BagInfoScript.ConsumeItem(ItemIndex, 1);
        }
        #endregion

    }
}
