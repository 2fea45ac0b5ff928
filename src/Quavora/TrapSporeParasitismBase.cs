/*
 * One second after SetState, starts the "TrapSporeParasitism" animation at a normalized time. That
 * time is built from Trap.GetCurDuringTime, offset by the placement's tile coordinates and by half
 * a cycle.
 */
using UnityEngine;
using Keplerth;


namespace Quavora
{
    public class TrapSporeParasitismBase : MonoBehaviour
    {
        private GameObject placement;
        private float aniTime = 6;

        public Animator CurAni;
        public void SetState(GameObject g, bool isPlayerSet)
        {
            placement = g;

            Invoke("SetEffectTime", 1);
        }

        public void SetEffectTime()
        {

            float normalTime = Trap.GetCurDuringTime(aniTime);
            int poxstionX = placement.GetComponent<TilePlacement>().TiledObject.X;
            int poxstionY = placement.GetComponent<TilePlacement>().TiledObject.Y;
            // Example: at tile (7, 4) the offset is 11 % 6 = 5 seconds. A current time of 3 gives
            // 8, which wraps to 2, and then 2 / 6 + 0.5 ≈ 0.833.
            int timeFix = (poxstionX + poxstionY) % (int)aniTime;

            float newNormalTime = normalTime + timeFix;
            if (newNormalTime > aniTime)
            {
                normalTime = newNormalTime - aniTime;
            }
            else
            {
                normalTime = newNormalTime;
            }

            normalTime = normalTime / aniTime;
            normalTime = (normalTime + 0.5f) % 1;
            CurAni.Play("TrapSporeParasitism", 0, normalTime);

        }

    }
}
