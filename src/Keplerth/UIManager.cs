/*
 * Closes whichever panel MouseManager.UiState records, using that panel's own close routine, then
 * sets the state to None. CloseChest handles the chest and bag windows shared by several of those
 * states.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
	public class UIManager : MonoBehaviour
	{
		public static float CloseUIDistance = 2.1f;

		/// <summary>
		/// Settings, key-binding, font, minimap and DNA-edit states return early, so UiState is not
		/// reset for them. Settings delegates to EscUI's cancel handler. Closing the Esc menu also
		/// restores Time.timeScale to 1.
		/// </summary>
		public static void CloseAllUI()
		{
			switch (MouseManager.UiState)
			{
			case UIState.EscUIOpen:
				Config.KeyboardManagerScript.escUI.SetActive(false);
				MouseManager.UiState = UIState.None;
				Time.timeScale = 1f;
				break;
			case UIState.SettingUIOpen:
				Config.KeyboardManagerScript.escUI.GetComponent<EscUI>().CancelButtonOnClick();
				return;
			case UIState.KeyBindingUIOpen:
				return;
			case UIState.FontFamilyUIOpen:
				return;
			case UIState.MiniMapUIOpen:
				return;
			case UIState.DNAEditUIOpen:
				return;
			case UIState.BigBagUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				break;
			case UIState.BagAndCarftUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				Config.MouseManagerScript.ClickCloseCraftUI();
				break;
			case UIState.BagAndPlatingUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				PlatingPool.This.ShowUI(false);
				break;
			case UIState.BagAndRepairUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				Keplerth.RepairEquip.This.ShowUI(false, 0.6f, RepairType.BasicRepair);
				break;
			case UIState.BagAndChestUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				UIManager.CloseChest();
				break;
			case UIState.BagAndWorkbenchFoundryUIOpen:
				Config.MouseManagerScript.CloseWorkbenchFoundry();
				Config.MouseManagerScript.CloseBigUI();
				break;
			case UIState.ShopUIOpen:
				Config.MouseManagerScript.ClickCloseNpcShopUI();
				Config.MouseManagerScript.ClickCloseBuyShopUI();
				break;
			case UIState.PetFunctionsUIOpen:
				Config.GlobalDataMgr.PetFunctionsUI.GetComponent<PetFucntionsUI>().CloseUI();
				break;
			case UIState.ConfirmUIOpen:
				Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OnClickClose();
				break;
			case UIState.BagAndPetUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				PetManager.This.PetFeedUI.OnClickClose();
				PetManager.This.PetInfoUI.OnClickClose();
				PetManager.This.PetRenameUI.OnClickClose();
				PetManager.This.PetLevelUpUI.OnClickClose();
				break;
			case UIState.PortalUIOpen:
				Config.GlobalDataMgr.PortalUI.GetComponent<PortalUI>().CloseUI();
				break;
			case UIState.LiftUIOpen:
				Config.GlobalDataMgr.LiftUI.GetComponent<SimpleLift>().CloseUI();
				break;
			case UIState.DoctorUIOpen:
				Config.GlobalDataMgr.DoctorUI.GetComponent<DoctorUI>().CloseUI();
				break;
			case UIState.AchievementUIOpen:
				Config.GlobalDataMgr.AchievementUI.GetComponent<AchievementUI>().CloseUI();
				break;
			case UIState.BagAndBeeHiveUIOpen:
				Config.MouseManagerScript.CloseBigUI();
				Config.GlobalDataMgr.BeeHiveUI.GetComponent<BeeHiveUI>().CloseUI();
				break;
			case UIState.BossVRiftUIOpen:
				Config.GlobalDataMgr.BossVRiftUI.GetComponent<BossVRiftUI>().CloseUI();
				break;
			case UIState.None:
				break;
			// Any state without its own case hides the open bag, the craft UI and the big UI.
			default:
				if (BaseBag.CurOpenBag != null)
				{
					BaseBag.CurOpenBag.gameObject.SetActive(false);
				}
				Config.MouseManagerScript.ClickCloseCraftUI();
				Config.MouseManagerScript.CloseBigUI();
				break;
			}
			MouseManager.UiState = UIState.None;
		}

		/// <summary>
		/// A bag with Id -1 plus an operating target counts as a character's inventory. That
		/// character's AI is set back to DoNothing and the target cleared before the bag is hidden.
		/// In multiplayer, the last opened bag is hidden as well.
		/// </summary>
		public static void CloseChest()
		{
			if (BaseBag.CurOpenBag != null && BaseBag.CurOpenBag.Id == -1 && MouseManager.OperatingTarget != null)
			{
				MouseManager.OperatingTarget.GetComponent<Character>().aiCon.CurState = ActionStateType.DoNothing;
				MouseManager.OperatingTarget = null;
			}
			if (KNetworkManager.IsMultiple() && BaseBag.MutipleLastOpenBag != null)
			{
				BaseBag.MutipleLastOpenBag.gameObject.SetActive(false);
			}
			if (BaseBag.CurOpenBag != null)
			{
				BaseBag.CurOpenBag.gameObject.SetActive(false);
			}
			// A pending unpack dialog belongs to the chest view and closes along with it.
			if (Config.GlobalDataMgr.UnPackItemUI.activeSelf)
			{
				Config.GlobalDataMgr.UnPackItemUI.GetComponent<UnPackItem>().OnClickCloseUI();
			}
		}

		public static void SetUIOpen(UIState state)
		{
		}
	}
}
