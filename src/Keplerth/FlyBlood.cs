/*
 * Sends a healing projectile at a point just above the target, with its speed varied at random. On
 * arrival it restores a share of the target's MaxHp, scaled by the world's difficulty level, then
 * lets the base class finish the arrival.
 */
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class FlyBlood : BezierFlyBullet
    {
        public override void InitBullet(Character source, Character target)
        {
            base.InitBullet(source, target);
            // Multiplies the speed set by the base class by a random factor between 0.8 and 1.2.
            speed *= UnityEngine.Random.Range(0.8f, 1.2f);
            endOffset = new Vector3(-0.47f, 1.08f);
        }
        public override void OnArrived()
        {
            Target.HpSliderScript.HpAlpha = 1;
            float level = 0.2f;
            switch (WorldStates.CurrentState().DifficultyLevel) 
            {
                case 1:
                    level = 0.05f;
                    break;
                case 2:
                    level = 0.1f;
                    break;
                case 3:
                    level = 0.2f;
                    break;
                default:
                    level = 0.2f;
                    break;
            }
            // The heal rate is level/150. For example, difficulty 1 gives 0.05/150, so MaxHp 3000
            // heals 1 HP; the int cast truncates, so a small MaxHp heals 0.
            float rate = 1 * level / 150;
            int value = (int)(Target.MaxHp * rate);
            Target.Hp += value;
            base.OnArrived();
        }
    }
}
