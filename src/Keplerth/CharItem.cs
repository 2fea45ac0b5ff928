/*
 * Fills one entry of the character-select list from a saved PlayerState. SetInfo loads the
 * character's details and shows its name, a colored difficulty label, a living model or a dead
 * marker, play time, last save time, and layered body, hair, armor and hat sprites. It also stores
 * the slot index in StateIndex. OnLeftClickItem later uses that index to record the chosen
 * character in SystemUI and to turn the Start button on or off. InitUI joins the entry to the
 * list's toggle group and resets its scale and position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class CharItem : MonoBehaviour
    {
        public GameObject Name;
        public GameObject TimeAll;
        public GameObject LastLogin;
        public GameObject Difficult;
        public GameObject AliveDay;
        public GameObject Body;
        public GameObject Hair;
        public GameObject Armor;
        public GameObject Hat;
        public GameObject ModelNode;
        public GameObject DeadImage;

        private int stateIndex = 0;
        private Color CasualColor = new Color(0, 0.8f, 0);
        private Color ClassicColor = new Color(1, 0.6f, 0);
        private Color HardcoreColor = new Color(1, 0, 0.4f);
        public int StateIndex
        {
            get
            {
                return stateIndex;
            }
            set
            {
                stateIndex = value;
            }
        }
        // Use this for initialization
        void Start()
        {

        }

        public void InitUI()
        {
            // Needs an active object named CharSelectList, because GameObject.Find returns null
            // otherwise and the chained GetComponent would throw. Joining the shared group means
            // only one entry's Toggle can be on at a time.
            GetComponent<Toggle>().group = GameObject.Find("CharSelectList").GetComponent<ToggleGroup>();
            this.transform.localScale = Vector3.one;
            this.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }
        public int testIndex;
        public void SetInfo(PlayerState playerState)
        {
            // The index is stored before the early return, so an empty slot still carries its
            // index for OnLeftClickItem.
            StateIndex = playerState.Index;
            CharacterState state = CharacterCreator.LoadCharInfo(playerState);
            // With no loaded character, or a CreatureId of 0, only the index number is shown as
            // the name. Difficulty, times and sprites keep whatever the prefab already had.
            if (state == null || state.CreatureId == 0)
            {
                Name.GetComponent<Text>().text = StateIndex.ToString();
                return;
            }
            Name.GetComponent<Text>().text = state.Name;
            //难度 1：自由 2：经典 3：困难
            switch (state.DifficultyLevel)
            {
                case 1:
                    Difficult.GetComponent<Text>().text = Config.GetLangText("UIStartGame54");
                    Difficult.GetComponent<Text>().color = CasualColor;
                    break;
                case 2:
                    Difficult.GetComponent<Text>().text = Config.GetLangText("UIStartGame55");
                    Difficult.GetComponent<Text>().color = ClassicColor;
                    break;
                case 3:
                    Difficult.GetComponent<Text>().text = Config.GetLangText("UIStartGame56");
                    Difficult.GetComponent<Text>().color = HardcoreColor;
                    break;
                default:
                    Difficult.GetComponent<Text>().text = Config.GetLangText("UIStartGame55");
                    Difficult.GetComponent<Text>().color = ClassicColor;
                    break;

            }
            if (playerState.IsDead)
            {
                ModelNode.SetActive(false);
                DeadImage.SetActive(true);
            }
            else
            {
                ModelNode.SetActive(true);
                DeadImage.SetActive(false);
            }


            // The quotient of InGameTime by 60 is shown as hours and the remainder as minutes. For
            // example, 135 gives 2 and 15.
            double houes = Math.Floor(playerState.InGameTime / 60);
            int minute = (int)playerState.InGameTime % 60;
            TimeAll.GetComponent<Text>().text = houes == 0 ? minute.ToString() + "m" : houes.ToString() + "h" + minute.ToString() + "m";
            // Hours and minutes are zero-padded only below 10. So 135 shows "02:15", and 6000
            // shows "100:00" because hours are not capped at two digits.
            string hourToShow = houes < 10 ? "0" + houes.ToString() : houes.ToString();
            string minuteToShow = minute < 10 ?
                        "0" + minute.ToString() : minute.ToString();
            TimeAll.GetComponent<Text>().text = hourToShow + ":" + minuteToShow;
            // GetDateTimeFormats('g') gives the general short date and time strings for the
            // current culture, and the first one is shown.
            LastLogin.GetComponent<Text>().text = playerState.SaveTime.GetDateTimeFormats('g')[0].ToString();


            // PartIds must hold at least three entries, ordered body, hair, hat. The armor comes
            // from ArmourId instead.
            int Body_ = state.PartIds[0];
            int Hair_ = state.PartIds[1];
            int Hat_ = state.PartIds[2];
            int Armor_ = state.ArmourId;

            Sprite sp = null;

            // The body path is built as creature id, then its first model, then that model's type,
            // then the body texture path for the body part. Like every sprite here, it loads the
            // "-1" variant of that path.
            sp = CustomResources.Load<Sprite>(CharacterCreator.GetBodyTexturePath(DataBase.ConfigModel.getType(DataBase.ConfigCreature.getModel(state.CreatureId)[0]), Body_) + "-" + 1);
            Body.GetComponent<Image>().sprite = sp;

            // A hair id of 0 hides the hair layer instead of loading a sprite.
            if (Hair_ == 0)
            {
                Hair.SetActive(false);
            }
            else
            {
                sp = CustomResources.Load<Sprite>(DataBase.ConfigHairTextureInfo.getHairTexturePath(Hair_) + "-" + 1);
                Hair.GetComponent<Image>().sprite = sp;
                Hair.SetActive(true);
            }
            if (Armor_ == 0)
            {
                Armor.SetActive(false);
            }
            else
            {
                // A texture name of 0 hides the armor sprite, but the hide-all check below still
                // runs for that armor.
                if (DataBase.ConfigArmour.getArmourTextureName(Armor_) == 0)
                {
                    Armor.SetActive(false);
                }
                else
                {
                    Armor.SetActive(true);
                    sp = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getArmourTexturePath(Armor_) + DataBase.ConfigArmour.getArmourTextureName(Armor_) + "-" + 1);
                    Armor.GetComponent<Image>().sprite = sp;
                }
                // Hide-all disables only the Image components of Body and Hair, not their objects.
                // When Armor_ is 0 this block is skipped, so those components keep their previous
                // enabled state.
                if (DataBase.ConfigArmour.getHiddenAll(Armor_) == 1)
                {
                    Body.GetComponent<Image>().enabled = false;
                    Hair.GetComponent<Image>().enabled = false;
                }
                else
                {
                    Body.GetComponent<Image>().enabled = true;
                    Hair.GetComponent<Image>().enabled = true;
                }
            }

            // The hat name and the hat path both come from the third part id, the hat part.
            int hat_name = DataBase.ConfigArmour.getHatTextureName(Hat_);
            // A texture name of 0 hides the hat. Otherwise the path is the hat path plus the name
            // plus "-1".
            if (hat_name == 0)
            {
                Hat.SetActive(false);
            }
            else
            {
                sp = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getHatTexturePath(Hat_) + hat_name + "-" + 1);
                Hat.GetComponent<Image>().sprite = sp;
                Hat.SetActive(true);
            }

        }

        /// <summary>
        /// Records this slot as the chosen character only while its toggle is on. The Start button
        /// is updated either way: it is disabled for a dead character and enabled otherwise.
        /// </summary>
        public void OnLeftClickItem()
        {
            if (GetComponent<Toggle>().isOn)
            {
                SystemUI.CharIndex = stateIndex;
            }

            if (((PlayerState)PlayerStates.GetState(stateIndex)).IsDead)
            {
                SystemUI.This.StartGame.GetComponent<Button>().interactable = false;
            }
            else
            {
                SystemUI.This.StartGame.GetComponent<Button>().interactable = true;
            }

        }
    }

}
