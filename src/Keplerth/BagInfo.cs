/*
 * Runs the player's own bag: choosing a quick-bar slot to hold or use an item, eating food and
 * applying its effects, hand crafting from material slots, and moving items between the bag and
 * the craft, plating, repair and pet-feed panels or an open chest. Bag contents are a dictionary
 * from slot index to ItemData, read through GetBagItems(Id), and the crafting material slots sit
 * at MainMaterialStartIndex onward. Crafting runs in stages: ShowResultImg resets the result and
 * calls PreCraftItem, which uses CheckCraft to match a recipe and ShowLimitMeterialCount to set
 * maxCraftCount and craftCellId; CraftItem then spends materials through GetCraftCount and adds
 * the results. The InputField countText is state shared by these steps, and several of them read
 * it with int.Parse. QuickItemIndex is a Mirror SyncVar whose wrapper property marks it dirty so
 * the value is sent to clients.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using System.Linq;
using Quavora;
namespace Keplerth
{
    /// <summary>
    /// Slots are keyed by index; with the default fields the crafting material slots are 100 to
    /// 104, that is MainMaterialStartIndex to MainMaterialStartIndex + MainMaterialCount - 1.
    /// </summary>
    public class BagInfo : BaseBag
    {
        /// <summary>
        /// First bag index of the material slots; DoCraftItem and CheckSingleMaterial add the slot
        /// number 0..4 to it to find each material.
        /// </summary>
        public int MainMaterialStartIndex = 100;
        /// <summary>
        /// Number of material slots; it also bounds the loops over
        /// Config.CraftInfoScript.baseItemButtons, so that array needs at least this many entries.
        /// </summary>
        public int MainMaterialCount = 5;
        public GameObject BigBagButtonNewItemPoint;

        public GameObject[] BigBagButtonList;

        /// <summary>
        /// Slot count handed to UpdateItems when the bag opens.
        /// </summary>
        public int QuickBarCount = 10;
        public GameObject QuickItemBar;
        /// <summary>
        /// Mirror sends the server's value to clients and runs the SetIndexChange hook when it
        /// changes.
        /// </summary>
        [SyncVar(hook = nameof(SetIndexChange))]
        public int QuickItemIndex = 0;

        /// <summary>
        /// Setter used to change QuickItemIndex so Mirror notices it.
        /// </summary>
        public int NetworkQuickItemIndex
        {
            get { return QuickItemIndex; }
            set
            {
                // Assigning the same value returns early, so no dirty bit is set and nothing is
                // sent.
                if (QuickItemIndex == value)
                {
                    return;
                }
                // Dirty bit 1 marks this SyncVar for the next Mirror update.
                SetDirtyBit(1uL);
                QuickItemIndex = value;
                // When this process is both server and client (host mode), the hook is called here
                // by hand.
                if (NetworkServer.active && NetworkClient.active)
                {
                    SetIndexChange(value);
                }
            }
        }
        public GameObject[] QuickItemButton;
        /// <summary>
        /// Index of the slot last picked by ChooseItem or UsePlacement; ChooseItem also passes it
        /// to PlayerController.UsingItemIndex.
        /// </summary>
        public int curChestNumber = 1;
        public int curChooseItemIndex;

        /// <summary>
        /// Recipe id matched by PreCraftItem, or 0 when no recipe can be crafted; CraftItem runs
        /// only when it is above 0.
        /// </summary>
        private int craftCellId;

        /// <summary>
        /// Largest number of crafts the current materials allow. ShowLimitMeterialCount sets it,
        /// and GetCraftCount and OnCraftCountValueChange clamp the requested count to it.
        /// </summary>
        private int maxCraftCount = 0;

        public ItemData curChooseItem;


        /// <summary>
        /// Item id to the total count of that id found in the material slots for the recipe being
        /// checked; CheckMaterial clears and rebuilds it.
        /// </summary>
        private Dictionary<int, int> curCraftItems = new Dictionary<int, int>();
        /// <summary>
        /// One image per CraftResultType value; ShowResultImg(type) shows only the entry whose
        /// index equals (int)type.
        /// </summary>
        public GameObject[] handCraftResultImg = new GameObject[3];

        /// <summary>
        /// Requested craft count as text; CraftItem, GetCraftCount and ShowLimitMeterialCount parse
        /// it with int.Parse.
        /// </summary>
        public InputField countText;

        public List<int> craftItemList = new List<int>();
        public GameObject CraftResultNumber;
        public GameObject handCraftResultText;
        public GameObject BossBoarAppearAni;
        public GameObject SeldarioAppearAni;
        public GameObject SeldaRioBallPlayer;

        public GameObject LockBarImg;
        public GameObject UnlockBarImg;
        /// <summary>
        /// Persisted through PlayerPrefs: the state is read from whether the key exists, not from
        /// its value.
        /// </summary>
        public bool IsLockBar = false;
        private int[] bornItemsIds =
        {
            1,2,3,4,5,
            1001,1002,1003,1004,1005,1006,1007,
            1101,1102,1103,1104,
            1201,
            1301,
            1401,1402,1403,1404,1405,
            1501,1502,1503,1504,1505,
            2001,2002,2003,2004,2005,2006,2007,2008,2009,2010,2011,2012,2013,2014,2015,2016,
            3001,3002,3003,3004,3005,3006,3007,3008,3009,3010,3011,3012,
            3101,3102,3103,3104,3105,3106,3107,3108,3109,3110,3111,
            3201,3202,3203,3204,3205,3206,3207,
            3501,3502,3503,3504,3505,3506,
            4001,4002,4003,4004,4005,
            5001,5002,5003,5004,5005,
            6001,6002,6003,6004,6005,
            9001, 9002,9003,9004,
        };
        public void SetIndexChange(int index) 
        {

        }
        public int CraftCellId
        {
            get => craftCellId;
            set => craftCellId = value;
        }

        /// <summary>
        /// CreateBag runs only when LogTimes is 0; InitInfo then runs on every start, followed by
        /// restoring the lock-bar state and its button.
        /// </summary>
        private void Start()
        {
            if (PlayerStates.CurrentState().LogTimes == 0)
            {
                CreateBag();
            }
            InitInfo();
            IsLockBar = PlayerPrefs.HasKey("IsLockBar");
            UpdateLockBarButton();
        }

        public void OnBagOpen()
        {
            UpdateItems(QuickBarCount);
        }

        /// <summary>
        /// The bag counts as full only when every index from 0 to MaxBagCount - 1 has an entry;
        /// with MaxBagCount 0 the loop is skipped and it returns true.
        /// </summary>
        public bool IsBigBagFull()
        {
            var items = GetBagItems(Id);
            for (int i = 0; i < MaxBagCount; i++)
            {
                if (!items.ContainsKey(i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the slot button by its object name, path + "Button (" + index + ")", e.g. "Button
        /// (3)" after the path. An empty slot leaves the button's image as it was.
        /// </summary>
        private void AddItemToBag(int index, string path)
        {
            var item = GameObject.Find(path + "Button (" + index + ")").GetComponent<BagItem>();
            item.index = index;
            var items = GetBagItems(Id);
            if (items.ContainsKey(index))
            {
                var itemImage = item.selfImage;
                itemImage.SetActive(true);
                itemImage.GetComponent<Image>().sprite = items[index].Icon();
                item.itemCount.GetComponent<TextMeshProUGUI>().text = items[index].count.ToString();
            }
        }

        /// <summary>
        /// Picks slot index as the held item. The item's config type sets the mouse mode first,
        /// then the hand model and weapon are updated.
        /// </summary>
        public void ChooseItem(int index)
        {
            ItemData item = GetItem(index);
            int type = 0;
            curChooseItemIndex = index;

            if (item != null)
            {
                type = DataBase.ConfigItem.getType(item.id);
                // Type 1 sets Food mode and type 4 goes to placement mode; other types map to
                // their named modes, and anything unlisted gives None.
                if (type == 1)
                {
                    MouseManager.mouseState = MouseState.Food;
                }
                else if (type == 4)
                {
                    UsePlacement(index);
                }
                else if (type == (int)ItemType.UseToCreatureItem)
                {
                    MouseManager.mouseState = MouseState.UseToCreature;
                    PlayerController.UsingItemIndex = curChooseItemIndex;
                }
                else if (type == (int)ItemType.UsableItem)
                {
                    MouseManager.mouseState = MouseState.Usable;
                }
                else if (type == (int)ItemType.ProgressUsableItem)
                {
                    MouseManager.mouseState = MouseState.NoneProgressUsable;
                }
                else
                {
                    MouseManager.mouseState = MouseState.None;
                }
            }
            //手持物品
            if (item != null)
            {
                // While the character is attacking, only IsNeedChangeWeapon is set and the weapon
                // swap is left for later; otherwise the weapon is equipped at once.
                Config.PlayerCharacter.GetComponentInChildren<CharacterModel>().SetHoldItem(item.id);
                if (Config.PlayerCharacter.IsAttacking())
                {
                    Config.PlayerCharacter.IsNeedChangeWeapon = true;
                }
                else
                {
                    Config.PlayerCharacter.EquipWeapon(item);
                }
            }
            else
            {
                if (Config.PlayerCharacter.IsAttacking())
                {
                    Config.PlayerCharacter.IsNeedChangeWeapon = true;
                }
                else
                {

                    // An empty slot unequips the weapon, or defers that while attacking, and shows
                    // hold id 0.
                    Config.PlayerCharacter.EquipWeapon(null);
                }
                Config.PlayerCharacter.GetComponentInChildren<CharacterModel>().SetHoldItem(0);
                //手持空时
                MouseManager.mouseState = MouseState.None;
            }
        }


        public void UsePlacement(int index)
        {
            // GetItem(index) must return an item here, because its id is read directly. The
            // placement id is kept in lastInPlanmentId.
            MouseManager.mouseState = MouseState.UsePlacement;
            curChooseItemIndex = index;
            lastInPlanmentId = DataBase.ConfigItem.getPlacenmentId(GetItem(index).id);
            PlacementSetup.ShowPlacementImage(lastInPlanmentId);
        }

        //使用物品
        public void EatFood(Character c, int index)
        {
            // Effects are applied before the item is consumed, and itemId is read from the slot
            // first so the cooldown still has it after ConsumeItem.
            EatAction(c, index);
            var bagItems = GetBagItems(Id);
            var itemId = bagItems[index].id;
            // Items 903 and 904 are not consumed, but they still get a cooldown.
            if (itemId != 903 && itemId != 904)
            {
                ConsumeItem(index, 1);
            }
            AddItemCD(itemId);
        }

        /// <summary>
        /// Writes the item's use cooldown into both PlayerItemData and WorldItemData, replacing any
        /// cooldown still running for that id.
        /// </summary>
        public static void AddItemCD(int itemid)
        {
            if (ItemsDatas.PlayerItemData.ItemCds.ContainsKey(itemid))
            {
                ItemsDatas.PlayerItemData.ItemCds[itemid] = DataBase.ConfigFood.getUseCD(itemid);
            }
            else
            {
                ItemsDatas.PlayerItemData.ItemCds.Add(itemid, DataBase.ConfigFood.getUseCD(itemid));
            }

            if (ItemsDatas.WorldItemData.ItemCds.ContainsKey(itemid))
            {
                ItemsDatas.WorldItemData.ItemCds[itemid] = DataBase.ConfigFood.getUseCD(itemid);
            }
            else
            {
                ItemsDatas.WorldItemData.ItemCds.Add(itemid, DataBase.ConfigFood.getUseCD(itemid));
            }
        }

        /// <summary>
        /// Runs only for a creature that has PlayerHunger. Hunger goes to that creature, while HP,
        /// buffs and extra effects go to Config.PlayerCharacter; each value comes from ConfigFood
        /// by item id.
        /// </summary>
        private void EatAction(Character CtureCreature, int index)
        {
            if (CtureCreature.GetComponent<PlayerHunger>())
            {
                var items = GetBagItems(Id);
                int id = items[index].id;
                int hungerQuantity = DataBase.ConfigFood.getEffectHunger(id);
                int effectHp = DataBase.ConfigFood.getEffectHp(id);
                var buff = DataBase.ConfigFood.getBuff(id);
                var buffRandowOne = DataBase.ConfigFood.getBuffRandomOne(id);
                int exEffect = DataBase.ConfigFood.getExEffect(id);

                // A hunger or HP value of 0 means the food has no such effect, so the call is
                // skipped.
                if (hungerQuantity != 0)
                {
                    CtureCreature.GetComponent<PlayerHunger>().SetHunger(hungerQuantity);
                }

                if (effectHp != 0)
                {
                    Config.PlayerCharacter.Hp += effectHp;
                }
                // Buff duration is FoodBuffTime by default, and MedicineBuffTime when the item's
                // type is Medicine.
                float CurrentBuffTime = Config.PlayerCharacter.FoodBuffTime;
                if (DataBase.ConfigItem.getItemType(id) == (int)ItemType.Medicine)//作用食材是药
                {
                    CurrentBuffTime = Config.PlayerCharacter.MedicineBuffTime;
                }
                // A first entry of 0 marks an empty buff list; otherwise every listed buff is
                // attached.
                if (buff[0] != 0)
                {
                    for (int i = 0; i < buff.Length; i++)
                    {
                        Config.PlayerCharacter.BuffCtrl.AttachBuff(buff[i], BuffTypeIndex.None, false, CurrentBuffTime);
                    }
                }
                // Attaches getRandomTimes(id) buffs, each drawn uniformly from the list.
                // Random.Range with int bounds excludes the upper bound, so indices stay in
                // 0..Length-1, and the same buff can be drawn twice: a 3-entry list with Time 2
                // can attach one buff twice.
                if (buffRandowOne[0] != 0)
                {
                    int Time = DataBase.ConfigFood.getRandomTimes(id);
                    for (int i = 0; i < Time; i++)
                    {
                        Config.PlayerCharacter.BuffCtrl.AttachBuff(
                            buffRandowOne[Random.Range(0, buffRandowOne.Length)],
                            BuffTypeIndex.None, false, CurrentBuffTime);
                    }
                    if (id == 10009 || id == 10011 ||
                        id == 11011)
                    {
                        Achievement.CheckGetAllMushroomBuffs();
                    }
                }

                // Extra effect by code; 0 or any unlisted value does nothing.
                switch (exEffect)
                {
                    // Code 1 plays the appear animation for 3 seconds, sends it to other players
                    // in multiplayer, and spawns saved creature 117 through the coroutine once the
                    // 3 seconds have passed.
                    case 1:
                        {
                            GameObject BossBoarAppear = Instantiate(BossBoarAppearAni);
                            BossBoarAppear.transform.position = Config.PlayerCharacter.transform.position;
                            Destroy(BossBoarAppear, 3f);
                            if (KNetworkManager.IsMultiple())
                            {
                                Config.Messages.CmdBossBoarAppearEffect(Config.FloorIndex,
                                    Config.PlayerCharacter.transform.position);
                            }
                        }
                        StartCoroutine(CreateCreature(117, Config.PlayerCharacter.transform.position, true));
                        break;
                    case 2:
                        // Code 2 shows a 1-second fake loading screen and starts the teleport
                        // after 0.4 seconds, so the jump happens while the screen covers it.
                        Config.MouseManagerScript.FakeLoadingUI.GetComponent<FakeLoading>().StartFakeLoading(1f, "Loading...");
                        Invoke(nameof(TeleportToHome), 0.4f);
                        break;
                    case 3:
                        // Code 3 spawns saved creature 5014 at once, with no delay.
                        DoCreateCreature(5014, Config.PlayerCharacter.transform.position, true);
                        break;
                    case 4:
                        CreateSeldarioAppear();
                        break;
                    case 5:
                        CreatePlayerSeldarioBall();
                        break;
                }
                // Every food eaten counts toward the EatFood achievement; Meat items also trigger
                // the all-meat check.
                Achievement.SetAchievement(id, AchievementType.EatFood, 1);
                if (DataBase.ConfigItem.getItemType(id) == (int)ItemType.Meat)
                {
                    Achievement.CheckEatAllMeatAchievement();
                }
            }
            else
            {
                Debug.Log("该生物不能吃东西");
            }
        }

        public void TeleportToHome()
        {
            // Moves to the relive point in x and y, keeps the current z, and uses ReliveFloor as
            // the floor.
            Vector3 pos = new Vector3(Config.PlayerCharacter.RelivePosX, Config.PlayerCharacter.RelivePosY, Config.PlayerObj.transform.position.z);
            Config.PlayerCharacter.SetPlayerPosFar(pos, Config.PlayerCharacter.ReliveFloor);
        }
        /// <summary>
        /// Waits 3 seconds, the same time the appear animation in EatAction case 1 lives, before
        /// spawning.
        /// </summary>
        IEnumerator CreateCreature(int creatureId, Vector3 Position, bool isNeedSave)
        {
            yield return new WaitForSeconds(3f);
            DoCreateCreature(creatureId, Position, isNeedSave);
        }

        /// <summary>
        /// With isNeedSave the creature is recorded in the tile data so it persists; without it,
        /// MonsterSpawn only creates it in the scene.
        /// </summary>
        public static void DoCreateCreature(int creatureId, Vector3 Position, bool isNeedSave, int bodyId = 0)
        {
            if (isNeedSave)
            {
                // Tile coordinates are world units times 2, rounded down: position (3.3, -0.2)
                // gives tile (6, -1).
                int tileX = Mathf.FloorToInt(Position.x * 2); int tileY = Mathf.FloorToInt(Position.y * 2);
                // The tile coordinates go in by ref, so AnimalData and TileData use their values
                // as they stand after GetCurData.
                var data = Structure.GetCurData(ref tileX, ref tileY);
                AnimalData anidata = new AnimalData()
                {
                    X = tileX,
                    Y = tileY,
                    TransPosX = Position.x,
                    TransPosY = Position.y,
                    DataFloor = data.FloorIndex,
                    CreatureId = creatureId,
                    BodyId = bodyId,
                    BronTime = Config.GetCreatureIndex(),

                };
                Config.MonsterSpawn.DoCreateAnimal(anidata, true, false);
                // Adding the record to the tile's Animals list is what keeps the creature in saved
                // world data.
                data.TileData(tileX, tileY).Animals.Add(anidata);
            }
            else
            {
                Config.MonsterSpawn.CreateCreature(Position, creatureId);
            }
        }

        public void CreateSeldarioAppear()
        {
            // Uses the first model of creature 132 and a random body id from that model. The same
            // body id goes to the animation component and picks the sprite at path + "-1".
            int id = DataBase.ConfigCreature.getModel(132)[0];
            int bodyId = DataBase.ConfigModel.getBodyId(id)[Random.Range(0,
                DataBase.ConfigModel.getBodyId(id).Length)];

            GameObject tempCoo = Instantiate(SeldarioAppearAni);

            tempCoo.transform.position = Config.PlayerObj.transform.position;

            var path = CharacterCreator.GetBodyTexturePath(
                DataBase.ConfigModel.getType(id),
                bodyId) + "-1";
            tempCoo.transform.Find("Body").GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(path);
            tempCoo.GetComponent<SeldarioApperaAni>().BodyId = bodyId;
        }

        public void CreatePlayerSeldarioBall()
        {
            // In multiplayer the ball is requested through a network command; in single player it
            // is spawned here and its AppearSound is played.
            if (KNetworkManager.IsMultiple())
            {
                Config.Messages.CmdSeldarioBallCreate(Config.FloorIndex, Config.PlayerCharacter.transform.position, true);
            }
            else
            {
                var cooballtemp = Instantiate(SeldaRioBallPlayer);
                cooballtemp.transform.position = Config.PlayerCharacter.transform.position;
                SoundsPublic.PlaySound(cooballtemp.transform.Find("AppearSound").GetComponent<AudioSource>(), transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            }
        }

        /// <summary>
        /// Removes only the dictionary entry; callers refresh the slot UI themselves.
        /// </summary>
        public void DeleteItem(int index)
        {
            var items = GetBagItems(Id);
            items.Remove(index);
        }

        /// <summary>
        /// Fills the result panel with the recipe's output icon, name and count. The "X" count
        /// label is shown only when a craft yields more than 1.
        /// </summary>
        private void ShowCraftResult(int resultId)
        {
            int craftItem = DataBase.ConfigCraftCell.getCraftItem(resultId);
            string str = DataBase.ConfigItem.getDropTexture(craftItem);
            string CraftName = Config.GetLangText(DataBase.ConfigItem.getName(craftItem));
            Sprite sprite = CustomResources.Load<Sprite>(str);
            int ResultNumber = DataBase.ConfigCraftCell.getCraftNum(resultId);
            var craftItemId = DataBase.ConfigCraftCell.getCraftItem(resultId);
            handCraftResultImg[0].GetComponent<Image>().sprite = sprite;
            handCraftResultImg[0].GetComponentInParent<CraftShowItemInfo>().SetItemData(craftItemId);
            CraftResultNumber.GetComponent<Text>().text = "X" + ResultNumber.ToString();
            if (ResultNumber > 1)
            {
                CraftResultNumber.SetActive(true);
            }
            else
            {
                CraftResultNumber.SetActive(false);
            }
            ShowResultImg(CraftResultType.Right);
            handCraftResultText.GetComponent<Text>().text = CraftName;
        }

        /// <summary>
        /// Crafts the requested count, then splits the output into full stacks plus one remainder
        /// stack. For example, itemNum 2, count 5 and maxCount 4 give totalCount 10: two stacks of
        /// 4, then one of 2. The isBetter roll is made once for the whole batch, and a stack that
        /// does not fit in the bag is dropped at the player.
        /// </summary>
        public void CraftItem()
        {
            // countText must hold an integer here, because int.Parse throws on empty or
            // non-numeric text.
            int key = int.Parse(countText.text);
            if (craftCellId > 0 && maxCraftCount > 0 && key > 0)
            {
                int itemId = DataBase.ConfigCraftCell.getCraftItem(craftCellId);
                int itemNum = DataBase.ConfigCraftCell.getCraftNum(craftCellId);
                int maxCount = DataBase.ConfigItem.getMaxCount(itemId);
                // GetCraftCount also spends the materials for the clamped count. Calling it in
                // any other place would consume materials again.
                int totalCount = GetCraftCount() * itemNum;
                // getMaxCount must be above 0 for itemId, since it is used as a divisor here and
                // below.
                int fixCount = totalCount / maxCount;
                bool isBetter = Random.Range(0f, 1f) < Config.PlayerCharacter.CreateBetterEquip;
                for (int i = 0; i < fixCount; i++)
                {
                    ItemData item = new ItemData(itemId, maxCount, isBetter);
                    if (!AddNewItem(id, ref item, MaxBagCount, buttonPath))
                    {
                        Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
                    }
                }

                int fixCurCount = totalCount % maxCount;
                if (fixCurCount > 0)
                {
                    ItemData item = new ItemData(itemId, fixCurCount, isBetter);
                    if (!AddNewItem(id, ref item, MaxBagCount, buttonPath))
                    {
                        Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
                    }
                }

                // Runs the recipe check again against the reduced materials, then clamps the count
                // text to the new maxCraftCount.
                ShowResultImg();
                OnCraftCountValueChange();
                Achievement.SetAchievement(itemId, AchievementType.CraftItem, totalCount);
            }
        }

        /// <summary>
        /// Returns the requested count clamped to maxCraftCount. Materials are spent for the
        /// returned count.
        /// </summary>
        private int GetCraftCount()
        {
            // For example, text "7" with maxCraftCount 3 spends materials for 3 crafts and returns
            // 3.
            int getC = int.Parse(countText.text);
            if (getC <= maxCraftCount)
            {
                DoCraftItem(getC);
            }
            else
            {
                getC = maxCraftCount;
                DoCraftItem(getC);
            }

            return getC;
        }

        /// <summary>
        /// Each material slot loses craftSpendCount × curCount. A slot with 20, a spend of 3 and 4
        /// crafts keeps 8; a slot that reaches 0 or less is deleted.
        /// </summary>
        private void DoCraftItem(int curCount)
        {
            for (int key = 0; key < MainMaterialCount; key++)
            {
                var baseItemButton = Config.CraftInfoScript.baseItemButtons[key].GetComponent<BagItem>();
                var items = GetBagItems(Id);
                if (items.ContainsKey(MainMaterialStartIndex + key))
                {
                    items[MainMaterialStartIndex + key].count -= baseItemButton.craftSpendCount * curCount;
                    if (items[MainMaterialStartIndex + key].count <= 0)
                    {
                        DeleteItem(MainMaterialStartIndex + key);
                        baseItemButton.ShowItemInfo();
                    }
                    else
                    {
                        baseItemButton.UpdateInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Spend counts are reset to 0 first, so slots that match no material of this recipe spend
        /// nothing.
        /// </summary>
        public bool CheckCraft(int resultId)
        {
            ClearCraftButtonInfo();
            return CheckMaterial(resultId);
        }

        /// <summary>
        /// Returns true when every material id of the recipe was found in some material slot;
        /// amounts are not compared here, since ShowLimitMeterialCount does that.
        /// </summary>
        private bool CheckMaterial(int resultId)
        {
            int[] materialItems = DataBase.ConfigCraftCell.getMaterialMain(resultId);
            int[] mainNum = DataBase.ConfigCraftCell.getMainNum(resultId);

            curCraftItems.Clear();

            for (int i = 0; i < 5; i++)
            {
                CheckSingleMaterial(materialItems, mainNum, i);
            }

            return curCraftItems.Keys.Count == materialItems.Length;
        }

        /// <summary>
        /// Checks material slot k against every recipe material. Counts of the same id in several
        /// slots add up in curCraftItems, and the slot's craftSpendCount is set to that material's
        /// required amount.
        /// </summary>
        private void CheckSingleMaterial(int[] materialItems, int[] mainNum, int k)
        {
            for (int i = 0; i < materialItems.Length; i++) //Material
            {
                int bagIndex = MainMaterialStartIndex + k;
                var items = GetBagItems(Id);
                if (items.ContainsKey(bagIndex))
                {
                    int itemId = items[bagIndex].id;
                    if (itemId == materialItems[i])
                    {
                        if (curCraftItems.ContainsKey(itemId))
                        {
                            curCraftItems[itemId] += items[bagIndex].count;
                        }

                        else
                        {
                            curCraftItems.Add(itemId, items[bagIndex].count);
                        }

                        Config.CraftInfoScript.baseItemButtons[k].GetComponent<BagItem>().craftSpendCount =
                            mainNum[i];
                    }
                }
            }
        }

        /// <summary>
        /// Slot buttons are found by name under craftButtonPath; a name that finds nothing is
        /// skipped.
        /// </summary>
        private void ClearCraftButtonInfo()
        {
            for (int i = 0; i < MainMaterialCount; i++)
            {
                var obj = GameObject.Find(craftButtonPath + "Button (" + i + ")");
                if (obj != null)
                {
                    obj.GetComponent<BagItem>().craftSpendCount = 0;
                }
            }
        }

        /// <summary>
        /// An empty target slot takes the whole entry, moved to btn.index. A target holding the
        /// same id merges up to the stack maximum and leaves the rest in the source: max 99, target
        /// 90 and source 20 give 99 and 11. A different id returns false and changes nothing.
        /// </summary>
        public bool MoveItem(int index, BagItem btn)
        {
            var bagItem = GetBagItems(Id)[index];
            if (!btn.selfImage.activeSelf)
            {
                GetBagItems(Id)[btn.index] = GetBagItems(Id)[index];
                GetBagItems(Id).Remove(index);
                btn.AddNewItem();
                return true;
            }
            else
            {
                if (btn.GetItem().id == bagItem.id)
                {
                    int maxCount = DataBase.ConfigItem.getMaxCount(btn.GetItem().id);
                    btn.GetItem().count += bagItem.count;
                    if (btn.GetItem().count > maxCount)
                    {
                        // Overflow stays in the source slot, so the source entry is removed only
                        // when everything fit.
                        bagItem.count = btn.GetItem().count - maxCount;
                        btn.GetItem().count = maxCount;
                    }
                    else
                    {
                        GetBagItems(Id).Remove(index);
                    }

                    btn.ShowItemInfo();
                    return true;
                }
            }

            return false;
        }

        public bool MoveOutBagToPetFeed(int index)
        {
            // Moves the slot's item into the pet-feed slot; false when MoveItem cannot place it.
            PetFeedItem feedItem = PetManager.This.PetFeedUI.PetFeedItem;
            return MoveItem(index, feedItem);
        }
        public bool MoveOutBagToRepair(int index)
        {
            // Returns the result of MoveItem into the repair panel's equip slot.
            var item = GetBagItems(Id)[index];
            BagItem feedItem = RepairEquip.This.Equip.GetComponent<BagItem>();
            if (MoveItem(index, feedItem))
            {
                return true;
            }
            return false;
        }

        public bool MoveOutBagToPlating(int index)
        {
            var bagItem = GetBagItems(Id)[index];
            // Equipment and weapons go to the plating target slot. Any other item goes to the
            // first material slot that accepts it.
            if (bagItem.type == ItemType.Equip || bagItem.type == ItemType.Weapon)
            {
                var feedItem = PlatingPool.This.TargetItem.GetComponent<BagItem>();
                return MoveItem(index, feedItem);
            }
            else
            {
                //添加材料
                for (int i = 0; i < PlatingPool.This.MaterialItems.Length; i++)
                {
                    var targetItem = PlatingPool.This.MaterialItems[i];
                    var feedItem = targetItem.GetComponent<BagItem>();
                    if (MoveItem(index, feedItem))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool MoveOutBagToCraft(int index)
        {
            // Tries the first curMaterialMainCount craft slots in order and stops at the first
            // that accepts the item.
            for (int i = 0; i < Config.CraftInfoScript.curMaterialMainCount; i++)
            {
                BagItem feedItem = Config.CraftInfoScript.baseItemButtons[i].GetComponent<BagItem>();
                if (MoveItem(index, feedItem))
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowResultImg()
        {
            // Clears the matched recipe and shows Wrong when every active material slot is filled,
            // or NotFull otherwise. The count resets to "0", and PreCraftItem may then switch the
            // result to Right.
            craftCellId = 0;
            bool isFull = true;
            for (int i = 0; i < Config.CraftInfoScript.curMaterialMainCount; i++)
            {
                BagItem baseItemButton = Config.CraftInfoScript.baseItemButtons[i].GetComponent<BagItem>();

                if (!baseItemButton.selfImage.activeSelf)
                {
                    isFull = false;
                }
            }

            if (isFull)
            {
                ShowResultImg(CraftResultType.Wrong);
                countText.text = "0";
            }
            else
            {
                ShowResultImg(CraftResultType.NotFull);
                countText.text = "0";
            }

            PreCraftItem();
        }

        /// <summary>
        /// Walks the recipes of the chosen craft category. The first recipe whose materials match
        /// shows its result; if the amounts suffice, its id becomes craftCellId and the method
        /// returns true. If they fall short, the search stops and craftCellId stays 0.
        /// </summary>
        public bool PreCraftItem()
        {
            var list = DataBase.ConfigCraftBase.getCraftCellList(Config.CraftInfoScript.curChosedIndex);

            foreach (var id in list)
            {
                if (CheckCraft(id))
                {
                    ShowCraftResult(id);
                    if (!ShowLimitMeterialCount(id))
                    {
                        break;
                    }
                    else
                    {
                        craftCellId = id;
                        return true;
                    }
                }
                else
                {
                    // A recipe that does not match resets the slot labels to plain counts through
                    // resultId 0.
                    ShowLimitMeterialCount(0);
                }
            }
            craftCellId = 0;
            return false;
        }

        /// <summary>
        /// Shows only the image whose index equals the type's int value; every type other than
        /// Right also hides the name behind "???".
        /// </summary>
        public void ShowResultImg(CraftResultType type)
        {
            for (int key = 0; key < handCraftResultImg.Length; key++)
            {
                if ((int)type == key)
                {
                    handCraftResultImg[key].SetActive(true);
                }
                else
                {
                    handCraftResultImg[key].SetActive(false);
                }
            }

            if (type != CraftResultType.Right)
            {
                handCraftResultText.GetComponent<Text>().text = "???";
            }
        }

        /// <summary>
        /// maxCraftCount becomes the smallest count / needed over the slots that match a recipe
        /// material. For example, 10 of a material needing 3 gives 3 and 5 needing 2 gives 2, so
        /// the result is 2. If no slot matches, it stays 999.
        /// </summary>
        private bool ShowLimitMeterialCount(int resultId)
        {
            bool isCanCraft = true;
            maxCraftCount = 999;
            int getCount = int.Parse(countText.text);
            for (int key = 0; key < MainMaterialCount; key++)
            {
                int targetCount = 0;
                var Meterial = Config.CraftInfoScript.baseItemButtons[key].GetComponent<BagItem>();
                ItemData item;
                // These lookups read bag 0 directly, not Id. An empty material slot is skipped.
                if (!GetBagItems(0).TryGetValue(Meterial.index, out item)) continue;
                // With a recipe, each label reads "have/needed" for the requested count; with
                // resultId 0 it shows only the count held.
                if (resultId > 0)
                {
                    var cell = DataBase.ConfigCraftCell.get(resultId);
                    for (int i = 0; i < cell.MaterialMain.Length; i++)
                    {
                        if (cell.MaterialMain[i] == item.id)
                        {
                            targetCount = cell.MainNum[i];
                            maxCraftCount = Mathf.Min(maxCraftCount, item.count / targetCount);
                        }
                    }
                    Meterial.itemCount.GetComponent<TextMeshProUGUI>().text = item.count + "/" + (getCount * Meterial.craftSpendCount);
                }
                else
                {
                    Meterial.itemCount.GetComponent<TextMeshProUGUI>().text = item.count.ToString();
                }
                // A slot holding less than one craft's need turns red and makes the result false.
                // With resultId 0, targetCount stays 0, so every slot stays white and the result
                // is true.
                if (item.count < targetCount)
                {
                    isCanCraft = false;
                    Meterial.itemCount.GetComponent<TextMeshProUGUI>().color = Color.red;
                }
                else
                {
                    Meterial.itemCount.GetComponent<TextMeshProUGUI>().color = Color.white;
                }
            }

            return isCanCraft;
        }

        public void OnCraftCountEndEdit()
        {
            // Empty text on end edit becomes "1", so the parse below has a number.
            if (countText.text == "")
            {
                countText.text = "1";
            }
            int getN = int.Parse(countText.text);
            SetCraftItemNum(getN);
        }

        /// <summary>
        /// Clamps typed text into 1..maxCraftCount and writes it back, with non-numeric text read
        /// as 1. When maxCraftCount is 0, the count goes to 0 first and then back up to 1.
        /// </summary>
        public void OnCraftCountValueChange()
        {

            if (countText.text == "")
            {
                return;
            }
            int key = 1;
            if (!int.TryParse(countText.text, out key))
            {
                key = 1;
            }

            if (key > maxCraftCount)
                key = maxCraftCount;
            if (key <= 0)
                key = 1;

            countText.text = key.ToString();
            SetCraftItemNum(key);
        }

        /// <summary>
        /// Updates each filled material label to "have/(curCount × spend)": 12 held, spend 3, count
        /// 2 shows "12/6".
        /// </summary>
        private void SetCraftItemNum(int curCount)
        {
            for (int i = 0; i < MainMaterialCount; i++)
            {
                var Meterial = Config.CraftInfoScript.baseItemButtons[i].GetComponent<BagItem>();
                ItemData item = null;
                if (!GetBagItems(0).TryGetValue(Meterial.index, out item)) continue;
                Meterial.itemCount.GetComponent<TextMeshProUGUI>().text = item.count + "/" + (curCount * Meterial.craftSpendCount);
            }
        }


        /// <summary>
        /// Raises the count by 1 up to 999, treating empty text as 0, so "" becomes "1". Any other
        /// non-numeric text makes int.Parse throw.
        /// </summary>
        public void OnClickAdd()
        {
            int getN = 0;
            if (countText.text != "")
            {
                getN = int.Parse(countText.text);
            }

            if (getN >= 999)
            {
                countText.text = "999";
                return;
            }
            countText.text = (getN + 1).ToString();
        }

        /// <summary>
        /// Lowers the count by 1, with a floor of 1; empty text also becomes "1".
        /// </summary>
        public void OnClickPlus()
        {
            int getN = 0;
            if (countText.text != "")
            {
                getN = int.Parse(countText.text);
            }

            if (getN <= 1)
            {
                countText.text = "1";
                return;
            }
            countText.text = (getN - 1).ToString();
        }

        public ItemData GetQuickChooseItem()
        {
            var items = GetBagItems(Id);
            // The dictionary indexer throws when the quick slot is empty, so callers need an item
            // in slot QuickItemIndex.
            return items[QuickItemIndex];
        }

        /// <summary>
        /// Only an active button is handled. Its item is sent back through AutoMoveCraftItem, whose
        /// result is not checked, and then the icon and durability bar are hidden.
        /// </summary>
        public void MoveItemBack(GameObject button)
        {
            if (button.activeSelf)
            {
                AutoMoveCraftItem(button.GetComponent<BagItem>().index);
                button.GetComponent<BagItem>().selfImage.SetActive(false);
                Slider slider = button.GetComponent<BagItem>().DurabilityBar;
                if (slider != null)
                    slider.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the plating material slots first, then the target slot.
        /// </summary>
        public void PutAllPlatingItemsBack()
        {
            for (int i = 0; i < PlatingPool.This.MaterialItems.Length; i++)
            {
                GameObject obj = PlatingPool.This.MaterialItems[i];
                MoveItemBack(obj);
            }

            GameObject tar = PlatingPool.This.TargetItem;
            MoveItemBack(tar);
        }

        public void PutAllCraftItemsBack()
        {
            for (int i = 0; i < Config.CraftInfoScript.baseItemButtons.Length; i++)
            {
                GameObject obj = Config.CraftInfoScript.baseItemButtons[i];
                MoveItemBack(obj);
            }
        }

        /// <summary>
        /// Indices below MaxBagCount are bag slots and go to whichever panel UiState says is open,
        /// with the pet-feed slot as the fallback. Higher indices, such as material slots, go back
        /// through MoveIntoBag.
        /// </summary>
        public override bool AutoMoveCraftItem(int index)
        {
            if (!GetBagItems(Id).ContainsKey(index)) return false;
            if (index < MaxBagCount)
            {
                if (MouseManager.UiState == UIState.BagAndCarftUIOpen)
                {
                    return MoveOutBagToCraft(index);
                }
                else if (MouseManager.UiState == UIState.BagAndPlatingUIOpen)
                {
                    return MoveOutBagToPlating(index);
                }
                else if (MouseManager.UiState == UIState.BagAndRepairUIOpen)
                {
                    return MoveOutBagToRepair(index);
                }
                return MoveOutBagToPetFeed(index);
            }
            else
            {
                return MoveIntoBag(index);
            }
        }

        private void UpdateLockBarButton()
        {
            LockBarImg.SetActive(IsLockBar);
            UnlockBarImg.SetActive(!IsLockBar);
        }

        public void LockQuickBar()
        {
            // Toggles the lock; storing any value in the key means locked, and deleting the key
            // means unlocked.
            IsLockBar = !IsLockBar;
            UpdateLockBarButton();
            if (IsLockBar)
            {
                PlayerPrefs.SetInt("IsLockBar", 1);
            }
            else
            {
                PlayerPrefs.DeleteKey("IsLockBar");
            }
        }

        public void SortBag()
        {
            // Sorts and merges the player bag through Config.BagInfoScript rather than this
            // instance.
            Config.BagInfoScript.MergeAndSortItems(Config.BagInfoScript.Id, Config.BagInfoScript.MaxBagCount, Config.BagInfoScript.buttonPath);
        }

        public void MoveBagToChests()
        {
            Config.BagInfoScript.AutoMoveSameItems(Config.BagInfoScript.Id, Config.BagInfoScript.MaxBagCount, Config.BagInfoScript.buttonPath);
        }

        /// <summary>
        /// Sorts and merges the chest in CurOpenBag.
        /// </summary>
        public void SortChest()
        {
            Config.BagInfoScript.MergeAndSortItems(CurOpenBag.Id, CurOpenBag.MaxBagCount, CurOpenBag.buttonPath);
        }

        public void MoveBagToChestByChest()
        {
            // Moves bag items whose ids are already in the open chest, passing the lock-bar flag
            // to MoveSameItems.
            Config.BagInfoScript.MoveSameItems(Config.BagInfoScript.Id, CurOpenBag.Id, Config.BagInfoScript.MaxBagCount, 
                CurOpenBag.MaxBagCount, Config.BagInfoScript.buttonPath, CurOpenBag.buttonPath,true,Config.BagInfoScript.IsLockBar);
        }

        public void MoveBagToChest()
        {
            // Moves bag items into the open chest; MoveChestToBag below swaps source and target.
            Config.BagInfoScript.MoveItems(Config.BagInfoScript.Id, CurOpenBag.Id, Config.BagInfoScript.MaxBagCount, CurOpenBag.MaxBagCount, Config.BagInfoScript.buttonPath, CurOpenBag.buttonPath);
        }

        public void MoveChestToBag()
        {
            Config.BagInfoScript.MoveItems(CurOpenBag.Id, Config.BagInfoScript.Id, CurOpenBag.MaxBagCount, Config.BagInfoScript.MaxBagCount, CurOpenBag.buttonPath, Config.BagInfoScript.buttonPath);
        }

        /// <summary>
        /// Placement id of the last item passed to UsePlacement; -1 until UsePlacement runs.
        /// </summary>
        public int lastInPlanmentId = -1;
    }
}
