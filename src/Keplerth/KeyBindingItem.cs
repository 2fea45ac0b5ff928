/*
 * Drives one row of a key-binding screen. The row shows an icon for each of its two keys, looked
 * up through a static KeyCode-to-name table and a resource path. It tints the action label from
 * the hover flag and the state pushed in by SetState, and it toggles selection markers and
 * animator triggers. Hover handlers and SetState share mouseIn and treat a green label as an
 * active state that hovering must not overwrite. Clicks on either key button are forwarded to the
 * KeyBindings owner with this row's ItemKeyBindingType.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    public class KeyBindingItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Owner that receives this row's clicks through ClickItemPrimary and ClickItemSecondary.
        /// </summary>
        public KeyBindings KeyBindings = default;
        /// <summary>
        /// Identifies the binding this row shows. SetState compares against it, and both click
        /// handlers pass it on.
        /// </summary>
        public KeyBindingType ItemKeyBindingType = default;
        public Text TxtAction = default;
        public Image PrimaryIcon = default;
        public GameObject PrimarySelect = default;
        /// <summary>
        /// Set by the pointer handlers and read by SetState to choose a white or gray label.
        /// OnDisable clears it, so a row hidden while hovered does not come back white.
        /// </summary>
        private bool mouseIn = default;
        public Image SecondaryIcon = default;
        public GameObject SecondarySelect = default;
        public Animator KeyBindingItemAnimator = default;
        public Button BtnPrimary = default;
        public Button BtnSecondary = default;
        /// <summary>
        /// Prefix joined to a table value to form the load path, e.g. KeyCode.F1 gives
        /// "GameUI/Key-Bindings/Keys/FunctionKeys-F1".
        /// </summary>
        public static string KeyIconPath = "GameUI/Key-Bindings/Keys/";
        public static string KeyIconPath2 = "GameUI/Key-Bindings/Keys2/";
        /// <summary>
        /// Sprite swapped onto this object's own Image by SetBlueBg.
        /// </summary>
        public Sprite BlueBg;
        /// <summary>
        /// Icon names for the keys that have artwork. A KeyCode not listed here, such as
        /// KeyCode.None, makes the icon setters clear the sprite instead of loading one.
        /// </summary>
        public static System.Collections.Generic.Dictionary<KeyCode, string> KeyCodeIconNameDict
            = new System.Collections.Generic.Dictionary<KeyCode, string>()
        {
            //CursorControlKeys
            { KeyCode.Delete,"CursorControlKeys-Del" },
            { KeyCode.DownArrow,"CursorControlKeys-Down" },
            { KeyCode.End,"CursorControlKeys-End" },
            { KeyCode.Home,"CursorControlKeys-Home" },
            { KeyCode.Insert,"CursorControlKeys-Ins" },
            { KeyCode.LeftArrow,"CursorControlKeys-Left" },
            { KeyCode.Pause,"CursorControlKeys-Pause" },
            { KeyCode.PageDown,"CursorControlKeys-PgDn" },
            { KeyCode.PageUp,"CursorControlKeys-PgUp" },
            { KeyCode.Print,"CursorControlKeys-PrintScreen" },
            { KeyCode.RightArrow,"CursorControlKeys-Right" },
            { KeyCode.ScrollLock,"CursorControlKeys-ScrollLock" },
            { KeyCode.UpArrow,"CursorControlKeys-Up" },

            //FunctionKeys
            { KeyCode.F1,"FunctionKeys-F1" },
            { KeyCode.F2,"FunctionKeys-F2" },
            { KeyCode.F3,"FunctionKeys-F3" },
            { KeyCode.F4,"FunctionKeys-F4" },
            { KeyCode.F5,"FunctionKeys-F5" },
            { KeyCode.F6,"FunctionKeys-F6" },
            { KeyCode.F7,"FunctionKeys-F7" },
            { KeyCode.F8,"FunctionKeys-F8" },
            { KeyCode.F9,"FunctionKeys-F9" },
            { KeyCode.F10,"FunctionKeys-F10" },
            { KeyCode.F11,"FunctionKeys-F11" },
            { KeyCode.F12,"FunctionKeys-F12" },

            //NumericKeypad
            { KeyCode.KeypadPeriod,"NumericKeypad-Dot" },
            { KeyCode.KeypadEnter,"NumericKeypad-Enter" },
            { KeyCode.KeypadMinus,"NumericKeypad-Minus" },
            { KeyCode.Keypad0,"NumericKeypad-Num0" },
            { KeyCode.Keypad1,"NumericKeypad-Num1" },
            { KeyCode.Keypad2,"NumericKeypad-Num2" },
            { KeyCode.Keypad3,"NumericKeypad-Num3" },
            { KeyCode.Keypad4,"NumericKeypad-Num4" },
            { KeyCode.Keypad5,"NumericKeypad-Num5" },
            { KeyCode.Keypad6,"NumericKeypad-Num6" },
            { KeyCode.Keypad7,"NumericKeypad-Num7" },
            { KeyCode.Keypad8,"NumericKeypad-Num8" },
            { KeyCode.Keypad9,"NumericKeypad-Num9" },
            { KeyCode.Numlock,"NumericKeypad-NumLock" },
            { KeyCode.KeypadPlus,"NumericKeypad-Plus" },
            { KeyCode.KeypadDivide,"NumericKeypad-Slash" },
            { KeyCode.KeypadMultiply,"NumericKeypad-Star" },

            //TypewriterKeys
            { KeyCode.LeftAlt,"TypewriterKeys-AltL" },
            { KeyCode.RightAlt,"TypewriterKeys-AltR" },
            { KeyCode.BackQuote,"TypewriterKeys-Backquote" },
            { KeyCode.Backslash,"TypewriterKeys-Backslash" },
            { KeyCode.CapsLock,"TypewriterKeys-Caps" },
            { KeyCode.RightBracket,"TypewriterKeys-ClosingBracket" },
            { KeyCode.Comma,"TypewriterKeys-Comma" },
            { KeyCode.LeftControl,"TypewriterKeys-CtrlL" },
            { KeyCode.RightControl,"TypewriterKeys-CtrlR" },
            { KeyCode.Period,"TypewriterKeys-Dot" },
            { KeyCode.Return,"TypewriterKeys-Enter" },
            { KeyCode.Equals,"TypewriterKeys-Equals" },
            { KeyCode.A,"TypewriterKeys-LettersA" },
            { KeyCode.B,"TypewriterKeys-LettersB" },
            { KeyCode.C,"TypewriterKeys-LettersC" },
            { KeyCode.D,"TypewriterKeys-LettersD" },
            { KeyCode.E,"TypewriterKeys-LettersE" },
            { KeyCode.F,"TypewriterKeys-LettersF" },
            { KeyCode.G,"TypewriterKeys-LettersG" },
            { KeyCode.H,"TypewriterKeys-LettersH" },
            { KeyCode.I,"TypewriterKeys-LettersI" },
            { KeyCode.J,"TypewriterKeys-LettersJ" },
            { KeyCode.K,"TypewriterKeys-LettersK" },
            { KeyCode.L,"TypewriterKeys-LettersL" },
            { KeyCode.M,"TypewriterKeys-LettersM" },
            { KeyCode.N,"TypewriterKeys-LettersN" },
            { KeyCode.O,"TypewriterKeys-LettersO" },
            { KeyCode.P,"TypewriterKeys-LettersP" },
            { KeyCode.Q,"TypewriterKeys-LettersQ" },
            { KeyCode.R,"TypewriterKeys-LettersR" },
            { KeyCode.S,"TypewriterKeys-LettersS" },
            { KeyCode.T,"TypewriterKeys-LettersT" },
            { KeyCode.U,"TypewriterKeys-LettersU" },
            { KeyCode.V,"TypewriterKeys-LettersV" },
            { KeyCode.W,"TypewriterKeys-LettersW" },
            { KeyCode.X,"TypewriterKeys-LettersX" },
            { KeyCode.Y,"TypewriterKeys-LettersY" },
            { KeyCode.Z,"TypewriterKeys-LettersZ" },
            { KeyCode.Minus,"TypewriterKeys-Minus" },
            { KeyCode.Alpha0,"TypewriterKeys-Num0" },
            { KeyCode.Alpha1,"TypewriterKeys-Num1" },
            { KeyCode.Alpha2,"TypewriterKeys-Num2" },
            { KeyCode.Alpha3,"TypewriterKeys-Num3" },
            { KeyCode.Alpha4,"TypewriterKeys-Num4" },
            { KeyCode.Alpha5,"TypewriterKeys-Num5" },
            { KeyCode.Alpha6,"TypewriterKeys-Num6" },
            { KeyCode.Alpha7,"TypewriterKeys-Num7" },
            { KeyCode.Alpha8,"TypewriterKeys-Num8" },
            { KeyCode.Alpha9,"TypewriterKeys-Num9" },
            { KeyCode.LeftBracket,"TypewriterKeys-OpeningBracket" },
            { KeyCode.Semicolon,"TypewriterKeys-Semicolon" },
            { KeyCode.LeftShift,"TypewriterKeys-ShiftL" },
            { KeyCode.RightShift,"TypewriterKeys-ShiftR" },
            { KeyCode.Quote,"TypewriterKeys-SingleQuote" },
            { KeyCode.Slash,"TypewriterKeys-Slash" },
            { KeyCode.Space,"TypewriterKeys-Space" },
            { KeyCode.Tab,"TypewriterKeys-Tab" },

            //Mouse
            { KeyCode.Mouse5,"Mouse-ScrollDown" },
            { KeyCode.Mouse6,"Mouse-ScrollDownUp" }
        };

        /// <summary>
        /// Exit events may not arrive once the object is disabled, so the hover flag is reset here.
        /// </summary>
        public void OnDisable()
        {
            mouseIn = false;
        }

        #region IPointerEnterHandler && IPointerExitHandler

        /// <summary>
        /// Marks the row hovered and brightens the label, unless it is green. Green means an active
        /// binding, and that colour must stay until SetState changes it.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            mouseIn = true;
            if (TxtAction.color != Color.green)
            {
                TxtAction.color = Color.white;
            }
        }

        /// <summary>
        /// Clears hover and dims the label to gray, again leaving a green label alone.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            mouseIn = false;
            if (TxtAction.color != Color.green)
            {
                TxtAction.color = Color.gray;
            }
        }

        #endregion

        /// <summary>
        /// Needs an Image component on the same GameObject, or GetComponent returns null and the
        /// assignment throws.
        /// </summary>
        public void SetBlueBg()
        {
            gameObject.GetComponent<Image>().sprite = BlueBg;
        }

        /// <summary>
        /// Looks up the icon name and loads the sprite with the Keys path. When the key is not in
        /// the table, the icon is set to null so a stale key image is not left showing.
        /// </summary>
        public void SetPrimaryIcon(KeyCode keycode)
        {
            string iconName;
            if (KeyCodeIconNameDict.TryGetValue(keycode, out iconName))
            {
                var icon = CustomResources.Load<Sprite>(KeyIconPath + iconName);
                PrimaryIcon.sprite = icon;
            }
            else
            {
                PrimaryIcon.sprite = default;
            }
        }

        /// <summary>
        /// Same lookup and load as SetPrimaryIcon, applied to the secondary icon.
        /// </summary>
        public void SetSecondaryIcon(KeyCode keycode)
        {
            string iconName;
            if (KeyCodeIconNameDict.TryGetValue(keycode, out iconName))
            {
                var icon = CustomResources.Load<Sprite>(KeyIconPath + iconName);
                SecondaryIcon.sprite = icon;
            }
            else
            {
                SecondaryIcon.sprite = default;
            }
        }

        /// <summary>
        /// Applies a screen-wide state to this row. Only the row whose type matches reacts, and
        /// every other row resets. For example, SelectPrimary on the matching row while unhovered
        /// gives a gray label, the primary marker on, the secondary marker off and the Default
        /// trigger.
        /// </summary>
        public void SetState(KeyBindingState keyBindingState, KeyBindingType keyBindingType)
        {
            // State None, or a state meant for another row, clears both markers and sets the label
            // from hover alone. The early return skips all animator triggers.
            if (keyBindingState == KeyBindingState.None || ItemKeyBindingType != keyBindingType)
            {
                if (mouseIn)
                {
                    TxtAction.color = Color.white;
                }
                else
                {
                    TxtAction.color = Color.gray;
                }
                PrimarySelect.SetActive(false);
                SecondarySelect.SetActive(false);
                return;
            }
            // Active states turn the label green, which the pointer handlers then leave untouched.
            // Select states fall back to the hover colour.
            if (keyBindingState == KeyBindingState.ActivePrimary || keyBindingState == KeyBindingState.ActiveSecondary)
            {
                TxtAction.color = Color.green;
            }
            else if (mouseIn)
            {
                TxtAction.color = Color.white;
            }
            else
            {
                TxtAction.color = Color.gray;
            }
            // The primary marker shows for both selecting and actively rebinding the primary key.
            if (keyBindingState == KeyBindingState.SelectPrimary || keyBindingState == KeyBindingState.ActivePrimary)
            {
                PrimarySelect.SetActive(true);
            }
            else
            {
                PrimarySelect.SetActive(false);
            }
            // The secondary marker follows the same rule for the secondary key.
            if (keyBindingState == KeyBindingState.SelectSecondary || keyBindingState == KeyBindingState.ActiveSecondary)
            {
                SecondarySelect.SetActive(true);
            }
            else
            {
                SecondarySelect.SetActive(false);
            }
            // A pending Default trigger is reset first so it cannot fire after Primary. The return
            // keeps Default from being set again below.
            if (keyBindingState == KeyBindingState.ActivePrimary)
            {
                KeyBindingItemAnimator.ResetTrigger("Default");
                KeyBindingItemAnimator.SetTrigger("Primary");
                return;
            }
            // Same handling as the primary case, using the Secondary trigger.
            if (keyBindingState == KeyBindingState.ActiveSecondary)
            {
                KeyBindingItemAnimator.ResetTrigger("Default");
                KeyBindingItemAnimator.SetTrigger("Secondary");
                return;
            }
            // Reached only for the Select states of the matching row.
            KeyBindingItemAnimator.SetTrigger("Default");
        }

        #region Unity method
        private void Start()
        {

        }

        private void Update()
        {

        }

        /// <summary>
        /// Button callback that forwards this row's type so the owner knows which binding's primary
        /// key was clicked.
        /// </summary>
        public void OnClickPrimary()
        {
            KeyBindings.ClickItemPrimary(ItemKeyBindingType);
        }

        /// <summary>
        /// Button callback that does the same for the secondary key.
        /// </summary>
        public void OnClickSecondary()
        {
            KeyBindings.ClickItemSecondary(ItemKeyBindingType);
        }
        #endregion
    }
}
