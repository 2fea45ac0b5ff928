/*
 * A paid heal panel: for MoneyCost (10) money it sets the player's Hp to MaxHp. ResetUI runs on
 * enable and again every frame. It keeps the confirm button interactable only while the player has
 * enough money and Hp is below max, and colours the cost text green or gray to match. OpenUI
 * closes all other UI first and sets the UI state; CloseUI clears the state and plays a click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class DoctorUI : MonoBehaviour
    {
        public Text Content;
        public Text CostLabel;
        public Text CostNum;
        public Button ConfirmBtn;
        private int MoneyCost = 10;

        private Color enableColor = new Color(0f, 1f, 0f);    // 可点击为 绿色
        private Color disableColor = new Color(0.4f, 0.4f, 0.4f);   // 不可点击为 灰白色

        void OnEnable()
        {
            Content.text = Config.GetLangText("UIStartGame108");
            CostLabel.text = Config.GetLangText("UIRepair2");
            CostNum.text = MoneyCost.ToString();

            ResetUI();
        }

        public void ResetUI()
        {
            // Both conditions must hold, so a player at full Hp cannot confirm even with enough
            // money.
            ConfirmBtn.interactable = PlayerStates.CurrentState().Money >= MoneyCost && Config.PlayerCharacter.Hp < Config.PlayerCharacter.MaxHp;
            if (ConfirmBtn.interactable)
            {
                CostLabel.color = enableColor;
                CostNum.color = enableColor;
            }
            else
            {
                CostLabel.color = disableColor;
                CostNum.color = disableColor;
            }
        }

        void Update()
        {
            ResetUI();
        }

        public void OpenUI()
        {
            UIManager.CloseAllUI();
            MouseManager.UiState = UIState.DoctorUIOpen;
            gameObject.SetActive(true);
        }

        public void CloseUI()
        {
            MouseManager.UiState = UIState.None;
            Config.SoundsPublicScript.ButtonClick.Play();
            gameObject.SetActive(false);
        }
        
        public void OnClickConfirm()
        {
            Config.SoundsPublicScript.ButtonClick.Play();

            // Only money is checked here; the Hp condition is enforced solely through the button's
            // interactable state.
            if (PlayerStates.CurrentState().Money >= MoneyCost)
            {
                PlayerStates.CurrentState().Money -= MoneyCost;
                Config.PlayerCharacter.Hp = Config.PlayerCharacter.MaxHp;
                CloseUI();
            }

        }
    }
}
