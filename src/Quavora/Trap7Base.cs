/*
 * One second after SetState, plays the "Trap7" animation from a point in its 6-second cycle taken
 * from Trap.GetCurDuringTime. Traps whose direction value is above 1 are shifted by one eighth of
 * the cycle.
 */
using System.Collections.Generic;
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap7Base : MonoBehaviour
    {
        public GameObject Effect;
        public Animator Animator;

        private TrapDirect curDirect;
        private float aniTime = 6;

        public List<Trap7Effect> TrapEffect;
        public void SetState(GameObject g, bool isPlayerSet)
        {
            foreach (var item in TrapEffect)
            {
                item.IsPlayerSet = isPlayerSet;
            }
            curDirect = (TrapDirect)g.GetComponent<TiledObject>().Tile.Direction;
            Invoke("SetEffectTime", 1);
        }

        public void SetEffectTime()
        {

            float normalTime = Trap.GetCurDuringTime(aniTime);

            // Example: a time of 3 of 6 seconds gives 0.5, or 0.625 for a shifted direction. The
            // modulo turns 0.9 + 0.125 into 0.025.
            normalTime = normalTime / aniTime;
            if ((int)curDirect > 1)
            {
                normalTime = (normalTime + 0.125f) % 1;
            }
            Effect.SetActive(true);
            Animator.GetComponent<Animator>().Play("Trap7", 0, normalTime);

        }



    }
}
