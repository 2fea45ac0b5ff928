/*
 * Elevator window for a placed lift: it lists floor buttons and lets the player travel to an
 * opened floor, pay materials to open higher floors, or tear the lift down. The opened height is
 * the tile's Default1 structure value. It is read directly when playing alone or as server,
 * otherwise through a network query answered in QueryOpenFloorCallBack. Only one of three panels
 * (floor select, build, teardown confirm) is visible at a time. OpenUI stores the TilePlacement
 * before activating the object, because OnEnable reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class SimpleLift : MonoBehaviour
    {
        public GameObject SelectFloorPanel;
      
        public GameObject BuildPanel;

        public GameObject ConfirmPanel;


        public Button TeardownButton;


        public List<SimpleLiftFloor> FloorButtonList;

        public CustomTip tip;


        public GameObject BuildButton;

        public Text BuildDescText;

        public Text BuildText;

        public GameObject BackButton;

        public Text BackText;

        public List<SimpleLiftCost> CostItemList;

        public Text TeardownText;

        public GameObject YesButton;

        public Text YesText;

        public GameObject NoButton;

        public Text NoText;

        private TilePlacement TilePlacement;
        private int costBuildFloor;
        /// <summary>
        /// Highest floor already opened at this lift; on a networked client it stays 0 until the
        /// query reply arrives.
        /// </summary>
        private int curOpenFloor;
        /// <summary>
        /// Required count per material index (0-3) for the floor range shown in the build panel;
        /// ClickBuildBtn pays from it.
        /// </summary>
        private Dictionary<int, int> costNumDic;

        public Color[] colors;

        private Vector3 teleportPos;
        private int teleportFloor;
        /// <summary>
        /// Material item ids, indexed by the first column of costIndexNum.
        /// </summary>
        private int[] costIds = new int[] { 9011, 9012, 9013, 9014 };
        /// <summary>
        /// One row per floor 0-19, giving the material index and count needed to open that floor.
        /// Opening a range sums its rows; for example, floors 3 to 6 need 4+5 = 9 of index 0 and
        /// 3+3 = 6 of index 1.
        /// </summary>
        private int[,] costIndexNum = new int[,]
        {
            { 0, 0},
            { 0, 0},
            { 0, 4},
            { 0, 4},
            { 0, 5},
            { 1, 3},
            { 1, 3},
            { 1, 4},
            { 1, 4},
            { 1, 5},
            { 2, 3},
            { 2, 3},
            { 2, 4},
            { 2, 4},
            { 2, 5},
            { 3, 3},
            { 3, 3},
            { 3, 4},
            { 3, 4},
            { 3, 5},
        };

        private void OnEnable()
        {
            BuildText.text = Config.GetLangText("UIElevator1");
            TeardownText.text = Config.GetLangText("UIElevator3");
            tip.Content = Config.GetLangText("UIElevator2");
            BackText.text = Config.GetLangText("UIStartGame8");
            YesText.text = Config.GetLangText("UIStartGame11");
            NoText.text = Config.GetLangText("UIStartGame12");

            // Resets the height before it is read, so a networked client shows only floor 0 as
            // opened until the reply arrives.
            curOpenFloor = 0;
            ShowSelectFloorPanel();

        }

        public void OnDisable()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public void OpenUI(TilePlacement _TilePlacement)
        {
            TilePlacement = _TilePlacement;
            UIManager.CloseAllUI();
            MouseManager.UiState = UIState.LiftUIOpen;
            gameObject.SetActive(true);
        }

        private void ShowSelectFloorPanel()
        {
            SelectFloorPanel.SetActive(true);
            BuildPanel.SetActive(false);
            ConfirmPanel.SetActive(false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);

             // Teardown is offered only when the player is on floor 0, and the tip switches
             // between two texts to match.
             TeardownButton.interactable = Config.PlayerCharacter.CurFloor == 0;
            tip.Content = Config.PlayerCharacter.CurFloor == 0 ? Config.GetLangText("UIElevator2") : Config.GetLangText("UIElevator4");

            int X = TilePlacement.TiledObject.X;
            int Y = TilePlacement.TiledObject.Y;
            if (!KNetworkManager.IsMultiple() || Mirror.NetworkServer.active)
            {
                // GetCurData takes X and Y by reference and TileData is read with the values it
                // leaves, so copies of the tile position are passed.
                var data = Structure.GetCurData(ref X, ref Y);
                curOpenFloor = data.TileData(X, Y).Default1;
            }
            else
            {
                // The buttons drawn below still use the old height; QueryOpenFloorCallBack redraws
                // them when the reply comes.
                Config.Messages.CmdSimpleLiftQuery(X, Y);
            }

            for (int i = 0; i < FloorButtonList.Count; i++)
            {
                FloorButtonList[i].Show(i, curOpenFloor, this);
            }
        }

        public void QueryOpenFloorCallBack(int _openFloor)
        {
            curOpenFloor = _openFloor;
            for (int i = 0; i < FloorButtonList.Count; i++)
            {
                FloorButtonList[i].Show(i, curOpenFloor, this);
            }
        }

        private void ShowBuildPanel(int buttonFloor, int maxOpenFloor)
        {
            SelectFloorPanel.SetActive(false);
            BuildPanel.SetActive(true);
            ConfirmPanel.SetActive(false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);

            costBuildFloor = buttonFloor;
            costNumDic = new Dictionary<int, int>();
            Button BtnBuild;
            for (int floor = maxOpenFloor + 1; floor <= buttonFloor; floor++)
            {
                int index = costIndexNum[floor, 0];
                int num = costIndexNum[floor, 1];
                if (!costNumDic.ContainsKey(index))
                {
                    costNumDic[index] = num;
                }
                else
                {
                    costNumDic[index] += num;
                }
            }
            BuildDescText.text = SimpleLiftFloor.GetBuildTipStr(buttonFloor, maxOpenFloor);
            BtnBuild = BuildButton.GetComponent<Button>();
            BtnBuild.interactable = true;
            BuildText.color = colors[1];


            // Only four material slots exist, and each is shown when its summed count is non-zero.
            // needNum holds the count in bag 0 and hasNum the required amount, and Build is
            // disabled as soon as any material is short.
            for (int i = 0; i < 4; i++)
            {
                if (!costNumDic.ContainsKey(i) || costNumDic[i] == 0)
                {
                    CostItemList[i].gameObject.SetActive(false);
                }
                else
                {
                    CostItemList[i].gameObject.SetActive(true);
                    int itemId = costIds[i];
                    int hasNum = costNumDic[i];
                    int needNum = BaseBag.GetItemCountSum(0, itemId);
                    CostItemList[i].ShowCost(itemId, needNum, hasNum);
                    if (needNum < hasNum)
                    {
                        BtnBuild.interactable = false;
                        BuildText.color = colors[0];
                    }
                }
            }
        }

        private void ShowTeardownPanel()
        {
            SelectFloorPanel.SetActive(false);
            BuildPanel.SetActive(false);
            ConfirmPanel.SetActive(true);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public void ClickGoto(int buttonFloor, int maxOpenFloor)
        {
            // Does nothing for the floor the player is already on and for floors not yet opened.
            if ((Config.PlayerCharacter.CurFloor == buttonFloor) || (buttonFloor > maxOpenFloor))
            {
                return;
            }
            CloseUI();
            Config.MouseManagerScript.FakeLoadingUI.GetComponent<FakeLoading>().StartFakeLoading(1f, "Loading...");
            // Tile coordinates are halved plus 0.25 to get the position; for example, tile (10, 6)
            // gives (5.25, 3.25), keeping the player's z.
            float x = TilePlacement.TiledObject.X / 2f + 0.25f;
            float y = TilePlacement.TiledObject.Y / 2f + 0.25f;
            teleportPos = new Vector3(x, y, Config.PlayerCharacter.transform.position.z);
            teleportFloor = buttonFloor;
            // The target is kept in fields because Teleport runs by name 0.4 s later, after the
            // fake loading screen has started.
            base.Invoke("Teleport", 0.4f);
        }

        private void Teleport()
        {
            Config.PlayerObj.GetComponent<PlayerController>().SetPlayerPosFar(teleportPos, teleportFloor);
        }

        public void ClickBuild(int buttonFloor, int maxOpenFloor)
        {
            if (buttonFloor <= maxOpenFloor)
            {
                return;
            }
            ShowBuildPanel(buttonFloor
                , maxOpenFloor);
        }

      

        public void ClickTeardownBtn()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            ShowTeardownPanel();
        }

        public void CloseUI()
        {
            MouseManager.UiState = UIState.None;
            Config.SoundsPublicScript.ButtonClick.Play();
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Highlights every unopened floor from the first locked one up to the hovered one, which
        /// is the range a build would open.
        /// </summary>
        public void MouseIn(int buttonFloor, int maxOpenFloor)
        {
            if (buttonFloor <= maxOpenFloor)
            {
                return;
            }
            for (int floor = maxOpenFloor + 1; floor <= buttonFloor; floor++)
            {
                FloorButtonList[floor].Select();
            }
        }

        /// <summary>
        /// Clears the same range that MouseIn highlighted.
        /// </summary>
        public void MouseOut(int buttonFloor, int maxOpenFloor)
        {
            if (buttonFloor <= maxOpenFloor)
            {
                return;
            }
            for (int floor = maxOpenFloor + 1; floor <= buttonFloor; floor++)
            {
                FloorButtonList[floor].UnSelect();
            }
        }

        /// <summary>
        /// Stores toFloor as the lift's opened height at (X, Y) and places 3372 on each newly
        /// opened floor. On the floor above the new top, it clears a placement of type 22 with
        /// FurnitureDirector 2 at that spot. That check is made only while toFloor + 1 is at most
        /// 19.
        /// </summary>
        public static void OpenSimpleLiftFloors(int X, int Y, int fromFloor, int toFloor)
        {
            Structure.SetData(X, Y, toFloor, StructureType.Default1, 0);
            for (int floor = fromFloor + 1; floor <= toFloor; floor++)
            {
                Structure.SetPlacementData(X, Y, 3372, floor);
            }
            if (toFloor < 19)
            {
                int x = X;
                int y = Y;
                StructureArea data = Structure.GetCurData(ref x, ref y, toFloor + 1);
                int placement = data.TileData(x, y).Placement;
                int furnitureDirector = data.TileData(x, y).FurnitureDirector;
                if (placement > 0 && furnitureDirector == 2 && DataBase.ConfigPlacement.getType(placement) == 22)
                {
                    Structure.SetPlacementData(X, Y, 0, toFloor + 1);
                }
            }
        }

        /// <summary>
        /// Depends on costNumDic and costBuildFloor from ShowBuildPanel. It pays each material from
        /// bag 0, opens floors from curOpenFloor up to costBuildFloor, then redraws the select
        /// panel, which re-reads the new height.
        /// </summary>
        public void ClickBuildBtn()
        {

            foreach (KeyValuePair<int, int> pair in costNumDic)
            {
                if (pair.Value > 0)
                {
                    BaseBag.DeleteItemByCount(0, costIds[pair.Key], pair.Value);
                }
            }

            int x = TilePlacement.TiledObject.X;
            int y = TilePlacement.TiledObject.Y;
            OpenSimpleLiftFloors(x, y, curOpenFloor, costBuildFloor);
            Config.SoundsPublicScript.ButtonClick.Play();
            ShowSelectFloorPanel();
        }

        public void ClickBackBtn()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            ShowSelectFloorPanel();
        }

        public void ClickTeardownYesBtn()
        {
            // Writes the opened height into the tile before PlacementDie runs, so the tile holds
            // that count when it is removed.
            TilePlacement.TiledObject.Tile.Default1 = curOpenFloor;
            TilePlacement.PlacementDie(null, true);
            CloseUI();
        }

        public void ClickTeardownNoBtn()
        {
            Config.SoundsPublicScript.ButtonClick.Play();
            ShowSelectFloorPanel();
        }
    }
}
