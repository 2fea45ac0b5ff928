/*
 * Each frame, moves this object to the player's x and y at a fixed z of 5. It adopts
 * Config.PlayerObj's transform once that exists.
 */
using UnityEngine;

namespace Keplerth
{
    public class LightRenderFollowPlayer : MonoBehaviour
    {
        public Transform character;
        // Update is called once per frame
        void Update()
        {
            if (character != null)
            {
                var pos = new Vector3(this.character.position.x, this.character.position.y, 5);
                this.transform.position = pos;
            }
            else
            {
                if (Config.PlayerObj != null)
                {
                    // The transform is only cached here, so following starts on the next frame.
                    this.character = Config.PlayerObj.transform;
                }
            }
        }
    }
}
