/*
 * Records which sides of the character are blocked by obstacles, using 2D collision callbacks. On
 * entry, a side flag is set only when the obstacle lies on that side and the Master's model is
 * facing that way. On exit, flags are cleared by position alone, whatever the facing. IsHitBox is
 * one shared bool rather than a count. Master must be assigned before any collision occurs.
 */
using UnityEngine;
using Keplerth;

namespace Keplerth
{
    public class WalkBox : MonoBehaviour
    {
        /// <summary>
        /// 是否碰撞到障碍物
        /// </summary>
        public bool IsHitBox
        {
            set
            {
                isHitBox = value;
            }

            get
            {
                return isHitBox;
            }
        }

        /// <summary>
        /// (服务端)角色的载体
        /// </summary>
        public Character Master;

        /// <summary>
        /// 是否碰撞到障碍物
        /// </summary>
        bool isHitBox;

        public bool downBox;
        public bool rightBox;
        public bool upBox;
        public bool leftBox;

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Facing indexes as used here: 0 down, 1 left, 2 up, 3 right.
            int dir = Master.CharacterModel.FaceIndex;
            // Any exit sets this back to false, even if another contact is still touching.
            IsHitBox = true;
            // Positions are compared by transform origin; an obstacle at x 3 against this box at x
            // 5, while facing index 1, sets leftBox.
            if (other.transform.position.x < this.transform.position.x && dir == 1)
            {
                leftBox = true;
            }
            if (other.transform.position.x > this.transform.position.x && dir == 3)
            {
                rightBox = true;
            }

            if (other.transform.position.y < this.transform.position.y && dir == 0)
            {
                downBox = true;
            }
            if (other.transform.position.y > this.transform.position.y && dir == 2)
            {
                upBox = true;
            }
        }

        private void OnCollisionExit2D(Collision2D other)
        {
            IsHitBox = false;
            // An obstacle offset diagonally differs on both axes, so leaving it clears two flags,
            // such as leftBox and downBox, although entry set at most one of them.
            if (other.transform.position.x < this.transform.position.x)
            {
                leftBox = false;
            }
            if (other.transform.position.x > this.transform.position.x)
            {
                rightBox = false;
            }

            if (other.transform.position.y < this.transform.position.y)
            {
                downBox = false;
            }
            if (other.transform.position.y > this.transform.position.y)
            {
                upBox = false;
            }
        }
    }
}
