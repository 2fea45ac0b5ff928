/*
 * Sets the effect's owner flag, then after 1 s starts the "Trap10" animation at the shared game
 * clock's phase within a 3-second cycle.
 */
using UnityEngine;

namespace Keplerth
{
    public class Trap10Base : MonoBehaviour
    {

        private float aniTime = 3f;
        public ParticleSystem particle1;
        public ParticleSystem particle2;
        public ParticleSystem particle3;
        public Animator animator;

        public Trap10Effect TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            Invoke(nameof(SetEffectTime), 1f);
        }
        public void SetEffectTime()
        {
            // Normalises the phase to 0–1. For example, at GameTimeSeconds 7.5 the result is 1.5 /
            // 3 = 0.5, so the clip starts halfway through.
            float time = Trap.GetCurDuringTime(aniTime) / aniTime;
            animator.Play("Trap10", -1, time);
        }
    }
}
