/*
 * Keeps a placed structure's visuals in step with what its storage bag holds. DoSetChangeImage is
 * the entry point. It finds the chest id, works out an on/off state from which bag keys are
 * filled, and stores it through SetStateSwtich. It then calls a loader chosen by tile type, which
 * swaps the animator controller or the main sprite. A second pass shows item icons on the
 * Ornaments and Ornaments2 child objects for types that MouseManager.IsCanOpenPlacement accepts,
 * and hides them for other types. The loaders read Tile.StateSwtich, so they must run after the
 * state has been set.
 */
using Keplerth;
namespace Quavora
{
    using DataBase;
    using UnityEngine;
    using static Config;


    public class ChangeImage : MonoBehaviour {


        /// <summary>
        /// Animator controller path read from ConfigPlacement for this placement. LoadAni uses it
        /// while the tile state is off.
        /// </summary>
        public string normalAniPath;

        /// <summary>
        /// Always normalAniPath with "Heating" appended. LoadAni uses it while the tile state is
        /// on.
        /// </summary>
        public string haveItemAniPath;

        /// <summary>
        /// Prefix for feeding trough sprites. LoadFeedingtroughImage appends the direction and -1
        /// or -2, so direction 2 holding meat loads Craft/FeedingTrough/wood/2-1.
        /// </summary>
        public string feedImgPath = "Craft/FeedingTrough/wood/";



        /// <summary>
        /// Child renderer for the single item icon. Every overlay loader hides it first through
        /// UnShowOrnaments and shows it again only when there is something to draw.
        /// </summary>
        public GameObject Ornaments;

        /// <summary>
        /// Second overlay, used by LoadModelImage for the hat image. UnShowOrnaments checks it
        /// before use, so it may be left unassigned on objects that never draw a model.
        /// </summary>
        public GameObject Ornaments2;

        /// <summary>
        /// Material for the plant shown in a flowerpot. Every other overlay uses ItemIcon.
        /// </summary>
        public Material PlantImg;

        public Material ItemIcon;

        void Start() {
        }

        public void LoadAniPath(int placementId) {
            normalAniPath = ConfigPlacement.getAnimation(placementId);
            // A config value of "0" means no animation is set. The method then returns early and
            // leaves both path fields as they were.
            if (normalAniPath == "0") {
                Debug.Log("动态图片没配置");
                return;
            }
            haveItemAniPath = normalAniPath + "Heating";
        }

        //------------------------------------------------------------------结构体图片修改
        /// <summary>
        /// 改变图片的入口
        /// </summary>
        public void SetChangeImage() {
            // Passes the default chest id of 0, so DoSetChangeImage reads the id stored on the
            // tile.
            DoSetChangeImage();
        }

        /// <summary>
        /// 改变图片的入口
        /// </summary>
        public void DoSetChangeImage(int chestId = 0) {
            TiledObject obj = this.transform.GetComponent<TiledObject>();

            // A chestId of 0 means "use the tile's stored id". A non-zero argument is written onto
            // the tile, so later calls without an id find the same bag.
            if (chestId == 0) {
                chestId = obj.Tile.ChestId;
            } else {
                obj.Tile.ChestId = chestId;
            }

            // 是否是动态的
            if (obj.Tile.Type == TileType.Compfire) {
                // 改变动态图片
                obj.Tile.SetStateSwtich(obj.X, obj.Y, BaseBag.GetBagItems(chestId).Count == 0 ? false : true, 1, int.MaxValue);
                // LoadAni must come after SetStateSwtich because it reads StateSwtich to choose
                // the controller. A campfire whose bag has any entry gets the Heating controller,
                // and an empty bag gets the normal one.
                LoadAni(obj.Tile.PlacementId);
            }
            else if(obj.Tile.Type == TileType.Furnace) {
                // A furnace counts as active only when bag key 0 or key 100 is present. Items
                // under other keys leave it off. The trailing 1 and int.MaxValue are the same in
                // every branch here.
                obj.Tile.SetStateSwtich(obj.X, obj.Y,
                    BaseBag.GetBagItems(chestId).ContainsKey(0) ||
                    BaseBag.GetBagItems(chestId).ContainsKey(100) ? true : false, 1, int.MaxValue);
                LoadFurnaceImage(obj.Tile.PlacementId);
            }
            else if(obj.Tile.Type == TileType.FoodTable) {
                // A food table is active when key 0, 1, 2 or 100 holds an item. Its sprite also
                // depends on Direction, so it uses the directional loader.
                obj.Tile.SetStateSwtich(obj.X, obj.Y,
                    BaseBag.GetBagItems(chestId).ContainsKey(0) ||
                    BaseBag.GetBagItems(chestId).ContainsKey(1) ||
                    BaseBag.GetBagItems(chestId).ContainsKey(2) ||
                    BaseBag.GetBagItems(chestId).ContainsKey(100) ? true : false, 1, int.MaxValue);
                LoadMutipleDirectorImage(obj.Tile.PlacementId, obj.Tile.Direction);
            }
            else if(obj.Tile.Type == TileType.BeeHive) {
                // A beehive turns on only when key 100 holds at least MaxNectarCount items, read
                // from the TilePlacement on the same object. With a maximum of 5, a count of 4
                // stays off and 5 turns it on.
                bool isCookd = false;
                if (BaseBag.GetBagItems(chestId).ContainsKey(100)) {
                    int hiveNecCident = transform.GetComponent<TilePlacement>().MaxNectarCount;
                    
                    if(BaseBag.GetBagItems(chestId)[100].count >= hiveNecCident) {
                        isCookd = true;
                    }
                }

                obj.Tile.SetStateSwtich(
                    obj.X, obj.Y,
                    BaseBag.GetBagItems(chestId).ContainsKey(100) && isCookd ? true : false, 1, int.MaxValue);
                LoadFurnaceImage(obj.Tile.PlacementId);
            }

            // 是否要设置装饰
            if (MouseManager.IsCanOpenPlacement(obj.Tile.Type)) {
                // 如果是花盆
                if (obj.Tile.Type == TileType.Flowerpot) {
                    LoadFlowerpotImage(chestId);
                }
                // 如果是盔甲架
                else if (obj.Tile.Type == TileType.Model) {
                    LoadModelImage(chestId);
                }
                else if (obj.Tile.Type == TileType.ShopModel) {
                    LoadModelImage(chestId);
                }
                else if (obj.Tile.Type == TileType.DamageTestModel) {
                    LoadModelImage(chestId);
                }
                //宠物食盆
                else if (obj.Tile.Type == TileType.Feedingtrough) {
                    LoadFeedingtroughImage(chestId);
                }
                else if (TilePlacement.IsRandomTable(obj.Tile.Type)) {
                    // Random tables and ordinary tables both show the item at key 0. They differ
                    // only in the icon's offset and scale.
                    RandomTableImg(obj.Tile.Type, chestId);
                }
                else {
                    LoadTableImg(obj.Tile.Type, chestId);
                }
            }
            else {
                // Types that cannot be opened get no overlay, so any icon left from an earlier
                // state is hidden.
                UnShowOrnaments();
            }
        }

