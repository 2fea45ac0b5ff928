/*
 * Shows a rift entry panel with translated labels and the boss index, and marks the global UI
 * state as open while it is shown. Clicking enter cancels the player's current progress, starts a
 * one-second fake loading screen and closes the panel. It then schedules EnterRift, which asks the
 * dungeon manager to enter a dungeon using the stored PosX, PosY, FloorIndex and BossVIndex. Those
 * fields must be set before enter is clicked. The destroy button hands off to the shared confirm
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

namespace Keplerth
{
    public class BossVRiftUI : MonoBehaviour
    {
        public Text Name;
        public Text Number;
        public Text Enter;

        public int PosX;
        public int PosY;
        public int BossVIndex;
        public int FloorIndex;
        public GameObject DestroyButton;

        public CustomTip tip;

        /// <summary>
        /// Set in Awake to the most recently awakened instance, so other code can reach this panel
        /// without a reference.
        /// </summary>
        public static BossVRiftUI This;

        private void Awake()
        {
            BossVRiftUI.This = this;
        }

        private void OnEnable()
        {
            Name.text = Config.GetLangText("UIBossV1");
            // The translated text is used as a format string, with BossVIndex filling its {0}
            // placeholder.
            this.Number.text = string.Format(Config.GetLangText("UIBossV2"), this.BossVIndex);
            Enter.text = Config.GetLangText("UIBossV3");

            // Re-shown on every open because DestoryOnClick hides it.
            this.DestroyButton.SetActive(true);
            tip.Content = Config.GetLangText("UIElevator2");

            MouseManager.UiState = UIState.BossVRiftUIOpen;
        }

        public void EnterOnClick()
        {
            Config.PlayerCharacter.GetComponent<SliderControler>().CancleProgress(true);
            Config.MouseManagerScript.FakeLoadingUI.GetComponent<FakeLoading>().StartFakeLoading(1f, "Loading...");
            // Unity's Invoke finds the method by name, so renaming EnterRift silently breaks
            // entry; it is scheduled before CloseUI deactivates the panel.
            Invoke("EnterRift", .4f);
            this.CloseUI();
        }

        public void DestoryOnClick()
        {
            Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OpenConfirmUI(FunctionSourse.DestoryBossVRift);
            // Hidden while the confirm dialog is up; OnEnable shows it again the next time the
            // panel opens.
            this.DestroyButton.SetActive(false);
            Config.GlobalDataMgr.ItemShortInfoNoScale.SetActive(false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        public void CloseUI()
        {
            // Closing also hides both short-info popups, so no item tip lingers after the panel is
            // gone.
            MouseManager.UiState = UIState.None;
            transform.gameObject.SetActive(false);
            Config.GlobalDataMgr.ItemShortInfoNoScale.SetActive(false);
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }

        private void EnterRift()
        {
            Config.DungeonManager.EnterWhiteDungeon(this.PosX, this.PosY, this.FloorIndex, this.BossVIndex);
        }
    }
}
