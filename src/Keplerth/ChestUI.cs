/*
 * Drives a chest-style storage window whose header, background and usable slots depend on the
 * placement type it was opened for. Init hides and unrestricts every slot button and resolves the
 * placement id, either from the argument or from the tile last under the mouse. It then uses that
 * placement's first drop item for the header and chooses a background sprite and per-slot item
 * sub-type limits. Table stations also get armour, hand and shoe slots, a tear-down button and a
 * defence readout. OnPetChestUIOpen is a separate entry that fills the window from a given bag id
 * and title. Enabling hides the big bag's move button; disabling shows it again, hides the item
 * short info and sends bag data to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class ChestUI : BaseBag
    {
        public Image ItemImg;
        public Text ItemText;
        public Image ButtonBackImg;
        public Sprite[] btnBackImgs;
        /// <summary>
        /// Awake finds this object by its scene path, and OnEnable and OnDisable toggle it. It must
        /// therefore exist in the scene when this window wakes.
        /// </summary>
        GameObject bigBagMoveButton;
        public GameObject[] BtnList;
        public GameObject BtnTearDown;

        public Text DefanceText;
        public GameObject DefanceNode;

        public GameObject SeldarioChestTipsNode;
        public Text SeldarioChestTipsText;

        void Awake()
        {
            bigBagMoveButton = GameObject.Find("GlobalUI/Bag/BigBag/MoveButton");
        }

        void OnEnable()
        {
            bigBagMoveButton.SetActive(false);
            if(SeldarioChestTipsNode != null)
            {
                SeldarioChestTipsNode.SetActive(false);
            }
        }

        void OnDisable()
        {
            SendDataToServer();
            bigBagMoveButton.SetActive(true);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public override void Init(int placementId = 0)
        {
            // This is cleared on every Init so a previous placement's restriction does not carry
            // over. The switch below sets it again for the restricted types.
            IsItemSubTypeCheck = false;
            if (BtnTearDown != null)
            {
                BtnTearDown.SetActive(false);
            }
            if (DefanceNode != null)
            {
                DefanceNode.SetActive(false);
            }
            // Every slot button starts hidden with no sub-type limit. The branches below re-enable
            // and restrict only the slots this placement uses.
            foreach (GameObject item in BtnList)
            {
                item.SetActive(false);
                item.GetComponent<BagItem>().LimitItemSubTypeList = null;
            }

            int placementIdRet;
            // A zero argument means the tile last under the mouse is used. An explicit id bypasses
            // the mouse state.
            if (placementId == 0)
            {
                placementIdRet = MouseManager.LastMouseInPlacement.TiledObject.Tile.PlacementId;
            }
            else
            {
                placementIdRet = placementId;
            }
            // Only the first drop item of the placement is read, and it supplies the header icon
            // and name.
            DataBase.ConfigItem configItem = DataBase.ConfigItem.get(DataBase.ConfigPlacement.getDropItem(placementIdRet)[0]);
            if (ItemImg != null)
            {
                ItemImg.sprite = CustomResources.Load<Sprite>(configItem.DropTexture);
                int type = 0;
                int placementType = DataBase.ConfigPlacement.getType(placementIdRet);
                // The sprite index is 0 for plain chests and 3 for cocoon chests. Ice chests,
                // CoooHome1 and table stations use 1 and also limit slot 0 to armour. Any other
                // type falls to 2.
                switch (placementType)
                {
                    case (int)TileType.Chest:
                        type = 0;
                        break;
                    case (int)TileType.IceChest:
                    case (int)TileType.CoooHome1:
                    case (int)TileType.TableStation:
                        type = 1;
                        IsItemSubTypeCheck = true;
                        BtnList[0].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.Armour };
                        break;
                    case (int)TileType.CoocoonChest:
                        type = 3;
                        break;
                    default:
                        type = 2;
                        break;
                }
                ButtonBackImg.sprite = btnBackImgs[type];

                // Table stations show three slots, limited to armour, hand and shoes, and use
                // sprites 4 and 5 for the second and third slots. btnBackImgs therefore needs at
                // least six entries.
                if (placementType == (int)TileType.TableStation)
                {
                    BtnList[0].SetActive(true);
                    BtnList[1].SetActive(true);
                    BtnList[2].SetActive(true);
                    BtnList[0].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.Armour };
                    BtnList[1].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.Hand };
                    BtnList[2].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.Shoes };
                    BtnTearDown.SetActive(true);
                    DefanceNode.SetActive(true);
                    BtnList[1].GetComponent<Image>().sprite = btnBackImgs[4];
                    BtnList[2].GetComponent<Image>().sprite = btnBackImgs[5];
                    BtnTearDown.GetComponent<CustomTip>().Content = Config.GetLangText("UIElevator2");
                    DefanceNode.GetComponent<CustomTip>().Content = Config.GetLangText("UIGameInfo3");
                    UpdateDefence();
                    
                }
                else
                {
                    // Other placements show only slot 0. Slots 1 and 2 stay hidden with a None
                    // sub-type limit.
                    BtnList[0].SetActive(true);
                    BtnList[1].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.None };
                    BtnList[2].GetComponent<BagItem>().LimitItemSubTypeList = new ItemSubType[1] { ItemSubType.None };
                }
            }
            ItemText.text = Config.GetLangText(configItem.Name);
        }

        public void UpdateDefence() 
        {
            // The defence shown is that of the table GlobalDataMgr currently tracks. The
            // null-conditional passes null when no table is set.
            DefanceText.text = DamageTestModel.GetDefence(Config.GlobalDataMgr.CurTable?.TiledObject).ToString();
        }

        public void OnPetChestUIOpen(int id, string name)
        {
            // This window is registered as the open bag and Id is switched before filling, so the
            // slots are read from the pet chest's bag.
            CurOpenBag = this;
            Id = id;
            InitPetChestInfo(name);
        }

        public virtual void InitPetChestInfo(string name)
        {
            // Every slot index below MaxBagCount is filled from the bag. A bag Id of 0 also gets
            // the trash slot.
            for (int i = 0; i < MaxBagCount; i++)
            {
                AddItemToBag(i);
            }
            if (Id == 0)
            {
                AddTheTrashItem();
            }

            ItemText.text = name;
        }

        public void OnClickClose()
        {
            UIManager.CloseChest();
            // Closing returns the input state to the big bag being open.
            MouseManager.UiState = UIState.BigBagUIOpen;
        }

        public void UpdateFeed()
        {
            // The refresh only happens while the window is active. Slot 0 is located by its name
            // under buttonPath.
            if (gameObject.activeSelf)
            {
                GameObject.Find(buttonPath + "Button (0)").GetComponent<BagItem>().UpdateInfo();
            }
        }

        public void TearDownDamageTestModel()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            // Destroys the currently tracked table placement, if one is set, before closing all
            // UI.
            Config.GlobalDataMgr.CurTable?.PlacementDie(null, true);
            UIManager.CloseAllUI();
        }

        // Mirror Component
        void MirrorProcessed()
        { }
#pragma warning restore 1591
    }
}
