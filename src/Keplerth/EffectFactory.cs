using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// One-shot effects shown at a world position through the pooled ParticleManager.
    /// </summary>
    public static class EffectFactory
    {
        /// <summary>
        /// Lightning striking down, as when the Boss V room's fight ends.
        /// </summary>
        public static void LightningDown1(Vector2 pos)
        {
            Config.ParticleManagerScript.LoadParticleSysWithPath("Particle/Perferb/LightningDown1", pos, Quaternion.identity);
        }
    }
}
