/*
 * Pools bee objects. GetBee reuses the most recently freed bee or instantiates a new one under
 * BeeNode, then resets its fly time and randomizes its speed. FreeBee removes the bee from its
 * hive's list, deactivates it and returns it to the pool. Awake exposes the instance statically.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class BeeManager : MonoBehaviour
    {
        public GameObject BeeNode, BeeFlyPrefab;
        public static BeeManager BeeManagerScript;

        public List<GameObject> BeeList = new List<GameObject>();

        void Awake()
        {
            BeeManagerScript = this;
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public GameObject GetBee()
        {
            GameObject bee = null;
            if (BeeList.Count > 0)
            {
                bee = BeeList[BeeList.Count-1];
                BeeList.RemoveAt(BeeList.Count-1);
            }
            else
            {
                bee = Instantiate(BeeFlyPrefab);
                bee.transform.SetParent(BeeNode.transform);
            }
            bee.SetActive(true);
            bee.GetComponent<BeeFly>().CurFlyTime = 0;
            // The speed is drawn between 60% and 140% of StandardFlySpeed. For example, a standard
            // speed of 10 gives 6 to 14.
            bee.GetComponent<BeeFly>().CurFlySpeed = Random.Range(bee.GetComponent<BeeFly>().StandardFlySpeed * 0.6f, bee.GetComponent<BeeFly>().StandardFlySpeed * 1.4f);
            return bee;
        }

        public void FreeBee(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Already inactive objects are skipped, so a pooled bee is not added to BeeList twice.
            if (!obj.activeSelf)
            {
                return;
            }
            if (obj.GetComponent<BeeFly>().MasterBeeHive != null)
            {
                obj.GetComponent<BeeFly>().MasterBeeHive.BeeList.Remove(obj);
            }
            obj.GetComponent<BeeFly>().MasterBeeHive = null;
            obj.SetActive(false);
            BeeList.Add(obj);
        }
    }
}
