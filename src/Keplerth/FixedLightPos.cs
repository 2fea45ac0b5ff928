/*
 * Places this object at an anchor transform plus PosOffset, minus the main camera position, with z
 * fixed at 12. The anchor defaults to the parent. Update is empty, so the object moves only when
 * SetPos is called.
 */
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// 跟随相机
    /// </summary>
    public class FixedLightPos : MonoBehaviour
    {
        public Vector3 PosOffset = Vector3.zero;
        public Transform fatherNode;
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

        }

        public void SetPos()
        {
            // Does nothing until the global data manager and its camera object both exist.
            if(Config.GlobalDataMgr != null && Config.GlobalDataMgr.MainCameraObj != null)
            {
                Vector3 gameCPos = Config.GlobalDataMgr.MainCameraObj.transform.position;
                Vector3 pos = fatherNode.position + PosOffset - gameCPos;
                transform.position = new Vector3(pos.x, pos.y, 12f);
            }

        }
    }
}
