using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// One bee of a hive (handed out by BeeManager.GetBee). It flies from its hive to a flower
    /// around it and back, over and over, and goes back to the pool once its hive is gone.
    /// </summary>
    public class BeeFly : MonoBehaviour
    {
        /// <summary>
        /// The hive the bee belongs to; null while the bee sits in the pool.
        /// </summary>
        public TilePlacement MasterBeeHive;
        /// <summary>
        /// World units per second; each bee flies at 0.6 to 1.4 times this (CurFlySpeed).
        /// </summary>
        public float StandardFlySpeed = 1f;
        public Vector3 TargetPos;
        /// <summary>
        /// Seconds flown since the bee was handed out.
        /// </summary>
        public float CurFlyTime;
        public float CurFlySpeed;

        // Tiles are half a world unit; the hive counts flowers in the 5 by 5 square around it.
        const float CellSize = 0.5f;
        const int RangeOffset = 2;
        bool isGoingHome;

        void Update()
        {
            if (MasterBeeHive == null || !MasterBeeHive.gameObject.activeInHierarchy)
            {
                BeeManager.BeeManagerScript.FreeBee(gameObject);
                return;
            }
            CurFlyTime += Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, TargetPos, CurFlySpeed * Time.deltaTime);
            if (transform.position == TargetPos)
            {
                NextTarget();
            }
        }

        /// <summary>
        /// At a flower the bee heads home; at home it picks one of the flowers the hive last found
        /// (TilePlacement.AroundFlowerIndex, column-major over the 5 by 5 square). A hive without
        /// flowers keeps its bees at home.
        /// </summary>
        void NextTarget()
        {
            Vector3 hivePos = MasterBeeHive.transform.position;
            if (!isGoingHome && MasterBeeHive.AroundFlowerIndex.Count > 0)
            {
                int index = MasterBeeHive.AroundFlowerIndex[Random.Range(0, MasterBeeHive.AroundFlowerIndex.Count)];
                int side = RangeOffset * 2 + 1;
                float x = (index / side - RangeOffset) * CellSize;
                float y = (index % side - RangeOffset) * CellSize;
                TargetPos = new Vector3(hivePos.x + x, hivePos.y + y, hivePos.z);
                isGoingHome = true;
            }
            else
            {
                TargetPos = hivePos;
                isGoingHome = false;
            }
        }
    }
}
