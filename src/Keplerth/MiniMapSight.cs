/*
 * Switches the minimap's sight indicator on or off. A change also refreshes the key tip bar and
 * disables the Add Point button while the sight is on.
 */
using UnityEngine;

namespace Keplerth
{
    public class MiniMapSight : MonoBehaviour
    {
        private bool isSightAt;

        public MiniMapUI miniMapUI;
        public GameObject NotSightAt;
        public GameObject SightAt;

        public void SetSight(bool _isSightAt)
        {
            // Repeated calls with the same value do nothing, so the tip bar refresh happens only
            // on a real change.
            if (isSightAt != _isSightAt)
            {
                isSightAt = _isSightAt;
                NotSightAt.SetActive(!isSightAt);
                SightAt.SetActive(isSightAt);
                miniMapUI.miniMapTipBar.SetKeyTipBarState();
                miniMapUI.AddPointButton.GetComponent<UnityEngine.UI.Button>().interactable = !isSightAt;
            }
        }

        public bool IsSightAt()
        {
            // Reads the SightAt object's active state rather than the cached flag.
            return SightAt.activeSelf;
        }
    }
}
