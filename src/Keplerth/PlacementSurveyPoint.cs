/*
 * Shows and hides a survey-point node based on how far the player character is from this object's
 * parent. Update reacts only when the distance crosses ShowDistance: it plays the Animator's Show
 * trigger on entering and Close on leaving. Closing only plays the animation, so the node stays
 * active until UICLose deactivates it.
 */
using UnityEngine;

namespace Keplerth
{
    public class PlacementSurveyPoint : MonoBehaviour
    {
        public GameObject SurveyPointNode;

        public string MarkPath;

        public SpriteRenderer Mark;

        public float ShowDistance = 2;
        /// <summary>
        /// Starts at 999 so a player already within ShowDistance on the first frame still counts as
        /// a crossing.
        /// </summary>
        private float LastDistance = 999;

        void Awake()
        {
            SurveyPointNode.SetActive(false);
        }

        void Update()
        {
            if (Config.PlayerCharacter == null)
            {
                return;
            }

            var dis = Vector2.Distance(transform.parent.position, Config.PlayerCharacter.transform.position);
            // With ShowDistance 2, moving from 2.5 to 1.8 shows once, and staying at 1.8 does
            // nothing.
            if (LastDistance > ShowDistance && dis <= ShowDistance)
            {
                ShowSurveyPoint();
            }
            else if (LastDistance <= ShowDistance && dis > ShowDistance)
            {
                CloseSurveyPoint();
            }

            LastDistance = dis;
        }

        public void ShowSurveyPoint()
        {
            SurveyPointNode.SetActive(true);
            transform.GetComponent<Animator>().SetTrigger("Show");
            // Clearing the opposite trigger stops a queued Close from undoing this Show.
            transform.GetComponent<Animator>().ResetTrigger("Close");
        }

        public void CloseSurveyPoint()
        {
            transform.GetComponent<Animator>().ResetTrigger("Show");
            transform.GetComponent<Animator>().SetTrigger("Close");
        }

        public void UICLose()
        {
            SurveyPointNode.SetActive(false);
        }
    }
}
