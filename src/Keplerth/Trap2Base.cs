/*
 * After 1 s, starts the "Trap2" animation at the shared clock's phase within a 5-second cycle,
 * shifted by half a cycle for Bottom and Right.
 */
using UnityEngine;

namespace Keplerth
{
    public class Trap2Base : MonoBehaviour
    {
        private float aniTime = 5;
        //动画
        public Animator Animator;
        private TrapDirect curDirect;

        public Trap2Effect TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            curDirect = (TrapDirect)g.GetComponent<TiledObject>().Tile.Direction;
            Invoke(nameof(SetEffectTime), 1f);
        }
        public void SetEffectTime()
        {
            float time = Trap.GetCurDuringTime(aniTime) / aniTime;
            if (curDirect == TrapDirect.Botton || curDirect == TrapDirect.Right)
            {
                // For example, GameTimeSeconds 12 gives 2 / 5 = 0.4, and the shift makes it 0.9.
                time = (time + 0.5f) % 1f;
            }
            Animator.GetComponent<Animator>().Play("Trap2", 0, time);
        }
    }
}
