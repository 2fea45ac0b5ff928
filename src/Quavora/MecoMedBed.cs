/*
 * Each frame, shows Node while the master placement's tile state is on and hides it otherwise, and
 * also hides it whenever no master is set. PlacementParticle assigns Master when it creates this
 * module.
 */
using UnityEngine;
using Quavora;
using Keplerth;

namespace Quavora {
    public class MecoMedBed : MonoBehaviour
    {

        public TilePlacement Master;
        public GameObject Node;

        void Update()
        {
            if(Master != null) {
                if (Master.TiledObject.Tile.StateSwtich) {
                    // SetActive is called only when the active flag actually needs to change.
                    if (!Node.activeSelf) {
                        Node.SetActive(true);
                    }
                }
                else {
                    if (Node.activeSelf) {
                        Node.SetActive(false);
                    }
                }
            }
            else {
                Node.SetActive(false);
            }
        }

    }
}
