/*
 * Spawns an explosion effect by instantiating BoomObj under the global particle node, placed at
 * Node's current world position.
 */
using UnityEngine;

namespace Keplerth
{
    public class SporeBomb : MonoBehaviour
    {
        public GameObject BoomObj;
        public GameObject Node;
        void Start()
        {

        }

        void Update()
        {

        }

        public void CreateSporeBombBoom()
        {
            GameObject boomobj = GameObject.Instantiate(BoomObj);
            boomobj.transform.SetParent(Config.GlobalDataMgr.ParticleNode.transform);
            boomobj.transform.position = Node.transform.position;
        }
    }
}