        /// <summary>
        /// Reloads both paths from config on each call, then picks a controller from the state set
        /// earlier. If the config has no animation, the paths stored from the previous call are
        /// used.
        /// </summary>
        public void LoadAni(int placementId) {
            LoadAniPath(placementId);

            if (this.transform.GetComponent<TiledObject>().Tile.StateSwtich == true) {
                transform.GetComponent<TilePlacement>().ani.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(haveItemAniPath);
            }
            else {
                transform.GetComponent<TilePlacement>().ani.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(normalAniPath);
            }
        }

        /// <summary>
        /// Shows the item at bag key 0 as an icon 0.25 units up at 0.8 scale. A chest id of 0, or
        /// nothing at key 0, leaves the overlay hidden.
        /// </summary>
        public void RandomTableImg(TileType type, int chestId) {
            UnShowOrnaments();
            if (chestId != 0) {
                if (BaseBag.GetBagItems(chestId).TryGetValue(0, out var data)) {
                    var spr = Ornaments.GetComponent<SpriteRenderer>();
                    spr.sprite = data.Icon();
                    spr.material = ItemIcon;
                    Ornaments.transform.localPosition = new Vector3(0, 0.25f, 1.99999f);
                    Ornaments.transform.localScale = new Vector3(0.8f, 0.8f);
                    Ornaments.SetActive(true);
                }
            }
        }

        public void LoadTableImg(TileType type, int chestId) {
            UnShowOrnaments();
            if (chestId != 0) {
                if (BaseBag.GetBagItems(chestId).TryGetValue(0, out var data)) {
                    var spr = Ornaments.GetComponent<SpriteRenderer>();
                    spr.sprite = data.Icon();
                    spr.material = ItemIcon;
                    // Long tables place the icon lower, at 0.11 instead of 0.2, as decided by
                    // Tiles.IsLongTable.
                    if (Tiles.IsLongTable(type)) {
                        Ornaments.transform.localPosition = new Vector3(0, 0.11f, 1.99999f);
                    }
                    else {
                        Ornaments.transform.localPosition = new Vector3(0, 0.2f, 1.99999f);
                    }

                    Ornaments.transform.localScale = new Vector3(0.9f, 0.9f);
                    Ornaments.SetActive(true);
                }
            }
        }

        public void UnShowOrnaments() {
            Ornaments.SetActive(false);
            if (Ornaments2) {
                Ornaments2.SetActive(false);
            }
        }

