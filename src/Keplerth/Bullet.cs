/*
 * Pooled projectile that flies in a straight line after an optional delay and returns itself to
 * BulletManager once it has travelled farther than distance. Before that return it triggers its
 * BulletHit explosion if the weapon has an explosion type. BulletSet records the start, sets
 * rotation and starts StartFly, which applies the velocity, shows the sprite and only then enables
 * the range check. SetBulletLight reads per-bullet light settings from the weapon config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{

    public class Bullet : MonoBehaviour
    {
        /// <summary>
		/// 最大飞行距离
        /// </summary>
        public float distance = 5;
        /// <summary>
        /// 飞行速度
        /// </summary>
        public float speed = 0;

        /// <summary>
        /// 来自于使用的武器。
        /// </summary>
        public int BulletId;

        /// <summary>
        /// Chance in the 0..1 range that a hit does not consume the bullet; read by AllHit.
        /// </summary>
        public float penetrate = 0;

        public int WeaponForce;

        //特效
        public GameObject LightArea;
        public GameObject LightColor;

        public Material[] LightMaterialsList;

        /// <summary>
        /// 起始位置
        /// </summary>
        public Vector3 StartPos;
        /// <summary>
        /// 当前位置
        /// </summary>
        public Vector3 CurPos;

        public string particleHitTarget;

        bool isInit = false;


        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            CurPos = this.transform.position;
            // Both positions are flattened to z 0 so the range test is planar.
            CurPos.z = 0;
            // isInit stays false while waiting to fly, so a delayed bullet is never recycled by
            // range.
            if (isInit)
            {
                //超过最大距离后回到子弹池内
                if ((CurPos - StartPos).magnitude > distance)
                {
                    //超过飞行距离提前爆炸
                    BulletHit bh = transform.GetComponent<BulletHit>();
                    if ( bh != null && bh.wa.ExploedType > 0)
                    {
                        bh.BulletCreatExploed(bh.BulletAttackAttachBuffTargetList);
                    }
                    Config.GlobalDataMgr.GetComponent<BulletManager>().FreeBullet(gameObject);
                }
            }
        }

        public void BulletSet(Vector3 localPos, float deg, float flySpeed, float waitTime = 0)
        {
            StartPos = localPos;
            StartPos.z = 0;
            if (flySpeed == 0)
            {
                flySpeed = speed;
            }
            Quaternion rot = Quaternion.Euler(transform.rotation.x, transform.rotation.y, deg);
            //设置子弹的方向
            transform.localRotation = rot;
            StartCoroutine(StartFly(deg, waitTime, flySpeed));
        }

        private IEnumerator StartFly(float deg, float waitTime, float flySpeed)
        {
            yield return new WaitForSeconds(waitTime);
            Quaternion rot = Quaternion.Euler(transform.rotation.x, transform.rotation.y, deg);
            // Zero degrees flies along +y and angles turn counter-clockwise: deg 90 with speed 5
            // gives velocity (-5, 0).
            transform.GetComponent<Rigidbody2D>().velocity =
                new Vector2(-Mathf.Sin(rot.eulerAngles.z * Mathf.Deg2Rad) * flySpeed, Mathf.Cos(rot.eulerAngles.z * Mathf.Deg2Rad) * flySpeed);
            isInit = true;
            GetComponent<SpriteRenderer>().enabled = true;
        }

        public void SetBulletLight()
        {
            // A light colour entry of "0" turns the bullet's light off; any other value is loaded
            // as a sprite path.
            if (DataBase.ConfigWeapon.getLightColor(BulletId) != "0")
            {
                LightArea.SetActive(true);
                LightColor.SetActive(true);
                LightColor.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(DataBase.ConfigWeapon.getLightColor(BulletId));
                // getLightMaterial is used as an index into LightMaterialsList, so it must be
                // within the array.
                LightArea.GetComponent<MeshRenderer>().material = LightMaterialsList[DataBase.ConfigWeapon.getLightMaterial(BulletId)];
                float lightRange = DataBase.ConfigWeapon.getLightRange(BulletId);
                LightArea.transform.localScale = new Vector3(lightRange, lightRange, 1);
                LightColor.transform.localScale = new Vector3(lightRange, lightRange, 1);
                SetLightPos();
            }
            else
            {
                LightArea.SetActive(false);
                LightColor.SetActive(false);
            }
        }

        private void SetLightPos()
        {
            if (!LightArea) return;
            if (LightArea.activeSelf)
            {
                // LightArea is placed at the bullet's offset from the player, at depth 150.
                Vector3 localPos = transform.position - Config.PlayerObj.transform.position;
                LightArea.transform.position = new Vector3(localPos.x, localPos.y, 150);
            }
        }
    }
}
