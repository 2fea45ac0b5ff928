/*
 * Pools projectile objects under BulletNode: GetBullet reuses the most recently freed one or
 * instantiates a new one, and FreeBullet resets a projectile and pushes it back onto BulletList.
 * FreeAllBullet, registered for floor changes in Start, returns every active projectile at once.
 */
using Mirror;
using System.Collections;
using UnityEngine;

namespace Keplerth
{
    public class BulletManager : MonoBehaviour
    {
        public static ArrayList PlayerActiveBullets = new ArrayList();

        public GameObject Bullet;

        public ArrayList BulletList = new ArrayList();

        public GameObject BulletNode;

        void Start()
        {
            TiledMapCreate.RegisterFloorChange(FreeAllBullet, true);
        }

        /// <summary>
        /// A pooled projectile comes back still inactive, as FreeBullet left it.
        /// </summary>
        public GameObject GetBullet()
        {
            GameObject bullet = null;
            if (BulletList.Count > 0)
            {
                bullet = (GameObject)BulletList[BulletList.Count - 1];
                BulletList.RemoveAt(BulletList.Count - 1);
            }
            else
            {
                bullet = Instantiate(Bullet);
                bullet.transform.SetParent(BulletNode.transform);
            }
            return bullet;
        }

        /// <summary>
        /// Clears velocity, position, hit history and shooter id so the next use starts fresh, and
        /// returns any attached particle to the particle manager.
        /// </summary>
        public void FreeBullet(GameObject obj)
        {
            obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<BulletHit>().HitedList.Clear();
            obj.GetComponent<BulletHit>().MasterInstanceId = 0;
            obj.SetActive(false);
            if (obj.GetComponent<BulletHit>() && obj.GetComponent<BulletHit>().BulletParticle != null)
            {
                Config.ParticleManagerScript.FreeParticle(obj.GetComponent<BulletHit>().BulletParticle);
                obj.GetComponent<BulletHit>().BulletParticle = null;
            }
            BulletList.Add(obj);
        }

        public void FreeAllBullet()
        {
            // FreeBullet does not reparent, so the child count stays fixed while this loop runs.
            for (var i = 0; i < BulletNode.transform.childCount; i++)
            {
                GameObject bullet = BulletNode.transform.GetChild(i).gameObject;
                if (bullet.activeSelf)
                {
                    FreeBullet(bullet);
                }
            }
        }
    }
}
