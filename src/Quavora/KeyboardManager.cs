/*
 * Polls the keyboard each frame and routes keys to game and UI actions. Update first refreshes the
 * static NearestPlacement, the closest door within 1.5 units of the player. It then sends Escape
 * to Esc ahead of the UI-state gate, so menus can still be closed. Other bindings are ignored
 * while one of six overlay states is open or a keyboard-banned object has focus, and an else-if
 * chain handles at most one of them per frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class KeyboardManager : MonoBehaviour
    {
        #region Fields
        #region Objects
        private GameObject player;
        /// <summary>
        /// Resolved lazily from Config.PlayerObj whenever the cached field is null; since Unity's
        /// == treats destroyed objects as null, a destroyed player also triggers a fresh lookup.
        /// </summary>
        public GameObject Player
        {
            get
            {
                if (player == null)
                {
                    player = Config.PlayerObj;
                }
                return player;
            }
            set
            {
                player = value;
            }
        }
        public GameObject escUI;
        #endregion

        public MouseState lastMouseState;

        /// <summary>
        /// Shared static; FindNearestDoor rewrites it on each frame that passes the
        /// IsCanUseKeyboard check, leaving it null when no door is within 1.5 units or no player
        /// exists.
        /// </summary>
        public static GameObject NearestPlacement;

        #endregion

        #region MonoBehaviour
        private void Start()
        {
            lastMouseState = MouseState.None;
        }

        private void Update()
        {
            // When keyboard use is disabled nothing runs, including the door search, so
            // NearestPlacement keeps its last value.
            if (!Config.IsCanUseKeyboard)
            {
                return;
            }
            FindFunctionPlacementShowHotkey();
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Esc();
                return;
            }

            if(MouseManager.UiState == UIState.EscUIOpen || MouseManager.UiState == UIState.SettingUIOpen || MouseManager.UiState == UIState.KeyBindingUIOpen 
                || MouseManager.UiState == UIState.FontFamilyUIOpen || MouseManager.UiState == UIState.MiniMapUIOpen || MouseManager.UiState == UIState.DNAEditUIOpen)
            {
                return;
            }

            if (MouseManager.IsFocusOnKeyboardBanGameObject())
            {
                return;
            }

            // Only the first matching binding in this chain is handled in a frame; pressing the
            // Chat and Backpack keys together handles only Chat.
            if (KeyBindings.GetKeyDown(KeyBindingType.Chat))
            {
                if (KNetworkManager.IsMultiple() && Message.MessageScript.InputFieldObj.activeSelf == false)
                {
                    Message.MessageScript.ActiveInputField();
                }
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.MiniMap))
            {
                Config.MiniMapManagerScript.ClickMiniMapButton();
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.OpenDoor))
            {
                if (!Config.IsCanUseQuickKey)
                {
                    return;
                }
                OnPressSpace();
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.Anticlockwise))
            {
                ChangePlacementDirctor(false);
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.Clockwise))
            {
                ChangePlacementDirctor(true);
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.Backpack))
            {
                if (!Config.IsCanUseQuickKey)
                {
                    return;
                }
                // The Backpack key toggles: with the bag open it closes through Esc, otherwise it
                // opens unless the escape menu or confirm dialog is showing.
                if (Config.GlobalDataMgr.bigBagUI.activeSelf)
                {
                    Esc();
                }
                else if (MouseManager.UiState != UIState.EscUIOpen && MouseManager.UiState != UIState.ConfirmUIOpen)
                {
                    GameObject.Find("ButtonBag").GetComponent<Toggle>().isOn = true;
                    MouseManager.UiState = UIState.BigBagUIOpen;
                }
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.Handcraft))
            {
                if (!Config.IsCanUseQuickKey)
                {
                    return;
                }
                OnPressC();
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.Achievement))
            {
                Config.GlobalDataMgr.AchievementUI.GetComponent<AchievementUI>().ClickAchievementButton();
            }
            else if (KeyBindings.GetKeyDown(KeyBindingType.DNA))
            {
                DNAManager.ToggleUI();
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// SpacePlacement is set only for the CheckTarget call and cleared right after, so it does
        /// not stay pointing at this door on later frames.
        /// </summary>
        private void OnPressSpace()
        {
            if(NearestPlacement == null)
            {
                return;
            }
            MouseManager.SpacePlacement = NearestPlacement.GetComponent<TilePlacement>();
            TileType tileType = MouseManager.SpacePlacement.TiledObject.Tile.Type;
            Config.MouseManagerScript.CheckTarget(tileType);
            MouseManager.SpacePlacement = null;
        }
        /// <summary>
        /// The Craft key toggles: an open craft UI is closed, otherwise the ButtonCraft toggle is
        /// switched on unless the escape menu or confirm dialog is open; unlike the bag path,
        /// UiState is left unchanged here.
        /// </summary>
        private static void OnPressC()
        {
            if (Config.GlobalDataMgr.craftUI.activeSelf)
            {
                Config.MouseManagerScript.ClickCloseCraftUI();
            }
            else if (MouseManager.UiState != UIState.EscUIOpen && MouseManager.UiState != UIState.ConfirmUIOpen)
            {
                GameObject.Find("ButtonCraft").GetComponent<Toggle>().isOn = true;
            }
        }
        /// <summary>
        /// Rotation only applies while the mouse is in UsePlacement mode; the Clockwise key passes
        /// true and the Anticlockwise key passes false.
        /// </summary>
        private void ChangePlacementDirctor(bool isLeft)
        {
            if (MouseManager.mouseState == MouseState.UsePlacement)
            {
                PlacementSetup.ChangePlacementImage(isLeft);
            }
        }
        /// <summary>
        /// Checks run in order: a dead player ignores Escape, an open chat input is closed first,
        /// and the Default state opens the escape menu. The portal UI with a keyboard-banned focus
        /// is left alone, and a confirm dialog is closed. Any other state picks the quick item and
        /// closes all UI.
        /// </summary>
        public void Esc()
        {
            if(!Config.PlayerCharacter.Alive)
            {
                return;
            }

			if (Message.MessageScript.InputFieldObj.activeSelf)
			{
				Message.MessageScript.EndEdit();
                return;
			}
            if(MouseManager.UiState == UIState.Default)
            {
                escUI.SetActive(true);
                MouseManager.UiState = UIState.EscUIOpen;
                MouseManager.mouseState = MouseState.None;
                if (!KNetworkManager.IsMultiple())
                {
                    // Time is frozen only in single-player; in multiplayer the game keeps running
                    // behind the menu.
                    Time.timeScale = 0;
                }
            }
            else if (MouseManager.UiState == UIState.PortalUIOpen && MouseManager.IsFocusOnKeyboardBanGameObject())
            {
                return;
            }
            else if (MouseManager.UiState == UIState.ConfirmUIOpen)
            {
                Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OnClickClose();
                return;
            }
            else
            {
                BagItem.ChooseQuickItem();
                UIManager.CloseAllUI();
            }
        }
        private void FindFunctionPlacementShowHotkey()
        {
            FindNearestDoor();
        }

        /// <summary>
        /// Scans every door of both door tile types with a linear search and keeps the one closest
        /// to the player in 2D.
        /// </summary>
        private void FindNearestDoor()
        {
            if(Player == null)
            {
                NearestPlacement = null;
                return;
            }
            // NearestPlacement is not cleared before the scan; the 1.5 check at the end does that,
            // because with no doors nearestDist stays at MaxValue. For example, doors at 0.8 and
            // 2.0 units keep the 0.8 one, while a lone door at 2.0 leaves null.
            float nearestDist = float.MaxValue;

            if (TilePlacement.Tiles.TryGetValue(TileType.Door,out List<GameObject> objects) && objects.Count > 0)
            {
                foreach (var item in objects)
                {
                    float distance = Vector2.Distance(item.transform.position, Player.transform.position);
                    if (nearestDist > distance)
                    {
                        nearestDist = distance;
                        NearestPlacement = item;
                    }
                }
            }

            if (TilePlacement.Tiles.TryGetValue(TileType.MatthewDoor, out List<GameObject> lobjects) && lobjects.Count > 0)
            {
                foreach (var item in lobjects)
                {
                    float distance = Vector2.Distance(item.transform.position, Player.transform.position);
                    if (nearestDist > distance)
                    {
                        nearestDist = distance;
                        NearestPlacement = item;
                    }
                }
            }

            if (nearestDist > 1.5f)
            {
                NearestPlacement = null;
            }
        }

        #endregion
    }
}
