/*
 * Drives a player model by polling keyboard input each frame and pushing its Rigidbody2D with
 * forces scaled by the input axis and speed. Start must run first, because it caches the rigidbody
 * and seeds targetPos and the shown body and hair from the first array entries. A second way of
 * moving is ChangeMovePos, which sets a target point a fixed distance away, paired with Move,
 * which eases the transform toward that point and is blocked while isCanMove is false. StartAttack
 * shows the current weapon and starts a coroutine that plays its animation and disables Move for
 * two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;

namespace Keplerth
{
    [System.Obsolete]
    public class PlayerModel : ModelManager
    {

        Vector3 maptargetPos;

        private int curWeaponTypeIndex;

        /// <summary>
        /// 当前状态是否停止移动
        /// </summary>
        public bool isStopMove = true;

        private int curMovePointIndex;
        /// <summary>
        /// 角色是否可以移动
        /// </summary>
        bool isCanMove = true;

        /// <summary>
        /// 是否停止X轴的移动
        /// </summary>
        public bool isStopXMove = false;
        /// <summary>
        /// 是否是停止Y轴的移动
        /// </summary>
        public bool isStopYMove = false;

        /// <summary>
        /// 点击一次移动的距离
        /// </summary>
        public float oneClickDistance = 10f;

        Rigidbody2D rigidbody;

        #region Monobheviour
        private void Start()
        {
            targetPos = this.transform.position;
            // The body and hair arrays need at least one element.
            lastShowBody = body[0];
            lastShowHair = hair[0];

            curWeaponTypeIndex = 0;

            rigidbody = GetComponent<Rigidbody2D>();
        }

        private void Update()
        {
            MoveControlByVelocity();
        }
        #endregion

        private void StartAttack(GameObject target)
        {
            weapon[curWeaponTypeIndex].SetActive(true);
            // The coroutine is started by its method name as a string, so renaming
            // PlayAttackAnimation without updating this string means the coroutine is no longer
            // found by that name.
            StartCoroutine("PlayAttackAnimation");

        }

        IEnumerator PlayAttackAnimation()
        {
            // Pinning targetPos to the current position stops Move from carrying the player after
            // the attack ends.
            targetPos = this.transform.position;
            isCanMove = false;
            // The Animator state name is the weapon object's name followed by animationDirection.
            weapon[curWeaponTypeIndex].GetComponent<Animator>().Play(weapon[curWeaponTypeIndex].name + animationDirection);
            Debug.Log(weapon[curWeaponTypeIndex].name + animationDirection);
            yield return new WaitForSeconds(2f);
            // Only Move reads isCanMove; force-based movement in Update continues during the
            // attack.
            isCanMove = true;
        }

        /// <summary>
        /// 通过改变Velocity控制角色移动
        /// </summary>
        private void MoveControlByVelocity()
        {
            float horizontal = Input.GetAxis("Horizontal");

            float vertical = Input.GetAxis("Vertical");
            // The non-short-circuit | checks both keys; the force is axis value times speed, so
            // vertical 1 with speed 5 gives an upward force of 5 every frame, letting velocity
            // build up.
            if (Input.GetKey(KeyCode.W) | Input.GetKey(KeyCode.S))
            {
                rigidbody.AddForce(Vector3.up * vertical * speed);
            }

            if (Input.GetKey(KeyCode.A) | Input.GetKey(KeyCode.D))
            {
                rigidbody.AddForce(Vector3.right * horizontal * speed);
            }
        }

        /// <summary>
        /// (客户端控制)更新目标点
        /// </summary>
        public void ChangeMovePos()
        {
            float horizontal = Input.GetAxis("Horizontal");

            float vertical = Input.GetAxis("Vertical");
            if (Input.GetKey(KeyCode.W) | Input.GetKey(KeyCode.S))
            {
                targetPos = Vector3.up * vertical * oneClickDistance + this.transform.position;
            }

            if (Input.GetKey(KeyCode.A) | Input.GetKey(KeyCode.D))
            {
                // When vertical and horizontal keys are both held, this assignment runs second and
                // overwrites the vertical target; horizontal 1 with oneClickDistance 10 puts the
                // target 10 units to the right.
                targetPos = Vector3.right * horizontal * oneClickDistance + transform.position;
            }
        }

        /// <summary>
        /// (客户端控制)
        /// </summary>
        public void Move()
        {
            if (transform.position != targetPos && isCanMove == true)
            {
                // Lerp with t = speed * deltaTime covers a fraction of the remaining gap each
                // frame: speed 5 at 0.02 s moves 10% of the way, and since Lerp clamps t, a t of 1
                // or more snaps straight to the target.
                transform.position = Vector3.Lerp(transform.position, targetPos, speed * Time.deltaTime);
            }
        }
    }
}
