using DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// Hides or shows a minimap icon according to the user's toggle for its category. The category
    /// is assigned from a placement's type or a creature's function type.
    /// </summary>
    public class MiniMapToggleMark : MonoBehaviour
    {
        public Image Icon;

        public MiniMapToggleType Toggle;

        public void UpdateShow()
        {
            // Only the Image is disabled, so the object and its children stay active.
            Icon.enabled = Config.MiniMapManagerScript.GetMiniMapToggle(this.Toggle);
        }

        public void SetToggleByPlacementId(int placementId)
        {
            var type = ConfigPlacement.getType(placementId);
            // Placement types 41 and 42 both map to MecoPortal; types without a category get None.
            if (type == 42 || type == 41)
            {
                Toggle = MiniMapToggleType.MecoPortal;
            }
            else if (type == 22)
            {
                Toggle = MiniMapToggleType.Stairs;
            }
            else if (type == 46)
            {
                Toggle = MiniMapToggleType.Lift;
            }
            else
            {
                Toggle = MiniMapToggleType.None;
            }
        }

        public void SetToggleByCreatureId(int creatureId)
        {
            var type = ConfigCreature.getFunctionType(creatureId);
            // Creature function types 6 to 9 each map to one category; any other value gets None.
            if (type == 7)
            {
                Toggle = MiniMapToggleType.Blacksmith;
            }
            else if (type == 8)
            {
                Toggle = MiniMapToggleType.Doctor;
            }
            else if (type == 6)
            {
                Toggle = MiniMapToggleType.Miner;
            }
            else if (type == 9)
            {
                Toggle = MiniMapToggleType.Farmer;
            }
            else
            {
                Toggle = MiniMapToggleType.None;
            }
        }
    }
}
