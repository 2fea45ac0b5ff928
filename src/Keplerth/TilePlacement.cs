/*
 * Drives a placed map object as a Unity component. When its TiledObject raises OnRenderUpdated,
 * active stops old coroutines and rebuilds material, colliders, animator, images, shop stock,
 * light, shadow, survey marker, growth and bee-hive state from the tile and the
 * DataBase.ConfigPlacement tables. Hits arrive through IFightTarget.Hit, which turns a
 * WeaponAttack into damage with getAttack, handles explosions and drop authority, and ends in
 * PlacementDie and DropItem when Hp reaches zero. While the object is active, two coroutine loops
 * can run: beeHiveDoGrow banks the nearby flower count into the tile's Default2 and turns each
 * CreatNectarTime units into one nectar in the hive chest, and doGrow counts GrowTime up until the
 * plant changes into a grow id. The static Tiles registry keeps special placements by type so
 * RefreshAllShops can reach loaded shop tables, and OnDisable undoes registration, bees and
 * coroutines.
 */
using Mirror;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Implements IFightTarget so weapons can damage it, IRangeTarget by handing out its own
    /// gameObject and transform, and IGrowable; most persistent state lives on TiledObject.Tile and
    /// is mirrored into fields here.
    /// </summary>
    public class TilePlacement : MonoBehaviour, IFightTarget, IRangeTarget, IGrowable
    {
        /// <summary>
        /// Cap on nectar items in the hive chest; once the Nectar stack reaches it, production
        /// stops banking and Default2 is reset.
        /// </summary>
        public int MaxNectarCount = 10;
        public int FlowerCount;
        /// <summary>
        /// Divides 34560 in InitBeeHive to get CreatNectarTime: 34560 / 5 = 6912 progress units per
        /// nectar.
        /// </summary>
        private float MaxNectarPerDay = 5;
        /// <summary>
        /// Progress units per nectar; with 3 counted flowers and GrowInterval 1, one nectar takes
        /// about 6912 / 3 = 2304 seconds.
        /// </summary>
        public int CreatNectarTime;
        /// <summary>
        /// Filled by FindFlowerAround with the 0..24 positions of counted cells in the 5x5 square
        /// around the hive.
        /// </summary>
        public List<int> AroundFlowerIndex = new List<int>();
        /// <summary>
        /// Bees taken from BeeManager for this hive and bound to it; OnDisable hands each one back
        /// through FreeBee.
        /// </summary>
        public List<GameObject> BeeList = new List<GameObject>();
        /// <summary>
        /// Bee rolls in beeHiveDoGrow continue while BeeList.Count is at most this value, so the
        /// list can reach six.
        /// </summary>
        private int MaxBee = 5;
        private Dictionary<int, ItemData> beeHiveChest;

        public int index;
        public Dictionary<int, ItemData> BeeHiveChest
        {
            // Each read fetches the bag by the tile's current ChestId, so the nectar checks and
            // DoAddNectar act on whatever chest the tile points to at that moment.
            get
            {
                return BaseBag.GetBagItems(TiledObject.Tile.ChestId, int.MaxValue);
            }
            set
            {
                beeHiveChest = value;
            }
        }

        public GameObject HpBar;
        public Image HpValue;
        public TiledObject TiledObject;
        public GameObject LightArea;
        public GameObject LightColor;
        public Material[] LightMaterialsList;
        public Material MineLightObj;
        public GameObject WalkBox;
        public BoxCollider2D WalkBoxCollider;
        public GameObject ShadowCapsule;
        public List<Material> Plant = new List<Material>();
        public Animator ani;
        public RuntimeAnimatorController OnHitAni;
        public Material NotPlant;
        public bool ImmuneExploed;
        public GameObject SurveyPoint;
        public GameObject FunctionHotKey;
        public SpriteRenderer FunctionHotKeySpr;
        public GameObject InUsingNode;

        public GameObject CurTrap; //可互动物件的陷阱物件
        #region 标准化与原属性
        /// <summary>
        /// 原血量
        /// </summary>
        public int Hp;
        /// <summary>
        /// 原MAX血量
        /// </summary>
        public int MaxHp;
        /// <summary>
        /// 生产程度
        /// </summary>
        public float needGrowTime = 0;
        #endregion

        private bool isLight = false;
        private Color oldColor;
        static Color HighLightColor = new Color(1.25f, 1.25f, 1.25f, 1);
        /// <summary>
        /// Placement ids that IsMine treats as mines, which makes them eligible for the extra
        /// MoreDropFromMine roll in DropItem.
        /// </summary>
        static int[] MineList = new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007 };
        /// <summary>
        /// Tile types that count as shop tables; IsShopTable, CheckIsSpecialPlacement and
        /// RefreshAllShops all read this list.
        /// </summary>
        public static List<TileType> ShopTypes = new List<TileType> { TileType.LongShopTable, TileType.ShopModel,
            TileType.LongShopTableFruit, TileType.LongShopTableAnimal, TileType.LongShopTableMine, TileType.LongShopTableMedicine,
            TileType.LongShopTableFood, TileType.LongShopTableWeapon, TileType.LongShopTableArmour, TileType.LongShopTableArrow,
            TileType.LongShopTableBullet, TileType.LongShopTablePlacement };
        /// <summary>
        /// Tile types whose chest gets its random content through CreateRandomTable the first time
        /// SetChangeImage finds them without a chest.
        /// </summary>
        public static List<TileType> RandomTableTypes = new List<TileType> { TileType.RandomTablePoliceStation,
            TileType.RandomTableHospital, TileType.RandomTableMarket };
        /// <summary>
        /// Seconds between ticks for both beeHiveDoGrow and doGrow.
        /// </summary>
        public float GrowInterval = 1;
        /// <summary>
        /// Seconds after the last hit before doRecover hides the HP bar.
        /// </summary>
        public float RecoverInterval = 15;
        /// <summary>
        /// Handle of the running doRecover so a new hit can stop it before PlayHit starts another.
        /// </summary>
        private Coroutine recover;
        /// <summary>
        /// Returned through IFightTarget.FriendlyForce; a one-element array created with each
        /// component.
        /// </summary>
        public int[] FriendlyForce = new int[1];
        #region IFightTarget
        /// <summary>
        /// Fixed answers for placements: force 0, never dying, always alive and of type Placement;
        /// destruction is governed by Hp inside Hit instead.
        /// </summary>
        int IFightTarget.Force 
        {
            get
            {
                return 0;
            }
        }
        bool IFightTarget.IsBeDying
        {
            get 
            {
                return false;
            }
        }
        int[] IFightTarget.FriendlyForce
        {
            get
            {
                return FriendlyForce;
            }
        }
        bool IFightTarget.Alive
        {
            get
            {
                return true;
            }
        }
        CharacterType IFightTarget.Type
        {
            get
            {
                return CharacterType.Placement;
            }
        }
        #endregion

        #region IRangeTarget
        /// <summary>
        /// Explicit implementations hand back the component's own gameObject and transform.
        /// </summary>
        GameObject IRangeTarget.gameObject
        {
            get
            {
                return base.gameObject;
            }
        }
        Transform IRangeTarget.transform
        {
            get
            {
                return base.transform;
            }
        }
        #endregion

        /// <summary>
        /// Loaded special placements grouped by tile type; SetSpecialPlacement adds, OnDisable
        /// removes, and RefreshAllShops walks the shop-type lists.
        /// </summary>
        public static Dictionary<TileType, List<GameObject>> Tiles { get; set; } = new Dictionary<TileType, List<GameObject>>();

        #region 蜜蜂箱
        /// <summary>
        /// Runs only for bee hives: spawns the starting bees, creates a chest when this side owns
        /// the data and none exists, then starts production.
        /// </summary>
        void SetBeeHiveInfo()
        {
            if (TiledObject.Tile.Type != TileType.BeeHive)
            {
                return;
            }
            InitBee();
            // In multiplayer only the player-space floor creates a missing chest here; on other
            // floors a ChestId of 0 is left as it is.
            if (!KNetworkManager.IsMultiple() || PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                if (TiledObject.Tile.ChestId == 0)
                {
                    TiledObject.Tile.CreateNewChest(TiledObject.X, TiledObject.Y, Config.FloorIndex);
                }
            }
            InitBeeHive();
        }

        /// <summary>
        /// Computes CreatNectarTime, credits time spent unloaded, converts any backlog into nectar,
        /// refreshes the hive image and starts the tick loop.
        /// </summary>
        public void InitBeeHive()
        {
            CreatNectarTime = (int)(34560f / MaxNectarPerDay);
            // DisableTime is stamped on each tick by SaveDisableTime, so a positive value means
            // there is a gap since the last tick to credit.
            if (TiledObject.Tile.DisableTime > 0)
            {
                FindFlowerAround();
                // Offline credit is elapsed ticks times flowers over 50: 1000 ticks with 5 flowers
                // adds 1000 * 5 / 50 = 100 to Default2. FindFlowerAround runs first so FlowerCount
                // reflects the current neighborhood.
                TiledObject.Tile.Default2 += (int)((Config.WorldTicks - TiledObject.Tile.DisableTime) * FlowerCount / 50);
            }
            // May add several nectars at once when the offline credit spans more than one
            // CreatNectarTime step.
            JudgeCreatNectar();
            JudgeBeeHiveFull();
            StartCoroutine(beeHiveDoGrow());
        }

        /// <summary>
        /// Makes five spawn rolls using FlowerCount from the last FindFlowerAround call (0 on a new
        /// component), since InitBeeHive recounts only afterwards. A non-empty list is logged and
        /// no bees are added.
        /// </summary>
        void InitBee()
        {
            if (BeeList.Count > 0)
            {
                Debug.Log("错误，初始化发现未清干净的蜜蜂");
                return;
            }
            for (int i = 0; i < 5; i++)
            {
                RateCreatBee();
            }
        }

        /// <summary>
        /// 概率生产蜜蜂
        /// </summary>
        void RateCreatBee()
        {
            // Chance shrinks as the hive fills: with 5 flowers and 1 bee it is 0.02 + 5 * 0.04 / 2
            // = 0.12; with no flowers it stays at 0.02.
            var rate = 0.02f + FlowerCount * 0.04f / (BeeList.Count + 1);
            if (UnityEngine.Random.Range(0f, 1f) < rate)
            {
                DoCreatBee();
            }
        }

        /// <summary>
        /// Takes a pooled bee, binds it to this hive, and starts it at the hive position with the
        /// hive as its target.
        /// </summary>
        void DoCreatBee()
        {
            var newBee = BeeManager.BeeManagerScript.GetBee();
            newBee.GetComponent<BeeFly>().MasterBeeHive = this;
            newBee.GetComponent<BeeFly>().TargetPos = transform.position;
            newBee.transform.position = transform.position;
            BeeList.Add(newBee);
        }

        /// <summary>
        /// One production tick: recount flowers, maybe spawn a bee, add FlowerCount to Default2
        /// while the chest has room, convert progress into nectar, then reschedule and stamp the
        /// save time.
        /// </summary>
        IEnumerator beeHiveDoGrow()
        {
            yield return new WaitForSeconds(GrowInterval);
            FindFlowerAround();
            if (BeeList.Count <= MaxBee)
            {
                RateCreatBee();
            }
            // Room means no Nectar entry yet or a count below MaxNectarCount; a full chest
            // discards progress instead of banking it.
            if (!BeeHiveChest.ContainsKey((int)ItemEnum.Nectar) || (BeeHiveChest.ContainsKey((int)ItemEnum.Nectar) && BeeHiveChest[(int)ItemEnum.Nectar].count < MaxNectarCount))
            {
                TiledObject.Tile.Default2 += FlowerCount;
            }
            else
            {
                TiledObject.Tile.Default2 = 0;
            }
            JudgeCreatNectar();
            // Rescheduling only while active lets OnDisable's StopAllCoroutines end the loop, and
            // active's StopAllCoroutines keeps a re-render from starting a second loop.
            if (gameObject.activeSelf)
            {
                StartCoroutine(beeHiveDoGrow());
            }
            // Stamped after each tick so InitBeeHive can credit the ticks between the last stamp
            // and the next setup.
            SaveDisableTime();
        }

        /// <summary>
        /// Converts whole CreatNectarTime steps of Default2 into nectar. With CreatNectarTime 6912
        /// and Default2 14000, two nectars are added and 176 is left; exactly 6912 converts nothing
        /// because the test is strictly greater. When the chest is already full, Default2 is set to
        /// 0 and the following subtraction takes it below zero, which ends the loop.
        /// </summary>
        void JudgeCreatNectar()
        {
            while (TiledObject.Tile.Default2 > CreatNectarTime)
            {
                if (!BeeHiveChest.ContainsKey((int)ItemEnum.Nectar) || (BeeHiveChest.ContainsKey((int)ItemEnum.Nectar) && BeeHiveChest[(int)ItemEnum.Nectar].count < MaxNectarCount))
                {
                    AddNectarInChest();
                    // Refreshes the full-hive image as soon as the last free count is used.
                    if (BeeHiveChest.ContainsKey((int)ItemEnum.Nectar) && BeeHiveChest[(int)ItemEnum.Nectar].count >= MaxNectarCount)
                    {
                        JudgeBeeHiveFull();
                    }
                }
                else
                {
                    TiledObject.Tile.Default2 = 0;
                    JudgeBeeHiveFull();
                }
                TiledObject.Tile.Default2 -= CreatNectarTime;
            }
            // Progress is written to the structure here only in single-player and only outside the
            // player space floor.
            if (!KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                Structure.SetData(TiledObject.X, TiledObject.Y, TiledObject.Tile.Default2, StructureType.Default2, int.MaxValue);
            }
        }

        /// <summary>
        /// Reloads the hive sprite through ChangeImage and, if the bee-hive UI is open on this
        /// hive, its picture there too.
        /// </summary>
        public void JudgeBeeHiveFull()
        {
            GetComponent<ChangeImage>().SetChangeImage();
            transform.GetComponent<ChangeImage>().LoadFurnaceImage(TiledObject.Tile.PlacementId);
            if (Config.GlobalDataMgr.BeeHiveUI.activeSelf && Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().SelectBeeHive == this)
            {
                Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().SetBeeHiveImageInUI();
            }
        }

        /// <summary>
        /// Static helper that re-places each Flower tile in the 5x5 square centered on (X, Y)
        /// through PlacementSetup.SetThing, using the same two-cell reach as FindFlowerAround.
        /// </summary>
        public static void SaveFlowerAround(int X, int Y)
        {
            int RangeOffsetX = 2;
            int RangeOffsetY = 2;
            for (int i = X - RangeOffsetX; i < X + RangeOffsetX + 1; i++)
            {
                for (int j = Y - RangeOffsetY; j < Y + RangeOffsetY + 1; j++)
                {
                    Tile t = Config.TiledMapObj.GetComponent<TiledMap>().GetPlacementTile(i, j, int.MaxValue);
                    if (t != Tile.Empty && t.Type == TileType.Flower)
                    {
                        PlacementSetup.SetThing(i, j, t.PlacementId, int.MaxValue);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the 5x5 square around the hive column by column, counting cells whose configured
        /// placement type is 50. The local index is (i - X + 2) * 5 + (j - Y + 2), so a hit at (X -
        /// 2, Y) stores 2 and the hive cell itself would be 12.
        /// </summary>
        public void FindFlowerAround()
        {
            int RangeOffsetX = 2;
            int RangeOffsetY = 2;
            FlowerCount = 0;
            int index = 0;
            AroundFlowerIndex.Clear();
            for (int i = TiledObject.X - RangeOffsetX; i < TiledObject.X + RangeOffsetX + 1; i++)
            {
                for (int j = TiledObject.Y - RangeOffsetY; j < TiledObject.Y + RangeOffsetY + 1; j++)
                {
                    // Reads placement ids from Structure data for the current floor rather than
                    // from map objects.
                    int placementId = Structure.GetPlacementId(i, j, Config.FloorIndex);
                    if (placementId > 0 && DataBase.ConfigPlacement.getType(placementId) == 50)
                    {
                        FlowerCount++;
                        AroundFlowerIndex.Add(index);
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// In multiplayer off the player-space floor, only the client whose character is nearest
        /// the hive adds nectar: a host adds directly, other clients add locally and then push the
        /// chest to the server. Single-player and the player-space floor always add.
        /// </summary>
        public void AddNectarInChest()
        {
            if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                if (PlayerSync.IsNeareastCharacter(TiledObject.transform.position.x, TiledObject.transform.position.y))
                {
                    if (NetworkServer.active)
                    {
                        DoAddNectar();
                    }
                    else
                    {
                        DoAddNectar();
                        // After the local add, the whole chest bag is serialized and sent to the
                        // server with the floor, the hive cell and the chest id.
                        ItemDatas itemData = ItemsDatas.Bag(TiledObject.Tile.ChestId, int.MaxValue);
                        Config.Messages.CmdUpdateChest(Config.FloorIndex, TiledObject.X, TiledObject.Y, TiledObject.Tile.ChestId, Messages.Serialize(itemData));
                    }
                }
            }
            else
            {
              DoAddNectar();
            }
            // The UI refresh runs even when this client added nothing.
            if (Config.GlobalDataMgr.BeeHiveUI.activeSelf && Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().SelectBeeHive == this)
            {
                Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().resultButton.ShowItemInfo();
                Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().UpdateNectarCountText();
                Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().PlayGetNewNectar();
            }
        }

        /// <summary>
        /// Increments an existing Nectar entry or creates a new ItemData with count 1 under the
        /// Nectar key.
        /// </summary>
        void DoAddNectar()
        {
            if (BeeHiveChest.ContainsKey((int)ItemEnum.Nectar))
            {
                BeeHiveChest[(int)ItemEnum.Nectar].count += 1;
            }
            else
            {
                ItemData itemData = new ItemData(4, 1, true);
                BeeHiveChest[(int)ItemEnum.Nectar] = itemData;
            }
        }

        /// <summary>
        /// 保存睡眠时间
        /// </summary>
        void SaveDisableTime()
        {
            TiledObject.Tile.DisableTime = Config.WorldTicks;
            Structure.SetData(TiledObject.X, TiledObject.Y, Config.WorldTicks, StructureType.DisableTime, int.MaxValue);
        }

        #endregion

        #region 初始化与切换摆设
        /// <summary>
        /// Subscribes IsHaveLight so a change to the player's MineLight setting re-evaluates this
        /// placement's light.
        /// </summary>
        void Start()
        {
            if (Config.PlayerCharacter != null)
            {
                Config.PlayerCharacter.PlayerInfo.OnMineLightChange += IsHaveLight;
            }
        }

        /// <summary>
        /// Full setup, run on each OnRenderUpdated from TiledObject. Coroutines are stopped first
        /// so the bee and grow loops from the previous tile do not run twice;
        /// UpdateCluePlacementState comes next and may swap the placement for its grow id.
        /// </summary>
        void active()
        {
            StopAllCoroutines();
            UpdateCluePlacementState();
            Init();
            SetPhysicsBox();
            SetAnimator();
            // Shop tables whose stock gets regenerated are redrawn through CreateShopItem; the
            // rest, and shops with current stock, go through SetChangeImage.
            if (IsShopTable(TiledObject.Tile.Type)) //商店物件设置
            {
                if (!SetShop())
                {
                    SetChangeImage();
                }
            }
            else //图片设置
            {
                SetChangeImage();
            }
            SetLightColor();
            SetShadow();
            IsHaveLight();
            SetSpecialPlacement();
            // Particles and sounds are loaded per placement here, so later hits and deaths use the
            // current tile's sounds.
            transform.GetComponent<PlacementParticle>().LoadPlacementExMods(TiledObject.Tile);
            transform.GetComponent<SoundsController>().LoadSounds();
            SetSurveyPoint();
            SetDisplayGrow();
            SetBeeHiveInfo();
            SetChestInUsingNode();
        }

        /// <summary>
        /// Registers this object under its tile type in Tiles, at most once per list, for types
        /// CheckIsSpecialPlacement accepts.
        /// </summary>
        void SetSpecialPlacement()
        {
            if (CheckIsSpecialPlacement())
            {
                if (!Tiles.ContainsKey(TiledObject.Tile.Type))
                {
                    Tiles.Add(TiledObject.Tile.Type, new List<GameObject>());
                }
                if (!Tiles[TiledObject.Tile.Type].Contains(gameObject))
                {
                    Tiles[TiledObject.Tile.Type].Add(gameObject);
                }
            }
        }


        /// <summary>
        /// A light color path of "0" in the config means none and leaves the color sprite
        /// unchanged.
        /// </summary>
        void SetLightColor()
        {
            if (DataBase.ConfigPlacement.getLightColor(TiledObject.Tile.PlacementId) != "0")
            {
                LightColor.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(DataBase.ConfigPlacement.getLightColor(TiledObject.Tile.PlacementId));
            }
        }
        /// <summary>
        /// Shadow capsule follows the config flag: 0 hides it, any other value shows it.
        /// </summary>
        void SetShadow()
        {
            if (DataBase.ConfigPlacement.getIsShadow(TiledObject.Tile.PlacementId) == 0)
            {
                ShadowCapsule.SetActive(false);
            }
            else
            {
                ShadowCapsule.SetActive(true);
            }
        }

        /// <summary>
        /// Placements with survey type 0 never show a marker; others go through
        /// SetPlacementSurveyPoint, which also checks the saved survey state.
        /// </summary>
        void SetSurveyPoint()
        {
            if (DataBase.ConfigPlacement.getSurveyType(TiledObject.Tile.PlacementId) != 0)
            {
                SetPlacementSurveyPoint();
            }
            else
            {
                SurveyPoint.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true only when stock was regenerated: the first time (Default1 0), once the game
        /// day reaches the stored refresh day, or when no chest exists.
        /// </summary>
        bool SetShop()
        {
            int day = LightManager.GetGameDay();
            if (IsShopTable(TiledObject.Tile.Type))
            {
                if (TiledObject.Tile.Default1 == 0 || TiledObject.Tile.Default1 <= day || TiledObject.Tile.ChestId == 0)  //玩家第一次遇见商店 & 更新商店&保证商店库存一定存在
                {
                    CreateShopItem();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Membership test on ShopTypes; IsRandomTable does the same for RandomTableTypes.
        /// </summary>
        public static bool IsShopTable(TileType type)
        {
            return ShopTypes.IndexOf(type) >= 0;
        }

        public static bool IsRandomTable(TileType type)
        {
            return RandomTableTypes.IndexOf(type) >= 0;
        }

        /// <summary>
        /// A speed effect of 0 turns the walk box on except for doors, which keep their current
        /// state; any other value disables it.
        /// </summary>
        void SetPhysicsBox()
        {
            if (DataBase.ConfigPlacement.getSpeedEffect(TiledObject.Tile.PlacementId) == 0)
            {
                if (TiledObject.Tile.Type != TileType.Door)
                {
                    WalkBox.SetActive(true);
                }
            }
            else
            {
                WalkBox.SetActive(false);
            }
            // Walls using the sprite named "18" get a fixed 0.5 by 0.5 hit box at the sprite
            // center instead of SetBox, and their walk box size is left as it was.
            if (TiledObject.Tile.Type == TileType.Wall && (TiledObject.Renderer.sprite).name == "18")
            {
                Vector3 center = TiledObject.Renderer.sprite.bounds.center;
                BoxCollider2D onHitBox = GetComponent<BoxCollider2D>();
                onHitBox.size = new Vector2(0.5f, 0.5f);
                onHitBox.offset = new Vector2(center.x, center.y);
            }
            else
            {
                SetBox();
            }
        }

        /// <summary>
        /// Clears ornaments, then either requests appearance data or draws locally. The request
        /// path is taken by non-host multiplayer clients, for types IsNeedChangeImage accepts, when
        /// not on the player-space floor.
        /// </summary>
        void SetChangeImage()
        {
            TileType type = TiledObject.Tile.Type;
            transform.GetComponent<ChangeImage>().UnShowOrnaments();
            if (KNetworkManager.IsMultiple() && !NetworkServer.active && IsNeedChangeImage(type) && PlayerSpace.SpaceFloorIndex() != Config.FloorIndex)
            {
                Config.Messages.CmdGetDataForAppearance(Config.FloorIndex, TiledObject.X, TiledObject.Y);
            }
            else
            {
                // A random table without a chest gets a new one and its one-time random stock
                // before drawing.
                if (IsRandomTable(TiledObject.Tile.Type) && TiledObject.Tile.ChestId == 0)
                {
                    int chestId = Tile.DoCreateNewChest(TiledObject.X, TiledObject.Y, Config.FloorIndex);
                    TiledObject.Tile.ChestId = chestId;
                    CreateRandomTable(chestId, TiledObject.Tile.Type, Config.FloorIndex);
                }
                DoSetChangeImage();
            }
        }

        /// <summary>
        /// Rolls once: above 0.15, about 85% of the time, the bag is cleared and slot 0 gets a
        /// random shop item for the table type; otherwise the bag is left as it is.
        /// </summary>
        public static void CreateRandomTable(int chestId, TileType type, int floor)
        {
            float rd = UnityEngine.Random.Range(0, 1f);
            if (rd > 0.15f)
            {
                var items = BaseBag.GetBagItems(chestId, floor);
                items.Clear();
                items.Add(0, ItemData.GetRandomShopItem(type));
            }
        }

        /// <summary>
        /// Types drawn through ChangeImage rather than the plain sprite: campfire, furnace, bee
        /// hive, food table and any type MouseManager lets the player open.
        /// </summary>
        public static bool IsNeedChangeImage(TileType type)
        {
            return type == TileType.Compfire || type == TileType.Furnace || type == TileType.BeeHive || type == TileType.FoodTable || MouseManager.IsCanOpenPlacement(type);
        }

        /// <summary>
        /// 通过chestId显示容器内的物品，需先设置 chestId!=0
        /// </summary>
        public void DoSetChangeImage()
        {
            // Resets any tint, then picks a loader by type; trap types are the enum range from
            // Trap01 inclusive to TrapItem11Ex exclusive.
            TiledObject.Renderer.color = UnityEngine.Color.white;
            int chestId = TiledObject.Tile.ChestId;
            ChangeImage changeImage = transform.GetComponent<ChangeImage>();
            TileType type = TiledObject.Tile.Type;
            if (type == TileType.Furnace || type == TileType.BeeHive)
            {
                changeImage.LoadFurnaceImage(TiledObject.Tile.PlacementId);
            }
            else if (type == TileType.FoodTable)
            {
                changeImage.LoadMutipleDirectorImage(TiledObject.Tile.PlacementId, TiledObject.Tile.Direction);
            }
            else if ((int)type >= (int)TileType.Trap01 && (int)type < (int)TileType.TrapItem11Ex)
            {
                GetComponent<Trap>().SetTrap(TiledObject.Tile);
            }
            else
            {
                Sprite s = TiledObject.Renderer.sprite;
                TiledObject.Renderer.sprite = s;
            }
            // Openable types draw contents by chestId: flowerpots, models, feeding troughs, random
            // tables and other tables each use their own ChangeImage loader; other types have
            // ornaments hidden.
            if (MouseManager.IsCanOpenPlacement(type))
            {
                if (type == TileType.Flowerpot)  //额外花盆
                {
                    changeImage.LoadFlowerpotImage(chestId);

                }
                else if (type == TileType.Model || type == TileType.ShopModel || type == TileType.DamageTestModel)
                {
                    changeImage.LoadModelImage(chestId);
                }
                else if (type == TileType.Feedingtrough)
                {
                    changeImage.LoadFeedingtroughImage(chestId);
                }
                else //普通容器类
                {
                    if (IsRandomTable(type))
                    {
                        changeImage.RandomTableImg(type, chestId);
                    }
                    else
                    {
                        changeImage.LoadTableImg(type, chestId);
                    }
                }
            }
            else
            {
                changeImage.UnShowOrnaments();
            }
        }

        /// <summary>
        /// Types tracked in Tiles; OnDisable repeats this test with the tile's type at that moment
        /// to find the list to remove from.
        /// </summary>
        bool CheckIsSpecialPlacement()
        {
            TileType tt = TiledObject.Tile.Type;
            return tt == TileType.Door
                || IsShopTable(tt)
                || tt == TileType.WorldClue
                || tt == TileType.BlackBossDoor
                || tt == TileType.Feedingtrough
                || tt == TileType.MatthewDoor
                || tt == TileType.Gathering;
        }

        /// <summary>
        /// 设置物件探索物件
        /// </summary>
        public void SetPlacementSurveyPoint()
        {
            int x = TiledObject.X;
            int y = TiledObject.Y;
            int type = DataBase.ConfigPlacement.getSurveyType(TiledObject.Tile.PlacementId); //需要玩家完成幸运值的探索
            int hideSurvey = Structure.GetCurData(ref x, ref y, int.MaxValue).TileData(x, y).HideSurvey;//一定需要且已经探索后，会个永久标记 -> 玩家对这一位置的物件已经探索后，则不显示探索
            // The marker needs a nonzero survey type, a cell not marked PalySurveyDone, and a mark
            // path other than "0"; a missing path is only logged and the marker keeps its current
            // state.
            if (type != 0 && hideSurvey != (int)PalyerSurveyState.PalySurveyDone)
            {
                string path = DataBase.ConfigPlacement.getSurveyMarkPath(TiledObject.Tile.PlacementId);
                if (path != "0")
                {
                    SurveyPoint.SetActive(true);
                    SurveyPoint.GetComponent<PlacementSurveyPoint>().ShowDistance = DataBase.ConfigPlacement.getShowSurveyDistance(TiledObject.Tile.PlacementId);
                    SurveyPoint.GetComponent<PlacementSurveyPoint>().MarkPath = path;
                    SurveyPoint.GetComponent<PlacementSurveyPoint>().Mark.sprite = CustomResources.Load<Sprite>(path);
                }
                else
                {
                    Debug.Log("未填写SurveyMarkPath");
                }
            }
            else
            {
                SurveyPoint.SetActive(false);
            }
        }

        /// <summary>
        /// Swaps the placement for its first grow id once every gather item listed for it is in
        /// Achievement.WorldClueDatas. With an empty list the loop does not run and the swap
        /// happens at once.
        /// </summary>
        public void UpdateCluePlacementState()
        {
            int[] wci = DataBase.ConfigPlacement.getGatherItem(TiledObject.Tile.PlacementId);
            for (int i = 0; i < wci.Length; i++)
            {
                if (!Achievement.WorldClueDatas.ContainsKey(wci[i]))
                {
                    return;
                }
            }
            ChangePlacement(this, DataBase.ConfigPlacement.getGrowId(TiledObject.Tile.PlacementId)[0]);
        }

        /// <summary>
        /// Replaces the placement at the old object's cell with newPlacementId, in Structure data
        /// and on the map. Ids with more than one texture are placed as furniture keeping the old
        /// direction, with direction 0 mapped to 1.
        /// </summary>
        public static void ChangePlacement(TilePlacement oldPlacement, int newPlacementId)
        {
            Tiles tiles = Tile.Tiles;
            Tile new_type;
            if (DataBase.ConfigPlacement.getTextureNumber(newPlacementId) > 1)
            {
                int direction = oldPlacement.TiledObject.Tile.Direction;
                if (direction == 0)
                {
                    direction = 1;
                }
                new_type = tiles.GetFurniture((uint)newPlacementId, direction);
                Structure.SetFurnitureData(oldPlacement.TiledObject.X, oldPlacement.TiledObject.Y, newPlacementId, direction, int.MaxValue);
            }
            else
            {
                new_type = tiles.GetThing((uint)newPlacementId);
                Structure.SetPlacementData(oldPlacement.TiledObject.X, oldPlacement.TiledObject.Y, newPlacementId, int.MaxValue);
            }
            // QuickGrow shortens the next stage: min 100, max 200 and QuickGrow 0.2 give (100 +
            // 200) * 0.5 * 0.8 = 120, stored as the new tile's grow time. Stages with min 0 are
            // skipped.
            if (Config.PlayerCharacter.QuickGrow > 0)
            {
                int[] tarGrowTime = DataBase.ConfigPlacement.getGrowTime(new_type.PlacementId);
                if (tarGrowTime[0] != 0)
                {
                    //没有数据，说明生长时间为0，是一个不会随着时间生长的生物
                    int min = tarGrowTime[0];
                    int max = tarGrowTime[1];
                    var avgTime = (min + max) * 0.5f * (1 - Config.PlayerCharacter.QuickGrow);
                    new_type.SetGrowTime(oldPlacement.TiledObject.X, oldPlacement.TiledObject.Y, (int)avgTime);
                }
            }
            // The map update comes after the structure write and the grow time are set.
            Config.TiledMap.SetPlacement(oldPlacement.TiledObject.X, oldPlacement.TiledObject.Y, new_type,int.MaxValue);    
        }

        /// <summary>
        /// Calls CreateShopItem on each registered shop table; on single-player or host each
        /// returns early in DoCreateShopItem unless its refresh day has come.
        /// </summary>
        public static void RefreshAllShops()
        {
            foreach (TileType key in ShopTypes)
            {
                if (Tiles.ContainsKey(key))
                {
                    foreach (GameObject tp in Tiles[key])
                    {
                        tp.GetComponent<TilePlacement>().CreateShopItem();
                    }
                }
            }
        }

        /// <summary>
        /// Multiplayer clients request shop data from the server; single-player and the host
        /// regenerate through DoCreateShopItem.
        /// </summary>
        public void CreateShopItem()
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.Messages.CmdGetShopTableData(Config.FloorIndex, TiledObject.X, TiledObject.Y, TiledObject.Tile.PlacementId);
            }
            else
            {
                Tile tile = TiledObject.Tile;
                DoCreateShopItem(tile, Config.FloorIndex, TiledObject.X, TiledObject.Y, tile.ChestId, tile.Default1, tile.Type);
            }
        }

        /// <summary>
        /// 刷新商店物品,可以在主进程调用，避免 数据库数据竞争
        /// </summary>
        public static void DoCreateShopItem(Tile tile, int floor, int x, int y, int chestId, int default1, TileType type)
        {
            // Static so it can run from coordinates alone: tile may be null or Tile.Empty, and
            // then Structure.SetData and Tile.DoCreateNewChest are used directly. A refresh day
            // still in the future stops here.
            if (default1 > LightManager.GetGameDay())
            {
                return;
            }
            // Moves the refresh day forward in steps of 2 until it is past today: on day 7, stored
            // 3 gives 5, 7, 9, and stored 0 gives 8.
            while (default1 <= LightManager.GetGameDay())
            {
                default1 += 2;
            }
            if (tile != null && tile != Tile.Empty)
            {
                tile.SetFreshShopDay(x, y, default1);
                if (chestId == 0)
                {
                    chestId = tile.CreateNewChest(x, y, floor);
                }
            }
            else
            {
                Structure.SetData(x, y, default1, StructureType.Default1, floor);
                if (chestId == 0)
                {
                    chestId = Tile.DoCreateNewChest(x, y, floor);
                }
            }
            // Stock is replaced, not added to: the bag is cleared and slot 0 gets one random item
            // for the shop type.
            var items = BaseBag.GetBagItems(chestId, floor);
            items.Clear();
            items.Add(0, ItemData.GetRandomShopItem(type));
            if (tile != null && tile != Tile.Empty)
            {
                // The coordinate-only path redraws nothing.
                tile.TiledObject?.GetComponent<ChangeImage>()?.SetChangeImage();
            }
        }

        /// <summary>
        /// A plant is a Plant-type tile whose first grow id is nonzero.
        /// </summary>
        bool IsPlant()
        {
            return TiledObject.Tile.Type == TileType.Plant && DataBase.ConfigPlacement.getGrowId(TiledObject.Tile.PlacementId)[0] != 0;
        }

        #endregion

        string GetAnimator()
        {
            return DataBase.ConfigPlacement.getAnimation(TiledObject.Tile.PlacementId);
        }

        /// <summary>
        /// Chooses the material by act speed (0 uses NotPlant if assigned, 1 and 2 use Plant[0],
        /// other values keep the current one) and copies HP from the tile. Example: Hp 30 of MaxHp
        /// 120 fills the bar to 0.25.
        /// </summary>
        void Init()
        {
            float actSpeed = DataBase.ConfigPlacement.getActSpeed(TiledObject.Tile.PlacementId);
            if (0f.Equals(actSpeed))
            {
                if (NotPlant) TiledObject.Renderer.material = NotPlant;
            }
            else if (1f.Equals(actSpeed))
            {
                TiledObject.Renderer.material = Plant[0];
            }
            else if (2f.Equals(actSpeed))
            {
                TiledObject.Renderer.material = Plant[0];
            }
            MaxHp = TiledObject.Tile.MaxHp;
            Hp = TiledObject.Tile.Hp;
            HpValue.fillAmount = (float)Hp / MaxHp;
            // Clears explosion immunity that OnDisable's CancelInvoke may have left set.
            ImmuneExploed = false;
        }

        /// <summary>
        /// Binds active to OnRenderUpdated, so all setup depends on TiledObject raising that event;
        /// the HP bar starts hidden.
        /// </summary>
        void Awake()
        {
            TiledObject = GetComponent<TiledObject>();
            TiledObject.OnRenderUpdated += active;
            HpBar.SetActive(false);
        }

        /// <summary>
        /// Resets the animator, returns bees to BeeManager, drops this object from Tiles, stops
        /// coroutines and pending Invoke calls, and writes hive progress. A missing list is created
        /// before removal so the indexer finds the key.
        /// </summary>
        void OnDisable()
        {
            ani.runtimeAnimatorController = null;
            ani.enabled = false;
            if (BeeList.Count > 0)
            {
                for (int i = BeeList.Count - 1; i >= 0; i--)
                {
                    BeeManager.BeeManagerScript.FreeBee(BeeList[i]);
                }
            }
            if (CheckIsSpecialPlacement())
            {
                if (!Tiles.ContainsKey(TiledObject.Tile.Type))
                {
                    Tiles.Add(TiledObject.Tile.Type, new List<GameObject>());
                }
                Tiles[TiledObject.Tile.Type].Remove(gameObject);
            }
            StopAllCoroutines();
            CancelInvoke();
            if (TiledObject.Tile.Type == TileType.BeeHive)
            {
                Structure.SetData(TiledObject.X, TiledObject.Y, TiledObject.Tile.Default2, StructureType.Default2, int.MaxValue);
            }
        }

        #region 生物生长和生物动画
        /// <summary>
        /// An animation path of "0" means none and disables the animator; campfires load theirs
        /// through ChangeImage.LoadAni instead of the path.
        /// </summary>
        void SetAnimator()
        {
            string animation = GetAnimator();
            if (animation != "0")
            {
                ani.enabled = true;
                if (TiledObject.Tile.Type == TileType.Compfire)
                {
                    transform.GetComponent<ChangeImage>().LoadAni(TiledObject.Tile.PlacementId);
                }
                else
                {
                    ani.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(animation);
                }
            }
            else
            {
                ani.runtimeAnimatorController = null;
                ani.enabled = false;
            }
        }

        void DeleteAnimator()
        {
            Destroy(ani);
        }
        #endregion
        #region 鼠标响应

        /// <summary>
        /// Shop tables with nothing in slot 0 ignore hover, and OnMouseExit has the same guard so
        /// the shared MouseManager state is untouched for them. Bee hives also show their flower
        /// range unless the player is placing something.
        /// </summary>
        void OnMouseEnter()
        {
            if (IsShopTable(TiledObject.Tile.Type) && !BaseBag.GetBagItems(TiledObject.Tile.ChestId, int.MaxValue).ContainsKey(0)) {
                return;
            }
            MouseManager.LastMouseInPlacement = this;
            MouseManager.tagItemType = TiledObject.Tile.Type;
            MouseManager.tile = TiledObject.Tile;
            if (TiledObject.Tile.Type == TileType.BeeHive && MouseManager.mouseState != MouseState.UsePlacement)
            {
                FindFlowerAround();
                MouseManager.BeeHiveRange.GetComponent<BeeHiveRange>().ShowBeeHiveAroundFlower();
                MouseManager.BeeHiveRange.transform.position = transform.position;
            }
        }
        /// <summary>
        /// Stairs claim the hover only while no other placement holds it, checked each frame the
        /// cursor stays on them.
        /// </summary>
        void OnMouseOver()
        {
            if (MouseManager.tagItemType == TileType.Unknow && TiledObject.Tile.Type == TileType.Stairs)
            {
                MouseManager.LastMouseInPlacement = this;
                MouseManager.tagItemType = TiledObject.Tile.Type;
                MouseManager.tile = TiledObject.Tile;
            }
        }
        /// <summary>
        /// Clears the shared hover state and records this type as the previous one.
        /// </summary>
        void OnMouseExit()
        {
            if (IsShopTable(TiledObject.Tile.Type) && !BaseBag.GetBagItems(TiledObject.Tile.ChestId, int.MaxValue).ContainsKey(0)) {
                return;
            } 
            MouseManager.LastMouseInPlacement = null;
            MouseManager.tagItemTypeOld = TiledObject.Tile.Type;
            MouseManager.tagItemType = TileType.Unknow;
            MouseManager.tile = Tile.Empty;

        }

        #endregion
        #region 碰撞盒

        /// <summary>
        /// Sizes the hit box and walk box. Config arrays hold four values per direction (size x,
        /// size y, offset x, offset y) for directions 1 to 4, so direction 3 reads indexes 8 to 11;
        /// any other direction uses the first set. A first value of 0 means no config and the box
        /// comes from the sprite. Nothing changes when the renderer has no sprite.
        /// </summary>
        internal void SetBox()
        {
            var renderer = TiledObject.Renderer;
            if (renderer.sprite != null)
            {
                int v = TiledObject.Tile.PlacementId;
                var rect = renderer.sprite.textureRect;
                var center = renderer.sprite.bounds.center;
                // Sprite pixel size divided by 100: a 32 by 80 pixel sprite gives 0.32 by 0.8.
                var w = rect.width / 100;
                var h = rect.height / 100;
                var onHitBox = GetComponent<BoxCollider2D>();
                var walkBox = WalkBox.GetComponent<BoxCollider2D>();
                var direction = TiledObject.Tile.Direction;
                if (DataBase.ConfigPlacement.getOnHitBox(v)[0] != 0)
                {
                    switch (direction)
                    {
                        case 1:
                            onHitBox.size = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[0], DataBase.ConfigPlacement.getOnHitBox(v)[1]);
                            onHitBox.offset = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[2], DataBase.ConfigPlacement.getOnHitBox(v)[3]);
                            break;
                        case 2:
                            onHitBox.size = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[4], DataBase.ConfigPlacement.getOnHitBox(v)[5]);
                            onHitBox.offset = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[6], DataBase.ConfigPlacement.getOnHitBox(v)[7]);
                            break;
                        case 3:
                            onHitBox.size = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[8], DataBase.ConfigPlacement.getOnHitBox(v)[9]);
                            onHitBox.offset = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[10], DataBase.ConfigPlacement.getOnHitBox(v)[11]);
                            break;
                        case 4:
                            onHitBox.size = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[12], DataBase.ConfigPlacement.getOnHitBox(v)[13]);
                            onHitBox.offset = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[14], DataBase.ConfigPlacement.getOnHitBox(v)[15]);
                            break;
                        default:
                            onHitBox.size = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[0], DataBase.ConfigPlacement.getOnHitBox(v)[1]);
                            onHitBox.offset = new Vector2(DataBase.ConfigPlacement.getOnHitBox(v)[2], DataBase.ConfigPlacement.getOnHitBox(v)[3]);
                            break;
                    }
                }
                else
                {
                    // Unconfigured hit boxes are at least 0.4 on each side: the 0.32 by 0.8 sprite
                    // gets 0.4 by 0.8, centered on the sprite.
                    onHitBox.size = new Vector2(w > 0.4f ? w : 0.4f, h > 0.4f ? h : 0.4f);
                    onHitBox.offset = new Vector2(center.x, center.y);
                }
                if (DataBase.ConfigPlacement.getWalkBox(v)[0] != 0)
                {
                    switch (direction)
                    {
                        case 1:
                            walkBox.size = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[0], DataBase.ConfigPlacement.getWalkBox(v)[1]);
                            walkBox.offset = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[2], DataBase.ConfigPlacement.getWalkBox(v)[3]);
                            break;
                        case 2:
                            walkBox.size = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[4], DataBase.ConfigPlacement.getWalkBox(v)[5]);
                            walkBox.offset = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[6], DataBase.ConfigPlacement.getWalkBox(v)[7]);
                            break;
                        case 3:
                            walkBox.size = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[8], DataBase.ConfigPlacement.getWalkBox(v)[9]);
                            walkBox.offset = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[10], DataBase.ConfigPlacement.getWalkBox(v)[11]);
                            break;
                        case 4:
                            walkBox.size = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[12], DataBase.ConfigPlacement.getWalkBox(v)[13]);
                            walkBox.offset = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[14], DataBase.ConfigPlacement.getWalkBox(v)[15]);
                            break;
                        default:
                            walkBox.size = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[0], DataBase.ConfigPlacement.getWalkBox(v)[1]);
                            walkBox.offset = new Vector2(DataBase.ConfigPlacement.getWalkBox(v)[2], DataBase.ConfigPlacement.getWalkBox(v)[3]);
                            break;
                    }
                }
                else
                {
                    // Walls and fences get at most 0.5 per side; other placements take the full
                    // width and 0.15 less height, so the 0.8-high sprite gets a 0.65 walk box.
                    if (TiledObject.Tile.Type == TileType.Wall || TiledObject.Tile.Type == TileType.Fence || TiledObject.Tile.Type == TileType.LinkSelfFence)
                    {
                        var w1 = Math.Min(0.5f, w);
                        var h1 = Math.Min(0.5f, h);
                        walkBox.size = new Vector2(w1, h1);
                        walkBox.offset = new Vector2(center.x, center.y);
                    }
                    else
                    {
                        walkBox.size = new Vector2(w, h - 0.15f);
                        walkBox.offset = new Vector2(center.x, center.y);
                    }
                }
            }
        }
        #endregion

        #region Interface Implementations
        /// <summary>
        /// Ignores dead placements, stairs and lifts; in dungeons, placements configured as not
        /// destroyable there only play effects. Otherwise HP drops by getAttack only when the
        /// weapon's destroy level reaches the tile's and no connection is using the tile's chest,
        /// then weapon wear, explosion handling, drop authority, HP sync and either death or hit
        /// feedback follow in that order.
        /// </summary>
        void IFightTarget.Hit(Character source, WeaponAttack wa, List<int> bl, int hitTypeExt, string particleHitTarget = "")
        {
            if (Hp <= 0)
            {
                return;
            }
            if (TiledObject.Tile.Type == TileType.Stairs || TiledObject.Tile.Type == TileType.Lift)
            {
                return;
            }
            bool isExploed = HitTypeExt.IsContainHitTypeExt(hitTypeExt, HitTypeExtEnum.IsExploed);
            if (Config.PlayerCharacter.PlayerInfo.IsInDungeons == 1 && DataBase.ConfigPlacement.getDestroyInDungeons(TiledObject.Tile.PlacementId) == 0)  //地牢里不可摧毁，只能碰撞，并不能破坏
            {
                if (getAttack(wa) > 0)
                {
                    Config.ParticleManagerScript.LoadPlacementHitParticleSys(TiledObject.Tile.PlacementId, transform.gameObject);
                    SoundsPublic.PlaySound(transform.GetComponent<SoundsController>().HitSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true);
                }
            }
            else
            {
                int oldHp = Hp;
                if (TiledObject.Tile.DestroyLevel <= wa.DestroyLevel)
                {
                    OneTileData od = Structure.GetOneTileData(TiledObject.X, TiledObject.Y, Config.FloorIndex);
                    // A UsingChestConnId of int.MaxValue is treated as free, the same test
                    // SetChestInUsingNode uses; a null tile record also means no damage.
                    if (od != null && od.UsingChestConnId == int.MaxValue)
                    {
                        Hp -= getAttack(wa);
                    }
                    if (getAttack(wa) > 0 || TiledObject.Tile.SubType == TileSubType.DamageTestModel)
                    {
                        Config.ParticleManagerScript.LoadPlacementHitParticleSys(TiledObject.Tile.PlacementId, transform.gameObject, true);
                    }
                }
                else
                {
                    if (getAttack(wa) > 0 || TiledObject.Tile.SubType == TileSubType.DamageTestModel)
                    {
                        Config.ParticleManagerScript.LoadPlacementHitParticleSys(TiledObject.Tile.PlacementId, transform.gameObject);
                    }
                }
                // 武器损坏
                if (source != null && source.Weapon != null && KNetworkManager.IsLocalPlayer(source) && Weapon.IsMeleeWeapon(source.Weapon.Type))
                {
                    // Only the local player's melee weapon wears, with chance WeaponDecDurability
                    // per hit on a placement.
                    if (UnityEngine.Random.Range(0f, 1f) < source.Weapon.Master.WeaponDecDurability)
                    {
                        source.Weapon.Proto.DamageWhenAttack(source.Weapon.BagIndex);
                    }
                }
                // Stops the pending recover so the HP bar timer restarts from this hit in PlayHit.
                if (recover != null)
                {
                    StopCoroutine(recover);
                }
                // 爆炸的话要求冷却个0.3s，然后会不起作用
                if (isExploed)
                {
                    // Within 0.3 s of an earlier explosion hit, the attack's ToBuild, ToTree and
                    // ToWall are zeroed. HP was already reduced above, so in this call the zeroing
                    // changes only the getAttack checks that follow.
                    if (ImmuneExploed)
                    {
                        wa.ToBuild = 0;
                        wa.ToTree = 0;
                        wa.ToWall = 0;
                    }
                    else
                    {
                        ImmuneExploed = true;
                        Invoke("ResetImmuneExploed", 0.3f);
                        // An Explosive sets off its own blast here and returns before HP is
                        // written to the tile.
                        if (TiledObject.Tile.Type == TileType.Explosive)
                        {
                            GetComponent<Explosive>().StopExploedCountdown();
                            GetComponent<Explosive>().CreatCurPlacementExploed();
                            return;
                        }
                        else if (TiledObject.Tile.Type == TileType.TrapItem11 || TiledObject.Tile.Type == TileType.TrapItem11Ex)
                        {
                            //解除陷阱
                            if (CurTrap != null)
                            {
                                CurTrap.GetComponent<Trap11Base>().ExploedHit();
                            }
                            // Trap items hit by an explosion are removed from structure data and
                            // the map outright, and the hit ends here.
                            Structure.SetPlacementData(TiledObject.X, TiledObject.Y, 0, int.MaxValue);
                            Config.TiledMap.SetPlacement(TiledObject.X, TiledObject.Y, Tile.Empty, int.MaxValue);
                            return;
                        }
                    }
                }
                // 耐久度逻辑
                bool hasDropAuthority = true;
                // Only in multiplayer and only on a killing blow: without drop authority the
                // previous HP, which is above zero, is restored, so from Hit PlacementDie is
                // reached only with authority.
                if (Hp <= 0 && KNetworkManager.IsMultiple())
                {
                    // 被主角攻击时，只有主角有权获得物资
                    if (source != null)
                    {
                        hasDropAuthority = source.hasAuthority;
                    }
                    // 被其它角色攻击时，最近角色获得物资
                    else
                    {
                        hasDropAuthority = PlayerSync.IsNeareastCharacter(transform.position.x, transform.position.y);
                    }
                    // 没有掉落权限的连接收到销毁信号后，耐久度表现为 1
                    if (!hasDropAuthority)
                    {
                        Hp = oldHp;
                    }
                }
                // HP is written back to the tile so a later setup reads the damaged value.
                TiledObject.Tile.Hp = Hp;
                HpValue.fillAmount = (float)Hp / MaxHp;
                // Placement id 7305 forwards surviving hits to the Tent component on its children.
                if (Hp > 0 && TiledObject.Tile.PlacementId == 7305)
                {
                    TiledObject.GetComponentInChildren<Tent>().OnHit();
                }
                if (Hp <= 0)
                {
                    PlacementDie(source, hasDropAuthority);
                }
                else
                {
                    // Hit feedback needs damage above zero, except for two weapon ids that get it
                    // anyway; PlayHit's animation also needs the destroy level to be high enough.
                    if (getAttack(wa) > 0)
                    {
                        PlayHit(TiledObject.Tile.DestroyLevel <= wa.DestroyLevel);
                    }
                    else if (source != null && source.Weapon != null)
                    {
                        // 此段代码可以处理掉 火焰叉未达到破坏等级是无法摧毁摆件的问题
                        if (source.Weapon.WeaponId == 6008 || source.Weapon.WeaponId == 6108)
                        {
                            PlayHit(TiledObject.Tile.DestroyLevel <= wa.DestroyLevel);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Invoked 0.3 s after an explosion hit to end the immunity window.
        /// </summary>
        void ResetImmuneExploed()
        {
            ImmuneExploed = false;
        }

        /// <summary>
        /// Zeroes HP, clears hover if this placement holds it, stops explosive countdowns, clears
        /// stacked lift placements, resets the respawn bed if it was here and counts achievements.
        /// Only with drop authority are items dropped and the placement removed from data and map.
        /// </summary>
        public void PlacementDie(Character source,bool hasDropAuthority = true)
        {
            SoundsPublic.PlaySound(transform.GetComponent<SoundsController>().DieSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false);
            Hp = 0;
            transform.localScale = Vector3.one;
            if (MouseManager.LastMouseInPlacement == this)
            {
                OnMouseExit();
            }
            if (TiledObject.Tile.Type == TileType.Explosive)
            {
                GetComponent<Explosive>().StopExploedCountdown();
                Debug.Log("停止爆炸物计时");
            }
            else if (TiledObject.Tile.Type == TileType.Lift && Config.PlayerCharacter.CurFloor == 0)
            {
                // A lift broken on floor 0 also clears the same cell on floors Default1 down to 1;
                // Default1 of 2 clears floors 2 and 1.
                for (int i = TiledObject.Tile.Default1; i > 0; i--)
                {
                    Structure.SetPlacementData(TiledObject.X, TiledObject.Y, 0, i);
                    Config.TiledMap.SetPlacement(TiledObject.X, TiledObject.Y, Tile.Empty, i);
                }
            }
            // Breaking the bed set as respawn point sends respawn back to floor 0 and the born bed
            // and position.
            if (Config.FloorIndex == Config.PlayerCharacter.ReliveFloor && TiledObject.X == Config.PlayerCharacter.ReliveBedX && TiledObject.Y == Config.PlayerCharacter.ReliveBedY)
            {
                Config.PlayerCharacter.ReliveFloor = 0;
                Config.PlayerCharacter.ReliveBedX = Character.BornBedX;
                Config.PlayerCharacter.ReliveBedY = Character.BornBedY;
                Config.PlayerCharacter.RelivePosX = Character.BornX;
                Config.PlayerCharacter.RelivePosY = Character.BornY;
            }
            Keplerth.Achievement.SetAchievement(TiledObject.Tile.PlacementId, AchievementType.BreakPlacement, 1);
            // Two counters: one keyed by placement id, one by its configured type.
            Keplerth.Achievement.SetAchievement(DataBase.ConfigPlacement.getType(TiledObject.Tile.PlacementId), AchievementType.BreakPlacementType, 1);
            if (hasDropAuthority)
            {
                if (TiledObject.Tile.PlacementId == 7305)
                {
                    TiledObject.GetComponentInChildren<Tent>().PlacementDie();
                }
                DropItem(source);
                Structure.SetPlacementData(TiledObject.X, TiledObject.Y, 0, int.MaxValue);
                Config.TiledMap.SetPlacement(TiledObject.X, TiledObject.Y, Tile.Empty, int.MaxValue);
            }
        }
        /// <summary>
        /// Always drops once. Mines may drop again with chance MoreDropFromMine, and trees with
        /// MaxHp over 100 with chance MoreDropFromTree; bonus rolls need a source.
        /// </summary>
        private void DropItem(Character source)
        {
            Config.DropItems.PlacementDead(TiledObject.Tile, transform.position);
            if (source != null && IsMine(TiledObject.Tile.PlacementId))
            {
                var temp1 = TiledObject.X;
                var temp2 = TiledObject.Y;
                // IsPlayerChange is a bit set; a mine cell with the sacrifice bit gets no bonus
                // roll.
                if ((Structure.GetCurData(ref temp1, ref temp2, int.MaxValue).TileData(temp1, temp2).IsPlayerChange & (ushort)PlayerInfluence.IsInfluence_Sacrifice) == 0)
                {
                    if (UnityEngine.Random.Range(0f, 1f) < source.MoreDropFromMine)
                    {
                        Config.DropItems.PlacementDead(TiledObject.Tile, transform.position);
                    }
                }
            }
            else if (source != null && (TiledObject.Tile.SubType == TileSubType.Tree && MaxHp > 100 && UnityEngine.Random.Range(0f, 1f) < source.MoreDropFromTree))
            {
                Config.DropItems.PlacementDead(TiledObject.Tile, transform.position);
            }
        }
        /// <summary>
        /// Membership in MineList.
        /// </summary>
        public static bool IsMine(int placementId)
        {
            if (Array.IndexOf(MineList, placementId) < 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs RecoverInterval seconds after the last hit, reloading Hp from the tile and hiding
        /// the HP bar.
        /// </summary>
        private IEnumerator doRecover()
        {
            yield return new WaitForSeconds(RecoverInterval);
            Hp = TiledObject.Tile.Hp;
            HpBar.SetActive(false);
        }
        /// <summary>
        /// Plays the hit sound; when the weapon can destroy the tile, swaps the animator controller
        /// for OnHitAni and fires PlacementOnHit, so the regular animation stays replaced until
        /// SetAnimator runs again. Starts the recover timer each time.
        /// </summary>
        void PlayHit(bool isCanDestroy)
        {
            SoundsPublic.PlaySound(transform.GetComponent<SoundsController>().HitSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true);
            if (isCanDestroy)
            {
                var ani = GetComponent<Animator>();
                ani.enabled = true;
                ani.runtimeAnimatorController = OnHitAni;
                ani.SetTrigger("PlacementOnHit");
            }
            recover = StartCoroutine(doRecover());
        }

        /// <summary>
        /// Damage test models always take 0. Otherwise the wall, tree or build value is picked by
        /// SubType and scaled by attack type: TrueDamage1 by 1, TrueDamage2 by 10, anything else by
        /// 100, so ToBuild 3 on a normal attack gives 300.
        /// </summary>
        int getAttack(WeaponAttack attack)
        {
            if (TiledObject.Tile.SubType == TileSubType.DamageTestModel)
            {
                return 0;
            }
            // 真实伤害逻辑
            if (attack.AttackType == AttackBase.TrueDamage1)
            {
                if (TiledObject.Tile.SubType == TileSubType.Wall)
                {
                    return attack.ToWall;
                }
                else if (TiledObject.Tile.SubType == TileSubType.Tree)
                {
                    return attack.ToTree;
                }
                else
                {
                    return attack.ToBuild;
                }
            }
            else if (attack.AttackType == AttackBase.TrueDamage2)
            {
                if (TiledObject.Tile.SubType == TileSubType.Wall)
                {
                    return attack.ToWall * 10;
                }
                else if (TiledObject.Tile.SubType == TileSubType.Tree)
                {
                    return attack.ToTree * 10;
                }
                else
                {
                    return attack.ToBuild * 10;
                }
            }
            else // 其它直接转 100倍 伤害
            {
                if (TiledObject.Tile.SubType == TileSubType.Wall)
                {
                    return attack.ToWall * 100;
                }
                else if (TiledObject.Tile.SubType == TileSubType.Tree)
                {
                    return attack.ToTree * 100;
                }
                else
                {
                    return attack.ToBuild * 100;
                }
            }
        }
        #endregion
        #region 生长

        /// <summary>
        /// Catches up growth banked in GrowTime. Each pass rolls a stage time between min and max;
        /// if GrowTime covers it, the time is consumed and v moves to a random grow id. GrowTime
        /// 250 with a roll of 100 leaves 150; if the next stage rolls 180 the loop stops with 150
        /// kept. A changed id replaces the placement, then SetPlanGrowData starts the live timer.
        /// </summary>
        void SetDisplayGrow()
        {
            if (!IsPlant())
            {
                return;
            }
            int v = TiledObject.Tile.PlacementId;
            int tv;
            int[] gtArr = DataBase.ConfigPlacement.getGrowTime(v);
            if (gtArr[0] == 0) //一直存在，不变化
            {
                return;
            }
            while (TiledObject.Tile.GrowTime > 0)
            {
                gtArr = DataBase.ConfigPlacement.getGrowTime(v);
                if (gtArr[0] != 0)
                {
                    int min = gtArr[0];
                    int max = gtArr[1];
                    tv = Utility.UnityRange(min, max);
                    if (TiledObject.Tile.GrowTime >= tv)
                    {
                        TiledObject.Tile.GrowTime -= tv;
                        int[] tv1 = DataBase.ConfigPlacement.getGrowId(v);
                        v = tv1[Utility.UnityRange(0, tv1.Length)];
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            if (TiledObject.Tile.GrowTime < 0)
            {
                TiledObject.Tile.GrowTime = 0;
            }
            if (v != TiledObject.Tile.PlacementId)
            {
                DoGrow(v);
            }
            SetPlanGrowData();
        }
        /// <summary>
        /// Adds 1 to GrowTime every GrowInterval through SetGrowTime. On reaching needGrowTime the
        /// excess carries to the next stage and the plant grows; otherwise it reschedules while
        /// active. A needGrowTime of 0 ends the loop without ticking.
        /// </summary>
        IEnumerator doGrow()
        {
            yield return new WaitForSeconds(GrowInterval);
            if (needGrowTime != 0)
            {
                TiledObject.Tile.SetGrowTime(TiledObject.X, TiledObject.Y, TiledObject.Tile.GrowTime + 1);
                if (TiledObject.Tile.GrowTime >= needGrowTime)
                {
                    TiledObject.Tile.GrowTime -= (long)needGrowTime;
                    TiledObject.Tile.GrowTime = TiledObject.Tile.GrowTime > 0 ? TiledObject.Tile.GrowTime : 0;
                    Grow();
                    SetPlanGrowData();
                }
                else if (gameObject.activeSelf)
                {
                    StartCoroutine(doGrow());
                }
            }
        }

        /// <summary>
        /// Rolls a fresh needGrowTime between the stage's min and max and starts doGrow; non-plants
        /// and stages with min 0 keep needGrowTime at 0 and start nothing.
        /// </summary>
        public void SetPlanGrowData()
        {
            needGrowTime = 0;
            if (!IsPlant())
            {
                return;
            }
            int[] gtArr = DataBase.ConfigPlacement.getGrowTime(TiledObject.Tile.PlacementId);
            if (gtArr[0] != 0)
            {
                //没有数据，说明生长时间为0，是一个不会随着时间生长的生物
                if (needGrowTime == 0)
                {
                    int min = gtArr[0];
                    int max = gtArr[1];
                    needGrowTime = Utility.UnityRange(min, max);
                }
                if (gameObject.activeSelf)
                {
                    StartCoroutine(doGrow());
                }
            }
        }

        /// <summary>
        /// Picks one of the grow ids at random.
        /// </summary>
        public void Grow()
        {
            int[] tv = DataBase.ConfigPlacement.getGrowId(TiledObject.Tile.PlacementId);
            int v = tv[Utility.UnityRange(0, tv.Length)];
            DoGrow(v);
        }

        /// <summary>
        /// Stops this object's coroutines, then swaps the map placement and structure data to
        /// growId.
        /// </summary>
        void DoGrow(int growId)//长大后改变自身
        {
            StopAllCoroutines();
            Tile new_type = Tile.Tiles.GetThing((uint)growId);
            Config.TiledMap.SetPlacement(TiledObject.X, TiledObject.Y, new_type,int.MaxValue);
            Structure.SetPlacementData(TiledObject.X, TiledObject.Y, growId, int.MaxValue);
        }

        #endregion
        #region 光照

        /// <summary>
        /// 设置光照坐标
        /// </summary>
        public void SetLightPos()
        {
            // Does nothing without a LightArea.
            if (!LightArea)
            {
                return;
            }
            if (LightArea.activeSelf)               //使光照在bound之上
            {
                LightArea.transform.position = new Vector3(LightArea.transform.position.x, LightArea.transform.position.y, 150);
            }
        }

        public void CloseNormalAni()
        {
            GetComponent<Animator>().enabled = false;
            GetComponent<Animator>().runtimeAnimatorController = null;
        }

        /// <summary>
        /// Placement ids SnowballHitSnowman picks from at random.
        /// </summary>
        static int[] SnowmanList = new int[] { 3102, 3103, 3003, 3004 };
        /// <summary>
        /// 雪球击中
        /// </summary>
        public void SnowballHitSnowman()
        {
            // The chosen id replaces this placement on the map and in structure data.
            var PlacementIndex = SnowmanList[UnityEngine.Random.Range(0, SnowmanList.Length)];
            Tile new_type = Tile.Tiles.GetThing((uint)PlacementIndex);
            Config.TiledMap.SetPlacement(TiledObject.X, TiledObject.Y, new_type,int.MaxValue);
            Structure.SetPlacementData(TiledObject.X, TiledObject.Y, PlacementIndex, int.MaxValue);
        }

        /// <summary>
        /// 是否发出我们主机的光照
        /// </summary>
        public bool IsMineLight()
        {
            // True only for six placement ids and only while the player's MineLight setting is 1;
            // a missing player character gives false.
            var placementId = TiledObject.Tile.PlacementId;
            return Config.PlayerCharacter && ((placementId == 1005 || placementId == 1006 || placementId == 1007 || placementId == 1008 || placementId == 1012 || placementId == 1014) && Config.PlayerCharacter.PlayerInfo.MineLight == 1);
        }

        /// <summary>
        /// Runs on setup and whenever MineLight changes. Placements with a light color or a mine
        /// light show it, others close it; id 0 or no LightArea leaves the light as it is.
        /// </summary>
        public void IsHaveLight()
        {
            if (TiledObject.Tile.PlacementId > 0 && LightArea)
            {
                if (DataBase.ConfigPlacement.getLightColor(TiledObject.Tile.PlacementId) != "0" || IsMineLight())
                {
                    ShowLight();
                }
                else
                {
                    CloseLight();
                }
            }
        }

        /// <summary>
        /// A Range of 0 from the config becomes 1. LightArea and LightColor are scaled by Range;
        /// LightColor is moved to the configured offset and pushed to z 10000.
        /// </summary>
        private void ShowLight()
        {
            isLight = true;
            float Range = DataBase.ConfigPlacement.getLightRange(TiledObject.Tile.PlacementId);
            float[] v3 = DataBase.ConfigPlacement.getLightOffset(TiledObject.Tile.PlacementId);
            if (Range == 0)
                Range = 1;
            LightArea.GetComponent<MeshRenderer>().material = LightMaterialsList[DataBase.ConfigPlacement.getLightMaterial(TiledObject.Tile.PlacementId)];
            LightArea.SetActive(true);
            LightArea.transform.localScale = new Vector3(Range, Range, 1);
            if (LightColor != null)
            {
                string result = Regex.Replace(DataBase.ConfigPlacement.getLightColor(TiledObject.Tile.PlacementId), "[^0-9]+", "");
                float colorNumber = -5.0f;
                if (Int32.TryParse(result, out int k))
                {
                    colorNumber += (k * 0.01f);
                }
                else
                {
                    Debug.Log("提取光照色彩编号失败");
                }
                LightColor.SetActive(true);
                LightColor.transform.localPosition = new Vector2(v3[0], v3[1]);
                LightColor.transform.position = new Vector3(LightColor.transform.position.x, LightColor.transform.position.y, 10000);
                LightColor.transform.localScale = new Vector3(Range, Range, 1);
            }
            // Walls override the result: a mine light switches LightArea to MineLightObj without
            // the color sprite, sprite "18" hides both, other walls keep the color.
            if (TiledObject.Tile.Type == TileType.Wall)
            {
                if (IsMineLight())
                {
                    LightArea.GetComponent<MeshRenderer>().material = MineLightObj;
                    LightColor.SetActive(false);
                }
                else if ((TiledObject.Renderer.sprite).name == "18")
                {
                    LightArea.SetActive(false);
                    LightColor.SetActive(false);
                }
                else
                {
                    LightColor.SetActive(true);
                }
            }
            SetLightPos();
        }

        /// <summary>
        /// Hides both light objects; LightColor may be unassigned.
        /// </summary>
        private void CloseLight()
        {
            isLight = false;
            LightArea.SetActive(false);
            if (LightColor != null)
            {
                LightColor.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Shows InUsingNode while the tile's chest has a using connection, meaning any
        /// UsingChestConnId other than int.MaxValue.
        /// </summary>
        public void SetChestInUsingNode()
        {
            if (InUsingNode == null)
            {
                return;
            }
            OneTileData ot = Structure.GetOneTileData(TiledObject.X, TiledObject.Y, Config.FloorIndex);
            if (ot.UsingChestConnId == int.MaxValue)
            {
                InUsingNode.SetActive(false);
            }
            else
            {
                InUsingNode.SetActive(true);
            }
        }
    }
}