        /// <summary>
        /// 喂食槽图片
        /// </summary>
        public void LoadFeedingtroughImage(int chestId) {
            UnShowOrnaments();
            int direction = transform.GetComponent<TiledObject>().Tile.Direction;
            if (chestId != 0) {
                if (BaseBag.GetBagItems(chestId).TryGetValue(0, out var data)) {
                    // The sprite depends on the food category of the item at key 0. A subType
                    // listed in meatSubTypes gives the -1 image, and one in vegetarianSubTypes
                    // gives -2. Meat is checked first. Any other item leaves the trough looking
                    // empty.
                    if (ItemData.meatSubTypes.IndexOf(data.subType) >= 0) {
                        string name = feedImgPath + direction + "-1";
                        var spr = Ornaments.GetComponent<SpriteRenderer>();
                        spr.sprite = CustomResources.Load<Sprite>(name);
                        spr.material = ItemIcon;
                        Ornaments.transform.localPosition = new Vector3(0, 0, 1.99999f);
                        Ornaments.SetActive(true);
                    }
                    else if (ItemData.vegetarianSubTypes.IndexOf(data.subType) >= 0) {
                        string name = feedImgPath + direction + "-2";
                        var spr = Ornaments.GetComponent<SpriteRenderer>();
                        spr.sprite = CustomResources.Load<Sprite>(name);
                        spr.material = ItemIcon;
                        Ornaments.transform.localPosition = new Vector3(0, 0, 1.99999f);
                        Ornaments.SetActive(true);
                    }
                }
            }
        }

        ///盔甲架图片
        public void LoadModelImage(int chestId) {
            UnShowOrnaments();
            var tObj = transform.GetComponent<TiledObject>();
            if (chestId != 0) {
                // Only an item at key 0 with subType 16 is drawn. Its armour image goes on
                // Ornaments and its hat image on Ornaments2, both chosen by the tile's Direction.
                if (BaseBag.GetBagItems(chestId).TryGetValue(0, out var data) && data.subType == 16) {
                    var spr = Ornaments.GetComponent<SpriteRenderer>();
                    spr.sprite = data.ModelArmourImg(tObj.Tile.Direction);
                    spr.material = ItemIcon;
                    Ornaments.transform.localPosition = new Vector3(0f, -0.06f, 1.99999f);
                    Ornaments.transform.localScale = Vector3.one;
                    Ornaments.SetActive(true);
                    var spr2 = Ornaments2.GetComponent<SpriteRenderer>();
                    spr2.sprite = data.ModelHatImg(tObj.Tile.Direction);
                    spr2.material = ItemIcon;
                    // The hat uses z 1.99998 while the armour uses 1.99999, so the two overlays
                    // never share the same depth.
                    Ornaments2.transform.localPosition = new Vector3(0f, -0.06f, 1.99998f);
                    Ornaments2.transform.localScale = Vector3.one;
                    Ornaments2.SetActive(true);
                }
            }
            // Damage-test models also re-equip their creature from the bag and refresh the defence
            // shown in the small chest UI if that UI is open. This runs even when chestId is 0, in
            // which case LoadDamageTestModelEquip returns at once.
            if (tObj.Tile.Type == TileType.DamageTestModel) {
                DamageTestModel.LoadDamageTestModelEquip(tObj, chestId);
                if (GlobalDataMgr.smallChestUI.activeSelf) {
                    GlobalDataMgr.smallChestUI.GetComponent<ChestUI>().UpdateDefence();
                }
            }
        }

        /// <summary>
        /// 花盆图片
        /// </summary>
        public void LoadFlowerpotImage(int chestId) {
            UnShowOrnaments();
            if (chestId != 0) {
                if (BaseBag.GetBagItems(chestId).TryGetValue(0, out var data)) {
                    // Only subTypes 43 and 48 appear in the pot. Any other item at key 0 leaves it
                    // bare.
                    if (data.subType == 43 || data.subType == 48) {
                        var spr = Ornaments.GetComponent<SpriteRenderer>();
                        spr.sprite = data.PlacementImg();
                        spr.material = PlantImg;
                        Ornaments.transform.localPosition = new Vector3(0, 0.05f, 1.99999f);
                        Ornaments.transform.localScale = Vector3.one;
                        Ornaments.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// 一维图片
        /// </summary>
        /// <param name="placementId"></param>
        public void LoadFurnaceImage(int placementId) {
            // The sprite path is the configured texture path, with -1 appended while the state is
            // on. A texture path P therefore loads P when off and P-1 when on.
            var resources = ConfigPlacement.getTexture(placementId);
            string name = resources;
            if (this.transform.GetComponent<TiledObject>().Tile.StateSwtich == true) {
                name = name + "-1";
                transform.GetComponent<TilePlacement>().TiledObject.Renderer.sprite = CustomResources.Load<Sprite>(name);
            }
            else {
                transform.GetComponent<TilePlacement>().TiledObject.Renderer.sprite = CustomResources.Load<Sprite>(name);
            }
        }

        /// <summary>
        /// 二维图片
        /// </summary>
        /// <param name="placementId"></param>
        /// <param name="director"></param>
        public void LoadMutipleDirectorImage(int placementId, int director) {
            var resources = ConfigPlacement.getTexture(placementId);
            // Directional variant of the same rule: texture path, slash, direction, and then -1
            // while active. Direction 3 in the on state loads texture/3-1.
            string name = resources + "/" + director;
            if (this.transform.GetComponent<TiledObject>().Tile.StateSwtich == true) {
                name = name + "-1";
                transform.GetComponent<TilePlacement>().TiledObject.Renderer.sprite = CustomResources.Load<Sprite>(name);
            }
            else {
                transform.GetComponent<TilePlacement>().TiledObject.Renderer.sprite = CustomResources.Load<Sprite>(name);
            }
        }
    }


}
