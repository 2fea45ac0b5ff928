/*
 * Handles per-frame shared UI work. Each Update moves the dragged item icon after the cursor,
 * closes the first open interaction panel the player has walked away from, and counts down item
 * cooldowns. Its inspector-assigned references are reached by other classes through
 * Config.GlobalDataMgr; ExploedManager, for example, parents effects under ParticleNode. The
 * static lastSelectObject is written by EventManager whenever an object is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
public class GlobalDataManger : MonoBehaviour
{
    /// <summary>
    /// EventManager sets this to the last object clicked. It is static, so all code shares one
    /// value.
    /// </summary>
    public static GameObject lastSelectObject;
    public static GameObject lastSelectPlacement;
    public GameObject selectPlacementImage;
    public GameObject MainCameraObj;
    public GameObject bigBagUI;
    public GameObject craftUI;
    public GameObject workbenchFoundryUI;
    public GameObject foodTableUI;
    public GameObject oneFoodTableUI;
    public GameObject furnaceTableUI;
    public GameObject chestUI;
    public GameObject smallChestUI;
    public GameObject pickItemObj;
    public GameObject itemShortInfo;
    public GameObject ItemShortInfoNoScale;
    public GameObject UnPackItemUI;
    public GameObject npcShopUI;
    public GameObject buyShopUI;
    public ToggleGroup charSelectGroup;
    public GameObject ConfirmUI;
    public GameObject DeadUi;
    public GameObject ForeverDeadUI;
    public GameObject PetFunctionsUI;
    public GameObject EscUi;
    public GameObject PortalUI;
    public GameObject AchievementUI;
    public GameObject ItemBrokenTipsUI;
    public GameObject LiftUI;
    public GameObject DoctorUI;
    public GameObject BeeHiveUI;
    public GameObject BossVRiftUI;
    public GameObject DNAEditUI;
    public GameObject CreatureListNode;
    public GameObject ParticleNode;
    public bool isClaerAllData;
    public ItemData pickItem;
    /// <summary>
    /// The placement whose panel is open. The range checks in JudgeUINeedClose test the player's
    /// position against it.
    /// </summary>
    public TilePlacement CurTable;
    public AudioSource CloseUISound;


    // Start is called before the first frame update
    void Awake()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        MovePickItem();
        JudgeUINeedClose();
        SetItemCds();
    }

    void SetItemCds()
    {
        // ItemCds maps an item key to the seconds left on its cooldown. The keys are copied first
        // because entries are removed inside the loop, and changing a Dictionary while enumerating
        // it throws.
        Dictionary<int, float> cds = ItemsDatas.WorldItemData.ItemCds;
        List<int> keys = new List<int>(cds.Keys);

        foreach (int key in keys)
        {
            cds[key] = cds[key] - Time.deltaTime;
            if (cds[key] <= 0)
            {
                cds.Remove(key);
                break;
            }
        }

        // The player's own cooldown table is counted down the same way.
        cds = ItemsDatas.PlayerItemData.ItemCds;
        keys = new List<int>(cds.Keys);

        foreach (int key in keys)
        {
            cds[key] = cds[key] - Time.deltaTime;
            if (cds[key] <= 0)
            {
                cds.Remove(key);
                break;
            }
        }
    }

    private void MovePickItem()
    {
        if (pickItemObj.activeSelf)
        {
            // The icon is offset 25 pixels right of and 25 pixels below the cursor.
            // Input.mousePosition has z 0, so the converted point sits at the camera's depth, and
            // resetting the local z afterwards puts the icon back in its parent's plane.
            pickItemObj.transform.position =
                Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(25f, -25f, 0f));
            var pikcItemPos = pickItemObj.transform.localPosition;
            pikcItemPos.z = 0;
            pickItemObj.transform.localPosition = pikcItemPos;
        }
    }

    private bool checkNpcUINeedClose(CreatureFunctionType functionType)
    {
        // Returns false, meaning keep the panel open, only when the operated NPC has the given
        // function and stands within 2 units of the player. For example, a Doctor 1.5 units away
        // keeps DoctorUI open, while 2 units or more closes it.
        if (MouseManager.CheckOperatingTargetFunctionType(functionType) &&
            Vector3.Distance(MouseManager.OperatingTarget.transform.position, Config.PlayerObj.transform.position) < 2f)
        {
            return false;
        }

        return true;
    }

    void JudgeUINeedClose()
    {
        // Panels are checked in a fixed order and each branch returns, so only the first open
        // panel is handled in a frame.
        if (craftUI.activeSelf) //合成栏
        {
            // A craft panel opened from a placement closes when the player leaves the table's area
            // or the table object is deactivated.
            if (Config.CraftInfoScript.IsPlacementUIOpen)
            {
                if (!Config.MouseManagerScript.CheckStayTableArea(CurTable) ||
                    !CurTable.gameObject.activeSelf)
                {
                    Config.MouseManagerScript.ClickCloseCraftUI();
                }
            }
            else
            {
                // An NPC craft panel closes when an NPC is being operated and it is neither a
                // Miner nor a Farmer within 2 units.
                if (MouseManager.OperatingTarget != null &&
                    checkNpcUINeedClose(CreatureFunctionType.Miner) &&
                    checkNpcUINeedClose(CreatureFunctionType.Farmer))
                {
                    Config.MouseManagerScript.ClickCloseCraftUI();
                }
            }

            return;
        }

        if (BaseBag.CurOpenBag != null && BaseBag.CurOpenBag.gameObject.activeSelf)
        {
            // && binds tighter than ||, so the Seldario check applies only to the bag with Id -1.
            // Any bag closes when the player leaves the table area or the table object goes
            // inactive.
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable) ||
                (CurTable != null && !CurTable.gameObject.activeSelf) || BaseBag.CurOpenBag.Id == -1 &&
                checkNpcUINeedClose(CreatureFunctionType.SeldarioChest))
            {
                UIManager.CloseChest();
                // After a chest closes, the UI state returns to the open big bag and the close
                // sound plays.
                MouseManager.UiState = UIState.BigBagUIOpen;
                SoundsPublic.PlaySound(CloseUISound, transform.position, Config.SoundEffectEnable,
                    Config.SoundEffectVolume);
            }

            return;
        }

        if (WorkbenchFoundryUI.This != null && WorkbenchFoundryUI.This.gameObject.activeSelf)
        {
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable))
            {
                WorkbenchFoundryUI.This.OnClickCloseUI();
            }

            return;
        }

        if (this.PortalUI.activeSelf)
        {
            // On a space floor the portal panel stays open wherever the player stands.
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable) &&
                !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                this.PortalUI.GetComponent<PortalUI>().CloseUI();
            }

            return;
        }

        if (this.LiftUI.activeSelf)
        {
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable))
            {
                this.LiftUI.GetComponent<SimpleLift>().CloseUI();
            }

            return;
        }

        if (this.DoctorUI.activeSelf)
        {
            // When no NPC is being operated, the doctor panel stays open.
            if (MouseManager.OperatingTarget != null && checkNpcUINeedClose(CreatureFunctionType.Doctor))
            {
                this.DoctorUI.GetComponent<DoctorUI>().CloseUI();
            }

            return;
        }

        if (PlatingPool.This != null && PlatingPool.This.MainUI.gameObject.activeSelf)
        {
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable))
            {
                PlatingPool.This.ShowUI(false);
            }

            return;
        }

        if (Keplerth.BossVRiftUI.This != null && this.BossVRiftUI.activeSelf)
        {
            if (!Config.MouseManagerScript.CheckStayTableArea(CurTable))
            {
                Keplerth.BossVRiftUI.This.CloseUI();
            }
        }
    }
}
}
