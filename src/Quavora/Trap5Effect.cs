/*
 * Tracks objects inside a trigger area and turns the Range object each frame to face the nearest
 * one. Whenever Shoot is called, it fires a bullet at the nearest target that has no wall in
 * between. Enter and exit events keep CurTargets current. Update and Shoot each scan that list on
 * their own, with different rules for which targets count.
 */
using System.Collections.Generic;
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap5Effect : MonoBehaviour
    {
        public GameObject BaseNode;
        public GameObject StartNode;
        public GameObject Range;

        public List<GameObject> CurTargets;

        public bool IsPlayerSet;
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character c = collision.gameObject.GetComponent<Character>();
            // Objects without a Character component are still added. Only characters with Force
            // 106 are kept out, and only when the trap is not player-set.
            if (!IsPlayerSet)
            {
                if (c != null)
                {
                    if (c.Force == 106)
                    {
                        return;
                    }
                }
            }
            CurTargets.Add(collision.gameObject);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (CurTargets.Contains(collision.gameObject))
            {
                CurTargets.Remove(collision.gameObject);
            }
        }

        /// <summary>
        /// Returns the signed angle in degrees from straight up to the target. A target directly to
        /// the right gives 90, negated to -90, and one to the left gives +90, which fits a Z
        /// rotation.
        /// </summary>
        float CaculAngle(Vector3 targetPos)
        {

            Vector3 currentPos = gameObject.transform.position;
            Vector3 playerPlace = targetPos - currentPos;

            float angle = Vector2.Angle(playerPlace, Vector3.up);
            if (playerPlace.x > 0)
            {
                angle = -angle;
            }

            return angle;

        }

        void Update()
        {
            if (CurTargets.Count == 0)
            {
                return;
            }

            GameObject temp = null;
            // Starts above any real distance, so the first target checked always becomes the
            // nearest.
            float distance = int.MaxValue;

            foreach (var g in CurTargets)
            {
                float tempdis = Vector2.Distance(g.transform.position, transform.position);
                if (distance > tempdis)
                {
                    distance = tempdis;
                    temp = g;
                }

            }
            float angle = CaculAngle(temp.transform.position);
            // The extra 180 degrees turns the Range object so that its local down direction, not
            // its up direction, points at the target.
            Range.transform.rotation = Quaternion.Euler(0, 0, angle + 180);


        }

        public void Shoot()
        {

            if (CurTargets.Count == 0)
            {
                return;
            }

            GameObject temp = null;
            float distance = int.MaxValue;

            foreach (var g in CurTargets)
            {
                // A target is skipped if a ray toward it on Config.WallMask hits anything within
                // the distance to that target.
                RaycastHit2D hit2D = Physics2D.Raycast(transform.position, g.transform.position - transform.position, Vector2.Distance(transform.position, g.transform.position), Config.WallMask);
                if (hit2D.collider != null)
                {
                    continue;
                }
                float tempdis = Vector2.Distance(g.transform.position, transform.position);
                if (distance > tempdis)
                {
                    distance = tempdis;
                    temp = g;
                }

            }
            // If every target is behind a wall, nothing is fired.
            if (temp != null)
            {
           
                float angle = CaculAngle(temp.transform.position);
                // Bullets use force 106 when the trap is not player-set, the same Force value that
                // OnTriggerEnter2D excludes from targeting, and 1 when it is player-set.
                int force = 106;
                if (IsPlayerSet)
                    force = 1;
                Weapon.ShootOneNoMasterBullet(BaseNode.transform.parent.gameObject.GetComponent<BoxCollider2D>().GetInstanceID(), angle, StartNode.transform.position, 4.5f, 1662, force);
            }





        }

    }
}
