/*
 * Runs one shared confirmation dialog whose texts, button layout and Yes action all depend on the
 * static functionSourse value. OpenConfirmUI stores the source, activates the object, saves the
 * current MouseManager.UiState and switches it to ConfirmUIOpen. Activation runs OnEnable, which
 * fills in localized texts and shows either Yes/No or a lone Ok button. The click handlers then
 * run the chosen action, hide the dialog and usually restore the saved state. The pet overload
 * also stores a Character for the emancipate action.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace Keplerth
{
    public class ConfirmUI : MonoBehaviour
    {
        /// <summary>
        /// Only the two-argument overload sets this, and nothing clears it, so the emancipate
        /// action uses whichever pet was stored last.
        /// </summary>
        Character Pet;
        /// <summary>
        /// Static, so every instance shares it, and OnEnable reads it, so it must be assigned
        /// before the object is activated.
        /// </summary>
        public static FunctionSourse functionSourse;
        public Text Yes;
        public Text No;
        public Text Ok;
        public Text MainInfo;
        public Text SeconedInfo;
        /// <summary>
        /// Holds the UiState from just before the dialog opened; most handlers put it back when the
        /// dialog closes.
        /// </summary>
        UIState oldUIState;
        public GameObject YesButton;
        public GameObject NoButton;
        public GameObject OkButton;

        /// <summary>
        /// Each enable first resets to Yes/No buttons and white text, so an Ok-only layout or red
        /// text left by an earlier source does not carry over. Sources with no case here, such as
        /// None, keep whatever texts were shown last.
        /// </summary>
        void OnEnable()
        {
            Yes.text = Config.GetLangText("UIStartGame11");
            No.text = Config.GetLangText("UIStartGame12");
            Ok.text = Config.GetLangText("UIEsc10");
            YesButton.SetActive(true);
            NoButton.SetActive(true);
            OkButton.SetActive(false);
            MainInfo.color = Color.white;
            switch (functionSourse)
            {
                case FunctionSourse.SleepBindRelivePos:
                    {
                        MainInfo.text = Config.GetLangText("UIStartGame50");
                        SeconedInfo.text = Config.GetLangText("UIStartGame51");
                        break;
                    }
                case FunctionSourse.CheckEmancipatePet:
                    {
                        MainInfo.text = Config.GetLangText("UIGameInfo39");
                        SeconedInfo.text = Config.GetLangText("UIGameInfo40");
                        break;
                    }
                case FunctionSourse.ActivePortal:
                    {
                        MainInfo.text = Config.GetLangText("UIPortal11");
                        SeconedInfo.text = Config.GetLangText("UIPortal12");
                        break;
                    }
                case FunctionSourse.InGameGuidance:
                    {
                        MainInfo.text = Config.GetLangText("UIStartGame79");
                        SeconedInfo.text = "";
                        YesButton.SetActive(false);
                        NoButton.SetActive(false);
                        OkButton.SetActive(true);
                        break;
                    }
                case FunctionSourse.NeedPortalKey:
                    {
                        MainInfo.text = Config.GetLangText("UIPortal14");
                        SeconedInfo.text = "";
                        YesButton.SetActive(false);
                        NoButton.SetActive(false);
                        OkButton.SetActive(true);
                        break;
                    }
                // Repeats the default button layout and only turns the main text red.
                case FunctionSourse.DestoryBossVRift:
                    {
                        MainInfo.color = Color.red;
                        MainInfo.text = Config.GetLangText("UIBossV4");
                        SeconedInfo.text = "";
                        YesButton.SetActive(true);
                        NoButton.SetActive(true);
                        OkButton.SetActive(false);
                        break;
                    }
            }
        }

        public void OpenConfirmUI(FunctionSourse fs)
        {
            // The source is assigned before SetActive(true) because Unity runs OnEnable during
            // that call. If the object is already active, OnEnable does not run again and the
            // texts are not refreshed.
            functionSourse = fs;
            gameObject.SetActive(true);
            oldUIState = MouseManager.UiState;
            MouseManager.UiState = UIState.ConfirmUIOpen;
        }

        public void OpenConfirmUI(FunctionSourse fs, Character pet)
        {
            Pet = pet;
            OpenConfirmUI(fs);
        }

        public void OnClickYes()
        {
            switch (functionSourse)
            {
                case FunctionSourse.None:
                    {
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        break;
                    }
                case FunctionSourse.SleepBindRelivePos:
                    {
                        Config.PlayerObj.GetComponent<SliderControler>().SetRelivePos();
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        break;
                    }
                case FunctionSourse.CheckEmancipatePet:
                    {
                        PetManager.EmancipatePet(Pet);
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        break;
                    }
                case FunctionSourse.ActivePortal:
                    {
                        // The dialog closes and UiState is restored before placement starts, so
                        // placement runs with the earlier state rather than ConfirmUIOpen.
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        Config.PortalManager.ActivePortalPlacement();
                        break;
                    }
                case FunctionSourse.InGameGuidance:
                    {
                        Achievement.SetInGameGuidance(false);
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        break;
                    }
                case FunctionSourse.DestoryBossVRift:
                    {
                        // Position and floor are read from the rift panel before CloseUI. The
                        // placement data at that cell is then set to 0 and the map tile to
                        // Tile.Empty. UiState becomes None instead of oldUIState, because the rift
                        // panel is closed here as well.
                        int X = Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().PosX;
                        int Y = Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().PosY;
                        int FloorIndex = Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().FloorIndex;
                        MouseManager.UiState = UIState.None;
                        Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().CloseUI();
                        Structure.SetPlacementData(X, Y, 0, FloorIndex, false);
                        Config.TiledMap.SetPlacement(X, Y, Tile.Empty, FloorIndex, false);
                        gameObject.SetActive(false);
                        break;
                    }
                // Covers sources without a Yes action, such as NeedPortalKey, and just closes the
                // dialog.
                default:
                    {
                        gameObject.SetActive(false);
                        MouseManager.UiState = oldUIState;
                        break;
                    }
            }
        }

        /// <summary>
        /// Restores the saved state first. When the dialog was opened from the rift panel, it shows
        /// that panel's DestroyButton again before hiding itself.
        /// </summary>
        public void OnClickNo()
        {
            MouseManager.UiState = oldUIState;
            if (oldUIState == UIState.BossVRiftUIOpen)
            {
                Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().DestroyButton.SetActive(true);
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Does the same as OnClickNo: it restores the state, shows the rift DestroyButton again
        /// when needed and hides the dialog.
        /// </summary>
        public void OnClickClose()
        {
            MouseManager.UiState = oldUIState;
            if (oldUIState == UIState.BossVRiftUIOpen)
            {
                Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().DestroyButton.SetActive(true);
            }
            gameObject.SetActive(false);
        }
    }
}
