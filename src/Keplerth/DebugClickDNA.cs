/*
 * One debug DNA entry. Each click flips IsAdded and then either attaches BuffId to the player
 * (green) or detaches it (gray).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugClickDNA : MonoBehaviour
    {
        public Image BgImg;
        public Text Name;
        public bool IsAdded = false;
        public int BuffId = 0;

        public void OnClickDNA()
        {
            // IsAdded starts false, so the first click attaches the buff. The state is tracked
            // only in this component.
            IsAdded = !IsAdded;
            if (IsAdded)
            {
                BgImg.color = Color.green;
                Config.PlayerCharacter.BuffCtrl.AttachBuff(BuffId, BuffTypeIndex.None, false, 0f);
            }
            else
            {
                BgImg.color = Color.gray;
                Config.PlayerCharacter.BuffCtrl.DetachBuff(BuffId, BuffTypeIndex.None, false);
            }
        }
    }
}
