/*
 * Base trigger component: when a 2D collider whose object name equals otherName enters or leaves
 * this trigger, it calls DoEnterAction or DoExitAction, which subclasses override; both do nothing
 * here.
 */
using UnityEngine;

namespace Keplerth
{
    public class PhysicsManager : MonoBehaviour
    {
        private string selfName;
        public string otherName = "Player";
        private void OnTriggerEnter2D(Collider2D other)
        {
            if(other.name == otherName)
            {
                DoEnterAction();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.name == otherName)
            {
                DoExitAction();
            }
        }

        public virtual void DoEnterAction()
        {

        }
        public virtual void DoExitAction()
        {

        }
    }
}
