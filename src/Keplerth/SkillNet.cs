/*
 * Counts trigger entries on the net. Each entry shows a hit particle and plays the hit sound, and
 * from the fifth entry on the Net object is destroyed.
 */
using UnityEngine;
using DataBase;
using Mirror;


// 捕兽技能
namespace Keplerth
{
    public class SkillNet : MonoBehaviour
    {
        public string particleTexturePath = "Particle/bones-icon";
        public string particlePrefabPath = "Particle/Perferb/OnHit";

        public string sound = "Sounds/OnHitGrass";

        public GameObject Net;
        public AudioSource OnHitSound;

        public int AttackedTimes = 0;

        void Start()
        {
        }

        void Update()
        {

        }
        void OnTriggerEnter2D(Collider2D other)
        {
            // Counts every trigger entry, whatever collider entered.
            AttackedTimes++;

            Config.ParticleManagerScript.NormalShowParticle(gameObject, particlePrefabPath, particleTexturePath, new Vector3());
            SoundsPublic.PlaySound(this.OnHitSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);

            // The count is never reset, so the threshold is reached once, at exactly 5 entries.
            if (AttackedTimes >= 5)
            {
                GameObject.Destroy(Net);
            }
        }
    }
}
