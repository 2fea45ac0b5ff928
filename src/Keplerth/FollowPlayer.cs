/*
 * Keeps this object trailing MainCarma's x and y, each scaled by param, while keeping its own z;
 * Start re-activates an object named UICamera once.
 */
using UnityEngine;

namespace Keplerth
{
    public class FollowPlayer : MonoBehaviour
    {
        public GameObject MainCarma;
        public int param;
        void Start()
        {
            //解决Window层级问题
            if (transform.gameObject.name == "UICamera")
            {
                transform.gameObject.SetActive(false);
                // Deactivating and then re-activating in the same frame leaves the object active
                // and fires its disable and enable callbacks.
                transform.gameObject.SetActive(true);
            }
        }

        void LateUpdate()
        {
            // This runs in LateUpdate, so it reads the target's position after Update moved it.
            // With param 1 it copies x and y; with 0 it pins to x=0, y=0.
            this.transform.position = new Vector3(this.MainCarma.transform.position.x * param, MainCarma.transform.position.y * param, this.transform.position.z);
        }
    }
}
