/*
 * Moves an object along a quadratic Bézier curve from near the source to a target that is re-read
 * every physics step, then destroys it on arrival unless a subclass overrides OnArrived.
 */
using UnityEngine;

namespace Keplerth
{
    //沿二次贝塞尔曲线飞向目标的子弹
    public class BezierFlyBullet : MonoBehaviour
    {
        public bool isBeginFly;
        public Vector3 beginPos;
        public Vector3 midPos1;
        public Vector3 midPos2;

        public Vector3 endOffset;

        public float curFlyTime;
        public Character Target;

        public float speed = 0.008f;

        public virtual void InitBullet(Character source, Character target)
        {
            Target = target;
            beginPos = source.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
            Vector3 targetPos = target.transform.position;

            float distance = Vector3.Distance(targetPos, beginPos);
            float p = Random.Range(0f, 1.5f);


            // The control point sits above or below the start by distance/4 times p: distance 4
            // with p 1 gives an offset of 1.
            Vector3 tmpPos = new Vector3(0, distance / 4 * p);
            //  distance越大偏差越大
            if (Random.Range(0, 2) == 0)
            {
                tmpPos = new Vector3(0, -distance / 4 * p);
            }

            midPos1 = beginPos + tmpPos;
            midPos2 = beginPos + (targetPos - beginPos) / 2 + tmpPos;

            p = Random.Range(1f, 1.5f);
            // This multiplies the current field, so calling InitBullet twice on one object
            // compounds the speed.
            speed = this.speed * p;

            isBeginFly = true;

        }

        private void FixedUpdate()
        {
            if (isBeginFly)
            {
                // At the base 0.008 per step the curve takes about 125 physics steps; Target must
                // stay non-null throughout.
                curFlyTime += speed;
                if (curFlyTime > 1)
                {
                    isBeginFly = false;
                    OnArrived();
                }
                else
                {
                    gameObject.transform.position = Bezier.BezierCurve(beginPos, midPos1, Target.transform.position + endOffset, curFlyTime);
                }
            }
        }

        public virtual void OnArrived()
        {
            Destroy(gameObject);
        }
    }
}
