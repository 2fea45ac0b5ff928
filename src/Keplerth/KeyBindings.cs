/*
 * Lets the player rebind game actions to keys. A static table holds, for each action, a primary
 * and a secondary KeyCode in applied (Cur), pending (Tmp) and default forms, and the static
 * queries such as GetKeyDown read only the applied pair. The MonoBehaviour builds one row per
 * action in Awake and copies applied keys into pending ones on each OnEnable. It then edits only
 * the pending keys as the player selects a slot, activates it and presses a key. A small state
 * machine (Default, Select, Active, plus the conflict panel) decides which buttons show and how
 * Escape backs out, and OnClickApply copies pending into applied and saves the table, which Load
 * later restores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class KeyBindings : MonoBehaviour
    {
        public Text TxtTitle;
        public Text TxtAction;
        public Text TxtPrimary;
        public Text TxtSecondary;
        public Text TxtSelectTip;
        public Text TxtBack;
        public Text TxtApply;
        public Text TxtReset;
        public Text TxtSelect;
        public Text TxtDelete;
        public Text TxtConflict1;
        public Text TxtConflict2;
        public Text TxtConflict3;
        public Text TxtConflictOk;

        public GameObject Back;
        public Button BtnApply;
        public GameObject Apply;
        public Button BtnReset;
        public GameObject Reset;
        public GameObject Select;
        public GameObject Delete;
        public GameObject SelectTip;
        public GameObject ScrollContent;
        public GameObject Conflict;
        public GameObject KeyBindingItemPrefeb;
        public GameObject SettingUI;
        public Image ConflictIcon;
        public Text TxtConflictOld;
        public Text TxtConflictNew;

        /// <summary>
        /// Shared by every instance and by the static queries, and keyed by action. It has no entry
        /// for the two boundary markers or for None, so those must be filtered out before indexing.
        /// Several actions share default keys, such as MiniMap and MiniMapClose both on M or MoveUp
        /// and MiniMapUp both on W, which isSameArea permits.
        /// </summary>
        static Dictionary<KeyBindingType, KeyBindingData> keyBindingDict = new Dictionary<KeyBindingType, KeyBindingData>
        {
            { KeyBindingType.MoveUp,new KeyBindingData(KeyCode.W,KeyCode.UpArrow,"UIKeySetting1") },
            { KeyBindingType.MoveDown,new KeyBindingData(KeyCode.S,KeyCode.DownArrow,"UIKeySetting2") },
            { KeyBindingType.MoveLeft,new KeyBindingData(KeyCode.A,KeyCode.LeftArrow,"UIKeySetting3") },
            { KeyBindingType.MoveRight,new KeyBindingData(KeyCode.D,KeyCode.RightArrow,"UIKeySetting4") },
            { KeyBindingType.Quickbar1,new KeyBindingData(KeyCode.Alpha1,KeyCode.Keypad1,"UIKeySetting5") },
            { KeyBindingType.Quickbar2,new KeyBindingData(KeyCode.Alpha2,KeyCode.Keypad2,"UIKeySetting6") },
            { KeyBindingType.Quickbar3,new KeyBindingData(KeyCode.Alpha3,KeyCode.Keypad3,"UIKeySetting7") },
            { KeyBindingType.Quickbar4,new KeyBindingData(KeyCode.Alpha4,KeyCode.Keypad4,"UIKeySetting8") },
            { KeyBindingType.Quickbar5,new KeyBindingData(KeyCode.Alpha5,KeyCode.Keypad5,"UIKeySetting9") },
            { KeyBindingType.Quickbar6,new KeyBindingData(KeyCode.Alpha6,KeyCode.Keypad6,"UIKeySetting10") },
            { KeyBindingType.Quickbar7,new KeyBindingData(KeyCode.Alpha7,KeyCode.Keypad7,"UIKeySetting11") },
            { KeyBindingType.Quickbar8,new KeyBindingData(KeyCode.Alpha8,KeyCode.Keypad8,"UIKeySetting12") },
            { KeyBindingType.Quickbar9,new KeyBindingData(KeyCode.Alpha9,KeyCode.Keypad9,"UIKeySetting13") },
            { KeyBindingType.Quickbar0,new KeyBindingData(KeyCode.Alpha0,KeyCode.Keypad0,"UIKeySetting14") },
            { KeyBindingType.Clockwise,new KeyBindingData(KeyCode.E,KeyCode.None,"UIKeySetting15") },
            { KeyBindingType.Anticlockwise,new KeyBindingData(KeyCode.Q,KeyCode.None,"UIKeySetting16") },
            { KeyBindingType.Backpack,new KeyBindingData(KeyCode.B,KeyCode.None,"UIKeySetting17") },
            { KeyBindingType.Handcraft,new KeyBindingData(KeyCode.C,KeyCode.None,"UIKeySetting18") },
            { KeyBindingType.DNA,new KeyBindingData(KeyCode.G,KeyCode.None,"UIKeySetting41") },
            { KeyBindingType.Chat,new KeyBindingData(KeyCode.Return,KeyCode.KeypadEnter,"UIKeySetting42") },
            { KeyBindingType.OpenDoor,new KeyBindingData(KeyCode.Space,KeyCode.None,"UIKeySetting19") },
            { KeyBindingType.Unpack,new KeyBindingData(KeyCode.LeftShift,KeyCode.RightShift,"UIKeySetting20") },
            { KeyBindingType.Trash,new KeyBindingData(KeyCode.LeftControl,KeyCode.RightControl,"UIKeySetting21") },
            { KeyBindingType.Achievement,new KeyBindingData(KeyCode.O,KeyCode.None,"UIKeySetting40") },
            { KeyBindingType.MiniMap,new KeyBindingData(KeyCode.M,KeyCode.None,"UIKeySetting23") },
            { KeyBindingType.MiniMapClose,new KeyBindingData(KeyCode.M,KeyCode.None,"UIKeySetting25") },
            { KeyBindingType.MiniMapZoomIn,new KeyBindingData(KeyCode.Mouse6,KeyCode.None,"UIKeySetting26") },
            { KeyBindingType.MiniMapZoomOut,new KeyBindingData(KeyCode.Mouse5,KeyCode.None,"UIKeySetting27") },
            { KeyBindingType.MiniMapSetWaypoint,new KeyBindingData(KeyCode.X,KeyCode.None,"UIKeySetting28") },
            { KeyBindingType.MiniMapAddMarker,new KeyBindingData(KeyCode.Tab,KeyCode.None,"UIKeySetting29") },
            { KeyBindingType.MiniMapCurrentLocation,new KeyBindingData(KeyCode.Space,KeyCode.None,"UIKeySetting30") },
            { KeyBindingType.MiniMapRename,new KeyBindingData(KeyCode.R,KeyCode.None,"UIKeySetting33") },
            { KeyBindingType.MiniMapDeleteMarker,new KeyBindingData(KeyCode.Delete,KeyCode.None,"UIKeySetting34") },
            { KeyBindingType.MiniMapConfirm,new KeyBindingData(KeyCode.Return,KeyCode.KeypadEnter,"UIKeySetting35") },
            { KeyBindingType.MiniMapUp,new KeyBindingData(KeyCode.W,KeyCode.UpArrow,"UIKeySetting36") },
            { KeyBindingType.MiniMapDown,new KeyBindingData(KeyCode.S,KeyCode.DownArrow,"UIKeySetting37") },
            { KeyBindingType.MiniMapLeft,new KeyBindingData(KeyCode.A,KeyCode.LeftArrow,"UIKeySetting38") },
            { KeyBindingType.MiniMapRight,new KeyBindingData(KeyCode.D,KeyCode.RightArrow,"UIKeySetting39") },
        };
        /// <summary>
        /// Sets the display order of the rows and the split used by isSameArea. BoundaryControl at
        /// index 0 and BoundaryMiniMap at index 26 are header markers rather than actions, so loops
        /// over this list that index keyBindingDict skip them with isBoundary.
        /// </summary>
        static List<KeyBindingType> keyBindingTypeSortList = new List<KeyBindingType>()
        {
            KeyBindingType.BoundaryControl,
            KeyBindingType.MoveUp,
            KeyBindingType.MoveDown,
            KeyBindingType.MoveLeft,
            KeyBindingType.MoveRight,
            KeyBindingType.Quickbar1,
            KeyBindingType.Quickbar2,
            KeyBindingType.Quickbar3,
            KeyBindingType.Quickbar4,
            KeyBindingType.Quickbar5,
            KeyBindingType.Quickbar6,
            KeyBindingType.Quickbar7,
            KeyBindingType.Quickbar8,
            KeyBindingType.Quickbar9,
            KeyBindingType.Quickbar0,
            KeyBindingType.Clockwise,
            KeyBindingType.Anticlockwise,
            KeyBindingType.Backpack,
            KeyBindingType.Handcraft,
            KeyBindingType.DNA,
            KeyBindingType.OpenDoor,
            KeyBindingType.Unpack,
            KeyBindingType.Trash,
            KeyBindingType.Achievement,
            KeyBindingType.Chat,
            KeyBindingType.MiniMap,
            KeyBindingType.BoundaryMiniMap,
            KeyBindingType.MiniMapClose,
            KeyBindingType.MiniMapUp,
            KeyBindingType.MiniMapDown,
            KeyBindingType.MiniMapLeft,
            KeyBindingType.MiniMapRight,
            KeyBindingType.MiniMapZoomIn,
            KeyBindingType.MiniMapZoomOut,
            KeyBindingType.MiniMapSetWaypoint,
            KeyBindingType.MiniMapAddMarker,
            KeyBindingType.MiniMapCurrentLocation,
            KeyBindingType.MiniMapRename,
            KeyBindingType.MiniMapDeleteMarker,
            KeyBindingType.MiniMapConfirm,
        };

        /// <summary>
        /// Holds the row component for each action, filled in Awake; the boundary headers are not
        /// in it.
        /// </summary>
        Dictionary<KeyBindingType, KeyBindingItem> keyBindingItemDict = new Dictionary<KeyBindingType, KeyBindingItem>();
        /// <summary>
        /// Together with curKeyBindingType, names which slot of which row is selected or waiting
        /// for a key.
        /// </summary>
        KeyBindingState curKeyBindingState;
        /// <summary>
        /// Holds KeyBindingType.None when no row is selected.
        /// </summary>
        KeyBindingType curKeyBindingType;

        /// <summary>
        /// Optional; when assigned, OnClickApply calls its UpdateUI after saving.
        /// </summary>
        public GameKeyBindings gameKeyBindings;
        public GameObject BoundaryPrefeb;
        /// <summary>
        /// These header labels are found in Awake and given text in OnEnable, so Awake must run
        /// first.
        /// </summary>
        Text BoundaryControl;
        Text BoundaryMiniMap;

        /// <summary>
        /// Returns the applied pair, not the pending edits; the dictionary indexer throws for a
        /// type with no entry, such as a boundary marker or None.
        /// </summary>
        public static void GetKeyCode(KeyBindingType keyBindingType, out KeyCode primary, out KeyCode secondary)
        {
            primary = keyBindingDict[keyBindingType].CurPrimary;
            secondary = keyBindingDict[keyBindingType].CurSecondary;
        }

        /// <summary>
        /// True when either applied key went down this frame; GetKey and GetKeyUp below follow the
        /// same either-key rule.
        /// </summary>
        public static bool GetKeyDown(KeyBindingType keyBindingType)
        {
            return Input.GetKeyDown(keyBindingDict[keyBindingType].CurPrimary) || Input.GetKeyDown(keyBindingDict[keyBindingType].CurSecondary);
        }

        public static bool GetKey(KeyBindingType keyBindingType)
        {
            return Input.GetKey(keyBindingDict[keyBindingType].CurPrimary) || Input.GetKey(keyBindingDict[keyBindingType].CurSecondary);
        }

        public static bool GetKeyUp(KeyBindingType keyBindingType)
        {
            return Input.GetKeyUp(keyBindingDict[keyBindingType].CurPrimary) || Input.GetKeyUp(keyBindingDict[keyBindingType].CurSecondary);
        }

        /// <summary>
        /// 可能会读空
        /// </summary>
        public static void Load()
        {
            // Restores only the applied keys; the pending Tmp keys are refreshed from them each
            // time the editor opens.
            var data = Data.LoadFromGlobal<Dictionary<KeyBindingType, KeyBindingData>>(Config.KeybindingDataFileName);
            if (data != null)
            {
                foreach (var keyBindingType in keyBindingTypeSortList)
                {
                    // Boundary markers have no entry in keyBindingDict, so indexing them would
                    // throw.
                    if (isBoundary(keyBindingType))
                    {
                        continue;
                    }

                    // Actions missing from the saved file keep the keys they already had, and
                    // saved entries for types not in the sort list are never read.
                    if (data.ContainsKey(keyBindingType))
                    {
                        KeyBindingData keyBindingDataTmp = data[keyBindingType];
                        KeyBindingData keyBindingData = keyBindingDict[keyBindingType];
                        keyBindingData.CurPrimary = keyBindingDataTmp.CurPrimary;
                        keyBindingData.CurSecondary = keyBindingDataTmp.CurSecondary;
                        // The edited local is stored back into the dictionary so the change is
                        // kept.
                        keyBindingDict[keyBindingType] = keyBindingData;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the whole shared table, pending and default fields included, although Load reads
        /// back only the applied pair.
        /// </summary>
        void Save()
        {
            Data.SaveToGlobal(Config.KeybindingDataFileName, KeyBindings.keyBindingDict);
        }

        void Awake()
        {
            bool BlueBg = false;
            // BlueBg marks that the next action row follows a header. For example, MoveUp after
            // BoundaryControl and MiniMapClose after BoundaryMiniMap get the blue background, and
            // the flag is cleared after that one row.
            foreach (var keyBindingType in keyBindingTypeSortList)
            {
                if (keyBindingType == KeyBindingType.BoundaryControl || keyBindingType == KeyBindingType.BoundaryMiniMap)
                {
                    var obj = Instantiate(BoundaryPrefeb);
                    obj.transform.SetParent(ScrollContent.transform);
                    // Scale and local position are reset after parenting, so the row takes the
                    // scroll content's frame instead of keeping its spawned transform.
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;

                    if (keyBindingType == KeyBindingType.BoundaryControl)
                    {
                        BoundaryControl = obj.GetComponentInChildren<Text>();
                    }
                    else if (keyBindingType == KeyBindingType.BoundaryMiniMap)
                    {
                        BoundaryMiniMap = obj.GetComponentInChildren<Text>();
                    }

                    BlueBg = true;
                }
                else
                {
                    var obj = Instantiate(KeyBindingItemPrefeb);
                    obj.transform.SetParent(ScrollContent.transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;

                    obj.name = keyBindingType.ToString();
                    var item = obj.GetComponent<KeyBindingItem>();
                    item.ItemKeyBindingType = keyBindingType;
                    // The zoom defaults are Mouse6 and Mouse5, which Update never captures because
                    // isMouseKeyCode excludes them. Disabling the primary button keeps that slot
                    // from being selected by a click.
                    if ((keyBindingType == KeyBindingType.MiniMapZoomIn) || (keyBindingType == KeyBindingType.MiniMapZoomOut))
                    {
                        item.BtnPrimary.interactable = false;
                    }
                    if (BlueBg)
                    {
                        item.SetBlueBg();
                        BlueBg = false;
                    }

                    // Each action may appear only once in the sort list, because Dictionary.Add
                    // throws on a duplicate key.
                    keyBindingItemDict.Add(keyBindingType, item);
                }
            }
        }

        /// <summary>
        /// Resets the editor on every opening. Labels are localized, the state returns to Default
        /// with no row selected, and each pending pair is copied from the applied pair, so edits
        /// left unapplied when the window last closed are discarded.
        /// </summary>
        void OnEnable()
        {
            if (TxtTitle)
            {
                TxtTitle.text = Config.GetLangText("UIEsc15");
            }
            // SettingUI is hidden while this panel is open and shown again in OnDisable.
            SettingUI.SetActive(false);
            TxtAction.text = Config.GetLangText("UIEsc17");
            TxtPrimary.text = Config.GetLangText("UIEsc18");
            TxtSecondary.text = Config.GetLangText("UIEsc19");
            TxtSelectTip.text = Config.GetLangText("UIEsc24");
            TxtBack.text = Config.GetLangText("UIStartGame8");
            TxtApply.text = Config.GetLangText("UIEsc21");
            TxtReset.text = Config.GetLangText("UIEsc20");
            TxtSelect.text = Config.GetLangText("UIEsc22");
            TxtDelete.text = Config.GetLangText("UIEsc23");
            TxtConflict1.text = Config.GetLangText("UIEsc25");
            TxtConflict2.text = Config.GetLangText("UIEsc26");
            TxtConflict3.text = Config.GetLangText("UIEsc27");
            TxtConflictOk.text = Config.GetLangText("UIEsc10");
            BoundaryControl.text = "#" + Config.GetLangText("UIKeySetting22");
            BoundaryMiniMap.text = "#" + Config.GetLangText("UIKeySetting24");

            curKeyBindingState = KeyBindingState.Default;
            curKeyBindingType = KeyBindingType.None;
            foreach (var item in keyBindingItemDict)
            {
                var data = keyBindingDict[item.Key];
                // Gives the row a reference back to this editor before its state is set.
                item.Value.KeyBindings = this;
                item.Value.TxtAction.text = Config.GetLangText(data.Lang);
                data.TmpPrimary = data.CurPrimary;
                data.TmpSecondary = data.CurSecondary;
                keyBindingDict[item.Key] = data;

                item.Value.SetPrimaryIcon(data.TmpPrimary);
                item.Value.SetSecondaryIcon(data.TmpSecondary);
                item.Value.SetState(curKeyBindingState, curKeyBindingType);
            }
            refreshState();
            // Without a title Text, the mouse UI state switches to KeyBindingUIOpen here and back
            // to SettingUIOpen in OnDisable; with a title, only the title text changes.
            if (!TxtTitle)
            {
                MouseManager.UiState = UIState.KeyBindingUIOpen;
            }
        }

        /// <summary>
        /// Undoes OnEnable's screen changes by restoring the title or the mouse UI state and
        /// showing SettingUI again. Pending edits stay in the table until the next OnEnable
        /// overwrites them.
        /// </summary>
        public void OnDisable()
        {
            if (TxtTitle)
            {
                TxtTitle.text = Config.GetLangText("UIStartGame34");
            }
            else
            {
                MouseManager.UiState = UIState.SettingUIOpen;
            }
            SettingUI.SetActive(true);
        }

        /// <summary>
        /// Escape is handled before anything else, so it always backs out one level and can never
        /// be captured as a binding, even while a slot waits for a key.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnEsc();
                return;
            }

            // While the conflict panel is up, input is ignored until Escape or OnConflictOk
            // dismisses it.
            if (Conflict.activeSelf)
            {
                return;
            }

            // Keys are captured only in the two Active states, which are reached by a second click
            // on a slot that is already selected.
            if (curKeyBindingState == KeyBindingState.ActivePrimary || curKeyBindingState == KeyBindingState.ActiveSecondary)
            {
                if (Input.anyKeyDown)
                {
                    // Only keys that have an icon name in KeyCodeIconNameDict can be bound, and
                    // Mouse5 and Mouse6 are skipped. If several keys go down in one frame, the
                    // first one in the dictionary's enumeration order wins.
                    foreach (KeyCode keycode in KeyBindingItem.KeyCodeIconNameDict.Keys)
                    {
                        if (!isMouseKeyCode(keycode) && Input.GetKeyDown(keycode))
                        {
                            bindingKey(keycode);
                            break;
                        }
                    }
                }
            }
        }

        public static bool isBoundary(KeyBindingType keyBindingType)
        {
            if (keyBindingType == KeyBindingType.BoundaryControl || keyBindingType == KeyBindingType.BoundaryMiniMap)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells whether two actions sit on the same side of BoundaryMiniMap; bindingKey checks for
        /// key conflicts only between actions on the same side.
        /// </summary>
        public static bool isSameArea(KeyBindingType keyBindingTypeA, KeyBindingType keyBindingTypeB)
        {
            int boundaryIndex = keyBindingTypeSortList.IndexOf(KeyBindingType.BoundaryMiniMap);
            // The product of the two offsets is positive only when both indices are on the same
            // side. With BoundaryMiniMap at 26, MoveUp (1) and MiniMapUp (28) give (1-26)*(28-26)
            // = -50, so both may use W, and MiniMap (25) and MiniMapClose (27) give -1, so both
            // may use M. A type absent from the list has index -1 and counts as the upper side.
            return ((keyBindingTypeSortList.IndexOf(keyBindingTypeA) - boundaryIndex) * (keyBindingTypeSortList.IndexOf(keyBindingTypeB) - boundaryIndex)) > 0;
        }

        /// <summary>
        /// Returns true for only these two codes.
        /// </summary>
        public static bool isMouseKeyCode(KeyCode keycode)
        {
            if (keycode == KeyCode.Mouse5 || keycode == KeyCode.Mouse6)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the key captured by Update for curKeyBindingType in three ordered steps: reuse
        /// of the action's own key, a conflict search, then plain assignment. Every path except the
        /// conflict path ends in OnEsc, which leaves capture mode, and only the pending Tmp keys
        /// ever change.
        /// </summary>
        void bindingKey(KeyCode keyCode)
        {
            KeyBindingData curKeyBindingData = keyBindingDict[curKeyBindingType];
            KeyBindingItem curKeyBindingItem = keyBindingItemDict[curKeyBindingType];

            //本键绑定
            if (curKeyBindingData.TmpPrimary == keyCode || curKeyBindingData.TmpSecondary == keyCode)
            {
                // This branch must run before the conflict search, which would otherwise find the
                // action's own key and report a conflict with itself. Pressing the key held by the
                // other slot swaps the two: editing the primary of MoveUp set to W/UpArrow and
                // pressing UpArrow yields UpArrow/W. Pressing the key the slot already holds
                // changes nothing.
                if (curKeyBindingState == KeyBindingState.ActivePrimary && curKeyBindingData.TmpPrimary != keyCode)
                {
                    curKeyBindingData.TmpSecondary = curKeyBindingData.TmpPrimary;
                    curKeyBindingData.TmpPrimary = keyCode;
                    keyBindingDict[curKeyBindingType] = curKeyBindingData;
                    curKeyBindingItem.SetPrimaryIcon(curKeyBindingData.TmpPrimary);
                    curKeyBindingItem.SetSecondaryIcon(curKeyBindingData.TmpSecondary);
                }
                else if (curKeyBindingState == KeyBindingState.ActiveSecondary && curKeyBindingData.TmpSecondary != keyCode)
                {
                    // Same swap for the secondary slot: the old secondary moves to the primary.
                    curKeyBindingData.TmpPrimary = curKeyBindingData.TmpSecondary;
                    curKeyBindingData.TmpSecondary = keyCode;
                    keyBindingDict[curKeyBindingType] = curKeyBindingData;
                    curKeyBindingItem.SetPrimaryIcon(curKeyBindingData.TmpPrimary);
                    curKeyBindingItem.SetSecondaryIcon(curKeyBindingData.TmpSecondary);
                }

                OnEsc();
                return;
            }

            //查询冲突
            foreach (var item in keyBindingTypeSortList)
            {
                if (isBoundary(item))
                {
                    continue;
                }
                // Actions in the other area may share the key, so they are not checked.
                if (isSameArea(curKeyBindingType, item))
                {
                    KeyBindingData keyBindingData = keyBindingDict[item];
                    if (keyBindingData.TmpPrimary == keyCode || keyBindingData.TmpSecondary == keyCode)
                    {
                        // On a conflict nothing changes and the state stays Active while the panel
                        // names both actions. Dismissing the panel through OnEsc returns to
                        // Default without binding.
                        setConflictIcon(keyCode);
                        TxtConflictOld.text = Config.GetLangText(keyBindingData.Lang);
                        TxtConflictNew.text = Config.GetLangText(curKeyBindingData.Lang);
                        Conflict.SetActive(true);
                        return;
                    }
                }
            }

            //绑定新按键
            if (curKeyBindingState == KeyBindingState.ActivePrimary)
            {
                // With no conflict, the key replaces only the slot being edited and leaves the
                // other slot untouched.
                curKeyBindingData.TmpPrimary = keyCode;
                keyBindingDict[curKeyBindingType] = curKeyBindingData;
                curKeyBindingItem.SetPrimaryIcon(curKeyBindingData.TmpPrimary);
            }
            else if (curKeyBindingState == KeyBindingState.ActiveSecondary)
            {
                curKeyBindingData.TmpSecondary = keyCode;
                keyBindingDict[curKeyBindingType] = curKeyBindingData;
                curKeyBindingItem.SetSecondaryIcon(curKeyBindingData.TmpSecondary);
            }

            OnEsc();
        }

        /// <summary>
        /// Dismissing the conflict panel also drops the pending capture, because OnEsc hides the
        /// panel and resets the state.
        /// </summary>
        public void OnConflictOk()
        {
            OnEsc();
        }

        /// <summary>
        /// Shows the icon of the conflicting key, or no sprite when that key has no icon name.
        /// </summary>
        void setConflictIcon(KeyCode keycode)
        {
            string keyIconName;
            if (KeyBindingItem.KeyCodeIconNameDict.TryGetValue(keycode, out keyIconName))
            {
                Sprite sprite = CustomResources.Load<Sprite>(KeyBindingItem.KeyIconPath + keyIconName);
                ConflictIcon.sprite = sprite;
            }
            else
            {
                ConflictIcon.sprite = null;
            }
        }

        /// <summary>
        /// Returns the icon for an action's applied keys, preferring the primary and falling back
        /// to the secondary when the primary is None or has no icon name; it returns null when
        /// neither has one. An iconType of 0 picks KeyIconPath, and any other value picks
        /// KeyIconPath2.
        /// </summary>
        public static Sprite LoadKeyIconSprite(KeyBindingType keyBindingType, int iconType = 0)
        {
            KeyCode PrimaryKey = keyBindingDict[keyBindingType].CurPrimary;
            KeyCode SecondaryKey = keyBindingDict[keyBindingType].CurSecondary;
            string keyIconName;
            if (PrimaryKey != KeyCode.None && KeyBindingItem.KeyCodeIconNameDict.TryGetValue(PrimaryKey, out keyIconName))
            {
                return CustomResources.Load<Sprite>((iconType == 0 ? KeyBindingItem.KeyIconPath : KeyBindingItem.KeyIconPath2) + keyIconName);
            }
            else if (SecondaryKey != KeyCode.None && KeyBindingItem.KeyCodeIconNameDict.TryGetValue(SecondaryKey, out keyIconName))
            {
                return CustomResources.Load<Sprite>((iconType == 0 ? KeyBindingItem.KeyIconPath : KeyBindingItem.KeyIconPath2) + keyIconName);
            }
            return null;
        }

        /// <summary>
        /// Makes the footer match curKeyBindingState. Back is hidden only while a key is being
        /// captured, Apply and Reset show only in Default, Select and Delete only in the select
        /// states, and the key prompt only in the active states.
        /// </summary>
        void refreshState()
        {
            if (curKeyBindingState == KeyBindingState.Default || curKeyBindingState == KeyBindingState.SelectPrimary || curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                Back.SetActive(true);
            }
            else
            {
                Back.SetActive(false);
            }

            if (curKeyBindingState == KeyBindingState.Default)
            {
                Apply.SetActive(true);
                Reset.SetActive(true);

                // Scans every action: Apply is enabled when any pending key differs from its
                // applied key, and Reset when any pending key differs from its default. For
                // example, right after OnClickApply copies every pending pair into the applied
                // one, Apply turns off.
                bool isChanged = false;
                bool isNeedReset = false;
                foreach (var item in keyBindingDict)
                {
                    KeyBindingData keyBindingData = item.Value;
                    if (keyBindingData.TmpPrimary != keyBindingData.CurPrimary || keyBindingData.TmpSecondary != keyBindingData.CurSecondary)
                    {
                        isChanged = true;
                    }
                    if (keyBindingData.TmpPrimary != keyBindingData.DefaultPrimary || keyBindingData.TmpSecondary != keyBindingData.DefaultSecondary)
                    {
                        isNeedReset = true;
                    }
                }
                BtnApply.interactable = isChanged;
                BtnReset.interactable = isNeedReset;
            }
            else
            {
                Apply.SetActive(false);
                Reset.SetActive(false);
            }

            if (curKeyBindingState == KeyBindingState.SelectPrimary || curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                Select.SetActive(true);
                Delete.SetActive(true);
            }
            else
            {
                Select.SetActive(false);
                Delete.SetActive(false);
            }

            if (curKeyBindingState == KeyBindingState.ActivePrimary || curKeyBindingState == KeyBindingState.ActiveSecondary)
            {
                SelectTip.SetActive(true);
            }
            else
            {
                SelectTip.SetActive(false);
            }
        }

        public void OnClickBack()
        {
            OnEsc();
        }

        /// <summary>
        /// Backs out one level. It hides the conflict panel if shown, then closes the window when
        /// already in Default, or otherwise drops the selection and returns to Default. Closing
        /// does not apply the pending keys.
        /// </summary>
        void OnEsc()
        {
            if (Conflict.activeSelf)
            {
                Conflict.SetActive(false);
            }

            if (curKeyBindingState == KeyBindingState.Default)
            {
                // Deactivating the GameObject triggers OnDisable, which shows SettingUI again.
                gameObject.SetActive(false);
            }
            else
            {
                curKeyBindingState = KeyBindingState.Default;
                if (curKeyBindingType != KeyBindingType.None)
                {
                    // The previously selected row is reset through SetState with None.
                    keyBindingItemDict[curKeyBindingType].SetState(curKeyBindingState, KeyBindingType.None);
                }
                curKeyBindingType = KeyBindingType.None;
                refreshState();
            }
        }

        /// <summary>
        /// A first click on a primary slot selects it, and a second click on the same selected
        /// primary enters ActivePrimary so that Update captures the next key. Clicks made while a
        /// key is being captured do nothing. Selecting a different row first resets the old row
        /// through SetState with None.
        /// </summary>
        public void ClickItemPrimary(KeyBindingType keyBindingType)
        {
            if (curKeyBindingState == KeyBindingState.SelectPrimary && curKeyBindingType == keyBindingType)
            {
                curKeyBindingState = KeyBindingState.ActivePrimary;
                keyBindingItemDict[keyBindingType].SetState(curKeyBindingState, curKeyBindingType);
                refreshState();
            }
            else if (curKeyBindingState == KeyBindingState.Default || curKeyBindingState == KeyBindingState.SelectPrimary || curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                curKeyBindingState = KeyBindingState.SelectPrimary;
                if (curKeyBindingType != keyBindingType && curKeyBindingType != KeyBindingType.None)
                {
                    keyBindingItemDict[curKeyBindingType].SetState(curKeyBindingState, KeyBindingType.None);
                }
                curKeyBindingType = keyBindingType;
                keyBindingItemDict[keyBindingType].SetState(curKeyBindingState, curKeyBindingType);
                refreshState();
            }
        }

        /// <summary>
        /// Mirror of ClickItemPrimary for the secondary slot.
        /// </summary>
        public void ClickItemSecondary(KeyBindingType keyBindingType)
        {
            if (curKeyBindingState == KeyBindingState.SelectSecondary && curKeyBindingType == keyBindingType)
            {
                curKeyBindingState = KeyBindingState.ActiveSecondary;
                keyBindingItemDict[keyBindingType].SetState(curKeyBindingState, curKeyBindingType);
                refreshState();
            }
            else if (curKeyBindingState == KeyBindingState.Default || curKeyBindingState == KeyBindingState.SelectPrimary || curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                curKeyBindingState = KeyBindingState.SelectSecondary;
                if (curKeyBindingType != keyBindingType && curKeyBindingType != KeyBindingType.None)
                {
                    keyBindingItemDict[curKeyBindingType].SetState(curKeyBindingState, KeyBindingType.None);
                }
                curKeyBindingType = keyBindingType;
                keyBindingItemDict[keyBindingType].SetState(curKeyBindingState, curKeyBindingType);
                refreshState();
            }
        }

        /// <summary>
        /// Commits the pending keys: each action's Tmp pair becomes its Cur pair, so the static
        /// queries see them from now on. The buttons are then refreshed, which disables Apply, and
        /// the table is saved.
        /// </summary>
        public void OnClickApply()
        {
            foreach (var keyBindingType in keyBindingTypeSortList)
            {
                if (isBoundary(keyBindingType))
                {
                    continue;
                }
                KeyBindingData keyBindingData = keyBindingDict[keyBindingType];
                keyBindingData.CurPrimary = keyBindingData.TmpPrimary;
                keyBindingData.CurSecondary = keyBindingData.TmpSecondary;
                keyBindingDict[keyBindingType] = keyBindingData;
            }
            refreshState();
            // Saving after the copy means the file holds the newly applied keys.
            Save();
            // 战斗场景的UI连接
            if (gameKeyBindings != null)
            {
                gameKeyBindings.UpdateUI();
            }
        }

        /// <summary>
        /// Sets every pending pair to its default and redraws only the slots that changed; nothing
        /// is applied or saved until OnClickApply.
        /// </summary>
        public void OnClickReset()
        {
            foreach (var item in keyBindingItemDict)
            {
                KeyBindingData keyBindingData = keyBindingDict[item.Key];
                KeyBindingItem keyBindingItem = item.Value;
                if (keyBindingData.TmpPrimary != keyBindingData.DefaultPrimary)
                {
                    keyBindingData.TmpPrimary = keyBindingData.DefaultPrimary;
                    keyBindingItem.SetPrimaryIcon(keyBindingData.TmpPrimary);
                }
                if (keyBindingData.TmpSecondary != keyBindingData.DefaultSecondary)
                {
                    keyBindingData.TmpSecondary = keyBindingData.DefaultSecondary;
                    keyBindingItem.SetSecondaryIcon(keyBindingData.TmpSecondary);
                }
                keyBindingDict[item.Key] = keyBindingData;
            }
            refreshState();
        }

        /// <summary>
        /// Acts as the second click on the selected slot, moving it from Select to Active.
        /// </summary>
        public void OnClickSelect()
        {
            if (curKeyBindingState == KeyBindingState.SelectPrimary)
            {
                ClickItemPrimary(curKeyBindingType);
            }
            else if (curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                ClickItemSecondary(curKeyBindingType);
            }
        }

        /// <summary>
        /// Clears the selected slot of the pending pair to KeyCode.None while the state stays in
        /// Select. Apply and Reset, hidden in that state, get their interactable flags recomputed
        /// when OnEsc returns to Default.
        /// </summary>
        public void OnClickDelete()
        {
            if (curKeyBindingState == KeyBindingState.SelectPrimary)
            {
                DeletePrimary(curKeyBindingType);
            }
            else if (curKeyBindingState == KeyBindingState.SelectSecondary)
            {
                DeleteSecondary(curKeyBindingType);
            }
        }

        /// <summary>
        /// KeyCode.None leaves the slot empty, and LoadKeyIconSprite skips None when it picks an
        /// icon.
        /// </summary>
        void DeletePrimary(KeyBindingType keyBindingType)
        {
            KeyBindingData keyBindingData = keyBindingDict[keyBindingType];
            keyBindingData.TmpPrimary = KeyCode.None;
            keyBindingDict[keyBindingType] = keyBindingData;
            KeyBindingItem keyBindingItem = keyBindingItemDict[keyBindingType];
            keyBindingItem.SetPrimaryIcon(keyBindingData.TmpPrimary);
        }

        /// <summary>
        /// Same as DeletePrimary, for the secondary slot.
        /// </summary>
        void DeleteSecondary(KeyBindingType keyBindingType)
        {
            KeyBindingData keyBindingData = keyBindingDict[keyBindingType];
            keyBindingData.TmpSecondary = KeyCode.None;
            keyBindingDict[keyBindingType] = keyBindingData;
            KeyBindingItem keyBindingItem = keyBindingItemDict[keyBindingType];
            keyBindingItem.SetSecondaryIcon(keyBindingData.TmpSecondary);
        }

    }
}
