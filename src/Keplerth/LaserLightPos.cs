/*
 * Every frame while active, places this object at the anchor transform plus PosOffset, minus the
 * main camera position, with z fixed at 9.5; the anchor defaults to the parent.
 */
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// 跟随相机
    /// </summary>
    public class LaserLightPos : MonoBehaviour
    {
        public Transform fatherNode;
        public Vector3 PosOffset = Vector3.zero;
        void Start()
        {
            if (fatherNode == null)
            {
                fatherNode = this.transform.parent;
            }

        }

        // Update is called once per frame
        void Update()
        {
            if (gameObject.activeSelf == true)
            {
                SetPos();
            }

        }

        public void SetPos()
        {
            // No null checks here, so Config.GlobalDataMgr and its MainCameraObj must exist before
            // the first Update runs.
            Vector3 newPos = ((fatherNode.position + PosOffset) - Config.GlobalDataMgr.MainCameraObj.transform.position);
            transform.position = new Vector3(newPos.x, newPos.y, 9.5f);

        }
    }
}
