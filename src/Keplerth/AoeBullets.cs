/*
 * Scatters bullet copies in a ring above an area object each time it is enabled, and keeps them at
 * constant world size while the area is scaled.
 */
using System.Collections.Generic;
using UnityEngine;
//范围的子弹

namespace Keplerth
{
    public class AoeBullets : MonoBehaviour
    {
        public GameObject Bullet;
        public GameObject AoeRange;

        public int BulletCount = 10;

        public List<GameObject> BulletList = new List<GameObject>();

        public bool IsBeginFly;

        // Start is called before the first frame update
        void Start()
        {
        }
        void OnEnable()
        {
            for (int i = 0; i < BulletCount; i++)
            {
                //用范围内的随机一个点
                Vector3 vec = new Vector3(Random.Range(-1f, 1f), Random.Range(0.2f, 1f)) + AoeRange.transform.position;
                float distance = Vector3.Distance(vec,AoeRange.transform.position);
                if (distance > 1f)
                {
                    continue;
                }
                if(distance < 0.5f)
                {
                    continue;
                }

                GameObject go = Instantiate(Bullet);
                go.transform.SetParent(AoeRange.transform);
                go.transform.position = vec;
                go.SetActive(true);
                
                // The list is not cleared here, so entries from earlier enables stay in it.
                BulletList.Add(go);
            }
           
            IsBeginFly = true;

        }
        // Update is called once per frame
        void Update()
        {
            if (IsBeginFly)
            {
                // Dividing by the parent scale cancels it: an AoeRange scale of 2 gives each child
                // 0.5.
                foreach (var bullet in BulletList)
                {
                    bullet.transform.localScale = new Vector3(1 / AoeRange.transform.localScale.x,
                        1 / AoeRange.transform.localScale.y,
                        1 / AoeRange.transform.localScale.z);
                }
            }
        }


        public void OnFlyEnd()
        {
        }
    }
}
