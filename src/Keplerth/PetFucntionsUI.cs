/*
 * Shows a pop-up action menu over a pet and sends its button clicks to pet actions. OnUIOpen
 * closes other UI, stores the pet in the static Pet field, and fills the name, level icon and
 * HP/hunger bars. When the pet has no saved data yet, those values come from the creature config.
 * It then sets button labels and visibility and places the panel over the pet. Update closes all
 * UI on any frame where the pet dies, moves too far from the player, or the mouse is clicked
 * outside the UI. Each click handler reads Pet, and most refuse with a tip when another player
 * holds the pet's sync authority in multiplayer.
 */
using DataBase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{

    /// <summary>
    /// A MonoBehaviour on the menu panel; its public fields are panel parts and sub-panels wired up
    /// in the scene.
    /// </summary>
    public class PetFucntionsUI : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance shares it and it stays set after the menu closes; OnUIOpen
        /// assigns it, and Update and every handler read it.
        /// </summary>
        public static Character Pet;
        public Text NameText;
        public Text ConfigNameText;
        public Image LevelImage;
        public Slider Hp;
        public Slider Hunger;
        public GameObject PetFeedUI;
        public GameObject PetInfoUI;
        public GameObject PetLevelUpUI;
        public GameObject PetManagerUI;
        /// <summary>
        /// Container of the action buttons; CloseUI hides it and only the delayed UpdataLayout
        /// shows it again.
        /// </summary>
        public GameObject FunctionsList;
        public PetBaseUI BaseUI;
        public Text FeedBtnText;
        public Text FollowBtnText;
        public Text BagBtnText;
        public Text HorseBtnText;
        public Text StandBtnText;
        public Text ManagerBtnText;
        /// <summary>
        /// Only one of AddMarkBtn and RemoveMarkBtn is active at a time, as chosen by
        /// RefreshManageMenu.
        /// </summary>
        public GameObject AddMarkBtn;
        public GameObject RemoveMarkBtn;

        /// <summary>
        /// Other menus are closed and this panel is hidden before it is filled, so each open starts
        /// from the hidden state.
        /// </summary>
        public void OnUIOpen(Character pet)
        {
            UIManager.CloseAllUI();

            MouseManager.UiState = UIState.PetFunctionsUIOpen;
           
            CloseUI();
            Pet = pet;
            ConfigNameText.text = Config.GetLangText(Pet.Name);
            // With no saved per-pet data, a record is built from the creature config only to read
            // its name and level, and both bars show full.
            if (pet.AnimalData == null
                || pet.AnimalData != null && pet.AnimalData.SelfAnimalData == null)
            {
                ConfigCreature creatureData = ConfigCreature.get(pet.CreatureId);
                SelfAnimalData newData = PetManager.CreatPetData(pet.CreatureId, creatureData);
                NameText.text = newData.Name;
                // Levels start at 1 while the list is zero-based, so level 3 uses
                // LevelImageList[2].
                LevelImage.sprite = BaseUI.LevelImageList[ConfigPetBase.getLevel(creatureData.PetBase) - 1];
                Hp.value = 1;
                Hunger.value = 1;
            }
            else
            {
                SelfAnimalData data = Pet.AnimalData.SelfAnimalData;
                NameText.text = data.Name;
                LevelImage.sprite = BaseUI.LevelImageList[ConfigPetBase.getLevel(data.PetBaseDataId) - 1];
                // The float cast keeps the ratio fractional: CurHp 50 of MaxHp 200 gives a slider
                // value of 0.25.
                Hp.value = (float)data.CurHp / data.MaxHp;
                Hunger.value = (float)data.CurHunger / data.MaxHunger;
            }

            // Button labels and visibility depend on the creature's configured skills and its
            // current action state.
            SetBtnText(Pet);

            // Shows the add or remove minimap-mark button depending on whether this pet is already
            // marked.
            RefreshManageMenu();
            // The panel moves to the pet's world position, then its local z is zeroed so it stays
            // in its parent's plane.
            gameObject.transform.position = Pet.transform.position;
            Vector3 pos = gameObject.transform.localPosition;
            pos.z = 0;
            gameObject.transform.localPosition = pos;
            gameObject.SetActive(true);
            // FunctionsList stays hidden until UpdataLayout runs 0.1 seconds later; the string
            // must match that method's name for Invoke to find it.
            Invoke("UpdataLayout", 0.1f);
        }

        public void UpdataLayout()
        {
            FunctionsList.SetActive(true);
        }

        /// <summary>
        /// Hides the manager sub-panel, this panel and the button list; OnUIOpen calls it before
        /// refilling.
        /// </summary>
        public void CloseUI()
        {
            PetManagerUI.SetActive(false);
            gameObject.SetActive(false);
            FunctionsList.SetActive(false);
        }

        /// <summary>
        /// The Ride and CarryItem buttons start hidden and appear only if the creature's skill list
        /// contains that ability; an empty list leaves both hidden.
        /// </summary>
        public void SetBtnText(Character pet)
        {
            int[] ss = ConfigCreature.getCreatureSkill(pet.CreatureId);
            HorseBtnText.transform.parent.gameObject.SetActive(false);
            BagBtnText.transform.parent.gameObject.SetActive(false);
            for (int i = 0; i < ss.Length; i++)
            {
                if (ss[i] == (int)NpcAbility.Ride)
                {
                    HorseBtnText.transform.parent.gameObject.SetActive(true);
                }

                if (ss[i] == (int)NpcAbility.CarryItem)
                {
                    BagBtnText.transform.parent.gameObject.SetActive(true);
                }
            }

            // All labels are reset to their default keys first, so the switch below only overrides
            // the ones that differ for the current action state.
            FeedBtnText.text = Config.GetLangText("UIGameInfo16");
            FollowBtnText.text = Config.GetLangText("UIGameInfo17");
            HorseBtnText.text = Config.GetLangText("UIGameInfo19");
            StandBtnText.text = Config.GetLangText("UIGameInfo20");
            ManagerBtnText.text = Config.GetLangText("UIGameInfo23");
            BagBtnText.text = Config.GetLangText("UIGameInfo24");
            // The follow button is shown again on every call because the Horse case hides it.
            FollowBtnText.transform.parent.gameObject.SetActive(true);
            switch (pet.AnimalData.SelfAnimalData.ActionType)
            {
                // Follow swaps the follow label to another key, Horse hides the follow button and
                // relabels the horse button, and Defend relabels the stand button; any other state
                // keeps the defaults.
                case (int)NpcActionState.Follow:
                    FollowBtnText.text = Config.GetLangText("UIGameInfo18");
                    break;
                case (int)NpcActionState.Horse:
                    FollowBtnText.transform.parent.gameObject.SetActive(false);
                    HorseBtnText.text = Config.GetLangText("UIGameInfo22");
                    break;
                case (int)NpcActionState.Defend:
                    StandBtnText.text = Config.GetLangText("UIGameInfo26");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Per-frame auto-close checks run in order: pet missing or dead, pet beyond
        /// UIManager.CloseUIDistance from the player, then mouse clicks.
        /// </summary>
        private void Update()
        {
            if (Pet == null
                || Pet.IsBeDying
                || !Pet.Alive)
            {
                UIManager.CloseAllUI();
                return;
            }

            //过远时关闭自己
            if (Vector2.Distance(Pet.transform.position, Config.PlayerObj.transform.position)
                > UIManager.CloseUIDistance)
            {
                UIManager.CloseAllUI();
                return;
            }

            // Clicks over any UI element, this menu's own buttons included, return here so they
            // reach the button handlers instead of closing the menu.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            // A left or right click anywhere else closes the menu.
            if (Input.GetMouseButtonDown(0))
            {
                UIManager.CloseAllUI();
            }
            if (Input.GetMouseButtonDown(1))
            {
                UIManager.CloseAllUI();
            }
        }

        #region	OnUIComponentClicks

        /// <summary>
        /// Every action handler closes all UI before acting, so the menu disappears even when the
        /// action is refused.
        /// </summary>
        public void OnClickBag()
        {
            UIManager.CloseAllUI();
            // In multiplayer, if the pet's sync authority is locked by a player other than the
            // local one, a tip is shown and the action stops. A free lock, or one held by the
            // local player, lets it go ahead. The same check guards the other handlers.
            if (KNetworkManager.IsMultiple()
                && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            SelfAnimalData animalData = Pet.AnimalData.SelfAnimalData;
            // A ChestId of 0 means the pet has no storage yet; a new item store is created and its
            // id kept on the pet data, so later opens reuse it.
            if (animalData.ChestId == 0)
            {
                animalData.ChestId = ItemsDatas.PlayerItemData.CreateNewItemsData();
            }

            // The chest UI is shown first, then loaded with the pet's chest id and name.
            MouseManager.ShowChestUI(Config.GlobalDataMgr.chestUI);
            Config.GlobalDataMgr.chestUI.GetComponent<ChestUI>().OnPetChestUIOpen(animalData.ChestId, animalData.Name);
        }

        public void OnClickFollow()
        {
            UIManager.CloseAllUI();
            if (KNetworkManager.IsMultiple()
                && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            // Dead or dying pets are ignored after the lock check, so the click only closes the
            // menu.
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }

            // Acts as a toggle: if the pet's owner is already the local player it is set to
            // unfollow, otherwise to follow.
            if (Pet.PetOnwer == Config.PlayerCharacter)
            {
                PetManager.SetPetUnFollow(Pet);
            }
            else
            {
                PetManager.SetPetFollow(Pet);
            }
        }

        public void OnClickEmancipate()
        {
            UIManager.CloseAllUI();
            if (KNetworkManager.IsMultiple()
                && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }
            // Nothing is released here; a confirmation dialog is opened with the
            // CheckEmancipatePet source and the pet, and the action continues only through that
            // dialog.
            Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OpenConfirmUI(FunctionSourse.CheckEmancipatePet, Pet);

        }

        public void OnClickStand()
        {
            UIManager.CloseAllUI();
            if (KNetworkManager.IsMultiple()
               && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
               && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }
            PetManager.SetPetWaitDefend(Pet);
        }

        public void OnClickHorse()
        {
            UIManager.CloseAllUI();
            if (KNetworkManager.IsMultiple()
                && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }

            // The configured horse AI id for this creature decides the toggle: a pet already
            // running that AI goes to SetHorseToPet, any other goes to SetRideHorse.
            int HaoerJieAI = ConfigCreature.getHorseAi(Pet.CreatureId);

            if (Pet.aiCon.aiId == HaoerJieAI)
            {
                PetManager.SetHorseToPet(Pet);
            }
            else
            {
                PetManager.SetRideHorse(Pet);
            }
        }

        /// <summary>
        /// Unlike the action handlers, the three sub-panel openers do not call UIManager.CloseAllUI
        /// themselves; they pass Pet to the sub-panel's ShowUI.
        /// </summary>
        public void OnClickPetInfoUI()
        {
            if (KNetworkManager.IsMultiple()
                   && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                   && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }
            PetInfoUI.GetComponent<PetInfoUI>().ShowUI(Pet);
        }

        public void OnClickLevelUpUI()
        {
            if (KNetworkManager.IsMultiple()
                  && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                  && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }
            PetLevelUpUI.GetComponent<PetLevelUpUI>().ShowUI(Pet);
        }

        public void OnClickPetFeedUI()
        {
            if (KNetworkManager.IsMultiple()
                   && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
                   && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            if (Pet.IsBeDying || !Pet.Alive)
            {
                return;
            }
            PetFeedUI.GetComponent<PetFeedUI>().ShowUI(Pet);
        }

        /// <summary>
        /// Marks are keyed by AnimalData.BronTime, and exactly one of the add and remove buttons
        /// ends up active.
        /// </summary>
        private void RefreshManageMenu()
        {
            bool isPetMarked = Config.MiniMapManagerScript.IsPetMark(Pet.AnimalData.BronTime);
            AddMarkBtn.SetActive(!isPetMarked);
            RemoveMarkBtn.SetActive(isPetMarked);
        }

        /// <summary>
        /// Registers a minimap mark with the pet's floor, tile position and name, then refreshes so
        /// the remove button replaces the add button; the menu stays open.
        /// </summary>
        public void OnClickAddMark()
        {
            if (KNetworkManager.IsMultiple()
              && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
              && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            Config.MiniMapManagerScript.PetAdd(Pet.AnimalData.BronTime, Pet.CurFloor, Pet.CurPosX, Pet.CurPosY, Pet.AnimalData.SelfAnimalData.Name, 0);
            RefreshManageMenu();          
        }

        public void OnClickRemoveMark()
        {
            if (KNetworkManager.IsMultiple()
           && Pet.GetComponent<CreatureSync>().IsAuthorityLocked()
           && !Pet.GetComponent<CreatureSync>().IsAuthorityLockedByPlayer(Config.PlayerCharacter))
            {
                SysytemTips.Script.ShowTips("UIGameInfo52");
                return;
            }
            // Removes the mark by the same BronTime key used to add it.
            Config.MiniMapManagerScript.PetRemove(Pet.AnimalData.BronTime);
            RefreshManageMenu();
        }

        #endregion

    }

}
