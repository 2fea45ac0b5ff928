/*
 * Portal travel window. Opening it fills the title and labels and rebuilds the destination list
 * from Config.PortalManager. Clicking an item enables the Teleport button, and pressing that
 * starts a fake loading screen and teleports after a short delay. The list is destroyed and
 * recreated on each ShowList call, which runs on enable and on tab changes. Besides the manager's
 * list, fixed entries for the player space and a floor-0 portal are inserted depending on the
 * manager's dictionaries. The static This holds whichever instance last ran Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class PortalUI : MonoBehaviour
    {
        public Text TxtTitle;

        public Text TxtAll;

        public Text TxtStarred;

        public Text TxtTeleport;

        public Text TxtTip;

        public Button BtnTeleport;

        public Toggle TabAll;

        public Toggle TabStarred;

        public GameObject PortalItemPrefeb;

        public GameObject Content;

        public GameObject Tip;

        private PortalItem LastSelected;

        private int TeleportPortalId;

        public static PortalUI This;

        private void Awake()
        {
            PortalUI.This = this;
        }

        private void OnEnable()
        {
            string title;
            // On the player space floor, the title is the space's name. Elsewhere it is the
            // placement name of the portal tile the manager currently holds.
            if (PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                title = Config.GetLangText(PlayerSpace.SpaceName);
            }
            else
            {
                title = Config.GetLangText(DataBase.ConfigPlacement.getName(Config.PortalManager.PortalItem.TiledObject.Tile.PlacementId));
            }
            this.TxtTitle.text = title;
            this.TxtAll.text = Config.GetLangText("UIPortal7");
            this.TxtStarred.text = Config.GetLangText("UIPortal8");
            this.TxtTeleport.text = Config.GetLangText("UIPortal10");
            this.TxtTip.text = Config.GetLangText("UIPortal9");
            this.ShowList();
        }

        public void OnDisable()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
            if (this.TabAll.isOn)
            {
                this.TabStarred.isOn = false;
            }
        }

        public void ShowUI()
        {
            UIManager.CloseAllUI();
            MouseManager.UiState = UIState.PortalUIOpen;
            base.gameObject.SetActive(true);
        }

        public void CloseUI()
        {
            MouseManager.UiState = UIState.None;
            base.gameObject.SetActive(false);
        }

        public void OnValueChanged()
        {
            this.ShowList();
        }

        public void ShowList()
        {
            // The value holds TabAll.isOn; it is passed to GetList as is, and when true the All
            // label gets the bright color.
            bool onlyStarred = this.TabAll.isOn;
            if (onlyStarred)
            {
                this.TxtAll.color = new Color(0.98f, 0.98f, 0.98f);
                this.TxtStarred.color = new Color(0.4f, 0.4f, 0.4f);
            }
            else
            {
                this.TxtAll.color = new Color(0.4f, 0.4f, 0.4f);
                this.TxtStarred.color = new Color(0.98f, 0.98f, 0.98f);
            }

            // Old entries are destroyed before new ones are created, so each call yields a fresh
            // list.
            foreach (var item in this.Content.GetComponentsInChildren<PortalItem>())
            {
                item.DestroyMe();
            }

            int curPortalId;
            int recordPortalId;
            List<PortalData> list = Config.PortalManager.GetList(onlyStarred, out curPortalId, out recordPortalId);
            
            // With no space portals recorded, a fixed player-space entry is added. It uses id
            // int.MinValue, position (2.6, 5.8) and the space floor, and is marked current when
            // the player is already on that floor.
            if (Config.PortalManager.SpacePortalDict.Count == 0)
            {
                this.CreatePartalItemUI().GetComponent<PortalItem>().SetPortalData(int.MinValue, false, Config.GetLangText(PlayerSpace.SpaceName), 2.6f, 5.8f, PlayerSpace.SpaceFloorIndex(), PlayerSpace.SpaceFloorIndex() == Config.FloorIndex, 0);
            }

            // A floor-0 entry named by Placement6999 at (57, 55) is added when the manager has no
            // portals, or exactly one whose floor is 0. With two or more portals, or one on
            // another floor, it is left out.
            bool portal1_1ExistsFromPortalPoints = false;
            if (Config.PortalManager.PortalDict.Count == 1)
            {
                foreach (var item in Config.PortalManager.PortalDict)
                {
                    if (item.Value.FloorIndex == 0)
                    {
                        portal1_1ExistsFromPortalPoints = true;
                    }
                }
            }
            // | on two bools evaluates both sides but gives the same result as ||.
            if ((Config.PortalManager.PortalDict.Count == 0) | portal1_1ExistsFromPortalPoints)
            {
                this.CreatePartalItemUI().GetComponent<PortalItem>().SetPortalData(0, false, Config.GetLangText("Placement6999"), 57f, 55f, 0, Config.FloorIndex == 0, 0);
            }

            foreach (var item2 in list)
            {
                // An entry counts as current only when its id matches curPortalId and it is also
                // on the player's floor.
                this.CreatePartalItemUI().GetComponent<PortalItem>().SetPortalData(item2.Id, item2.IsStarred, item2.Name, item2.X, item2.Y, item2.FloorIndex, item2.Id == curPortalId && item2.FloorIndex == Config.FloorIndex, item2.Duogeons);
            }

            // The tip shows only when recordPortalId is 0. Every rebuild also clears the selection
            // and greys out Teleport until an item is clicked.
            this.Tip.SetActive(recordPortalId == 0);
            this.BtnTeleport.interactable = false;
            this.TxtTeleport.color = new Color(0.4f, 0.4f, 0.4f);
            this.LastSelected = null;
        }

        private GameObject CreatePartalItemUI()
        {
            GameObject go = UnityEngine.Object.Instantiate(this.PortalItemPrefeb);
            go.transform.SetParent(this.Content.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        /// <summary>
        /// Only the previous item's highlight is turned off here; this method does not set the
        /// clicked item's own highlight.
        /// </summary>
        public void ClickItem(PortalItem portalItem)
        {
            if (this.LastSelected != null)
            {
                this.LastSelected.Selected.SetActive(false);
            }
            this.LastSelected = portalItem;
            this.BtnTeleport.interactable = true;
            this.TxtTeleport.color = new Color(0.98f, 0.98f, 0.98f);
        }

        /// <summary>
        /// The id is stored in a field because Invoke calls the teleport by name 0.4 s later, after
        /// the fake loading screen has begun. The player-space id goes to a fixed position on the
        /// space floor instead of the manager's Teleport.
        /// </summary>
        public void ClickTeleport()
        {
            this.TeleportPortalId = this.LastSelected.GetPortalId();
            Config.MouseManagerScript.FakeLoadingUI.GetComponent<FakeLoading>().StartFakeLoading(1f, "Loading...");
            this.CloseUI();
            if (this.LastSelected.GetPortalId() == PlayerSpace.PortalId)
            {
                base.Invoke("TeleportToPlaerSpace", 0.4f);
            }
            else
            {
                base.Invoke("Teleport", 0.4f);
            }
        }

        private void Teleport()
        {
            Config.PortalManager.Teleport(this.TeleportPortalId);
        }

        private void TeleportToPlaerSpace()
        {
            // Keeps the player's current z, so only x and y move to (2.7, 5.7) on the space floor.
            Vector3 newPos = new Vector3(2.7f, 5.7f, Config.PlayerCharacter.transform.position.z);
            Config.PlayerObj.GetComponent<PlayerController>().SetPlayerPosFar(newPos, PlayerSpace.SpaceFloorIndex());
        }
    }
}
