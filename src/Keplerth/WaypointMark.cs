/*
 * Plays the waypoint marker's show and hide animations by setting Animator triggers. The Animator
 * is fetched on first use, so either method can be called first.
 */
using UnityEngine;
namespace Keplerth
{
    public class WaypointMark : MonoBehaviour
    {
        private Animator WaypointAnimator;


        public void ShowMark()
        {
            if (WaypointAnimator == null)
            {
                WaypointAnimator = GetComponent<Animator>();
            }
            WaypointAnimator.SetTrigger("showMark");
        }

        public void HideMark()
        {
            if (WaypointAnimator == null)
            {
                WaypointAnimator = GetComponent<Animator>();
            }
            WaypointAnimator.SetTrigger("hideMark");
        }
    }
}
