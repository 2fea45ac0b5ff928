/*
 * Sends a projectile at a point slightly above the target and heals the target by a flat amount
 * when it arrives.
 */
using UnityEngine;

namespace Keplerth
{
    public class PlayerFlyBlood : BezierFlyBullet
    {
        public override void InitBullet(Character source, Character target)
        {
            base.InitBullet(source, target);
            endOffset = new Vector3(0, 0.3f);
            //距离不能太近:否则可能飞到target前面,无法被target体形阻挡,导致target吃不到血
            speed = Mathf.Max(speed / 2, speed * (5 / Vector3.Distance(beginPos, target.transform.position)));
        }
        public override void OnArrived()
        {
            // The heal is a fixed 50 HP, independent of MaxHp or difficulty.
            Target.Hp += 50;
            base.OnArrived();
        }
    }
}
